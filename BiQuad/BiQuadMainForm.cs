/*
 * Restores the BiQuad form's saved state from the JALTETRO property store when the form loads.
 * Form1_Load picks the current sampling frequency from the stored "CurrentRate" name, then calls
 * InitializeChartData and InitializePopUpData. After those calls it reads which of the eleven
 * sample rates are enabled. InitializePopUpData walks each filter instance and copies its stored
 * on-state, type, subtype and parameter values into that instance's controls. Both methods read
 * through propAccess with strBiQuadComponentName as the component. A SystemException inside their
 * try blocks shows a message box and asks the form to close.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Chart;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using ComplexNum;

using CalteZa.Jaltetro;


namespace BiQuad
{
    public partial class BiQuadMainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Load handler that does all restoring only when propAccess is not null, then resets the
        /// selection and edit state in every case.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Lets only the first enabled rate, in the ascending order checked below, set
            // intMinSampleFrequencyIndex.
            bool blnFreqAssignedFromJALTETRO = false;
            string strResult = "";

            //Get previous stored data
            if (propAccess != null)
            {

                //Get last used Sampling frequency from JALTETRO
                strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "CurrentRate");

                //Assign corresponding sampling frequency value as current
                switch (strResult)
                {

                    // The eleven names map in order to indices 0 through 10 of
                    // arrSamplingFrequency. A value matching none of them, such as null or an
                    // unlisted name, leaves dblCurrentSampleFrequency and intCurrentRateIndex
                    // unchanged.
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

                }  //End Of Assigning Sampling frequency to Current one

                // These run after the current rate is chosen but before the rate statuses below
                // are read. While they run, arrSamplingFrequencyStatus and
                // intMinSampleFrequencyIndex still hold whatever they had before this load.
                InitializeChartData();
                InitializePopUpData();

                //Get the Status of sampling Frequency

                try
                {
                    //Rate8KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate8");
                    // Convert.ToBoolean accepts "True" or "False" in any letter case and returns
                    // false for null. Any other text throws a FormatException, which the catch
                    // below handles, and the remaining rates are then left unread.
                    arrSamplingFrequencyStatus[0] = Convert.ToBoolean(strResult);
                    // Rates are checked from the lowest index upward, so the first enabled one
                    // wins. For example, with Rate8 False and Rate12 and Rate16 True, the index
                    // becomes 1 and the flag stops index 2 from overwriting it. If no rate is
                    // enabled, intMinSampleFrequencyIndex is not assigned here.
                    if (arrSamplingFrequencyStatus[0] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 0;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    // Each property name is stored at the same index as its status. Index i in
                    // arrRateComponents, arrSamplingFrequencyStatus and arrSamplingFrequency
                    // therefore refers to the same rate.
                    arrRateComponents[0] = "Rate8";

                    //Rate12KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate12");
                    arrSamplingFrequencyStatus[1] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[1] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 1;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[1] = "Rate12";

                    //Rate16KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate16");
                    arrSamplingFrequencyStatus[2] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[2] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 2;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[2] = "Rate16";

                    //Rate24KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate24");
                    arrSamplingFrequencyStatus[3] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[3] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 3;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[3] = "Rate24";

                    //Rate32KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate32");
                    arrSamplingFrequencyStatus[4] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[4] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 4;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[4] = "Rate32";

                    //Rate44KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate44");
                    arrSamplingFrequencyStatus[5] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[5] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 5;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[5] = "Rate44";

                    //Rate48KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate48");
                    arrSamplingFrequencyStatus[6] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[6] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 6;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[6] = "Rate48";

                    //Rate88KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate88");
                    arrSamplingFrequencyStatus[7] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[7] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 7;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[7] = "Rate88";
                    //Rate96KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate96");
                    arrSamplingFrequencyStatus[8] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[8] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 8;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[8] = "Rate96";

                    //Rate176KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate176");
                    arrSamplingFrequencyStatus[9] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[9] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 9;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[9] = "Rate176";

                    //Rate192KHz
                    strResult = propAccess.GetPropertyValue(strBiQuadComponentName, "Rate192");
                    arrSamplingFrequencyStatus[10] = Convert.ToBoolean(strResult);
                    if (arrSamplingFrequencyStatus[10] && !blnFreqAssignedFromJALTETRO)
                    {
                        intMinSampleFrequencyIndex = 10;
                        blnFreqAssignedFromJALTETRO = true;
                    }
                    arrRateComponents[10] = "Rate192";

                }//Try
                catch (System.SystemException excep)
                {
                    // Entries after the failing rate keep their previous values. Close is
                    // requested from inside Load, and the two resets after the if block still
                    // execute.
                    MessageBox.Show("Problem in accessing sample rates :" + excep.Message);
                    this.Close();
                }


            }//if

            // These resets run even when propAccess is null, in which case none of the stored data
            // above was read.
            intcpSelectedIndex = -1;
            blnFilterDataEdit = false;
        }

        /// <summary>
        /// Fills each filter's controls from its stored properties, then sets the check-all box and
        /// the per-filter checkboxes from the collected on-states.
        /// </summary>
        private void InitializePopUpData()
        {
            string result = "";
            string instanceName;
            // Starts true and is cleared by any read instance whose stored "On" value is not "1".
            // Instances skipped by the enhanced-device branch never clear it.
            bool allChecked = true;




            // Evaluated once before the loop, so one device check governs every instance.
            bool isEnhanced = isEnhDevice();
            // Get previous filter data and restore in the controls
            for (int count = 0; count < intNoOfFilters; count++)
            {

                // Property keys are 1-based while the control arrays are 0-based. For example,
                // count 0 reads "Inst1_On" and count 2 reads "Inst3_FilterType".
                instanceName = "Inst" + (count + 1).ToString() + "_";


                    if (isEnhanced)
                    {
                        // Because && binds tighter than ||, this is true for the first instance of
                        // either "BQ1d" or "BQ2d". On an enhanced device that instance's controls
                        // and the check-all box are unchecked and disabled. The continue then
                        // skips reading its stored values, so its arrFilterPrevCheckedStatus entry
                        // is not written on this call.
                        if (strBiQuadComponentName.Equals("BQ1d") && instanceName.Equals("Inst1_") || strBiQuadComponentName.Equals("BQ2d") && instanceName.Equals("Inst1_"))
                        {
                            cboFilterType[count].Enabled = false;
                            chkFilterStatus[count].Checked = false;
                            chkFilterStatus[count].Enabled = false;
                            chkCheckAllStatus.Checked = false;
                            chkCheckAllStatus.Enabled = false;
                        continue;

                        }
                    }

                try
                {
                    //set the FilterStatus 
                    result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "On");

                    // Only the exact string "1" counts as on. Values such as "0", "True", an empty
                    // string or null all count as off.
                    if (result == "1")
                    {
                        arrFilterPrevCheckedStatus[count] = true;
                    }
                    else
                    {
                        allChecked = false;
                        arrFilterPrevCheckedStatus[count] = false;
                    }



                    //get filter type value
                    result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "FilterType");

                    // "InitialValue" shows the filter as AllPass. In that case the subtype and
                    // parameter properties are not read, and their controls keep what they already
                    // held.
                    if (result == "InitialValue")
                    {
                        cboFilterType[count].SelectedItem = "AllPass";
                    }
                    else
                    {
                        //Restore value from JALTETRO
                        cboFilterType[count].SelectedItem = result;

                        //Get filter subtype value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "FilterSubType");
                        //Restore value from JALTETRO
                        cboFilterSubType[count].SelectedItem = result;

                        //Get corner frequency value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "CornerFrequency");
                        // The Enabled check runs after the type and subtype have been assigned, so
                        // it sees the controls' state at that point. A disabled box is emptied
                        // instead of receiving the stored value, so stored values for disabled
                        // parameters are dropped.
                        if (arrFcText[(count)].Enabled)
                        {
                            //Restore value from JALTETRO
                            arrFcText[(count)].Text = result;
                            arrFcText[count].Focus();
                        }
                        else
                        {
                            arrFcText[count].Text = "";
                        }

                        //Get gain value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "Gain");
                        if (arrGainText[(count)].Enabled)
                        {
                            //Restore value from JALTETRO
                            arrGainText[(count)].Text = result;
                            arrGainText[count].Focus();
                        }
                        else
                        {
                            arrGainText[count].Text = "";
                        }

                        //Get bandwidth value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "Bandwidth");
                        // Bandwidth, Q and PBR follow the same rule as the corner frequency and
                        // gain above: they are restored when the box is enabled and cleared
                        // otherwise.
                        if (arrBWText[(count)].Enabled)
                        {
                            arrBWText[(count)].Text = result;
                            arrBWText[count].Focus();
                        }
                        else
                        {
                            arrBWText[count].Text = "";
                        }

                        //Get Q value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "Q");
                        if (arrQText[(count)].Enabled)
                        {
                            arrQText[(count)].Text = result;
                            arrQText[count].Focus();
                        }
                        else
                        {
                            arrQText[count].Text = "";
                        }

                        //Get PBR value
                        result = propAccess.GetPropertyValue(strBiQuadComponentName, instanceName + "PB");
                        if (arrPbrText[(count)].Enabled)
                        {
                            arrPbrText[(count)].Text = result;
                            arrPbrText[count].Focus();
                        }
                        else
                        {
                            arrPbrText[count].Text = "";
                        }
                    }



                }
                catch (System.SystemException excep)
                {
                    // The catch sits inside the for loop, so after Close is requested the
                    // remaining instances are still attempted.
                    MessageBox.Show("Unable to get the properties from JALTETRO :" + excep.Message, "BiQuad Message");
                    Close();
                }
}//for


            // The check-all box is changed only while enabled, so it stays unchecked after the
            // enhanced-device branch has disabled it. For example, three instances stored as "1",
            // "0", "1" give allChecked false and leave it unchecked, while "1", "1", "1" checks
            // it.
            if (chkCheckAllStatus.Enabled)
            {
                if (allChecked)
                {
                    chkCheckAllStatus.Checked = true;
                }
                else
                {
                    chkCheckAllStatus.Checked = false;
                }
            }

            // This pass runs after the check-all box has been set, so the stored per-filter
            // on-state is the last value assigned to each enabled checkbox. Disabled checkboxes,
            // such as the locked first instance, keep the state set earlier.
            for (int count = 0; count < intNoOfFilters; count++)
            {
                if (arrFilterPrevCheckedStatus[count])
                {

                    if (chkFilterStatus[count].Enabled)
                        chkFilterStatus[count].Checked = true;
                }
                else
                {
                    if (chkFilterStatus[count].Enabled)
                        chkFilterStatus[count].Checked = false;
                }
            }



        }//InitializePopUpdata()




    }//Class End


}//Namespace End
