using System;
using System.IO;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Asks for the name of a process flow (.pfw) to save. It starts in the process flow folder
    /// last used (Jaltetro.ProcessFlowRootDir); RootDirectory is the folder of the chosen file,
    /// which the caller keeps as the new process flow folder.
    /// </summary>
    public class SaveAsFileDialog
    {
        private string fileName = string.Empty;
        private string rootDirectory = null;

        public string FileName
        {
            get { return fileName; }
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = "Save Process Flow As";
                dlg.DefaultExt = "pfw";
                dlg.AddExtension = true;
                dlg.Filter = "Process Flow Files (*.pfw)|*.pfw|All files (*.*)|*.*";
                dlg.OverwritePrompt = true;
                if (Jaltetro.mainForm != null && Directory.Exists(Jaltetro.mainForm.ProcessFlowRootDir))
                    dlg.InitialDirectory = Jaltetro.mainForm.ProcessFlowRootDir;
                DialogResult result = dlg.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    fileName = dlg.FileName;
                    rootDirectory = Path.GetDirectoryName(Path.GetFullPath(fileName));
                }
                return result;
            }
        }
    }
}
