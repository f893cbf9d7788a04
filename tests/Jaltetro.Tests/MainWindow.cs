using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The main window as Main starts it, and closed at the end of a test without asking to save.</summary>
    internal static class MainWindow
    {
        /// <summary>Starts it from the program folder, with pfw as the file named on the command line and the shipped component cache unless another is named.</summary>
        internal static MainForm Start(string pfw = null, string cache = null)
        {
            MainForm.jaltetroDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            MainForm.componentCacheDir = cache ?? Path.Combine(MainForm.jaltetroDir, "ComponentCache");
            MainForm form = MainForm.mainForm = new MainForm();
            form.NunitTesting = true;
            typeof(MainForm).GetField("pfwToOpen", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, pfw);
            form.Show();
            Application.DoEvents();
            return form;
        }

        internal static void Stop(MainForm form)
        {
            foreach (Form child in form.MdiChildren)
                ((DiagramForm)child).Diagram.Model.Modified = false;
            form.Dispose();
        }
    }
}
