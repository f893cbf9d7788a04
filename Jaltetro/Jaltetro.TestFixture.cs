#define NUNIT_ENABLED

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
#if NUNIT_ENABLED
using NUnit.Framework;
#endif
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    public partial class Jaltetro : System.Windows.Forms.Form
    {
#if NUNIT_ENABLED
        /// <summary>
        /// Set-up half of the fixture in Jaltetro.TestCases.cs: one main form with the palette built from
        /// the ComponentCache beside Jaltetro.exe, and a fresh diagram window for every test.
        /// Needs a display (run under xvfb-run).
        /// </summary>
        [TestFixture, Apartment(ApartmentState.STA)]
        public partial class JaltetroTestFixture
        {
            private Dictionary<string, SymbolModel> symbolModelTable;
            private DiagramForm docForm;

            [OneTimeSetUp]
            public void StartJaltetro()
            {
                jaltetroDir = Path.GetDirectoryName(new Uri(typeof(Jaltetro).Assembly.CodeBase).LocalPath);
                componentCacheDir = Path.Combine(jaltetroDir, "ComponentCache");
                mainForm = new Jaltetro();
                mainForm.NunitTesting = true;
                // Showing the form runs its load code, which builds the palette.
                mainForm.Show();
                symbolModelTable = mainForm.SymbolModelTable;
            }

            [OneTimeTearDown]
            public void StopJaltetro()
            {
                mainForm.Dispose();
            }

            [SetUp]
            public void OpenDiagram()
            {
                docForm = new DiagramForm();
                docForm.MdiParent = mainForm;
                docForm.Show();
                docForm.Activate();
                Application.DoEvents();
            }

            [TearDown]
            public void CloseDiagram()
            {
                docForm.Diagram.Model.Modified = false;
                docForm.Close();
                docForm.Dispose();
            }

            /// <summary>
            /// Creates a symbol from the palette model with that component id or palette name.
            /// </summary>
            private JaltetroSymbol CreateSymbol(string name)
            {
                foreach (KeyValuePair<string, SymbolModel> entry in symbolModelTable)
                {
                    if (entry.Key == name || entry.Value.Name == name)
                        return (JaltetroSymbol)entry.Value.CreateSymbol();
                }
                return null;
            }

            /// <summary>
            /// Reads the component straight from the cache, to compare with what the symbol holds.
            /// </summary>
            private Component GetComponent(string componentId)
            {
                ComponentFactory factory = new ComponentFactory(componentCacheDir);
                factory.Build(componentId);
                return factory.Component;
            }
        }
#endif
    }
}
