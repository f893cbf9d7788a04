using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Read-only window that shows a source file of the active process flow (the DAP source
    /// code the build leaves next to the .pfw).
    /// </summary>
    public class CodeView : Form
    {
        private RichTextBox codeText;

        public CodeView(string fileName)
        {
            codeText = new RichTextBox();
            codeText.Dock = DockStyle.Fill;
            codeText.ReadOnly = true;
            codeText.WordWrap = false;
            codeText.Font = new Font(FontFamily.GenericMonospace, 9);
            codeText.Text = File.ReadAllText(fileName);
            Controls.Add(codeText);
            Text = Path.GetFileName(fileName);
            ClientSize = new Size(640, 480);
        }
    }
}
