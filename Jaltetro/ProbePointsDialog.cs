using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Tools > Probe Points: edits the list of probe points (name, address, source, collect,
    /// chart) in a grid with one column per ProbePoint property. The grid is not bound to the
    /// ProbePointList: under Mono, entering a bound grid's new row removes the row that holds the
    /// current cell before AddNew, which ends the program. The rows are written back to the list
    /// when the dialog is hidden.
    /// </summary>
    public class ProbePointsDialog : Form
    {
        private DataGridView grid;
        private ProbePointList probePoints;
        private PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(ProbePoint));

        public ProbePointsDialog(ProbePointList probePoints)
        {
            this.probePoints = probePoints;
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (PropertyDescriptor property in properties)
            {
                DataGridViewColumn column = property.PropertyType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                column.Name = property.Name;
                column.CellTemplate.ValueType = property.PropertyType;
                grid.Columns.Add(column);
            }
            foreach (ProbePoint point in probePoints)
            {
                object[] values = new object[properties.Count];
                for (int i = 0; i < values.Length; i++)
                    values[i] = properties[i].GetValue(point);
                grid.Rows.Add(values);
            }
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
        /// Writes the grid's rows (all but the new row) back to the probe point list.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (!Visible)
            {
                probePoints.Clear();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    ProbePoint point = new ProbePoint();
                    foreach (DataGridViewCell cell in row.Cells)
                        if (cell.Value != null)
                            properties[cell.ColumnIndex].SetValue(point, cell.Value);
                    probePoints.Add(point);
                }
            }
            base.OnVisibleChanged(e);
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
