/*
 * Dialog that edits an I²C command file path and an execute-on-reset flag for its caller, and can
 * also run the file at once. Execute now opens the file, hands the reader to an I2CCommandFile,
 * runs it and appends its Output to OutputWindow. OK prints a missing-file error there in red.
 * OutputWindow belongs to the caller and must be assigned before either button needs to print.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
	public class I2CCommandDlg : System.Windows.Forms.Form
	{		
		#region Private variables
		private System.Windows.Forms.TextBox fileTxt;
		private System.Windows.Forms.Label fileLbl;
		private System.Windows.Forms.Button executeBtn;
		private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.OpenFileDialog openFileDlg;
		private System.Windows.Forms.Button browseBtn;
		private string commandFile;
		private System.Windows.Forms.CheckBox exeOnResetChk;
		private bool executeCommandOnReset;
		private System.Windows.Forms.RichTextBox outputWindow;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public I2CCommandDlg()
		{
			InitializeComponent();			
		}
		#region Properties
		/// <summary>
		/// The setter mirrors the path into the text box. OK and Execute now read the text box, not
		/// this field.
		/// </summary>
		public string CommandFile
		{
			set
			{
				commandFile = value;
				this.fileTxt.Text = value;
			}
			get
			{
				return commandFile;
			}
		}	

		public bool ExecuteCommandOnReset
		{
			set
			{
				executeCommandOnReset = value;
				// The checkbox handler sets this property again, but the loop stops there, because
				// assigning Checked its current value raises no CheckedChanged.
				this.exeOnResetChk.Checked = (bool)value;
			}
			get
			{
				return executeCommandOnReset;
			}
		}
		#region System.Windows.Forms.RichTextBox OutputWindow
		public System.Windows.Forms.RichTextBox OutputWindow
		{
			set
			{
				outputWindow = value;
			}
			get
			{
				return outputWindow;
			}
		}
		#endregion
		#endregion

		#region methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.fileTxt = new System.Windows.Forms.TextBox();
			this.fileLbl = new System.Windows.Forms.Label();
			this.browseBtn = new System.Windows.Forms.Button();
			this.okBtn = new System.Windows.Forms.Button();
			this.executeBtn = new System.Windows.Forms.Button();
			this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
			this.exeOnResetChk = new System.Windows.Forms.CheckBox();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// fileTxt
			// 
			this.fileTxt.Location = new System.Drawing.Point(8, 32);
			this.fileTxt.Name = "fileTxt";
			this.fileTxt.Size = new System.Drawing.Size(328, 20);
			this.fileTxt.TabIndex = 0;
			this.fileTxt.Text = "";
			// 
			// fileLbl
			// 
			this.fileLbl.Location = new System.Drawing.Point(8, 8);
			this.fileLbl.Name = "fileLbl";
			this.fileLbl.Size = new System.Drawing.Size(96, 16);
			this.fileLbl.TabIndex = 1;
			this.fileLbl.Text = "I²C command file:";
			this.fileLbl.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// browseBtn
			// 
			this.browseBtn.Location = new System.Drawing.Point(344, 32);
			this.browseBtn.Name = "browseBtn";
			this.browseBtn.Size = new System.Drawing.Size(64, 23);
			this.browseBtn.TabIndex = 2;
			this.browseBtn.Text = "Browse...";
			this.browseBtn.Click += new System.EventHandler(this.browseBtn_Click);
			// 
			// okBtn
			// 
			this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBtn.Location = new System.Drawing.Point(272, 88);
			this.okBtn.Name = "okBtn";
			this.okBtn.Size = new System.Drawing.Size(64, 23);
			this.okBtn.TabIndex = 3;
			this.okBtn.Text = "OK";
			this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
			// 
			// executeBtn
			// 
			this.executeBtn.Location = new System.Drawing.Point(8, 88);
			this.executeBtn.Name = "executeBtn";
			this.executeBtn.Size = new System.Drawing.Size(80, 23);
			this.executeBtn.TabIndex = 4;
			this.executeBtn.Text = "Execute now";
			this.executeBtn.Click += new System.EventHandler(this.executeBtn_Click);
			// 
			// openFileDlg
			// 
			this.openFileDlg.DefaultExt = "cfg";
			this.openFileDlg.Filter = "I²C Command Files|*.cfg|All files|*.*";
			// 
			// exeOnResetChk
			// 
			this.exeOnResetChk.Location = new System.Drawing.Point(8, 56);
			this.exeOnResetChk.Name = "exeOnResetChk";
			this.exeOnResetChk.Size = new System.Drawing.Size(112, 24);
			this.exeOnResetChk.TabIndex = 5;
			this.exeOnResetChk.Text = "Execute on reset";
			this.exeOnResetChk.CheckedChanged += new System.EventHandler(this.exeOnResetChk_CheckedChanged);
			// 
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(344, 88);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(64, 23);
			this.cancelBtn.TabIndex = 6;
			this.cancelBtn.Text = "Cancel";
			// 
			// I2CCommandDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(418, 119);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.exeOnResetChk);
			this.Controls.Add(this.executeBtn);
			this.Controls.Add(this.okBtn);
			this.Controls.Add(this.browseBtn);
			this.Controls.Add(this.fileLbl);
			this.Controls.Add(this.fileTxt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "I2CCommandDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Execute I²C command file";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// okBtn has DialogResult.OK, so the dialog closes after this runs, whichever branch is
		/// taken. A blank box clears CommandFile, while a missing file only prints an error and
		/// leaves CommandFile as it was.
		/// </summary>
		private void okBtn_Click(object sender, System.EventArgs e)
		{
			if (fileTxt.Text.Trim().Length == 0)
			{
				CommandFile = String.Empty;
			} 
			else if (!File.Exists(fileTxt.Text))
			{
				PrintError(String.Format("I²C Command Tool: Could not find file ({0})\r\n",fileTxt.Text));
			}
			else
			{
				CommandFile = fileTxt.Text;
			}
		}

		private void browseBtn_Click(object sender, System.EventArgs e)
		{
			if (openFileDlg.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			fileTxt.Text = openFileDlg.FileName;
		}

		private void executeBtn_Click(object sender, System.EventArgs e)
		{
			// For a blank or missing path, nothing runs; the box contents are only selected so the
			// user can retype them.
			if (fileTxt.Text.Trim().Length == 0 || !File.Exists(fileTxt.Text))
			{
				fileTxt.Select();
				fileTxt.SelectAll();
			} 
			else 
			{			
				// Assigns the field directly, since the text box already holds this path.
				commandFile = fileTxt.Text;

				StreamReader textReader = File.OpenText(fileTxt.Text);
				CalteZa.Common.I2CCommandFile cmdFile = new I2CCommandFile(textReader);
				cmdFile.Execute();
				PrintOutput(cmdFile.Output);
			}
		}

		private void PrintOutput(string output)
		{
			OutputWindow.AppendText(output);
			OutputWindow.Focus();
			OutputWindow.ScrollToCaret();
			OutputWindow.Refresh();
		}

		private void PrintError(string error)
		{
			// SelectionColor is saved and restored so that only the error text is appended in red
			// and later output keeps the earlier color.
			Color tempColor = OutputWindow.SelectionColor;
			OutputWindow.SelectionColor = Color.Red;
			PrintOutput(error);
			OutputWindow.SelectionColor = tempColor;
			OutputWindow.AppendText(String.Empty);
		}

		private void exeOnResetChk_CheckedChanged(object sender, System.EventArgs e)
		{
			this.ExecuteCommandOnReset = this.exeOnResetChk.Checked;
		}
		#endregion
	}
}
