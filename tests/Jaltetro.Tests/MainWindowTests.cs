using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>View, Tools > Options and Tools > Development Mode of the main window, under Xvfb.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MainWindowTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly string config = Path.Combine(Path.GetTempPath(), "MainWindowTests");
        private string oldConfig;
        private MainForm form;

        [SetUp]
        public void Start()
        {
            // The settings file lives under the XDG config folder; keep the user's own file out of it.
            oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            MainForm.jaltetroDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            MainForm.componentCacheDir = Path.Combine(MainForm.jaltetroDir, "ComponentCache");
            form = NewForm();
        }

        private static MainForm NewForm()
        {
            MainForm f = MainForm.mainForm = new MainForm();
            f.NunitTesting = true;
            f.Show();
            Application.DoEvents();
            return f;
        }

        [TearDown]
        public void Stop()
        {
            foreach (Form child in form.MdiChildren)
                ((DiagramForm)child).Diagram.Model.Modified = false;
            form.Dispose();
            MainForm.DevlopmentMode = false;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            if (Directory.Exists(config))
                Directory.Delete(config, true);
        }

        private void Call(object target, string method)
        {
            target.GetType().GetMethod(method, Any).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        [Test]
        public void OptionsGridSizeIsKeptInTheSettingsFileForTheNextRun()
        {
            using (OptionsDlg dlg = new OptionsDlg())
            {
                dlg.Show();
                ((ComboBox)typeof(OptionsDlg).GetField("gridComboBox", Any).GetValue(dlg)).SelectedItem = "6";
                Call(dlg, "btnOk_Click");
            }
            Assert.AreEqual(6, form.GridSize);
            form.GetType().GetMethod("SaveSettings", Any).Invoke(form, null);
            form.Dispose();
            form = NewForm();
            Assert.AreEqual(6, form.GridSize);
        }

        /// <summary>Clicks the View menu item of that field as the menu does, then runs the idle handler as Application.Run would.</summary>
        private void View(string item)
        {
            typeof(BarItem).GetMethod("OnClick", Any).Invoke(typeof(MainForm).GetField(item, Any).GetValue(form), new object[] { EventArgs.Empty });
            Call(form, "OnIdle");
        }

        [Test]
        public void ViewHidesAndShowsTheOutputPaneAndTheRulers()
        {
            Call(form, "biFileNew_Click");
            View("barItemOutput");
            View("barItemViewRuler");
            Assert.IsFalse(form.OutputWindow.Visible);
            Assert.IsFalse(form.ActiveDiagram.View.HorizontalRuler.Visible);
            View("barItemOutput");
            View("barItemViewRuler");
            Assert.IsTrue(form.OutputWindow.Visible);
            Assert.IsTrue(form.ActiveDiagram.View.VerticalRuler.Visible);
        }

        [Test]
        public void DevelopmentModeUnlocksMovingTheSymbolsOfOpenDiagrams()
        {
            Call(form, "biFileNew_Click");
            JaltetroSymbol framework = (JaltetroSymbol)form.ActiveDiagram.Model.Nodes[0];
            Assert.IsFalse(framework.EditStyle.AllowMove);
            Call(form, "barItemDevelopmentMode_Click");
            Assert.IsTrue(MainForm.DevlopmentMode);
            Assert.IsTrue(framework.EditStyle.AllowMove);
        }
    }
}
