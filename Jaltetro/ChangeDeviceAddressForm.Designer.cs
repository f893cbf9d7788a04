namespace CalteZa.Jaltetro
{
    partial class ChangeDeviceAddressForm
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.changebutton = new System.Windows.Forms.Button();
            this.closebutton = new System.Windows.Forms.Button();
            this.CurrentDeviceAddress = new System.Windows.Forms.Label();
            this.currentAddresstextBox = new System.Windows.Forms.TextBox();
            this.ChangedToDeviceAddresslabel = new System.Windows.Forms.Label();
            this.changedToAddresstextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // changebutton
            // 
            this.changebutton.Location = new System.Drawing.Point(127, 92);
            this.changebutton.Name = "changebutton";
            this.changebutton.Size = new System.Drawing.Size(75, 23);
            this.changebutton.TabIndex = 2;
            this.changebutton.Text = "Change";
            this.changebutton.UseVisualStyleBackColor = true;
            this.changebutton.Click += new System.EventHandler(this.changebutton_Click);
            // 
            // closebutton
            // 
            this.closebutton.Location = new System.Drawing.Point(208, 92);
            this.closebutton.Name = "closebutton";
            this.closebutton.Size = new System.Drawing.Size(75, 23);
            this.closebutton.TabIndex = 3;
            this.closebutton.Text = "Close";
            this.closebutton.UseVisualStyleBackColor = true;
            this.closebutton.Click += new System.EventHandler(this.closebutton_Click);
            // 
            // CurrentDeviceAddress
            // 
            this.CurrentDeviceAddress.AutoSize = true;
            this.CurrentDeviceAddress.Location = new System.Drawing.Point(12, 21);
            this.CurrentDeviceAddress.Name = "CurrentDeviceAddress";
            this.CurrentDeviceAddress.Size = new System.Drawing.Size(122, 13);
            this.CurrentDeviceAddress.TabIndex = 4;
            this.CurrentDeviceAddress.Text = "Current Device Address:";
            // 
            // currentAddresstextBox
            // 
            this.currentAddresstextBox.Location = new System.Drawing.Point(141, 20);
            this.currentAddresstextBox.Name = "currentAddresstextBox";
            this.currentAddresstextBox.ReadOnly = true;
            this.currentAddresstextBox.Size = new System.Drawing.Size(58, 20);
            this.currentAddresstextBox.TabIndex = 5;
            // 
            // ChangedToDeviceAddresslabel
            // 
            this.ChangedToDeviceAddresslabel.AutoSize = true;
            this.ChangedToDeviceAddresslabel.Location = new System.Drawing.Point(12, 53);
            this.ChangedToDeviceAddresslabel.Name = "ChangedToDeviceAddresslabel";
            this.ChangedToDeviceAddresslabel.Size = new System.Drawing.Size(100, 13);
            this.ChangedToDeviceAddresslabel.TabIndex = 0;
            this.ChangedToDeviceAddresslabel.Text = "Change to Address:";
            // 
            // changedToAddresstextBox
            // 
            this.changedToAddresstextBox.Location = new System.Drawing.Point(141, 51);
            this.changedToAddresstextBox.MaxLength = 4;
            this.changedToAddresstextBox.Name = "changedToAddresstextBox";
            this.changedToAddresstextBox.Size = new System.Drawing.Size(58, 20);
            this.changedToAddresstextBox.TabIndex = 1;
            // 
            // ChangeDeviceAddressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(295, 129);
            this.Controls.Add(this.changedToAddresstextBox);
            this.Controls.Add(this.ChangedToDeviceAddresslabel);
            this.Controls.Add(this.currentAddresstextBox);
            this.Controls.Add(this.CurrentDeviceAddress);
            this.Controls.Add(this.closebutton);
            this.Controls.Add(this.changebutton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeDeviceAddressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Device Address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button changebutton;
        private System.Windows.Forms.Button closebutton;
        private System.Windows.Forms.Label CurrentDeviceAddress;
        private System.Windows.Forms.TextBox currentAddresstextBox;
        private System.Windows.Forms.Label ChangedToDeviceAddresslabel;
        private System.Windows.Forms.TextBox changedToAddresstextBox;
    }
}
