using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Tools > Probe Points: edits the list of probe points (name, address, source, collect,
    /// chart) in a grid bound to the ProbePointList.
    /// </summary>
    public class ProbePointsDialog : Form
    {
        private DataGridView grid;

        public ProbePointsDialog(ProbePointList probePoints)
        {
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.DataSource = probePoints;
            Button close = new Button();
            close.Text = "Close";
            close.Dock = DockStyle.Bottom;
            close.Click += new EventHandler(close_Click);
            Controls.Add(grid);
            Controls.Add(close);
            Text = "Probe Points";
            ClientSize = new Size(480, 240);
        }

        private void close_Click(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Closing only hides the dialog, so the probe points stay for the next time it is shown.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
