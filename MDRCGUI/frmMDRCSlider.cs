/*
 * Lets the user tune one named component's threshold and, when its RateSliders property is "On",
 * its softening filter, attack and release rates, all stored as properties behind an
 * IPropertyAccess object. The constructor reads the current values, clamps them onto the track
 * bars and fills the hex, ms and dB text boxes. After that, slider mouse or key release and text
 * box Leave handlers write hex strings back through setPropertyValue. A threshold write also
 * writes ReleaseThreshold, and a softening filter write also writes SofteningFilterLower, so each
 * pair stays consistent. Release is held on its slider as the negation of the stored value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace DRCGUI
{
    public partial class frmMDRCSlider : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every write in setPropertyValue goes through this object, keyed by componentName.
        /// </summary>
        public CalteZa.Jaltetro.IPropertyAccess propAccess;
        public string componentName;
        /// <summary>
        /// Layout depends on RateSliders and the component name, and the rate group box sits at
        /// x=171 inside groupBox1. Width 201 shows only the threshold. Width 336 (COMMONBAND) also
        /// shows the softening filter group, but the attack and release groups fall beyond the
        /// edge. Width 738 shows everything.
        /// </summary>
        public frmMDRCSlider(string strCompname,CalteZa.Jaltetro.IPropertyAccess propAccesTmp)
        {
            InitializeComponent();
            componentName = strCompname;
            propAccess = propAccesTmp;
            try
            {
                string strUseSlider = propAccess.GetPropertyValue(strCompname, "RateSliders");
                if (!string.IsNullOrEmpty(strUseSlider) && strUseSlider.Equals("On"))
                {
                    if (componentName.Equals("COMMONBAND"))
                    {
                        this.ClientSize = new System.Drawing.Size(336, 359);
                        rateGBox.Visible = true;
                    }
                    else
                    {
                        this.ClientSize = new System.Drawing.Size(738, 359);
                        rateGBox.Visible = true;
                    }
                }
                else
                {
                    this.ClientSize = new System.Drawing.Size(201, 359);
                    rateGBox.Visible = false;
                }
                this.Text = strCompname;
                groupBox1.Text = strCompname + " Fine Tune";
                // Threshold is read as a decimal integer. Only its top four hex digits drive the
                // slider. For example, 3145728 becomes "00300000", which gives "0030", so the
                // slider is set to 48.
                string thresholdValue = propAccess.GetPropertyValue(strCompname, "Threshold");
                if (thresholdValue != null)
                {
                    int thresdec = int.Parse(thresholdValue);
                    string threshHex = thresdec.ToString("X8");
                    setThresholdValue(threshHex);                    
                }
                // byte.Parse reads a decimal 0..255 and shows it as two hex digits, so 64 is
                // displayed as "0x40".
                byte thrAddr = byte.Parse(propAccess.GetPropertyValue(strCompname, "I2CAddress1"));
                thresholdAddr.Text = String.Format("0x{0}", thrAddr.ToString("X2")); 
                string softenFilterValue = propAccess.GetPropertyValue(strCompname, "SofteningFilter");
                // Convert.ToInt32 parses decimal here, and a null result becomes 0, which
                // setSliderValue raises to the minimum of 88.
                setSliderValue(Convert.ToInt32(softenFilterValue), timeSliderSofteningFilterRate);
                setMsValue(txtSofteningFilterRateMs, timeSliderSofteningFilterRate.Value);
                txtSofteningFilterRate.Text = timeSliderSofteningFilterRate.Value.ToString("X8");
                byte softenAddr = byte.Parse(propAccess.GetPropertyValue(strCompname, "I2CAddress2"));
                softeningAddr.Text = String.Format("0x{0}", softenAddr.ToString("X2")); 
                // Attack and release share I2CAddress3 and are shown as its upper and lower 32-bit
                // halves. COMMONBAND skips them because its client width hides those controls.
                if (!componentName.Equals("COMMONBAND"))
                {
                    byte raAddr = byte.Parse(propAccess.GetPropertyValue(strCompname, "I2CAddress3"));
                    string attackValue = propAccess.GetPropertyValue(strCompname, "Attack");
                    setSliderValue(Convert.ToInt32(attackValue), timeSliderAttackRate);
                    setMsValue(txtAttackRateMs, timeSliderAttackRate.Value);
                    txtAttackRate.Text = timeSliderAttackRate.Value.ToString("X8");
                    attackAddr.Text = String.Format("0x{0} [63:32]", raAddr.ToString("X2")); 
                    string releaseValue = propAccess.GetPropertyValue(strCompname, "Release");
                    // Release is stored as a negative number, so it is negated to fit the positive
                    // slider range: "-16" puts the slider at 16.
                    int rValue = Int32.Parse(releaseValue);
                    int neqRelease = -rValue;
                    setSliderValue(neqRelease, timeSliderReleaseRate);
                    setMsValue(txtReleaseRateMs, timeSliderReleaseRate.Value);
                    txtReleaseRate.Text = getReleaseRateValueHexTxt();
                    releaseAddr.Text = String.Format("0x{0} [31:0]", raAddr.ToString("X2"));
                }
            }
            catch (Exception e)
            {
                // Any failure ends setup at that point, for example a missing property, an
                // unparsable number or an address over 255. Later controls keep their designer
                // defaults.
                MessageBox.Show(e.Message);
            }
        }

        #region helper functions
        /// <summary>
        /// Clamps to the track bar's range before assigning, because the TrackBar.Value setter
        /// throws for out-of-range values. For example, 1000000 on the attack slider becomes
        /// 655360.
        /// </summary>
        private void setSliderValue(int sliderVal,TrackBar sliderBar)
        {
            if (sliderVal > sliderBar.Maximum)
                sliderVal = sliderBar.Maximum;
            else if (sliderVal < sliderBar.Minimum)
                sliderVal = sliderBar.Minimum;

            sliderBar.Value = sliderVal;
        }
        /// <summary>
        /// Formatting the negated int with X8 gives its 32-bit two's complement, so slider 16 shows
        /// as "FFFFFFF0".
        /// </summary>
        private string getReleaseRateValueHexTxt()
        {
            return (-timeSliderReleaseRate.Value).ToString("X8");
        }
        #endregion
        #region event handlers
        /// <summary>
        /// The slider value becomes the top 16 bits of a 32-bit hex word, so 48 gives "00300000",
        /// which is about -32.60 dB.
        /// </summary>
        private void trackThreshold_MouseUp(object sender, MouseEventArgs e)
        {
            string hexval = trackThreshold.Value.ToString("X4") + "0000";
            txtThreshold.Text = hexval;
            txtThresholdDb.Text = getEquivanlentDb(txtThreshold.Text);
            setThresholdPropertyValue(hexval);
        }
        private void trackThreshold_KeyUp(object sender, KeyEventArgs e)
        {
            // PageUp through Down are PageUp, PageDown, End, Home and the arrow keys, the keys that
            // move a track bar. The property is written only on such key release or mouse
            // release, so each drag step does not cause a write.
            if (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down)
            {
                string hexval = trackThreshold.Value.ToString("X4") + "0000";
                setThresholdPropertyValue(hexval);
            }
        }
        /// <summary>
        /// Refreshes the displays only, so values can be previewed without writing a property.
        /// </summary>
        private void trackThreshold_Scroll(object sender, EventArgs e)
        {
            string hexval = trackThreshold.Value.ToString("X4") + "0000";
            txtThreshold.Text = hexval;
            txtThresholdDb.Text = getEquivanlentDb(txtThreshold.Text);
        }
        /// <summary>
        /// ReleaseThreshold is written as one less than Threshold, so "00300000" pairs with
        /// "002FFFFF".
        /// </summary>
        private void setThresholdPropertyValue(string hexStr)
        {
            string attackThreshold = hexStr;
            string releaseThreshold = getReleaseThresholdPropertyValue(attackThreshold);
            setPropertyValue("Threshold", attackThreshold);
            setPropertyValue("ReleaseThreshold", releaseThreshold);
        }
        private void timeSliderSofteningFilterRate_Scroll(object sender, EventArgs e)
        {
            long scrollValue = timeSliderSofteningFilterRate.Value;
            txtSofteningFilterRate.Text = scrollValue.ToString("X8");
            setMsValue(txtSofteningFilterRateMs, scrollValue);
        }
        private void timeSliderSofteningFilterRate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down)
            {
                long scrollValue = timeSliderSofteningFilterRate.Value;
                txtSofteningFilterRate.Text = scrollValue.ToString("X8");
                setPropertyValue("SofteningFilter", txtSofteningFilterRate.Text);
                setMsValue(txtSofteningFilterRateMs, scrollValue);
                // SofteningFilterLower is always written as 8388608 minus the filter value. For 88
                // that is 8388520, written as "007FFFA8".
                long softenFilter = 8388608L - scrollValue;
                setPropertyValue("SofteningFilterLower", softenFilter.ToString("X8"));
            }
        }
        private void timeSliderSofteningFilterRate_MouseUp_1(object sender, MouseEventArgs e)
        {
            long scrollValue = timeSliderSofteningFilterRate.Value;
            txtSofteningFilterRate.Text = scrollValue.ToString("X8");
            setMsValue(txtSofteningFilterRateMs, scrollValue);
            setPropertyValue("SofteningFilter", txtSofteningFilterRate.Text);
            long softenFilter = 8388608L - scrollValue;
            setPropertyValue("SofteningFilterLower",softenFilter.ToString("X8"));
        }
        private void timeSliderAttackRate_MouseUp(object sender, MouseEventArgs e)
        {
            long scrollValue = timeSliderAttackRate.Value;
            txtAttackRate.Text = scrollValue.ToString("X8");
            txtAttackRateMs.Text = getTimeEquivalent(scrollValue);
            setPropertyValue("Attack", txtAttackRate.Text);
        }
        private void timeSliderAttackRate_Scroll(object sender, EventArgs e)
        {
            long scrollValue = timeSliderAttackRate.Value;
            txtAttackRate.Text = scrollValue.ToString("X8");
            txtAttackRateMs.Text = getTimeEquivalent(scrollValue);
        }
        private void timeSliderAttackRate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down)// we dont want to update property when user is just typing in value for slider bar
            {
                long scrollValue = timeSliderAttackRate.Value;
                txtAttackRate.Text = scrollValue.ToString("X8");
                setPropertyValue("Attack", txtAttackRate.Text); 
            }
        }
        private void timeSliderReleaseRate_MouseUp(object sender, MouseEventArgs e)
        {
            long scrollValue = timeSliderReleaseRate.Value;
            txtReleaseRate.Text = getReleaseRateValueHexTxt();
            setMsValue(txtReleaseRateMs, scrollValue);
            // Negating gives a negative int, and the cast to ulong sign-extends it. Keeping the
            // last 8 of the 16 hex digits leaves the low 32 bits, so slider 16 writes "FFFFFFF0",
            // the same text getReleaseRateValueHexTxt shows.
            ulong rateValue = (ulong)(-(int)scrollValue);
            string hexStr = rateValue.ToString("X16").Substring(8);
            setPropertyValue("Release", hexStr);
        }
        private void timeSliderReleaseRate_Scroll(object sender, EventArgs e)
        {
            long scrollValue = timeSliderReleaseRate.Value;
            txtReleaseRate.Text = getReleaseRateValueHexTxt();
            setMsValue(txtReleaseRateMs, scrollValue);
        }
        private void timeSliderReleaseRate_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.PageUp && e.KeyCode <= Keys.Down)
            {
                long scrollValue = timeSliderReleaseRate.Value;
                txtReleaseRate.Text = getReleaseRateValueHexTxt();
                setMsValue(txtReleaseRateMs, scrollValue);
                ulong rateValue = (ulong)(-(int)scrollValue);
                string hexStr = rateValue.ToString("X16").Substring(8);
                setPropertyValue("Release", hexStr);
            }

        }
        /// <summary>
        /// An empty box is ignored. Text that is not hex, or a value outside the slider range,
        /// makes a conversion or the Value setter throw. The exception is swallowed, so nothing is
        /// written and the typed text stays as it is.
        /// </summary>
        private void txtAttackRate_Leave(object sender, EventArgs e)
        {
            string attackRateVal = txtAttackRate.Text;
            int sliderval = timeSliderAttackRate.Value;
            if (!string.IsNullOrEmpty(attackRateVal))
                {
                try
                {
                    sliderval = Convert.ToInt32(attackRateVal, 16);
                    timeSliderAttackRate.Value = sliderval;
                    txtAttackRateMs.Text = getTimeEquivalent(Convert.ToInt64(sliderval));
                    setPropertyValue("Attack", txtAttackRate.Text);
                }
                catch (Exception)
                {
                }
            }

        }
        private void txtReleaseRate_Leave(object sender, EventArgs e)
        {
            string releaseRateVal = txtReleaseRate.Text;
            int sliderval = timeSliderReleaseRate.Value;
            if (!string.IsNullOrEmpty(releaseRateVal))
            {
                try
                {
                    // Convert.ToInt32 with base 16 reads "FFFFFFF0" as -16, and negating that puts
                    // the slider at 16.
                    sliderval = -Convert.ToInt32(releaseRateVal, 16);
                    timeSliderReleaseRate.Value = sliderval;
                    txtReleaseRateMs.Text = getTimeEquivalent(Convert.ToInt64(sliderval));
                    // Rebuilds the low 32 bits of the negative stored value, as the slider
                    // handlers do.
                    ulong rateValue = (ulong)(-sliderval);
                    string hexStr = rateValue.ToString("X16").Substring(8);
                    setPropertyValue("Release", hexStr);
                }
                catch (Exception)
                {
                }
            }
        }
        private void txtSofteningFilterRate_Leave(object sender, EventArgs e)
        {
            string softeningFilterVal = txtSofteningFilterRate.Text;
            int sliderval = timeSliderSofteningFilterRate.Value;
            if (!string.IsNullOrEmpty(softeningFilterVal))
            {
                try
                {
                    sliderval = Convert.ToInt32(softeningFilterVal, 16);
                    timeSliderSofteningFilterRate.Value = sliderval;
                    txtSofteningFilterRateMs.Text = getTimeEquivalent(Convert.ToInt64(sliderval));
                    setPropertyValue("SofteningFilter", txtSofteningFilterRate.Text);
                    // Keeps SofteningFilterLower paired with the typed value, using the same
                    // 8388608 offset as the slider handlers.
                    long softenFilter = 8388608 - sliderval;
                    setPropertyValue("SofteningFilterLower", softenFilter.ToString("X8"));
                }
                catch (Exception)
                {
                }

            }
        }
        private void txtThreshold_Leave(object sender, EventArgs e)
        {
            try
            {
                string attackThresholdVal = txtThreshold.Text;
                // The properties are written only when setThresholdValue accepts the text.
                // Rejected text is reset to the slider's current value.
                if (setThresholdValue(attackThresholdVal))
                {
                    setThresholdPropertyValue(attackThresholdVal);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region helpe functions
        private void setPropertyValue(string property,string propValue)
        {
            // Every property is written as "0x" plus hex digits, so "00300000" is stored as
            // "0x00300000".
            string prop = "0x" + propValue;
            propAccess.SetPropertyValue(componentName, property, prop);
        }
        /// <summary>
        /// Parses the hex text, pads it to 8 digits and keeps the top four as the slider value:
        /// "300000" becomes "00300000", then "0030", then 48. If that value is in range 8..8192,
        /// the slider and text are updated and the method returns true. If it is out of range, the
        /// text reverts to the slider value and the method returns false. Text that is not hex
        /// returns false and leaves the text unchanged.
        /// </summary>
        private bool setThresholdValue(string currHexVal)
        {
            try
            {
                if (!string.IsNullOrEmpty(currHexVal))
                {
                    int value = Convert.ToInt32(currHexVal, 16);
                    string hexStr = value.ToString("X8");
                    string prop = getThresholdValue(hexStr);
                    // Short input such as "30" pads to "00000030", which gives "0000", or 0. That
                    // is below the minimum, so the text reverts.
                    value = Convert.ToInt32(prop, 16);
                    if (value >= trackThreshold.Minimum && value <= trackThreshold.Maximum)
                    {
                        trackThreshold.Value = value;
                        txtThreshold.Text = trackThreshold.Value.ToString("X4") + "0000";
                        txtThresholdDb.Text = getEquivanlentDb(txtThreshold.Text);
                        return true;
                    }
                    else
                    {
                        txtThreshold.Text = trackThreshold.Value.ToString("X4") + "0000";
                        txtThresholdDb.Text = getEquivanlentDb(txtThreshold.Text);
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        private string getThresholdValue(string value)
        {
            // Input of seven or more characters yields its first four. Anything shorter gets the
            // fixed fallback "05B0".
            if (!string.IsNullOrEmpty(value) && value.Length > 6)
            {
                return value.Substring(0, 4);
            }
            return "05B0";
        }
        private string getSofteningFilterThresholdPropertyValue()
        {
            // Builds an 8-digit word from the slider value: slider 48 gives "00300000".
            string thres1stByte = trackThreshold.Value.ToString("X2");
            return "00" + thres1stByte + "0000";
        }
        private string getReleaseThresholdPropertyValue(string attackThresPropVal)
        {
            // Parses as a 64-bit value, so subtracting one from "00000000" gives -1 rather than an
            // exception.
            long thresValue = Convert.ToInt64(attackThresPropVal, 16);
            thresValue = thresValue - 1;
            return thresValue.ToString("X8");
        }
        /// <summary>
        /// Time constant in ms is -1000 / (48000 × ln(1 − v/8388608)). For v=16, v/8388608 ≈
        /// 1.907e-6, which gives about 10.92 s, shown as "10,922.67". The slider ranges keep v
        /// below 8388608, so the log argument stays positive.
        /// </summary>
        private string getTimeEquivalent(long sliderValue)
        {
            double timeConstant;
            double maxDec = 8388608;
            double dec = sliderValue / maxDec;
            double dec1 = 1 - dec;
            double logDec = Math.Log(dec1, Math.E);
            double sampleRate = 48000.0;
            double tcInsec = -1/(sampleRate * logDec);
            timeConstant = tcInsec * 1000;
            // A fixed en-US culture makes the output use "." for decimals and "," for thousands,
            // whatever the user's locale. The "N" format then shows two decimals.
            NumberFormatInfo fi = new CultureInfo("en-US", false).NumberFormat;
            fi.NumberDecimalDigits = 2;

            return timeConstant.ToString("N",fi);
        }
        private void setMsValue(TextBox txtBox, long silderValue)
        {
            string msVal = getTimeEquivalent(silderValue);
            txtBox.Text = msVal;
        }
        private string getEquivanlentDb(string hexStr)
        {
            // 0x8000000 is the 0 dB reference. The slider minimum of 8 gives "00080000", a ratio
            // of 1/256, or -48.16 dB, so the log never sees zero from slider input.
            long threshold = Convert.ToInt64("8000000", 16);
            double thres = threshold * 1.0;
            long value = Convert.ToInt64(hexStr, 16);
            
            double db = 20.0 * Math.Log10(value / thres);

            NumberFormatInfo fi = new CultureInfo("en-US", false).NumberFormat;
            fi.NumberDecimalDigits = 2;

            return db.ToString("N",fi);
        }
        /// <summary>
        /// Runs the Leave logic on entry as well, so the box is normalized, and the properties are
        /// written if the text is accepted, before the user starts typing.
        /// </summary>
        private void txtThreshold_Enter(object sender, EventArgs e)
        {
            txtThreshold_Leave(sender, e);
        }
        #endregion

    }
}
