using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The start of the main window (load code, palette), File > New and the recent files, under Xvfb.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class StartTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private MainForm form;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "StartTests");

        /// <summary>Starts the main window as Main does, with pfw as the file named on the command line.</summary>
        private void Start(string pfw)
        {
            MainForm.jaltetroDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            MainForm.componentCacheDir = Path.Combine(MainForm.jaltetroDir, "ComponentCache");
            form = MainForm.mainForm = new MainForm();
            form.NunitTesting = true;
            typeof(MainForm).GetField("pfwToOpen", Any).SetValue(form, pfw);
            form.Show();
            Application.DoEvents();
        }

        [TearDown]
        public void Stop()
        {
            foreach (Form child in form.MdiChildren)
                ((DiagramForm)child).Diagram.Model.Modified = false;
            form.Dispose();
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static JaltetroSymbol OnlySymbol(DiagramForm diagram)
        {
            Assert.AreEqual(1, diagram.Diagram.Model.Nodes.Count);
            return (JaltetroSymbol)diagram.Diagram.Model.Nodes[0];
        }

        [Test]
        public void FileNewStartsWithTheFrameworkAndTheSavedFileReopensAtStart()
        {
            Start(null);
            typeof(MainForm).GetMethod("biFileNew_Click", Any).Invoke(form, new object[] { form, EventArgs.Empty });
            DiagramForm created = form.ActiveDiagramForm;
            Assert.AreEqual("Framework", OnlySymbol(created).Component.Singleton);
            Assert.IsFalse(created.Diagram.Model.Modified);

            string pfw = Path.Combine(Directory.CreateDirectory(dir).FullName, "new.pfw");
            created.SaveAsFile(pfw);
            form.Dispose();

            // The palette is built before the file opens, else ProcessFlow drops its symbols.
            Start(pfw);
            Assert.AreEqual(pfw, form.ActiveDiagramForm.FileName);
            Assert.AreEqual("Framework", OnlySymbol(form.ActiveDiagramForm).Component.Singleton);
        }

        [Test]
        public void RecentFilesKeepTheLatestFourOnceEach()
        {
            Start(null);
            foreach (string f in new[] { "a.pfw", "b.pfw", "c.pfw", "d.pfw", "A.PFW", "e.pfw" })
                form.AddMRUEntry(f);
            ListBarItem mru = (ListBarItem)typeof(MainForm).GetField("biFileMRU", Any).GetValue(form);
            CollectionAssert.AreEqual(new[] { "e.pfw", "A.PFW", "d.pfw", "c.pfw" }, mru.ChildCaptions);
        }
    }
}
