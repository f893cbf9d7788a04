using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Tools > Options, Tools > Development Mode, View > Ruler and the location shown on the
    /// status bar.
    /// </summary>
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        private void barItemToolOptions_Click(object sender, EventArgs e)
        {
            using (OptionsDlg dlg = new OptionsDlg())
                dlg.ShowDialog(this);
        }

        /// <summary>
        /// Symbols may only be moved in development mode (JaltetroModel), so the symbols already
        /// in the open diagrams follow the new mode too.
        /// </summary>
        private void barItemDevelopmentMode_Click(object sender, EventArgs e)
        {
            DevlopmentMode = !DevlopmentMode;
            barItemDevelopmentMode.Checked = DevlopmentMode;
            foreach (Form child in MdiChildren)
            {
                DiagramForm form = child as DiagramForm;
                if (form == null)
                    continue;
                foreach (object node in form.Diagram.Model.Nodes)
                {
                    JaltetroSymbol symbol = node as JaltetroSymbol;
                    if (symbol != null)
                        symbol.EditStyle.AllowMove = DevlopmentMode && !readOnlyPfw;
                }
            }
            propertyEditor.PropertyGrid.Refresh();
        }

        private void barItemViewRuler_Click(object sender, EventArgs e)
        {
            barItemViewRuler.Checked = !barItemViewRuler.Checked;
        }

        /// <summary>
        /// Shows or hides the diagram's rulers as View > Ruler says (kept in the settings as ShowRuler).
        /// </summary>
        private void ShowRulers(JaltetroDiagram diagram)
        {
            if (diagram == null || diagram.View.HorizontalRuler.Visible == barItemViewRuler.Checked)
                return;
            diagram.View.HorizontalRuler.Visible = barItemViewRuler.Checked;
            diagram.View.VerticalRuler.Visible = barItemViewRuler.Checked;
            diagram.Refresh();
        }

        /// <summary>
        /// The status bar shows where the one selected symbol or link lies on the diagram (nothing
        /// for the diagram itself).
        /// </summary>
        private void ShowLocation(object selected)
        {
            IBounds2DF node = selected is Model ? null : selected as IBounds2DF;
            string text = node == null ? string.Empty
                : string.Format("X: {0:0}  Y: {1:0}", node.Bounds.X, node.Bounds.Y);
            if (statusLabelLocation.Text != text)
                statusLabelLocation.Text = text;
        }
    }
}
