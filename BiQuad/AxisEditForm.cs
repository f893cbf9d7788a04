/*
 * Builds a fixed-size dialog with minimum and maximum boxes for one chart axis, and on OK raises
 * the static myEvent with both texts before closing. The values are not parsed or checked here, so
 * listeners may receive empty or non-numeric strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BiQuad
{
	/// <summary>
	/// Small window that asks for the minimum and maximum of one chart axis ("X" or "Y") and
	/// hands them to every listener of the static myEvent when OK is pressed.
	/// </summary>
	public class AxisEditForm : Form
	{
		public delegate void FormEvent(string strMin, string strMax);
		/// <summary>
		/// Static, so a handler attached once receives the values from every dialog instance,
		/// whichever axis opened it.
		/// </summary>
		public static event FormEvent myEvent;

		private TextBox txtMin;
		private TextBox txtMax;

		public AxisEditForm(string strAxis)
		{
			Label lblMin = new Label();
			lblMin.Text = "Minimum";
			lblMin.Location = new Point(12, 15);
			lblMin.Size = new Size(70, 20);
			txtMin = new TextBox();
			txtMin.Location = new Point(90, 12);
			txtMin.Size = new Size(120, 20);
			Label lblMax = new Label();
			lblMax.Text = "Maximum";
			lblMax.Location = new Point(12, 45);
			lblMax.Size = new Size(70, 20);
			txtMax = new TextBox();
			txtMax.Location = new Point(90, 42);
			txtMax.Size = new Size(120, 20);
			Button btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.Location = new Point(54, 76);
			btnOk.Click += new EventHandler(OnOk);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(135, 76);
			btnCancel.Click += delegate { Close(); };
			Controls.AddRange(new Control[] { lblMin, txtMin, lblMax, txtMax, btnOk, btnCancel });
			// Enter runs OnOk and Escape clicks Cancel, which closes without raising myEvent.
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			Text = "Edit " + strAxis + " Axis";
			ClientSize = new Size(224, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		private void OnOk(object sender, EventArgs e)
		{
			// With no listener attached the values are dropped, and the form still closes.
			if (myEvent != null)
				myEvent(txtMin.Text, txtMax.Text);
			Close();
		}
	}
}
