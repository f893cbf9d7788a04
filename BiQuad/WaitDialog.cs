/*
 * A small fixed progress window: the constructor lays out a message label above a progress bar.
 * SetValue replaces the message and ProgressStep advances the bar, each repainting its control at
 * once rather than waiting for the next paint message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BiQuad
{
	/// <summary>
	/// Modeless progress window shown while the coefficients are calculated and written
	/// (MainForm.DisplayWaitDialog / WriteToJALTETRO).
	/// </summary>
	public class WaitDialog : Form
	{
		private Label lblMessage;
		private ProgressBar progressBar;

		public WaitDialog()
		{
			lblMessage = new Label();
			lblMessage.Location = new Point(12, 12);
			lblMessage.Size = new Size(320, 20);
			lblMessage.Text = "Please wait...";
			progressBar = new ProgressBar();
			progressBar.Location = new Point(12, 40);
			progressBar.Size = new Size(320, 18);
			progressBar.Maximum = 110;
			Controls.Add(lblMessage);
			Controls.Add(progressBar);
			Text = "BiQuad";
			ClientSize = new Size(344, 70);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
		}

		public void SetValue(string text)
		{
			lblMessage.Text = text;
			lblMessage.Refresh();
		}

		public void ProgressStep(int step)
		{
			// Clamped at Maximum, since setting Value above it throws; e.g. Value 100 plus step 20
			// gives 110.
			progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + step);
			progressBar.Refresh();
		}
	}
}
