namespace DRCGUI
{
    partial class frmMDRCSlider
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        #region Windows Form Designer generated code
        
		 protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rateGBox = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.timeSliderReleaseRate = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.releaseAddr = new System.Windows.Forms.TextBox();
			this.lblReleaseRateMs = new System.Windows.Forms.Label();
			this.txtReleaseRateMs = new System.Windows.Forms.TextBox();
			this.lblReleaseRateHex = new System.Windows.Forms.Label();
			this.txtReleaseRate = new System.Windows.Forms.TextBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.timeSliderAttackRate = new System.Windows.Forms.TrackBar();
			this.label3 = new System.Windows.Forms.Label();
			this.attackAddr = new System.Windows.Forms.TextBox();
			this.lblAttackRateMs = new System.Windows.Forms.Label();
			this.txtAttackRateMs = new System.Windows.Forms.TextBox();
			this.lblAttackRateHex = new System.Windows.Forms.Label();
			this.txtAttackRate = new System.Windows.Forms.TextBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.softeningAddr = new System.Windows.Forms.TextBox();
			this.timeSliderSofteningFilterRate = new System.Windows.Forms.TrackBar();
			this.lblSofteningFilterRateMs = new System.Windows.Forms.Label();
			this.txtSofteningFilterRateMs = new System.Windows.Forms.TextBox();
			this.lblSofteningFilterRateHex = new System.Windows.Forms.Label();
			this.txtSofteningFilterRate = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.thresholdAddr = new System.Windows.Forms.TextBox();
			this.lblThresHelp = new System.Windows.Forms.Label();
			this.txtThresholdDb = new System.Windows.Forms.TextBox();
			this.lblThresholdHelp = new System.Windows.Forms.Label();
			this.txtThreshold = new System.Windows.Forms.TextBox();
			this.trackThreshold = new System.Windows.Forms.TrackBar();
			this.groupBox1.SuspendLayout();
			this.rateGBox.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderReleaseRate)).BeginInit();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderAttackRate)).BeginInit();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderSofteningFilterRate)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackThreshold)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rateGBox);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Location = new System.Drawing.Point(12, 10);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(656, 337);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// rateGBox
			// 
			this.rateGBox.Controls.Add(this.groupBox5);
			this.rateGBox.Controls.Add(this.groupBox7);
			this.rateGBox.Controls.Add(this.groupBox6);
			this.rateGBox.Location = new System.Drawing.Point(171, 13);
			this.rateGBox.Name = "rateGBox";
			this.rateGBox.Size = new System.Drawing.Size(470, 318);
			this.rateGBox.TabIndex = 1;
			this.rateGBox.TabStop = false;
			this.rateGBox.Text = "Rate";
			this.rateGBox.Visible = false;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.timeSliderReleaseRate);
			this.groupBox5.Controls.Add(this.label4);
			this.groupBox5.Controls.Add(this.releaseAddr);
			this.groupBox5.Controls.Add(this.lblReleaseRateMs);
			this.groupBox5.Controls.Add(this.txtReleaseRateMs);
			this.groupBox5.Controls.Add(this.lblReleaseRateHex);
			this.groupBox5.Controls.Add(this.txtReleaseRate);
			this.groupBox5.Location = new System.Drawing.Point(312, 19);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(145, 285);
			this.groupBox5.TabIndex = 12;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Release";
			// 
			// timeSliderReleaseRate
			// 
			this.timeSliderReleaseRate.Location = new System.Drawing.Point(7, 22);
			this.timeSliderReleaseRate.Maximum = 655360;
			this.timeSliderReleaseRate.Minimum = 3;
			this.timeSliderReleaseRate.Name = "timeSliderReleaseRate";
			this.timeSliderReleaseRate.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.timeSliderReleaseRate.Size = new System.Drawing.Size(45, 254);
			this.timeSliderReleaseRate.TabIndex = 22;
			this.timeSliderReleaseRate.Value = 16;
			this.timeSliderReleaseRate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.timeSliderReleaseRate_KeyUp);
			this.timeSliderReleaseRate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timeSliderReleaseRate_MouseUp);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(58, 63);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 12);
			this.label4.TabIndex = 21;
			this.label4.Text = "(Writing to Addr)";
			// 
			// releaseAddr
			// 
			this.releaseAddr.Location = new System.Drawing.Point(57, 40);
			this.releaseAddr.MaxLength = 8;
			this.releaseAddr.Name = "releaseAddr";
			this.releaseAddr.ReadOnly = true;
			this.releaseAddr.Size = new System.Drawing.Size(70, 20);
			this.releaseAddr.TabIndex = 20;
			// 
			// lblReleaseRateMs
			// 
			this.lblReleaseRateMs.AutoSize = true;
			this.lblReleaseRateMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReleaseRateMs.Location = new System.Drawing.Point(95, 173);
			this.lblReleaseRateMs.Name = "lblReleaseRateMs";
			this.lblReleaseRateMs.Size = new System.Drawing.Size(34, 12);
			this.lblReleaseRateMs.TabIndex = 11;
			this.lblReleaseRateMs.Text = "(In ms)";
			// 
			// txtReleaseRateMs
			// 
			this.txtReleaseRateMs.Location = new System.Drawing.Point(59, 149);
			this.txtReleaseRateMs.MaxLength = 8;
			this.txtReleaseRateMs.Name = "txtReleaseRateMs";
			this.txtReleaseRateMs.ReadOnly = true;
			this.txtReleaseRateMs.Size = new System.Drawing.Size(74, 20);
			this.txtReleaseRateMs.TabIndex = 10;
			// 
			// lblReleaseRateHex
			// 
			this.lblReleaseRateHex.AutoSize = true;
			this.lblReleaseRateHex.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblReleaseRateHex.Location = new System.Drawing.Point(95, 128);
			this.lblReleaseRateHex.Name = "lblReleaseRateHex";
			this.lblReleaseRateHex.Size = new System.Drawing.Size(38, 12);
			this.lblReleaseRateHex.TabIndex = 8;
			this.lblReleaseRateHex.Text = "(In Hex)";
			// 
			// txtReleaseRate
			// 
			this.txtReleaseRate.Location = new System.Drawing.Point(60, 104);
			this.txtReleaseRate.MaxLength = 8;
			this.txtReleaseRate.Name = "txtReleaseRate";
			this.txtReleaseRate.Size = new System.Drawing.Size(74, 20);
			this.txtReleaseRate.TabIndex = 6;
			this.txtReleaseRate.Leave += new System.EventHandler(this.txtReleaseRate_Leave);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.timeSliderAttackRate);
			this.groupBox7.Controls.Add(this.label3);
			this.groupBox7.Controls.Add(this.attackAddr);
			this.groupBox7.Controls.Add(this.lblAttackRateMs);
			this.groupBox7.Controls.Add(this.txtAttackRateMs);
			this.groupBox7.Controls.Add(this.lblAttackRateHex);
			this.groupBox7.Controls.Add(this.txtAttackRate);
			this.groupBox7.Location = new System.Drawing.Point(158, 19);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(144, 285);
			this.groupBox7.TabIndex = 1;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Attack";
			// 
			// timeSliderAttackRate
			// 
			this.timeSliderAttackRate.Location = new System.Drawing.Point(6, 19);
			this.timeSliderAttackRate.Maximum = 655360;
			this.timeSliderAttackRate.Minimum = 16;
			this.timeSliderAttackRate.Name = "timeSliderAttackRate";
			this.timeSliderAttackRate.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.timeSliderAttackRate.Size = new System.Drawing.Size(45, 257);
			this.timeSliderAttackRate.TabIndex = 21;
			this.timeSliderAttackRate.Value = 16;
			this.timeSliderAttackRate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.timeSliderAttackRate_KeyUp);
			this.timeSliderAttackRate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timeSliderAttackRate_MouseUp);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(59, 63);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 12);
			this.label3.TabIndex = 20;
			this.label3.Text = "(Writing to Addr)";
			// 
			// attackAddr
			// 
			this.attackAddr.Location = new System.Drawing.Point(57, 40);
			this.attackAddr.MaxLength = 8;
			this.attackAddr.Name = "attackAddr";
			this.attackAddr.ReadOnly = true;
			this.attackAddr.Size = new System.Drawing.Size(70, 20);
			this.attackAddr.TabIndex = 19;
			// 
			// lblAttackRateMs
			// 
			this.lblAttackRateMs.AutoSize = true;
			this.lblAttackRateMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAttackRateMs.Location = new System.Drawing.Point(97, 173);
			this.lblAttackRateMs.Name = "lblAttackRateMs";
			this.lblAttackRateMs.Size = new System.Drawing.Size(34, 12);
			this.lblAttackRateMs.TabIndex = 11;
			this.lblAttackRateMs.Text = "(In ms)";
			// 
			// txtAttackRateMs
			// 
			this.txtAttackRateMs.AcceptsReturn = true;
			this.txtAttackRateMs.Location = new System.Drawing.Point(60, 149);
			this.txtAttackRateMs.MaxLength = 8;
			this.txtAttackRateMs.Name = "txtAttackRateMs";
			this.txtAttackRateMs.ReadOnly = true;
			this.txtAttackRateMs.Size = new System.Drawing.Size(74, 20);
			this.txtAttackRateMs.TabIndex = 10;
			// 
			// lblAttackRateHex
			// 
			this.lblAttackRateHex.AutoSize = true;
			this.lblAttackRateHex.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblAttackRateHex.Location = new System.Drawing.Point(97, 128);
			this.lblAttackRateHex.Name = "lblAttackRateHex";
			this.lblAttackRateHex.Size = new System.Drawing.Size(38, 12);
			this.lblAttackRateHex.TabIndex = 8;
			this.lblAttackRateHex.Text = "(In Hex)";
			// 
			// txtAttackRate
			// 
			this.txtAttackRate.Location = new System.Drawing.Point(61, 104);
			this.txtAttackRate.MaxLength = 8;
			this.txtAttackRate.Name = "txtAttackRate";
			this.txtAttackRate.Size = new System.Drawing.Size(74, 20);
			this.txtAttackRate.TabIndex = 6;
			this.txtAttackRate.Leave += new System.EventHandler(this.txtAttackRate_Leave);
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.label2);
			this.groupBox6.Controls.Add(this.softeningAddr);
			this.groupBox6.Controls.Add(this.timeSliderSofteningFilterRate);
			this.groupBox6.Controls.Add(this.lblSofteningFilterRateMs);
			this.groupBox6.Controls.Add(this.txtSofteningFilterRateMs);
			this.groupBox6.Controls.Add(this.lblSofteningFilterRateHex);
			this.groupBox6.Controls.Add(this.txtSofteningFilterRate);
			this.groupBox6.Location = new System.Drawing.Point(6, 19);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(142, 285);
			this.groupBox6.TabIndex = 0;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Softening Filter";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(58, 63);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 12);
			this.label2.TabIndex = 19;
			this.label2.Text = "(Writing to Addr)";
			// 
			// softeningAddr
			// 
			this.softeningAddr.Location = new System.Drawing.Point(56, 40);
			this.softeningAddr.MaxLength = 8;
			this.softeningAddr.Name = "softeningAddr";
			this.softeningAddr.ReadOnly = true;
			this.softeningAddr.Size = new System.Drawing.Size(70, 20);
			this.softeningAddr.TabIndex = 18;
			// 
			// timeSliderSofteningFilterRate
			// 
			this.timeSliderSofteningFilterRate.Location = new System.Drawing.Point(5, 16);
			this.timeSliderSofteningFilterRate.Maximum = 335544;
			this.timeSliderSofteningFilterRate.Minimum = 88;
			this.timeSliderSofteningFilterRate.Name = "timeSliderSofteningFilterRate";
			this.timeSliderSofteningFilterRate.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.timeSliderSofteningFilterRate.Size = new System.Drawing.Size(45, 260);
			this.timeSliderSofteningFilterRate.TabIndex = 10;
			this.timeSliderSofteningFilterRate.Value = 88;
			this.timeSliderSofteningFilterRate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.timeSliderSofteningFilterRate_KeyUp);
			this.timeSliderSofteningFilterRate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timeSliderSofteningFilterRate_MouseUp_1);
			// 
			// lblSofteningFilterRateMs
			// 
			this.lblSofteningFilterRateMs.AutoSize = true;
			this.lblSofteningFilterRateMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSofteningFilterRateMs.Location = new System.Drawing.Point(92, 173);
			this.lblSofteningFilterRateMs.Name = "lblSofteningFilterRateMs";
			this.lblSofteningFilterRateMs.Size = new System.Drawing.Size(34, 12);
			this.lblSofteningFilterRateMs.TabIndex = 9;
			this.lblSofteningFilterRateMs.Text = "(In ms)";
			// 
			// txtSofteningFilterRateMs
			// 
			this.txtSofteningFilterRateMs.Location = new System.Drawing.Point(55, 151);
			this.txtSofteningFilterRateMs.MaxLength = 8;
			this.txtSofteningFilterRateMs.Name = "txtSofteningFilterRateMs";
			this.txtSofteningFilterRateMs.ReadOnly = true;
			this.txtSofteningFilterRateMs.Size = new System.Drawing.Size(74, 20);
			this.txtSofteningFilterRateMs.TabIndex = 8;
			// 
			// lblSofteningFilterRateHex
			// 
			this.lblSofteningFilterRateHex.AutoSize = true;
			this.lblSofteningFilterRateHex.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSofteningFilterRateHex.Location = new System.Drawing.Point(92, 129);
			this.lblSofteningFilterRateHex.Name = "lblSofteningFilterRateHex";
			this.lblSofteningFilterRateHex.Size = new System.Drawing.Size(38, 12);
			this.lblSofteningFilterRateHex.TabIndex = 7;
			this.lblSofteningFilterRateHex.Text = "(In Hex)";
			// 
			// txtSofteningFilterRate
			// 
			this.txtSofteningFilterRate.Location = new System.Drawing.Point(56, 106);
			this.txtSofteningFilterRate.MaxLength = 8;
			this.txtSofteningFilterRate.Name = "txtSofteningFilterRate";
			this.txtSofteningFilterRate.Size = new System.Drawing.Size(74, 20);
			this.txtSofteningFilterRate.TabIndex = 5;
			this.txtSofteningFilterRate.Leave += new System.EventHandler(this.txtSofteningFilterRate_Leave);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBox4);
			this.groupBox2.Location = new System.Drawing.Point(6, 13);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(157, 318);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Threshold";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label1);
			this.groupBox4.Controls.Add(this.thresholdAddr);
			this.groupBox4.Controls.Add(this.lblThresHelp);
			this.groupBox4.Controls.Add(this.txtThresholdDb);
			this.groupBox4.Controls.Add(this.lblThresholdHelp);
			this.groupBox4.Controls.Add(this.txtThreshold);
			this.groupBox4.Controls.Add(this.trackThreshold);
			this.groupBox4.Location = new System.Drawing.Point(6, 19);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(145, 285);
			this.groupBox4.TabIndex = 0;
			this.groupBox4.TabStop = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(60, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 12);
			this.label1.TabIndex = 18;
			this.label1.Text = "(Writing to Addr)";
			// 
			// thresholdAddr
			// 
			this.thresholdAddr.Location = new System.Drawing.Point(62, 40);
			this.thresholdAddr.MaxLength = 8;
			this.thresholdAddr.Name = "thresholdAddr";
			this.thresholdAddr.ReadOnly = true;
			this.thresholdAddr.Size = new System.Drawing.Size(70, 20);
			this.thresholdAddr.TabIndex = 17;
			// 
			// lblThresHelp
			// 
			this.lblThresHelp.AutoSize = true;
			this.lblThresHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblThresHelp.Location = new System.Drawing.Point(94, 175);
			this.lblThresHelp.Name = "lblThresHelp";
			this.lblThresHelp.Size = new System.Drawing.Size(32, 12);
			this.lblThresHelp.TabIndex = 16;
			this.lblThresHelp.Text = "(In dB)";
			// 
			// txtThresholdDb
			// 
			this.txtThresholdDb.Location = new System.Drawing.Point(58, 152);
			this.txtThresholdDb.MaxLength = 8;
			this.txtThresholdDb.Name = "txtThresholdDb";
			this.txtThresholdDb.ReadOnly = true;
			this.txtThresholdDb.Size = new System.Drawing.Size(74, 20);
			this.txtThresholdDb.TabIndex = 15;
			// 
			// lblThresholdHelp
			// 
			this.lblThresholdHelp.AutoSize = true;
			this.lblThresholdHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblThresholdHelp.Location = new System.Drawing.Point(94, 128);
			this.lblThresholdHelp.Name = "lblThresholdHelp";
			this.lblThresholdHelp.Size = new System.Drawing.Size(38, 12);
			this.lblThresholdHelp.TabIndex = 14;
			this.lblThresholdHelp.Text = "(In Hex)";
			// 
			// txtThreshold
			// 
			this.txtThreshold.Location = new System.Drawing.Point(58, 107);
			this.txtThreshold.MaxLength = 8;
			this.txtThreshold.Name = "txtThreshold";
			this.txtThreshold.Size = new System.Drawing.Size(74, 20);
			this.txtThreshold.TabIndex = 12;
			this.txtThreshold.Leave += new System.EventHandler(this.txtThreshold_Leave);
			// 
			// trackThreshold
			// 
			this.trackThreshold.Location = new System.Drawing.Point(6, 16);
			this.trackThreshold.Maximum = 8192;
			this.trackThreshold.Minimum = 8;
			this.trackThreshold.Name = "trackThreshold";
			this.trackThreshold.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trackThreshold.Size = new System.Drawing.Size(45, 260);
			this.trackThreshold.TabIndex = 11;
			this.trackThreshold.Value = 48;
			this.trackThreshold.KeyUp += new System.Windows.Forms.KeyEventHandler(this.trackThreshold_KeyUp);
			this.trackThreshold.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackThreshold_MouseUp);
			// 
			// frmMDRCSlider
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(336, 359);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "frmMDRCSlider";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.groupBox1.ResumeLayout(false);
			this.rateGBox.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderReleaseRate)).EndInit();
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderAttackRate)).EndInit();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.timeSliderSofteningFilterRate)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackThreshold)).EndInit();
			this.ResumeLayout(false);
		}
        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox rateGBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox txtAttackRate;
        private System.Windows.Forms.Label lblSofteningFilterRateHex;
        private System.Windows.Forms.TextBox txtSofteningFilterRate;
        private System.Windows.Forms.Label lblAttackRateHex;
        private System.Windows.Forms.Label lblThresholdHelp;
        private System.Windows.Forms.TextBox txtThreshold;
        private System.Windows.Forms.TrackBar trackThreshold;
        private System.Windows.Forms.Label lblAttackRateMs;
        private System.Windows.Forms.TextBox txtAttackRateMs;
        private System.Windows.Forms.Label lblSofteningFilterRateMs;
        private System.Windows.Forms.TextBox txtSofteningFilterRateMs;
        private System.Windows.Forms.Label lblThresHelp;
        private System.Windows.Forms.TextBox txtThresholdDb;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label lblReleaseRateMs;
        private System.Windows.Forms.TextBox txtReleaseRateMs;
        private System.Windows.Forms.Label lblReleaseRateHex;
        private System.Windows.Forms.TextBox txtReleaseRate;
        private System.Windows.Forms.TrackBar timeSliderSofteningFilterRate;
        private System.Windows.Forms.TextBox thresholdAddr;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox releaseAddr;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox attackAddr;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox softeningAddr;
		private System.Windows.Forms.TrackBar timeSliderAttackRate;
		private System.Windows.Forms.TrackBar timeSliderReleaseRate;
    }
}
