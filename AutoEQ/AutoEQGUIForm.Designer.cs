namespace AutoEq_ns
{
    partial class AutoEQGUIForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.speakerResponseLabel = new System.Windows.Forms.Label();
            this.speakerResponseTextBox = new System.Windows.Forms.TextBox();
            this.browseSpekaerButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.filtersTextBox = new System.Windows.Forms.TextBox();
            this.closeButton = new System.Windows.Forms.Button();
            this.drawButton = new System.Windows.Forms.Button();
            this.writeButton = new System.Windows.Forms.Button();
            this.targetResponselabel = new System.Windows.Forms.Label();
            this.targetResponseTextBox = new System.Windows.Forms.TextBox();
            this.targetResponseGroupBox = new System.Windows.Forms.GroupBox();
            this.resetTargetButton = new System.Windows.Forms.Button();
            this.saveTargetButton = new System.Windows.Forms.Button();
            this.browseTargetButton = new System.Windows.Forms.Button();
            this.normalize1KHzCheckBox = new System.Windows.Forms.CheckBox();
            this.speakerResponseGroupBox = new System.Windows.Forms.GroupBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.resetFiltersAddrButton = new System.Windows.Forms.Button();
            this.biquadMsgLabel = new System.Windows.Forms.Label();
            this.filter7AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter6AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter5AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter4AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter3AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter2AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter1AddrTextBox = new System.Windows.Forms.TextBox();
            this.filter7AddrLabel = new System.Windows.Forms.Label();
            this.filter6AddrLabel = new System.Windows.Forms.Label();
            this.filter5AddrLabel = new System.Windows.Forms.Label();
            this.filter4AddrLabel = new System.Windows.Forms.Label();
            this.filter3AddrLabel = new System.Windows.Forms.Label();
            this.filter2AddrLabel = new System.Windows.Forms.Label();
            this.filter1AddrLabel = new System.Windows.Forms.Label();
            this.numFilterLabel = new System.Windows.Forms.Label();
            this.numFiltersComboBox = new System.Windows.Forms.ComboBox();
            this.targetResponseGroupBox.SuspendLayout();
            this.speakerResponseGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // speakerResponseLabel
            // 
            this.speakerResponseLabel.AutoSize = true;
            this.speakerResponseLabel.Location = new System.Drawing.Point(6, 23);
            this.speakerResponseLabel.Name = "speakerResponseLabel";
            this.speakerResponseLabel.Size = new System.Drawing.Size(26, 13);
            this.speakerResponseLabel.TabIndex = 0;
            this.speakerResponseLabel.Text = "File:";
            // 
            // speakerResponseTextBox
            // 
            this.speakerResponseTextBox.Location = new System.Drawing.Point(38, 21);
            this.speakerResponseTextBox.Name = "speakerResponseTextBox";
            this.speakerResponseTextBox.ReadOnly = true;
            this.speakerResponseTextBox.Size = new System.Drawing.Size(443, 20);
            this.speakerResponseTextBox.TabIndex = 1;
            // 
            // browseSpekaerButton
            // 
            this.browseSpekaerButton.Location = new System.Drawing.Point(406, 47);
            this.browseSpekaerButton.Name = "browseSpekaerButton";
            this.browseSpekaerButton.Size = new System.Drawing.Size(75, 23);
            this.browseSpekaerButton.TabIndex = 2;
            this.browseSpekaerButton.Text = "&Browse...";
            this.browseSpekaerButton.UseVisualStyleBackColor = true;
            this.browseSpekaerButton.Click += new System.EventHandler(this.browseSpeakerButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 211);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Generated Filters:";
            // 
            // filtersTextBox
            // 
            this.filtersTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.filtersTextBox.Location = new System.Drawing.Point(12, 228);
            this.filtersTextBox.Multiline = true;
            this.filtersTextBox.Name = "filtersTextBox";
            this.filtersTextBox.ReadOnly = true;
            this.filtersTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.filtersTextBox.Size = new System.Drawing.Size(492, 125);
            this.filtersTextBox.TabIndex = 3;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(402, 369);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 8;
            this.closeButton.Text = "&Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // drawButton
            // 
            this.drawButton.Location = new System.Drawing.Point(228, 369);
            this.drawButton.Name = "drawButton";
            this.drawButton.Size = new System.Drawing.Size(75, 23);
            this.drawButton.TabIndex = 6;
            this.drawButton.Text = "&Draw";
            this.drawButton.UseVisualStyleBackColor = true;
            this.drawButton.Click += new System.EventHandler(this.drawButton_Click);
            // 
            // writeButton
            // 
            this.writeButton.Location = new System.Drawing.Point(315, 369);
            this.writeButton.Name = "writeButton";
            this.writeButton.Size = new System.Drawing.Size(75, 23);
            this.writeButton.TabIndex = 7;
            this.writeButton.Text = "&Write";
            this.writeButton.UseVisualStyleBackColor = true;
            this.writeButton.Click += new System.EventHandler(this.writeButton_Click);
            // 
            // targetResponselabel
            // 
            this.targetResponselabel.AutoSize = true;
            this.targetResponselabel.Location = new System.Drawing.Point(6, 23);
            this.targetResponselabel.Name = "targetResponselabel";
            this.targetResponselabel.Size = new System.Drawing.Size(26, 13);
            this.targetResponselabel.TabIndex = 0;
            this.targetResponselabel.Text = "File:";
            // 
            // targetResponseTextBox
            // 
            this.targetResponseTextBox.Location = new System.Drawing.Point(38, 21);
            this.targetResponseTextBox.Name = "targetResponseTextBox";
            this.targetResponseTextBox.ReadOnly = true;
            this.targetResponseTextBox.Size = new System.Drawing.Size(443, 20);
            this.targetResponseTextBox.TabIndex = 1;
            // 
            // targetResponseGroupBox
            // 
            this.targetResponseGroupBox.Controls.Add(this.resetTargetButton);
            this.targetResponseGroupBox.Controls.Add(this.saveTargetButton);
            this.targetResponseGroupBox.Controls.Add(this.browseTargetButton);
            this.targetResponseGroupBox.Controls.Add(this.targetResponseTextBox);
            this.targetResponseGroupBox.Controls.Add(this.targetResponselabel);
            this.targetResponseGroupBox.Location = new System.Drawing.Point(12, 101);
            this.targetResponseGroupBox.Name = "targetResponseGroupBox";
            this.targetResponseGroupBox.Size = new System.Drawing.Size(494, 107);
            this.targetResponseGroupBox.TabIndex = 1;
            this.targetResponseGroupBox.TabStop = false;
            this.targetResponseGroupBox.Text = " Target Response: ";
            // 
            // resetTargetButton
            // 
            this.resetTargetButton.Location = new System.Drawing.Point(236, 48);
            this.resetTargetButton.Name = "resetTargetButton";
            this.resetTargetButton.Size = new System.Drawing.Size(75, 23);
            this.resetTargetButton.TabIndex = 6;
            this.resetTargetButton.Text = "&Reset";
            this.resetTargetButton.UseVisualStyleBackColor = true;
            this.resetTargetButton.Click += new System.EventHandler(this.resetTargetButton_Click);
            // 
            // saveTargetButton
            // 
            this.saveTargetButton.Location = new System.Drawing.Point(321, 48);
            this.saveTargetButton.Name = "saveTargetButton";
            this.saveTargetButton.Size = new System.Drawing.Size(75, 23);
            this.saveTargetButton.TabIndex = 7;
            this.saveTargetButton.Text = "&Save...";
            this.saveTargetButton.UseVisualStyleBackColor = true;
            this.saveTargetButton.Click += new System.EventHandler(this.saveTargetButton_Click);
            // 
            // browseTargetButton
            // 
            this.browseTargetButton.Location = new System.Drawing.Point(406, 48);
            this.browseTargetButton.Name = "browseTargetButton";
            this.browseTargetButton.Size = new System.Drawing.Size(75, 23);
            this.browseTargetButton.TabIndex = 8;
            this.browseTargetButton.Text = "Br&owse...";
            this.browseTargetButton.UseVisualStyleBackColor = true;
            this.browseTargetButton.Click += new System.EventHandler(this.browseTargetButton_Click);
            // 
            // normalize1KHzCheckBox
            // 
            this.normalize1KHzCheckBox.AutoSize = true;
            this.normalize1KHzCheckBox.Location = new System.Drawing.Point(9, 60);
            this.normalize1KHzCheckBox.Name = "normalize1KHzCheckBox";
            this.normalize1KHzCheckBox.Size = new System.Drawing.Size(264, 17);
            this.normalize1KHzCheckBox.TabIndex = 5;
            this.normalize1KHzCheckBox.Text = "Normalize to 1 KHz (or data point closest to 1 KHz)";
            this.normalize1KHzCheckBox.UseVisualStyleBackColor = true;
            this.normalize1KHzCheckBox.Click += new System.EventHandler(this.normalize1KHzCheckBox_CheckedChanged);
            // 
            // speakerResponseGroupBox
            // 
            this.speakerResponseGroupBox.Controls.Add(this.speakerResponseTextBox);
            this.speakerResponseGroupBox.Controls.Add(this.speakerResponseLabel);
            this.speakerResponseGroupBox.Controls.Add(this.browseSpekaerButton);
            this.speakerResponseGroupBox.Controls.Add(this.normalize1KHzCheckBox);
            this.speakerResponseGroupBox.Location = new System.Drawing.Point(12, 12);
            this.speakerResponseGroupBox.Name = "speakerResponseGroupBox";
            this.speakerResponseGroupBox.Size = new System.Drawing.Size(494, 83);
            this.speakerResponseGroupBox.TabIndex = 0;
            this.speakerResponseGroupBox.TabStop = false;
            this.speakerResponseGroupBox.Text = "Speaker Response: ";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.resetFiltersAddrButton);
            this.groupBox1.Controls.Add(this.biquadMsgLabel);
            this.groupBox1.Controls.Add(this.filter7AddrTextBox);
            this.groupBox1.Controls.Add(this.filter6AddrTextBox);
            this.groupBox1.Controls.Add(this.filter5AddrTextBox);
            this.groupBox1.Controls.Add(this.filter4AddrTextBox);
            this.groupBox1.Controls.Add(this.filter3AddrTextBox);
            this.groupBox1.Controls.Add(this.filter2AddrTextBox);
            this.groupBox1.Controls.Add(this.filter1AddrTextBox);
            this.groupBox1.Controls.Add(this.filter7AddrLabel);
            this.groupBox1.Controls.Add(this.filter6AddrLabel);
            this.groupBox1.Controls.Add(this.filter5AddrLabel);
            this.groupBox1.Controls.Add(this.filter4AddrLabel);
            this.groupBox1.Controls.Add(this.filter3AddrLabel);
            this.groupBox1.Controls.Add(this.filter2AddrLabel);
            this.groupBox1.Controls.Add(this.filter1AddrLabel);
            this.groupBox1.Controls.Add(this.numFilterLabel);
            this.groupBox1.Controls.Add(this.numFiltersComboBox);
            this.groupBox1.Location = new System.Drawing.Point(522, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(168, 341);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " BiQuad Filter Option: ";
            // 
            // resetFiltersAddrButton
            // 
            this.resetFiltersAddrButton.Location = new System.Drawing.Point(15, 303);
            this.resetFiltersAddrButton.Name = "resetFiltersAddrButton";
            this.resetFiltersAddrButton.Size = new System.Drawing.Size(137, 23);
            this.resetFiltersAddrButton.TabIndex = 18;
            this.resetFiltersAddrButton.Text = "Reset Filters Address";
            this.resetFiltersAddrButton.UseVisualStyleBackColor = true;
            this.resetFiltersAddrButton.Click += new System.EventHandler(this.resetFiltersAddrButton_Click);
            // 
            // biquadMsgLabel
            // 
            this.biquadMsgLabel.AutoSize = true;
            this.biquadMsgLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.biquadMsgLabel.Location = new System.Drawing.Point(12, 65);
            this.biquadMsgLabel.Name = "biquadMsgLabel";
            this.biquadMsgLabel.Size = new System.Drawing.Size(144, 13);
            this.biquadMsgLabel.TabIndex = 17;
            this.biquadMsgLabel.Text = "NOTE: Use hex number.";
            // 
            // filter7AddrTextBox
            // 
            this.filter7AddrTextBox.Enabled = false;
            this.filter7AddrTextBox.Location = new System.Drawing.Point(107, 256);
            this.filter7AddrTextBox.MaxLength = 2;
            this.filter7AddrTextBox.Name = "filter7AddrTextBox";
            this.filter7AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter7AddrTextBox.TabIndex = 15;
            this.filter7AddrTextBox.Tag = "7";
            this.filter7AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter7AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter6AddrTextBox
            // 
            this.filter6AddrTextBox.Enabled = false;
            this.filter6AddrTextBox.Location = new System.Drawing.Point(107, 228);
            this.filter6AddrTextBox.MaxLength = 2;
            this.filter6AddrTextBox.Name = "filter6AddrTextBox";
            this.filter6AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter6AddrTextBox.TabIndex = 13;
            this.filter6AddrTextBox.Tag = "6";
            this.filter6AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter6AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter5AddrTextBox
            // 
            this.filter5AddrTextBox.Enabled = false;
            this.filter5AddrTextBox.Location = new System.Drawing.Point(107, 200);
            this.filter5AddrTextBox.MaxLength = 2;
            this.filter5AddrTextBox.Name = "filter5AddrTextBox";
            this.filter5AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter5AddrTextBox.TabIndex = 11;
            this.filter5AddrTextBox.Tag = "5";
            this.filter5AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter5AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter4AddrTextBox
            // 
            this.filter4AddrTextBox.Enabled = false;
            this.filter4AddrTextBox.Location = new System.Drawing.Point(107, 172);
            this.filter4AddrTextBox.MaxLength = 2;
            this.filter4AddrTextBox.Name = "filter4AddrTextBox";
            this.filter4AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter4AddrTextBox.TabIndex = 9;
            this.filter4AddrTextBox.Tag = "4";
            this.filter4AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter4AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter3AddrTextBox
            // 
            this.filter3AddrTextBox.Enabled = false;
            this.filter3AddrTextBox.Location = new System.Drawing.Point(107, 144);
            this.filter3AddrTextBox.MaxLength = 2;
            this.filter3AddrTextBox.Name = "filter3AddrTextBox";
            this.filter3AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter3AddrTextBox.TabIndex = 7;
            this.filter3AddrTextBox.Tag = "3";
            this.filter3AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter3AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter2AddrTextBox
            // 
            this.filter2AddrTextBox.Enabled = false;
            this.filter2AddrTextBox.Location = new System.Drawing.Point(107, 116);
            this.filter2AddrTextBox.MaxLength = 2;
            this.filter2AddrTextBox.Name = "filter2AddrTextBox";
            this.filter2AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter2AddrTextBox.TabIndex = 5;
            this.filter2AddrTextBox.Tag = "2";
            this.filter2AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter2AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter1AddrTextBox
            // 
            this.filter1AddrTextBox.Enabled = false;
            this.filter1AddrTextBox.Location = new System.Drawing.Point(107, 88);
            this.filter1AddrTextBox.MaxLength = 2;
            this.filter1AddrTextBox.Name = "filter1AddrTextBox";
            this.filter1AddrTextBox.Size = new System.Drawing.Size(45, 20);
            this.filter1AddrTextBox.TabIndex = 3;
            this.filter1AddrTextBox.Tag = "1";
            this.filter1AddrTextBox.Leave += new System.EventHandler(this.filtersAddrTextBox_Leave);
            this.filter1AddrTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filtersAddrTextBox_KeyPress);
            // 
            // filter7AddrLabel
            // 
            this.filter7AddrLabel.AutoSize = true;
            this.filter7AddrLabel.Enabled = false;
            this.filter7AddrLabel.Location = new System.Drawing.Point(12, 259);
            this.filter7AddrLabel.Name = "filter7AddrLabel";
            this.filter7AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter7AddrLabel.TabIndex = 14;
            this.filter7AddrLabel.Text = "Filter-7 Address:";
            // 
            // filter6AddrLabel
            // 
            this.filter6AddrLabel.AutoSize = true;
            this.filter6AddrLabel.Enabled = false;
            this.filter6AddrLabel.Location = new System.Drawing.Point(12, 231);
            this.filter6AddrLabel.Name = "filter6AddrLabel";
            this.filter6AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter6AddrLabel.TabIndex = 12;
            this.filter6AddrLabel.Text = "Filter-6 Address:";
            // 
            // filter5AddrLabel
            // 
            this.filter5AddrLabel.AutoSize = true;
            this.filter5AddrLabel.Enabled = false;
            this.filter5AddrLabel.Location = new System.Drawing.Point(12, 203);
            this.filter5AddrLabel.Name = "filter5AddrLabel";
            this.filter5AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter5AddrLabel.TabIndex = 10;
            this.filter5AddrLabel.Text = "Filter-5 Address:";
            // 
            // filter4AddrLabel
            // 
            this.filter4AddrLabel.AutoSize = true;
            this.filter4AddrLabel.Enabled = false;
            this.filter4AddrLabel.Location = new System.Drawing.Point(12, 175);
            this.filter4AddrLabel.Name = "filter4AddrLabel";
            this.filter4AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter4AddrLabel.TabIndex = 8;
            this.filter4AddrLabel.Text = "Filter-4 Address:";
            // 
            // filter3AddrLabel
            // 
            this.filter3AddrLabel.AutoSize = true;
            this.filter3AddrLabel.Enabled = false;
            this.filter3AddrLabel.Location = new System.Drawing.Point(12, 147);
            this.filter3AddrLabel.Name = "filter3AddrLabel";
            this.filter3AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter3AddrLabel.TabIndex = 6;
            this.filter3AddrLabel.Text = "Filter-3 Address:";
            // 
            // filter2AddrLabel
            // 
            this.filter2AddrLabel.AutoSize = true;
            this.filter2AddrLabel.Enabled = false;
            this.filter2AddrLabel.Location = new System.Drawing.Point(12, 119);
            this.filter2AddrLabel.Name = "filter2AddrLabel";
            this.filter2AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter2AddrLabel.TabIndex = 4;
            this.filter2AddrLabel.Text = "Filter-2 Address:";
            // 
            // filter1AddrLabel
            // 
            this.filter1AddrLabel.AutoSize = true;
            this.filter1AddrLabel.Enabled = false;
            this.filter1AddrLabel.Location = new System.Drawing.Point(12, 91);
            this.filter1AddrLabel.Name = "filter1AddrLabel";
            this.filter1AddrLabel.Size = new System.Drawing.Size(82, 13);
            this.filter1AddrLabel.TabIndex = 2;
            this.filter1AddrLabel.Text = "Filter-1 Address:";
            // 
            // numFilterLabel
            // 
            this.numFilterLabel.AutoSize = true;
            this.numFilterLabel.Location = new System.Drawing.Point(12, 23);
            this.numFilterLabel.Name = "numFilterLabel";
            this.numFilterLabel.Size = new System.Drawing.Size(89, 13);
            this.numFilterLabel.TabIndex = 0;
            this.numFilterLabel.Text = "Number of Filters:";
            // 
            // numFiltersComboBox
            // 
            this.numFiltersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.numFiltersComboBox.FormattingEnabled = true;
            this.numFiltersComboBox.Location = new System.Drawing.Point(107, 19);
            this.numFiltersComboBox.Name = "numFiltersComboBox";
            this.numFiltersComboBox.Size = new System.Drawing.Size(45, 21);
            this.numFiltersComboBox.TabIndex = 1;
            this.numFiltersComboBox.SelectedIndexChanged += new System.EventHandler(this.numFiltersComboBox_SelectedIndexChanged);
            // 
            // AutoEQGUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(705, 404);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.targetResponseGroupBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.speakerResponseGroupBox);
            this.Controls.Add(this.writeButton);
            this.Controls.Add(this.drawButton);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.filtersTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AutoEQGUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AutoEQ GUI";
            this.Load += new System.EventHandler(this.AutoEQGUIForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AutoEQGUIForm_FormClosing);
            this.targetResponseGroupBox.ResumeLayout(false);
            this.targetResponseGroupBox.PerformLayout();
            this.speakerResponseGroupBox.ResumeLayout(false);
            this.speakerResponseGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label speakerResponseLabel;
        private System.Windows.Forms.TextBox speakerResponseTextBox;
        private System.Windows.Forms.Button browseSpekaerButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox filtersTextBox;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button drawButton;
        private System.Windows.Forms.Button writeButton;
        private System.Windows.Forms.Label targetResponselabel;
        private System.Windows.Forms.TextBox targetResponseTextBox;
        private System.Windows.Forms.GroupBox targetResponseGroupBox;
        private System.Windows.Forms.GroupBox speakerResponseGroupBox;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label numFilterLabel;
        private System.Windows.Forms.ComboBox numFiltersComboBox;
        private System.Windows.Forms.Label filter1AddrLabel;
        private System.Windows.Forms.TextBox filter1AddrTextBox;
        private System.Windows.Forms.TextBox filter7AddrTextBox;
        private System.Windows.Forms.TextBox filter6AddrTextBox;
        private System.Windows.Forms.TextBox filter5AddrTextBox;
        private System.Windows.Forms.TextBox filter4AddrTextBox;
        private System.Windows.Forms.TextBox filter3AddrTextBox;
        private System.Windows.Forms.TextBox filter2AddrTextBox;
        private System.Windows.Forms.Label filter7AddrLabel;
        private System.Windows.Forms.Label filter6AddrLabel;
        private System.Windows.Forms.Label filter5AddrLabel;
        private System.Windows.Forms.Label filter4AddrLabel;
        private System.Windows.Forms.Label filter3AddrLabel;
        private System.Windows.Forms.Label filter2AddrLabel;
        private System.Windows.Forms.Label biquadMsgLabel;
        private System.Windows.Forms.Button resetFiltersAddrButton;
        private System.Windows.Forms.Button resetTargetButton;
        private System.Windows.Forms.Button saveTargetButton;
        private System.Windows.Forms.Button browseTargetButton;
        private System.Windows.Forms.CheckBox normalize1KHzCheckBox;
    }
}
