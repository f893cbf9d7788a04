using System;
using System.Windows.Forms;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// This class calls the view for changing the address on the device
    /// </summary>
    public partial class ChangeDeviceAddressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeDeviceAddressForm()
        {
            InitializeComponent();

            // Read once when the dialog opens; only a successful change updates it afterwards.
            string address = I2C.GetDeviceAddress(true);
            currentAddresstextBox.Text = address;
        }

        /// <summary>
        /// This method changes the i2c device address
        /// It verifies that it is a valid address before setting it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void changebutton_Click(object sender, EventArgs e)
        {
            string changedToAddress = changedToAddresstextBox.Text.Trim();

            try
            {
                // Parsing only validates; the trimmed text, not this number, is what gets sent.
                // MaxLength 4 caps input at "FFFF" (65535), so this cannot overflow an int.
                int address = int.Parse(changedToAddress, System.Globalization.NumberStyles.HexNumber);
                //If it is an invalid hex number the above statement will throw an exception
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Invalid address. Please enter different address in Hex value without 0x prefix.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.changedToAddresstextBox.Text = "";
                return;
            }

            // The match against the current address compares text, not numeric value.
            if (changedToAddress == string.Empty || changedToAddress.StartsWith("x") || currentAddresstextBox.Text.Trim().Equals(changedToAddress))
            {
                MessageBox.Show(this, "Please enter different address in Hex value without 0x prefix.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                DialogResult result = MessageBox.Show(this, "Are you sure you want to change the device address?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                // Any answer other than Yes, including closing the box, leaves the device
                // untouched.
                if (result != DialogResult.Yes)
                    return;

                bool changeSucceeded = false;
                changeSucceeded = CalteZa.Common.I2C.SetDeviceAddress(changedToAddress, true, false);

                if (changeSucceeded)
                {
                    // This must run before the input box is cleared on the next line, since it
                    // copies from that box.
                    this.currentAddresstextBox.Text = this.changedToAddresstextBox.Text;
                    this.changedToAddresstextBox.Text = "";
                    MessageBox.Show(this, "Device Address is changed successfuly.", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(this, "Device Address set failed. Please set System Environment variable [PPSI2C] from Control panel.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }            
        }

        /// <summary>
        /// Closes the form 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closebutton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
