/*
 * Shows the program's settings in a modal dialog with Display, Build and Hardware tabs, using the
 * main form held in Jaltetro.mainForm as the only store. On Load every control is filled from a
 * main-form property. On OK the values are copied back, and a change of 8051 framework marks every
 * open diagram as modified. The EPROM size is the exception: it is written to the main form on
 * every value change, so it takes effect even when the dialog is cancelled. FormClosing then
 * checks that dynamic mode has a Keil directory.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace CalteZa.Jaltetro
{
	public class OptionsDlg : System.Windows.Forms.Form
	{
		#region Controls
		private System.Windows.Forms.TabControl optionsCtl;
		private System.Windows.Forms.TabPage displayPage;
		private System.Windows.Forms.TabPage buildPage;
		private System.Windows.Forms.TabPage hardwarePage;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox gridComboBox;
		private System.Windows.Forms.CheckBox paletteCheckBox;
		private System.Windows.Forms.Label gridLabel;
		private Label labKeil;
		private TextBox txtKeilHome;
		private Button btnBrowse;
		private GroupBox portsGroupBox;
		private Label InPortLabel;
		private Label OutPortLabel;
		private CheckBox writesCheckBox;
		private CheckBox epromCheckBox;
		private ComboBox outputComboBox;
		private ComboBox inputComboBox;
		private FolderBrowserDialog folderBrowserDialog;
		private Syncfusion.Windows.Forms.Tools.IntegerTextBox epromSizeIntTxt;
		private Label sizeLbl;
		private GroupBox grpFramework;
		private RadioButton radDynamic;
		private RadioButton radStatic;
		private GroupBox groupBox1;
		private TextBox txtAsmOptions;
		private Label label1;
		private GroupBox grpI2C;
		private Label lblDynamicSampleRate;
		private NumericUpDown nudDynamic;
		private Label lblPeekPoke;
		private NumericUpDown nudPeekPoke;
		private CheckBox integerHexCheckBox;
		private CheckBox fixedPointCheckBox;
		private CheckBox chckBxOptimize;
		private CheckBox chckBxShowAssemblerWarnings;
		private GroupBox grpImageBuilder;
		private TextBox txtImageBuilderOptions;
		private Label lblImageBuilder;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion
		#region Constructor/Destructor and control initialization

		/// <summary>
		/// Constructor for options dialog.
		/// </summary>
		public OptionsDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// A button with a DialogResult closes a modal form after its Click handler runs, so
			// btnOk_Click always applies settings before FormClosing is raised.
			btnOk.DialogResult=DialogResult.OK;
			btnCancel.DialogResult=DialogResult.Cancel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.optionsCtl = new System.Windows.Forms.TabControl();
            this.displayPage = new System.Windows.Forms.TabPage();
            this.fixedPointCheckBox = new System.Windows.Forms.CheckBox();
            this.integerHexCheckBox = new System.Windows.Forms.CheckBox();
            this.paletteCheckBox = new System.Windows.Forms.CheckBox();
            this.gridLabel = new System.Windows.Forms.Label();
            this.gridComboBox = new System.Windows.Forms.ComboBox();
            this.buildPage = new System.Windows.Forms.TabPage();
            this.grpImageBuilder = new System.Windows.Forms.GroupBox();
            this.txtImageBuilderOptions = new System.Windows.Forms.TextBox();
            this.lblImageBuilder = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chckBxShowAssemblerWarnings = new System.Windows.Forms.CheckBox();
            this.chckBxOptimize = new System.Windows.Forms.CheckBox();
            this.txtAsmOptions = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.grpFramework = new System.Windows.Forms.GroupBox();
            this.radDynamic = new System.Windows.Forms.RadioButton();
            this.radStatic = new System.Windows.Forms.RadioButton();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtKeilHome = new System.Windows.Forms.TextBox();
            this.labKeil = new System.Windows.Forms.Label();
            this.portsGroupBox = new System.Windows.Forms.GroupBox();
            this.outputComboBox = new System.Windows.Forms.ComboBox();
            this.inputComboBox = new System.Windows.Forms.ComboBox();
            this.OutPortLabel = new System.Windows.Forms.Label();
            this.InPortLabel = new System.Windows.Forms.Label();
            this.hardwarePage = new System.Windows.Forms.TabPage();
            this.grpI2C = new System.Windows.Forms.GroupBox();
            this.lblDynamicSampleRate = new System.Windows.Forms.Label();
            this.nudDynamic = new System.Windows.Forms.NumericUpDown();
            this.lblPeekPoke = new System.Windows.Forms.Label();
            this.nudPeekPoke = new System.Windows.Forms.NumericUpDown();
            this.epromSizeIntTxt = new Syncfusion.Windows.Forms.Tools.IntegerTextBox();
            this.writesCheckBox = new System.Windows.Forms.CheckBox();
            this.epromCheckBox = new System.Windows.Forms.CheckBox();
            this.sizeLbl = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.optionsCtl.SuspendLayout();
            this.displayPage.SuspendLayout();
            this.buildPage.SuspendLayout();
            this.grpImageBuilder.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpFramework.SuspendLayout();
            this.portsGroupBox.SuspendLayout();
            this.hardwarePage.SuspendLayout();
            this.grpI2C.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDynamic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeekPoke)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epromSizeIntTxt)).BeginInit();
            this.SuspendLayout();
            // 
            // optionsCtl
            // 
            this.optionsCtl.Controls.Add(this.displayPage);
            this.optionsCtl.Controls.Add(this.buildPage);
            this.optionsCtl.Controls.Add(this.hardwarePage);
            this.optionsCtl.Location = new System.Drawing.Point(6, 12);
            this.optionsCtl.Name = "optionsCtl";
            this.optionsCtl.SelectedIndex = 0;
            this.optionsCtl.Size = new System.Drawing.Size(445, 396);
            this.optionsCtl.TabIndex = 0;
            // 
            // displayPage
            // 
            this.displayPage.Controls.Add(this.fixedPointCheckBox);
            this.displayPage.Controls.Add(this.integerHexCheckBox);
            this.displayPage.Controls.Add(this.paletteCheckBox);
            this.displayPage.Controls.Add(this.gridLabel);
            this.displayPage.Controls.Add(this.gridComboBox);
            this.displayPage.Location = new System.Drawing.Point(4, 22);
            this.displayPage.Name = "displayPage";
            this.displayPage.Size = new System.Drawing.Size(437, 370);
            this.displayPage.TabIndex = 0;
            this.displayPage.Text = "Display";
            // 
            // fixedPointCheckBox
            // 
            this.fixedPointCheckBox.Location = new System.Drawing.Point(8, 96);
            this.fixedPointCheckBox.Name = "fixedPointCheckBox";
            this.fixedPointCheckBox.Size = new System.Drawing.Size(208, 24);
            this.fixedPointCheckBox.TabIndex = 5;
            this.fixedPointCheckBox.Text = "Fixed Point Hexadecimal Display";
            // 
            // integerHexCheckBox
            // 
            this.integerHexCheckBox.Location = new System.Drawing.Point(8, 72);
            this.integerHexCheckBox.Name = "integerHexCheckBox";
            this.integerHexCheckBox.Size = new System.Drawing.Size(208, 24);
            this.integerHexCheckBox.TabIndex = 4;
            this.integerHexCheckBox.Text = "Integer Hexadecimal Display";
            // 
            // paletteCheckBox
            // 
            this.paletteCheckBox.Location = new System.Drawing.Point(8, 48);
            this.paletteCheckBox.Name = "paletteCheckBox";
            this.paletteCheckBox.Size = new System.Drawing.Size(232, 24);
            this.paletteCheckBox.TabIndex = 2;
            this.paletteCheckBox.Text = "Display multi-column component palette";
            // 
            // gridLabel
            // 
            this.gridLabel.Location = new System.Drawing.Point(8, 24);
            this.gridLabel.Name = "gridLabel";
            this.gridLabel.Size = new System.Drawing.Size(56, 23);
            this.gridLabel.TabIndex = 1;
            this.gridLabel.Text = "Grid Size:";
            // 
            // gridComboBox
            // 
            this.gridComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gridComboBox.Items.AddRange(new object[] {
            "4",
            "6",
            "12"});
            this.gridComboBox.Location = new System.Drawing.Point(65, 21);
            this.gridComboBox.Name = "gridComboBox";
            this.gridComboBox.Size = new System.Drawing.Size(45, 21);
            this.gridComboBox.TabIndex = 0;
            // 
            // buildPage
            // 
            this.buildPage.Controls.Add(this.grpImageBuilder);
            this.buildPage.Controls.Add(this.groupBox1);
            this.buildPage.Controls.Add(this.grpFramework);
            this.buildPage.Controls.Add(this.portsGroupBox);
            this.buildPage.Location = new System.Drawing.Point(4, 22);
            this.buildPage.Name = "buildPage";
            this.buildPage.Size = new System.Drawing.Size(437, 370);
            this.buildPage.TabIndex = 1;
            this.buildPage.Text = "Build";
            // 
            // grpImageBuilder
            // 
            this.grpImageBuilder.Controls.Add(this.txtImageBuilderOptions);
            this.grpImageBuilder.Controls.Add(this.lblImageBuilder);
            this.grpImageBuilder.Location = new System.Drawing.Point(4, 223);
            this.grpImageBuilder.Name = "grpImageBuilder";
            this.grpImageBuilder.Size = new System.Drawing.Size(421, 59);
            this.grpImageBuilder.TabIndex = 6;
            this.grpImageBuilder.TabStop = false;
            this.grpImageBuilder.Text = "Image Builder";
            // 
            // txtImageBuilderOptions
            // 
            this.txtImageBuilderOptions.Location = new System.Drawing.Point(39, 33);
            this.txtImageBuilderOptions.Name = "txtImageBuilderOptions";
            this.txtImageBuilderOptions.Size = new System.Drawing.Size(322, 20);
            this.txtImageBuilderOptions.TabIndex = 7;
            // 
            // lblImageBuilder
            // 
            this.lblImageBuilder.AutoSize = true;
            this.lblImageBuilder.Location = new System.Drawing.Point(38, 17);
            this.lblImageBuilder.Name = "lblImageBuilder";
            this.lblImageBuilder.Size = new System.Drawing.Size(92, 13);
            this.lblImageBuilder.TabIndex = 6;
            this.lblImageBuilder.Text = "Additional Options";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chckBxShowAssemblerWarnings);
            this.groupBox1.Controls.Add(this.chckBxOptimize);
            this.groupBox1.Controls.Add(this.txtAsmOptions);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 129);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(421, 87);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "DSP Assembler";
            // 
            // chckBxShowAssemblerWarnings
            // 
            this.chckBxShowAssemblerWarnings.AutoSize = true;
            this.chckBxShowAssemblerWarnings.Location = new System.Drawing.Point(211, 25);
            this.chckBxShowAssemblerWarnings.Name = "chckBxShowAssemblerWarnings";
            this.chckBxShowAssemblerWarnings.Size = new System.Drawing.Size(152, 17);
            this.chckBxShowAssemblerWarnings.TabIndex = 3;
            this.chckBxShowAssemblerWarnings.Text = "Show Assembler Warnings";
            this.chckBxShowAssemblerWarnings.UseVisualStyleBackColor = true;
            // 
            // chckBxOptimize
            // 
            this.chckBxOptimize.AutoSize = true;
            this.chckBxOptimize.Location = new System.Drawing.Point(9, 25);
            this.chckBxOptimize.Name = "chckBxOptimize";
            this.chckBxOptimize.Size = new System.Drawing.Size(166, 17);
            this.chckBxOptimize.TabIndex = 2;
            this.chckBxOptimize.Text = "Optimize DSP Assembly Code";
            this.chckBxOptimize.UseVisualStyleBackColor = true;
            // 
            // txtAsmOptions
            // 
            this.txtAsmOptions.Location = new System.Drawing.Point(40, 61);
            this.txtAsmOptions.Name = "txtAsmOptions";
            this.txtAsmOptions.Size = new System.Drawing.Size(322, 20);
            this.txtAsmOptions.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(39, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Additional Options";
            // 
            // grpFramework
            // 
            this.grpFramework.Controls.Add(this.radDynamic);
            this.grpFramework.Controls.Add(this.radStatic);
            this.grpFramework.Controls.Add(this.btnBrowse);
            this.grpFramework.Controls.Add(this.txtKeilHome);
            this.grpFramework.Controls.Add(this.labKeil);
            this.grpFramework.Location = new System.Drawing.Point(4, 10);
            this.grpFramework.Name = "grpFramework";
            this.grpFramework.Size = new System.Drawing.Size(421, 110);
            this.grpFramework.TabIndex = 4;
            this.grpFramework.TabStop = false;
            this.grpFramework.Text = "8051 Framework";
            // 
            // radDynamic
            // 
            this.radDynamic.AutoSize = true;
            this.radDynamic.Enabled = false;
            this.radDynamic.Location = new System.Drawing.Point(10, 42);
            this.radDynamic.Name = "radDynamic";
            this.radDynamic.Size = new System.Drawing.Size(321, 17);
            this.radDynamic.TabIndex = 4;
            this.radDynamic.TabStop = true;
            this.radDynamic.Text = "Dynamic - Requires Keil uVision 3 (compiler version 8.0 or later)";
            this.radDynamic.UseVisualStyleBackColor = true;
            this.radDynamic.CheckedChanged += new System.EventHandler(this.radDynamic_CheckedChanged);
            // 
            // radStatic
            // 
            this.radStatic.AutoSize = true;
            this.radStatic.Location = new System.Drawing.Point(10, 19);
            this.radStatic.Name = "radStatic";
            this.radStatic.Size = new System.Drawing.Size(52, 17);
            this.radStatic.TabIndex = 3;
            this.radStatic.TabStop = true;
            this.radStatic.Text = "Static";
            this.radStatic.UseVisualStyleBackColor = true;
            this.radStatic.CheckedChanged += new System.EventHandler(this.radStatic_CheckedChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(381, 77);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(25, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new System.EventHandler(this.compilerBrowseButton_Click);
            // 
            // txtKeilHome
            // 
            this.txtKeilHome.Location = new System.Drawing.Point(31, 80);
            this.txtKeilHome.Name = "txtKeilHome";
            this.txtKeilHome.Size = new System.Drawing.Size(344, 20);
            this.txtKeilHome.TabIndex = 1;
            // 
            // labKeil
            // 
            this.labKeil.Location = new System.Drawing.Point(30, 64);
            this.labKeil.Name = "labKeil";
            this.labKeil.Size = new System.Drawing.Size(112, 22);
            this.labKeil.TabIndex = 0;
            this.labKeil.Text = "Keil Home Directory:";
            // 
            // portsGroupBox
            // 
            this.portsGroupBox.Controls.Add(this.outputComboBox);
            this.portsGroupBox.Controls.Add(this.inputComboBox);
            this.portsGroupBox.Controls.Add(this.OutPortLabel);
            this.portsGroupBox.Controls.Add(this.InPortLabel);
            this.portsGroupBox.Location = new System.Drawing.Point(3, 289);
            this.portsGroupBox.Name = "portsGroupBox";
            this.portsGroupBox.Size = new System.Drawing.Size(421, 72);
            this.portsGroupBox.TabIndex = 3;
            this.portsGroupBox.TabStop = false;
            this.portsGroupBox.Text = "Port Warnings";
            // 
            // outputComboBox
            // 
            this.outputComboBox.Items.AddRange(new object[] {
            "Display error message",
            "Display warning message",
            "Ignore"});
            this.outputComboBox.Location = new System.Drawing.Point(168, 40);
            this.outputComboBox.Name = "outputComboBox";
            this.outputComboBox.Size = new System.Drawing.Size(160, 21);
            this.outputComboBox.TabIndex = 3;
            // 
            // inputComboBox
            // 
            this.inputComboBox.Items.AddRange(new object[] {
            "Display error message",
            "Display warning message",
            "Ignore"});
            this.inputComboBox.Location = new System.Drawing.Point(168, 16);
            this.inputComboBox.Name = "inputComboBox";
            this.inputComboBox.Size = new System.Drawing.Size(160, 21);
            this.inputComboBox.TabIndex = 2;
            // 
            // OutPortLabel
            // 
            this.OutPortLabel.Location = new System.Drawing.Point(16, 40);
            this.OutPortLabel.Name = "OutPortLabel";
            this.OutPortLabel.Size = new System.Drawing.Size(140, 23);
            this.OutPortLabel.TabIndex = 1;
            this.OutPortLabel.Text = "Unconnected output ports:";
            this.OutPortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InPortLabel
            // 
            this.InPortLabel.Location = new System.Drawing.Point(16, 16);
            this.InPortLabel.Name = "InPortLabel";
            this.InPortLabel.Size = new System.Drawing.Size(140, 23);
            this.InPortLabel.TabIndex = 0;
            this.InPortLabel.Text = "Unconnected input ports:";
            this.InPortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // hardwarePage
            // 
            this.hardwarePage.Controls.Add(this.grpI2C);
            this.hardwarePage.Controls.Add(this.epromSizeIntTxt);
            this.hardwarePage.Controls.Add(this.writesCheckBox);
            this.hardwarePage.Controls.Add(this.epromCheckBox);
            this.hardwarePage.Controls.Add(this.sizeLbl);
            this.hardwarePage.Location = new System.Drawing.Point(4, 22);
            this.hardwarePage.Name = "hardwarePage";
            this.hardwarePage.Size = new System.Drawing.Size(437, 370);
            this.hardwarePage.TabIndex = 2;
            this.hardwarePage.Text = "Hardware";
            // 
            // grpI2C
            // 
            this.grpI2C.Controls.Add(this.lblDynamicSampleRate);
            this.grpI2C.Controls.Add(this.nudDynamic);
            this.grpI2C.Controls.Add(this.lblPeekPoke);
            this.grpI2C.Controls.Add(this.nudPeekPoke);
            this.grpI2C.Location = new System.Drawing.Point(8, 264);
            this.grpI2C.Name = "grpI2C";
            this.grpI2C.Size = new System.Drawing.Size(307, 82);
            this.grpI2C.TabIndex = 11;
            this.grpI2C.TabStop = false;
            this.grpI2C.Text = "I²C Address Assignment";
            // 
            // lblDynamicSampleRate
            // 
            this.lblDynamicSampleRate.AutoSize = true;
            this.lblDynamicSampleRate.Location = new System.Drawing.Point(8, 52);
            this.lblDynamicSampleRate.Name = "lblDynamicSampleRate";
            this.lblDynamicSampleRate.Size = new System.Drawing.Size(210, 13);
            this.lblDynamicSampleRate.TabIndex = 3;
            this.lblDynamicSampleRate.Text = "Dynamic Sample Rate Change I²C Register";
            // 
            // nudDynamic
            // 
            this.nudDynamic.Hexadecimal = true;
            this.nudDynamic.Location = new System.Drawing.Point(248, 50);
            this.nudDynamic.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudDynamic.Name = "nudDynamic";
            this.nudDynamic.Size = new System.Drawing.Size(53, 20);
            this.nudDynamic.TabIndex = 2;
            this.nudDynamic.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // lblPeekPoke
            // 
            this.lblPeekPoke.AutoSize = true;
            this.lblPeekPoke.Location = new System.Drawing.Point(8, 26);
            this.lblPeekPoke.Name = "lblPeekPoke";
            this.lblPeekPoke.Size = new System.Drawing.Size(120, 13);
            this.lblPeekPoke.TabIndex = 1;
            this.lblPeekPoke.Text = "Peek/Poke I²C Register";
            // 
            // nudPeekPoke
            // 
            this.nudPeekPoke.Hexadecimal = true;
            this.nudPeekPoke.Location = new System.Drawing.Point(248, 24);
            this.nudPeekPoke.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.nudPeekPoke.Name = "nudPeekPoke";
            this.nudPeekPoke.Size = new System.Drawing.Size(53, 20);
            this.nudPeekPoke.TabIndex = 0;
            this.nudPeekPoke.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            // 
            // epromSizeIntTxt
            // 
            this.epromSizeIntTxt.IntegerValue = ((long)(0));
            this.epromSizeIntTxt.Location = new System.Drawing.Point(136, 24);
            this.epromSizeIntTxt.MinValue = ((long)(0));
            this.epromSizeIntTxt.Name = "epromSizeIntTxt";
            this.epromSizeIntTxt.NegativeInputPendingOnSelectAll = false;
            this.epromSizeIntTxt.NullString = "";
            this.epromSizeIntTxt.NumberGroupSeparator = "";
            this.epromSizeIntTxt.Size = new System.Drawing.Size(82, 20);
            this.epromSizeIntTxt.TabIndex = 7;
            this.epromSizeIntTxt.IntegerValueChanged += new System.EventHandler(this.epromSizeIntTxt_IntegerValueChanged);
            // 
            // writesCheckBox
            // 
            this.writesCheckBox.Location = new System.Drawing.Point(16, 86);
            this.writesCheckBox.Name = "writesCheckBox";
            this.writesCheckBox.Size = new System.Drawing.Size(112, 24);
            this.writesCheckBox.TabIndex = 5;
            this.writesCheckBox.Text = "Verify I2C writes";
            this.writesCheckBox.Visible = false;
            // 
            // epromCheckBox
            // 
            this.epromCheckBox.Location = new System.Drawing.Point(16, 56);
            this.epromCheckBox.Name = "epromCheckBox";
            this.epromCheckBox.Size = new System.Drawing.Size(160, 24);
            this.epromCheckBox.TabIndex = 4;
            this.epromCheckBox.Text = "Verify EPROM downloads";
            // 
            // sizeLbl
            // 
            this.sizeLbl.Location = new System.Drawing.Point(16, 24);
            this.sizeLbl.Name = "sizeLbl";
            this.sizeLbl.Size = new System.Drawing.Size(120, 24);
            this.sizeLbl.TabIndex = 6;
            this.sizeLbl.Text = "EPROM size (bytes):";
            this.sizeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(288, 415);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(376, 415);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.Description = "Keil Home Directory";
            this.folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // OptionsDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(456, 447);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.optionsCtl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OptionsDlg_FormClosing);
            this.Load += new System.EventHandler(this.OptionsDlg_Load);
            this.optionsCtl.ResumeLayout(false);
            this.displayPage.ResumeLayout(false);
            this.buildPage.ResumeLayout(false);
            this.grpImageBuilder.ResumeLayout(false);
            this.grpImageBuilder.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpFramework.ResumeLayout(false);
            this.grpFramework.PerformLayout();
            this.portsGroupBox.ResumeLayout(false);
            this.hardwarePage.ResumeLayout(false);
            this.hardwarePage.PerformLayout();
            this.grpI2C.ResumeLayout(false);
            this.grpI2C.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDynamic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPeekPoke)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epromSizeIntTxt)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#region Update Available Options on Load

		/// <summary>
		/// Runs before the dialog is first shown, so the controls reflect the current main-form
		/// settings each time a new dialog opens.
		/// </summary>
		private void OptionsDlg_Load(object sender, System.EventArgs e)
		{
			// Initialize the grid size combo box with current grid size value.
			gridComboBox.SelectedIndex=gridComboBox.FindString(Convert.ToString(Jaltetro.mainForm.GridSize));
			// Set the checkbox which controls multi-column palette based on current value.
			paletteCheckBox.Checked=Jaltetro.mainForm.MultiColumnPalette;
			// Set project property for keil directory
			txtKeilHome.Text=Jaltetro.mainForm.KeilCompilerPath;
			// Initialize the input/output port warning message type
			inputComboBox.SelectedIndex=(int) Jaltetro.mainForm.InputPortMsg;
			// The item order "error, warning, ignore" must match the numeric values of
			// PortMessageType, because the index is cast straight from the enum and back in
			// btnOk_Click.
			outputComboBox.SelectedIndex=(int) Jaltetro.mainForm.OutputPortMsg;
			// Initialize EPROM and I2C stuff
			epromCheckBox.Checked=Jaltetro.mainForm.VerifyEPROM;
			writesCheckBox.Checked=Jaltetro.mainForm.VerifyI2C;
			epromSizeIntTxt.Text=Jaltetro.mainForm.EpromSize.ToString();
			// Initialize project framework
			radStatic.Checked=Jaltetro.mainForm.Static8051Framework;
			// Both radios and the Keil controls are set directly here rather than left to the
			// CheckedChanged handlers, so the enabled state is right even if no event fires.
			radDynamic.Checked=!Jaltetro.mainForm.Static8051Framework;
			labKeil.Enabled=!Jaltetro.mainForm.Static8051Framework;
			txtKeilHome.Enabled=!Jaltetro.mainForm.Static8051Framework;
			btnBrowse.Enabled=!Jaltetro.mainForm.Static8051Framework;
			txtAsmOptions.Text=Jaltetro.mainForm.DspAsmOptions;
			txtImageBuilderOptions.Text=Jaltetro.mainForm.ImageBuilderOptions;
			// The value must lie between 0 and 255, the control's range, or assigning Value
			// throws.
			nudPeekPoke.Value=(decimal)Jaltetro.mainForm.OptionsPeekPokeI2CRegister;
			nudDynamic.Value=(decimal)Jaltetro.mainForm.OptionsDynamicSampleRateChangeRegister;
			integerHexCheckBox.Checked=Jaltetro.mainForm.IntegerHexDisplay;
			fixedPointCheckBox.Checked=Jaltetro.mainForm.FixedPtHexDisplay;

			chckBxOptimize.Checked=Jaltetro.mainForm.OptionsOptimizeDSPAssembler;
			chckBxShowAssemblerWarnings.Checked=Jaltetro.mainForm.OptionsShowDSPAssemblerWarnings;
		}

		#endregion
		#region OK Button for Applying Options

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Transfer the dialog box to the main form.
			string newGrid=gridComboBox.SelectedItem as string;
			// FindString in Load matches by prefix, so a grid size of 1 selects "12". If nothing
			// matched, SelectedItem is null and Convert.ToInt16 returns 0.
			Jaltetro.mainForm.GridSize=Convert.ToInt16(newGrid);
			Jaltetro.mainForm.MultiColumnPalette=paletteCheckBox.Checked;
			Jaltetro.mainForm.KeilCompilerPath=txtKeilHome.Text;
			// These combo boxes allow typed text, so SelectedIndex can be -1, and that value is
			// cast into the enum unchanged.
			Jaltetro.mainForm.InputPortMsg=(Jaltetro.PortMessageType) inputComboBox.SelectedIndex;
			Jaltetro.mainForm.OutputPortMsg=(Jaltetro.PortMessageType) outputComboBox.SelectedIndex;
			Jaltetro.mainForm.VerifyEPROM=epromCheckBox.Checked;
			Jaltetro.mainForm.VerifyI2C=writesCheckBox.Checked;
			Jaltetro.mainForm.DspAsmOptions=txtAsmOptions.Text;
			Jaltetro.mainForm.ImageBuilderOptions=txtImageBuilderOptions.Text;
			// The decimal-to-byte casts fit because both up-down controls are limited to 0–255.
			Jaltetro.mainForm.OptionsPeekPokeI2CRegister=(byte)nudPeekPoke.Value;
			Jaltetro.mainForm.OptionsDynamicSampleRateChangeRegister=(byte)nudDynamic.Value;
			// Called after MultiColumnPalette is assigned, so the palette is rebuilt with the new
			// column setting.
			Jaltetro.mainForm.SetComponentPaletteDisplay();
			Jaltetro.mainForm.IntegerHexDisplay=integerHexCheckBox.Checked;
			Jaltetro.mainForm.FixedPtHexDisplay=fixedPointCheckBox.Checked;
			Jaltetro.mainForm.OptionsOptimizeDSPAssembler=chckBxOptimize.Checked;
			Jaltetro.mainForm.OptionsShowDSPAssemblerWarnings=chckBxShowAssemblerWarnings.Checked;

			// If the framework has changed then set all the diagrams dirty to
			// force regeneration of code with new framework.
			if(Jaltetro.mainForm.Static8051Framework!=radStatic.Checked)
			{
				foreach(Form childForm in Jaltetro.mainForm.MdiChildren)
				{
					// MDI children that are not DiagramForm instances are skipped.
					DiagramForm diagForm=childForm as DiagramForm;
					if(diagForm!=null)
						diagForm.Diagram.Model.Modified=true;
				}
			}
			// This must come after the comparison above; assigning it first would make the old and
			// new values always equal, so no diagram would be marked modified.
			Jaltetro.mainForm.Static8051Framework=radStatic.Checked;
		}

		#endregion
		#region Browse Dialog Buttons

		private void compilerBrowseButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(folderBrowserDialog.ShowDialog(this)==DialogResult.OK)
				{
					txtKeilHome.Text=folderBrowserDialog.SelectedPath;
				}
			}
			catch (IOException ex)
			{
				// Only IOException is caught and shown; other exceptions from the folder dialog
				// propagate.
				MessageBox.Show(this,ex.Message);
			}


		}

		/// <summary>
		/// Both radio handlers test radStatic alone: checking one radio unchecks the other, so
		/// either event yields the same enabled state.
		/// </summary>
		private void radStatic_CheckedChanged(object sender, EventArgs e)
		{
			labKeil.Enabled=!radStatic.Checked;
			txtKeilHome.Enabled=!radStatic.Checked;
			btnBrowse.Enabled=!radStatic.Checked;
		}

		private void radDynamic_CheckedChanged(object sender, EventArgs e)
		{
			labKeil.Enabled=!radStatic.Checked;
			txtKeilHome.Enabled=!radStatic.Checked;
			btnBrowse.Enabled=!radStatic.Checked;
		}

		#endregion

		private void OptionsDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Raised for every close, including Cancel and the title-bar button. Setting e.Cancel
			// keeps the dialog open, but OK's values have already been applied by then.
			if ( radDynamic.Checked && String.IsNullOrEmpty( txtKeilHome.Text ) )
			{
				MessageBox.Show( "Keil Home Directory must be defined when Dynamic Framework is chosen", "Missing Information", MessageBoxButtons.OK, MessageBoxIcon.Stop );
				e.Cancel = true;
			}
		}

		private void epromSizeIntTxt_IntegerValueChanged( object sender, EventArgs e )
		{
			// Writes through immediately rather than on OK. The long IntegerValue is narrowed to
			// int.
			Jaltetro.mainForm.EpromSize = ( int )epromSizeIntTxt.IntegerValue;
		}
	}
}
