/*
 * Fills the BiQuad form from the property store when it loads. It reads the component's current
 * sample rate and maps it to a slot in arrSamplingFrequency, then runs the chart, pop-up and
 * high-pass setup. Next it reads which of the eleven rates are enabled and records the first
 * enabled one in table order. InitializePopUpData walks each filter instance by its InstN_ prefix,
 * copying its On flag, type, subtype and numeric parameters into that filter's controls, then sets
 * the check-all box and each filter's check box. Every read goes through propAccess with
 * strBiQuadComponentName, and a SystemException while reading shows a message and closes the form.
 */
using System;
using System.Windows.Forms;
using CalteZa.Jaltetro;

namespace BiQuad
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Latches after the first enabled rate is found, so later enabled rates cannot
            // overwrite intMinSampleFrequencyIndex.
            bool blnNewMinSampleFreqFound = false;
            string strValue = "";
            
            // With no property accessor, all reads are skipped and only the two resets at the end
            // of the method run.
            if (propAccess != null)
            {
                strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "CurrentRate");
                // Maps the rate name to a fixed index into arrSamplingFrequency; for example
                // "Rate44" gives index 5. A value matching no case leaves
                // dblCurrentSampleFrequency and intCurrentRateIndex as they were.
                switch (strValue)
                {
                    case "Rate8":
                        dblCurrentSampleFrequency = arrSamplingFrequency[0];
                        intCurrentRateIndex = 0;
                        break;

                    case "Rate12":
                        dblCurrentSampleFrequency = arrSamplingFrequency[1];
                        intCurrentRateIndex = 1;
                        break;

                    case "Rate16":
                        dblCurrentSampleFrequency = arrSamplingFrequency[2];
                        intCurrentRateIndex = 2;
                        break;

                    case "Rate24":
                        dblCurrentSampleFrequency = arrSamplingFrequency[3];
                        intCurrentRateIndex = 3;
                        break;

                    case "Rate32":
                        dblCurrentSampleFrequency = arrSamplingFrequency[4];
                        intCurrentRateIndex = 4;
                        break;

                    case "Rate44":
                        dblCurrentSampleFrequency = arrSamplingFrequency[5];
                        intCurrentRateIndex = 5;
                        break;

                    case "Rate48":
                        dblCurrentSampleFrequency = arrSamplingFrequency[6];
                        intCurrentRateIndex = 6;
                        break;

                    case "Rate88":
                        dblCurrentSampleFrequency = arrSamplingFrequency[7];
                        intCurrentRateIndex = 7;
                        break;

                    case "Rate96":
                        dblCurrentSampleFrequency = arrSamplingFrequency[8];
                        intCurrentRateIndex = 8;
                        break;

                    case "Rate176":
                        dblCurrentSampleFrequency = arrSamplingFrequency[9];
                        intCurrentRateIndex = 9;
                        break;

                    case "Rate192":
                        dblCurrentSampleFrequency = arrSamplingFrequency[10];
                        intCurrentRateIndex = 10;
                        break;
                }
                
                // These run after the current rate and its index are chosen and before the
                // per-rate enable flags are read.
                InitializeChartData();
                InitializePopUpData();
                setHighPassFilter();

                try
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case, and a null
                    // string gives false. Any other text throws FormatException, which is a
                    // SystemException and is caught below.
                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate8");
                    arrSamplingFrequencyStatus[0] = Convert.ToBoolean(strValue);
                    // Example: if Rate8 and Rate12 are false and Rate16 and Rate24 are true, index
                    // 2 is kept, because the flag is already set when Rate24 is checked. If no
                    // rate is enabled, intMinSampleFrequencyIndex keeps its earlier value.
                    if (arrSamplingFrequencyStatus[0] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 0;
                        blnNewMinSampleFreqFound = true;
                    }
                    // arrRateComponents holds the property names in the same index order as
                    // arrSamplingFrequencyStatus and arrSamplingFrequency.
                    arrRateComponents[0] = "Rate8";
                    
                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate12");
                    arrSamplingFrequencyStatus[1] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[1] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 1;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[1] = "Rate12";
                    
                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate16");
                    arrSamplingFrequencyStatus[2] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[2] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 2;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[2] = "Rate16";
                    
                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate24");
                    arrSamplingFrequencyStatus[3] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[3] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 3;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[3] = "Rate24";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate32");
                    arrSamplingFrequencyStatus[4] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[4] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 4;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[4] = "Rate32";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate44");
                    arrSamplingFrequencyStatus[5] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[5] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 5;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[5] = "Rate44";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate48");
                    arrSamplingFrequencyStatus[6] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[6] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 6;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[6] = "Rate48";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate88");
                    arrSamplingFrequencyStatus[7] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[7] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 7;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[7] = "Rate88";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate96");
                    arrSamplingFrequencyStatus[8] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[8] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 8;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[8] = "Rate96";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate176");
                    arrSamplingFrequencyStatus[9] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[9] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 9;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[9] = "Rate176";

                    strValue = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate192");
                    arrSamplingFrequencyStatus[10] = Convert.ToBoolean(strValue);
                    if (arrSamplingFrequencyStatus[10] == true && blnNewMinSampleFreqFound == false)
                    {
                        intMinSampleFrequencyIndex = 10;
                        blnNewMinSampleFreqFound = true;
                    }
                    arrRateComponents[10] = "Rate192";
                }
                catch (SystemException ex)
                {
                    // If a read fails partway, the status and name entries for that rate and the
                    // ones after it are not assigned. Close() does not end this method, so the
                    // resets below still run.
                    System.Windows.Forms.MessageBox.Show("Problem in accessing sample rates :" + ex.Message);
                    Close();
                }
            }

            // Both fields are reset on every load, whether or not the properties were read.
            intcpSelectedIndex = -1;
            blnFilterDataEdit = false;
        }

        /// <summary>
        /// Loads each filter instance's stored settings into its row of controls, then syncs the
        /// check boxes. It reads properties through propAccess without a null check, so it relies
        /// on the caller having checked it.
        /// </summary>
        private void InitializePopUpData()
        {
            string strProp = "";
            string strInstance;
            // Starts true and becomes false as soon as any instance that is read is not on; it
            // decides the check-all box below.
            bool blnCheck = true;
            // Evaluated once and reused for every instance in the loop.
            bool blnEnhDevice = isEnhDevice();

            for (int i = 0; i < intNoOfFilters; i++)
            {
                // Property names are built as prefix plus field; for example, i = 0 gives
                // "Inst1_", so the on flag is read from "Inst1_On".
                strInstance = "Inst" + (i + 1).ToString() + "_";

                // For enhanced device (like DM8168) Instance 1 of BQ1 and BQ2 should be all pass filter 
                // to avoid glitches during start of playback. These instances should be noneditable by the
                // user. 
                if (blnEnhDevice == true)
                {
                    // A skipped instance reads no properties, leaves its
                    // arrFilterPrevCheckedStatus entry unassigned here and does not affect
                    // blnCheck. Disabling chkCheckAllStatus also makes the check-all update after
                    // the loop do nothing.
                    if (((strBiQuadComponentName.Equals("BQ1d") == true) && (strInstance.Equals("Inst1_") == true)) ||
                        ((strBiQuadComponentName.Equals("BQ2d") == true) && (strInstance.Equals("Inst1_") == true)))
                    {
                        cboFilterType[i].Enabled = false;
                        chkFilterStatus[i].Checked = false;
                        chkFilterStatus[i].Enabled = false;
                        chkCheckAllStatus.Checked = false;
                        chkCheckAllStatus.Enabled = false;
                        continue;
                    }
                }

                try
                {
                    strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "On");
                    // Only the exact text "1" counts as on; "0", any other text or null counts as
                    // off and clears blnCheck.
                    if (strProp == "1")
                        arrFilterPrevCheckedStatus[i] = true;
                    else
                    {
                        blnCheck = false;
                        arrFilterPrevCheckedStatus[i] = false;
                    }

                    strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "FilterType");
                    // For "InitialValue" the type is shown as AllPass, and no subtype or numeric
                    // property is read, so those controls keep their current contents.
                    if (strProp == "InitialValue")
                    {
                        this.cboFilterType[i].SelectedItem = "AllPass";
                    }
                    else
                    {
                        // The type and subtype are selected before the text boxes' Enabled state
                        // is tested, so that test sees the controls as they stand after these
                        // selections.
                        this.cboFilterType[i].SelectedItem = strProp;

                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "FilterSubType");
                        this.cboFilterSubType[i].SelectedItem = strProp;

                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "CornerFrequency");
                        // An enabled box gets the stored value and a disabled box is blanked. Each
                        // Focus call on a filled box can take focus from the one before it.
                        if (arrFcText[i].Enabled == true)
                        {
                            arrFcText[i].Text = strProp;
                            arrFcText[i].Focus();
                        }
                        else
                            arrFcText[i].Text = "";

                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "Gain");
                        if (arrGainText[i].Enabled == true)
                        {
                            arrGainText[i].Text = strProp;
                            arrGainText[i].Focus();
                        }
                        else
                            arrGainText[i].Text = "";

                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "Bandwidth");
                        if (arrBWText[i].Enabled == true)
                        {
                            arrBWText[i].Text = strProp;
                            arrBWText[i].Focus();
                        }
                        else
                            arrBWText[i].Text = "";
                        
                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "Q");
                        if (arrQText[i].Enabled == true)
                        {
                            arrQText[i].Text = strProp;
                            arrQText[i].Focus();
                        }
                        else
                            arrQText[i].Text = "";

                        strProp = propAccess.GetPropertyValue(strBiQuadComponentName, strInstance + "PB");
                        if (arrPbrText[i].Enabled == true)
                        {
                            arrPbrText[i].Text = strProp;
                            arrPbrText[i].Focus();
                        }
                        else
                            arrPbrText[i].Text = "";
                    }
                }
                catch (SystemException ex)
                {
                    // The loop still goes on to the next instance after this message, so several
                    // failures can each show a message.
                    System.Windows.Forms.MessageBox.Show("Unable to get the properties from JALTETRO :" + ex.Message,"BiQuad Message");
                    Close();
                }
            }

            // The check-all box is only updated while enabled, so a locked first instance leaves
            // it unchecked. It is set before the individual filter boxes.
            if (chkCheckAllStatus.Enabled == true)
            {
                if (blnCheck == true)
                {
                    chkCheckAllStatus.Checked = true;
                }
                else
                {
                    chkCheckAllStatus.Checked = false;
                }
            }

            // Copies the on flags read above into the filter check boxes. Disabled boxes, such as
            // a locked first instance, are left as they were set in the first loop.
            for (int i = 0; i < intNoOfFilters; i++)
            {
                if (arrFilterPrevCheckedStatus[i] == true)
                {
                    if (chkFilterStatus[i].Enabled == true)
                    {
                        chkFilterStatus[i].Checked = true;
                    }
                }
                else
                {
                    if (chkFilterStatus[i].Enabled == true)
                    {
                        chkFilterStatus[i].Checked = false;
                    }
                }
            }
        }
	}
}
