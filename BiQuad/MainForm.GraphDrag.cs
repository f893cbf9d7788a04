/*
 * Lets the user edit biquad filters by dragging points on the frequency-response chart, and by
 * applying the values typed into the graph-side fields. It also checks the filter table when the
 * form closes, writes the clamped coefficients of one filter out through propAccess, and keeps the
 * three charts repainted and zoomable. The handlers share state: the selected filter index
 * intcpSelectedIndex, the chart points in cpCollection, and the per-filter arrays of table
 * controls (arrFcText, arrGainText, arrBWText, arrQText, cboFilterType). They also share the
 * coefficient arrays indexed as [filter, rate, k] and a set of flags. Apply copies the graph panel
 * into the table row first, then recomputes coefficients, redraws and writes them out. It then
 * clears the recalculate flags and sets blnOkOrApplyClicked, which the closing handler later reads
 * to decide whether to offer saving.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion;
using Syncfusion.Windows.Forms.Chart;
using Microsoft.Win32;


namespace BiQuad
{
	#region MainForm Class
	/// <summary>
	/// Application processing
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Void Methods


        #region Chart events

        #region MouseMove Event

        /// <summary>
        /// While the mouse moves over the frequency-response chart, this either marks zooming or
        /// drags the selected filter point. When dragging, it moves the point, copies its new
        /// frequency and gain into the table row and graph fields, recalculates that filter and
        /// redraws. X is frequency in Hz and Y is gain in dB.
        /// </summary>
        void chartControl1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // When zooming is on for either axis, the point is not dragged; turning zoom off
            // through Zoom_Clicked is what re-enables dragging.
            if (chartControl1.EnableXZooming || chartControl1.EnableYZooming)
            {
                 //Zooming should be enabled        
               
                if (!blnMouseUpEventStatus)
                {
                    // A move with zoom on sets blnZoomingChecked only while blnMouseUpEventStatus
                    // is false.
                    blnZoomingChecked = true;
                }

            }
            else
            {
                //Dragging should be enabled 
                     
               
                try
                {
                    // Converts the mouse pixel position into chart coordinates, so cpSelection.X
                    // is a frequency and YValues[0] is a gain.
                    ChartPoint cpSelection = chartControl1.ChartArea.GetValueByPoint(new Point(e.X, e.Y));

                    // Dragging happens only while a point index is set (-1 means none) and
                    // blnMouseUpEventStatus is false.
                    if (intcpSelectedIndex > -1 && !blnMouseUpEventStatus)
                    {
                        // Bandwidth and Q are not changed by dragging; the graph fields just
                        // mirror the table row of the dragged filter.
                        if (this.txtGraphBW.Enabled == true)
                        {
                            this.txtGraphBW.Text = this.arrBWText[intcpSelectedIndex].Text;
                        }
                        if (this.txtGraphQ.Enabled == true)
                        {
                            this.txtGraphQ.Text = this.arrQText[intcpSelectedIndex].Text;
                        }

                         //Get the range of the chart
                         //Since X-Axis is logarithmic, we have to take the power of the range values
                         //After taking power the range value is obtained in normal scale which needs to be compared with the point to be dragged
                        double dblmin = chartControl1.PrimaryXAxis.Range.Min;
                        // The axis range holds log10 exponents, so 10 to that power gives the left
                        // edge in Hz; a Range.Min of 2 gives 100 Hz.
                        dblmin = Math.Pow(10, dblmin);
                        double dblmax = chartControl1.PrimaryXAxis.Range.Max;
                        dblmax = Math.Pow(10, dblmax);

                        // The Y axis is linear, so its visible limits are already in dB and are
                        // used directly when clamping the gain.
                        double dblYmin = chartControl1.PrimaryYAxis.Range.Min;
                        double dblYmax = chartControl1.PrimaryYAxis.Range.Max;

                        cpSelection = chartControl1.ChartArea.GetValueByPoint(new Point(e.X, e.Y));
                        // Frequency is capped at half the integer part of the sample rate; at
                        // 48000 Hz, dragging past the right edge pins the point at 24000 Hz.
                        if (cpSelection.X > (int)dblCurrentSampleFrequency * 0.5)
                            cpSelection.X = (int)dblCurrentSampleFrequency * 0.5;

                        // A drag to the left of the visible minimum leaves the point's frequency
                        // unchanged instead of clamping it.
                        if (dblmin <= cpSelection.X && cpSelection.X <= (int)dblCurrentSampleFrequency * 0.5)
                        {
                            // Frequency is stored rounded to whole Hz, so a pointer at 1234.6 Hz
                            // puts the point at 1235.
                            cpCollection[intcpSelectedIndex].XValue = Math.Round(cpSelection.X);
                            // A disabled frequency box in the table is blanked even though the
                            // chart point still moves.
                            if (this.arrFcText[intcpSelectedIndex].Enabled == true)
                            {
                                this.arrFcText[intcpSelectedIndex].Text = Math.Round(cpSelection.X).ToString();
                            }
                            else
                            {
                                this.arrFcText[intcpSelectedIndex].Text = "";
                            }

                            // The graph frequency field copies the table text, so it shows the
                            // same rounded value or blank.
                            if (this.txtGraphFrequency.Enabled == true)
                            {
                                this.txtGraphFrequency.Text = this.arrFcText[intcpSelectedIndex].Text;
                            }

                        }                                            

                        // Gain is dragged only when the table row's gain box is enabled; otherwise
                        // the point is held at 0 dB below.
                        if (this.arrGainText[intcpSelectedIndex].Enabled == true)
                        {
                            //For EQ type, we need to restrict the point to be dragged in the range  of -18 to 18db
                            if (this.cboFilterType[intcpSelectedIndex].SelectedItem.ToString() == "EQ")
                            {
                                // When the visible Y range reaches ±18 dB or beyond, the EQ gain
                                // is clamped to ±18. When the view is zoomed inside that band, it
                                // is clamped to the view instead, so with a view of -6 to 6 a drag
                                // to 9 dB gives 6.
                                if ((dblYmin <= -18) || (dblYmax >= 18))
                                {
                                    //Restrict the point from going outside the view area 
                                    if (cpSelection.YValues[0] < -18)
                                        cpSelection.YValues[0] = -18;
                                    if (cpSelection.YValues[0] > 18)
                                        cpSelection.YValues[0] = 18;
                                }
                                else
                                {
                                    //if the user is viewing data in the view area ,find the range corresponding to that view area
                                    //and show the conditional results
                                    if (cpSelection.YValues[0] < dblYmin)
                                        cpSelection.YValues[0] = dblYmin;
                                    if (cpSelection.YValues[0] > dblYmax)
                                        cpSelection.YValues[0] = dblYmax;
                                }

                                // Gain is rounded to two decimals in the table, the point and the
                                // graph field, so -3.456 becomes -3.46 in all three.
                                this.arrGainText[intcpSelectedIndex].Text = Math.Round(cpSelection.YValues[0], 2).ToString();
                                cpCollection[intcpSelectedIndex].YValue = Math.Round(cpSelection.YValues[0], 2);
                                this.txtGraphGain.Text = Math.Round(cpSelection.YValues[0], 2).ToString();
                            }
                            else
                            {
                                //For other than EQ option , gains can be within the range of -18 to 18 dbs
                                if ((cpSelection.YValues[0] >= -18) && (cpSelection.YValues[0] <= 18))
                                {
                                    // Non-EQ gains inside ±18 are taken as dragged, without
                                    // clamping to the zoomed view.
                                    cpCollection[intcpSelectedIndex].YValue = Math.Round(cpSelection.YValues[0], 2);
                                    this.arrGainText[intcpSelectedIndex].Text = Math.Round(cpSelection.YValues[0], 2).ToString();
                                    this.txtGraphGain.Text = Math.Round(cpSelection.YValues[0], 2).ToString();
                                }
                                else
                                {
                                    // Outside ±18 dB the gain snaps to -18 or 18, the limits the
                                    // gain box accepts for shelf filters.
                                    int intCPVal = 0;
                                    if (cpSelection.YValues[0] < -18)
                                        intCPVal = -18;
                                    if (cpSelection.YValues[0] > 18)
                                        intCPVal = 18;
                                    cpCollection[intcpSelectedIndex].YValue = intCPVal;
                                    this.arrGainText[intcpSelectedIndex].Text = intCPVal.ToString();
                                    this.txtGraphGain.Text = intCPVal.ToString();
                                }

                            }

                        }
                        else
                        {

                            // With gain disabled, the point sits at 0 dB and both gain fields are
                            // cleared.
                            this.arrGainText[intcpSelectedIndex].Text = "";
                            cpCollection[intcpSelectedIndex].YValue = 0;
                            this.txtGraphGain.Text = "";
                        }
                        
                        // Only an enabled (checked) filter gets new coefficients for the current
                        // rate before the redraw; an unchecked one is just redrawn.
                        if (chkFilterStatus[intcpSelectedIndex].Checked)
                        {
                            try
                            {
                                CalculateFilterCoefficients(intcpSelectedIndex, intCurrentRateIndex);
                                DrawFilterGraph();
                                this.chartControl1.Refresh();
                            }
                            catch(Exception ex)
                            {
                                // A failing calculation is reported, and the drag goes on with the
                                // next mouse move.
                                MessageBox.Show(ex.Message, "BiQuad Message");
                            }

                        }
                        else
                        {
                            DrawFilterGraph();
                            this.chartControl1.Redraw(true);
                        }

                    }
                }
                catch(Exception ex)
                {
                    // Any other failure during the drag, such as a bad index or a missing combo
                    // selection, is shown in a message and the move is dropped.
                    MessageBox.Show(ex.Message,"BiQuad Message");
                }
            }

            // These graph-panel controls are repainted on every move in both modes, so the values
            // stay current while the mouse is held.
            this.txtGraphFrequency.Refresh();
            this.txtGraphGain.Refresh();
            this.txtGraphBW.Refresh();
            this.txtGraphQ.Refresh();
            this.cboGraphFilterType.Refresh();
            this.cboGraphFilterSubType.Refresh();
            this.lblGraphFilterNo.Refresh();

        }

        #endregion

        #endregion

        #region Event Handlers

        #region FormClosing Event

        /// <summary>
        /// Decides whether the form may close. Cancel closes at once. Otherwise each enabled table
        /// field is checked unless OK was pressed with parameters already valid. Then, if filters
        /// changed, the user is asked whether to save.
        /// </summary>
        private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // The flags are set and the charts repainted before any checks, so a cancelled close
            // still leaves them repainted.
            blnCloseFocused = true;
            blnReCalculate = false;
            this.chartControl1.Redraw(false);
            this.chartControl2.Redraw(false);
            this.chartControl3.Redraw(false);

            // Closing through the Cancel button skips all checks and the save prompt.
            if (btnBiQuadCancel.Focused)
            {
                e.Cancel = false;
                return;
            }

            // Validation runs unless OK has focus and blnParameterStatus is already true.
            if (!(btnBiQuadOk.Focused && blnParameterStatus))
            {
                // Focus moves through each enabled field before its text and validity flag are
                // read. The order per filter is frequency, gain, bandwidth, Q, PBR.
                chkFilterStatus[0].Focus();
                // The first empty or invalid field ends the loop with blnParameterStatus false;
                // later filters are not checked.
                for (int n = 0; n < intNoOfFilters; n++)
                {
                    if (arrFcText[n].Enabled == true)
                    {
                        arrFcText[n].Focus();
                        if (arrFcText[n].Text == "" || (bool)(arrFrequencyValidity.GetValue(n)) == false)
                        {
                            blnParameterStatus = false;
                            break;
                        }
                    }
                    if (arrGainText[n].Enabled == true)
                    {
                        arrGainText[n].Focus();
                        if (arrGainText[n].Text == "" || (bool)(arrGainValidity.GetValue(n)) == false)
                        {
                            blnParameterStatus = false;
                            break;
                        }
                    }
                    if (arrBWText[n].Enabled == true)
                    {
                        arrBWText[n].Focus();
                        if ((arrBWText[n].Text == "" || (bool)(arrBandwidthValidity.GetValue(n)) == false))
                        {
                            blnParameterStatus = false;
                            break;
                        }
                    }
                    if (arrQText[n].Enabled == true)
                    {
                        arrQText[n].Focus();
                        if (arrQText[n].Text == "" || (bool)(arrQValidity.GetValue(n)) == false)
                        {
                            blnParameterStatus = false;
                            break;
                        }
                    }
                    if (arrPbrText[n].Enabled == true)
                    {
                        arrPbrText[n].Focus();
                        if (arrPbrText[n].Text == "" || (bool)(arrPBRValidity.GetValue(n)) == false)
                        {
                            blnParameterStatus = false;
                            break;
                        }
                    }
                }
                // Focus returns to the first filter's checkbox after the scan, whether or not a
                // field failed.
                chkFilterStatus[0].Focus();
                // A failed check cancels the close and returns at once, so blnParameterStatus
                // keeps its false value for the next attempt.
                if (!blnParameterStatus)
                {
                    MessageBox.Show("Error in parameter", "Filter CreationTool Message");
                    e.Cancel = true;
                    return;
                }
            }

            // A filter counts as changed if it is flagged for recalculation, or if its checkbox
            // differs from its earlier checked state; one such filter is enough.
            for (int n = 0; n < intNoOfFilters; n++)
            {
                if (arrRecalculateFilter[n] || chkFilterStatus[n].Checked != arrFilterPrevCheckedStatus[n])
                {
                    blnReCalculate = true;
                    blnFilterDataEdit = true;
                    break;
                }
            }
            // The save prompt appears when no OK or Apply has run since the last reset, or when a
            // change is found.
            if (blnOkOrApplyClicked == false || blnReCalculate)
            {
                if (blnFilterDataEdit && blnParameterStatus)
                {
                    // Yes saves through FilterDataProcessing and closes, No closes without saving,
                    // and Cancel keeps the form open.
                    DialogResult result = MessageBox.Show("Do you want to save the data to JALTETRO?", "FilterCreationToolMessage", MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        if (blnParameterStatus)
                        {
                            FilterDataProcessing();
                            e.Cancel = false;
                        }
                        else
                        {
                            MessageBox.Show("Error in parameter.Unable to save filter data.", "FilterCreationToolMessage");
                            e.Cancel = true;
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                        e.Cancel = false;
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            // Reached on every path that does not return early, so the next close attempt starts
            // with parameters counted as valid.
            blnParameterStatus = true;
            

        }
        #endregion

        #region function : FrmCallback
        //Saves the B0,B1,B2,A1,A2 to the JALTETRO
        private int FrmCallback()
        {
            // Writes the five coefficients of the selected filter at the current rate to
            // properties named like Inst3_B0 for index 2. The index is shifted by one. Returns 0
            // in every case.
            double dblInstB0,dblInstB1,dblInstB2,dblInstA1, dblInstA2;
            string strInstB0 = "Inst" + (intcpSelectedIndex+1).ToString() + "_B0";
            string strInstB1 = "Inst" + (intcpSelectedIndex+1).ToString() + "_B1";
            string strInstB2 = "Inst" + (intcpSelectedIndex+1).ToString() + "_B2";
            string strInstA1 = "Inst" + (intcpSelectedIndex+1).ToString() + "_A1";
            string strInstA2 = "Inst" + (intcpSelectedIndex+1).ToString() + "_A2";
            try
            {
                // Each coefficient at or beyond ±15.99 is overwritten in the array itself, with a
                // fixed value just inside that limit; later readers of the array see the clamped
                // value.
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] = -15.9899997711182;
                }
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] = -15.9899997711182;
                }
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] = -15.9899997711182;
                }
                if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] >= 15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] <= -15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] = -15.9899997711182;
                }
                if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] >= 15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] <= -15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] = -15.9899997711182;
                }

                // A0 is neither clamped nor written; only B0, B1, B2, A1 and A2 are sent.
                dblInstB0 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0];
                dblInstB1 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1];
                dblInstB2 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2];
                dblInstA1 = arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1];
                dblInstA2 = arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2];

                /////////////////////////For performance enhancemnt//////////////////
                this.propAccess.BeginUpdate();
                // Values are written as text with ten decimal places in the current culture's
                // format, between BeginUpdate and EndUpdate on the component named by
                // strBiQuadComponentName.
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB0, dblInstB0.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB1, dblInstB1.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB2, dblInstB2.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstA1, dblInstA1.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstA2, dblInstA2.ToString("F10"));
                this.propAccess.EndUpdate(strBiQuadComponentName);
            }
            catch(Exception ex)
            {
                // A failed write is shown in a message, and the method still returns 0.
                MessageBox.Show(ex.Message, "BiQuad Message");
            }

            return 0;
        }
        #endregion

        #region buttons Click events
        #region Apply Click Event

        /// <summary>
        /// Applies the graph-panel fields to the highlighted filter. It checks the fields, copies
        /// them into the table, refreshes both filter lists, and moves the chart point with
        /// clamping. It then fixes the gain axis to ±18 dB, recomputes and redraws, and writes the
        /// clamped coefficients out.
        /// </summary>
        private void btnFrequencyResponseApply_Click(object sender, System.EventArgs e)
        {
            //Check whether any custom point is selected(highlighted)
            //Loop is used to find the highlighted point
            //This index may differ from the intcpSelected index since indexof Custom points changes when state of
            //CP is applied.
            int intTempCpIndex = -1;
            // These start at zero, which the range step below reads as no gain filter found.
            double dblgainsmax = 0.0, dblgainsmin = 0.0;
            // The selected point is found by its yellow symbol, and intcpSelectedIndex is reset to
            // it, so both indexes match for the rest of the method.
            for (int i = 0; i < cpCollection.Count; i++)
            {
                if (cpCollection[i].Symbol.Color == Color.Yellow)
                {
                    intTempCpIndex = i;
                    intcpSelectedIndex = intTempCpIndex;
                    break;
                }

            }
            // Without a highlighted point, nothing is changed and the charts are only repainted.
            if (intTempCpIndex == -1)
            {

                chartControl1.Redraw(false);
                chartControl3.Redraw(false);
                chartControl2.Redraw(false);
                MessageBox.Show("No filter is selected to update", "Filter Creation Tool Message");
                return;
            }


            // An enabled graph field left empty stops the apply; disabled fields may be empty.
            if ((txtGraphFrequency.Enabled == true && txtGraphFrequency.Text == "") ||
                (txtGraphGain.Enabled == true && txtGraphGain.Text == "") ||
                (txtGraphBW.Enabled == true && txtGraphBW.Text == "") ||
                (txtGraphQ.Enabled == true && txtGraphQ.Text == ""))
            {
                chartControl1.Redraw(false);
                chartControl2.Redraw(false);
                chartControl3.Redraw(false);
                MessageBox.Show("All parameters must be entered for the filter :" + (intcpSelectedIndex + 1).ToString(), "Filter Parameter Error");
                return;
            }

            // The validity flags come from the graph fields' own checks, and any false one blocks
            // the apply.
            if (blnGraphFrequencyValidity == false || blnGraphGainValidity == false
            || blnGraphBandwidthValidity == false || blnGraphQvalidity == false)
            {
                chartControl1.Redraw(false);
                chartControl2.Redraw(false);
                chartControl3.Redraw(false);
                MessageBox.Show("Invalid Parameters in the filter :" + (intcpSelectedIndex + 1).ToString(), "Filter Parameter Error");
               return;

            }
            // Copies type, subtype and the enabled values into the table row first, so the
            // calculation below reads the new values.
            ApplyChangesToFilterData();


            // The list labels are rebuilt only when blnMadechangestoFilterDatainGraph is set.
            if (blnMadechangestoFilterDatainGraph)
            {   
                //Refresh List of Filters
                for (int intListCount = 0; intListCount < chklstCheckedListBox1.Items.Count; intListCount++)
                {
                   
                    // The first character of an item is read as the filter number, so "3 EQ"
                    // matches the filter at index 2.
                    string strComboFilTab = chklstCheckedListBox1.Items[intListCount].ToString();
                    strComboFilTab = strComboFilTab.Substring(0, 1);
                    if (Convert.ToInt32(strComboFilTab) == intcpSelectedIndex + 1)
                    {
                        if (chklstCheckedListBox1.GetItemChecked(intListCount))
                        {
                            // The item is removed and reinserted at the same position with the new
                            // type name, and the check state it had before is restored.
                            chklstCheckedListBox1.Items.RemoveAt(intListCount);
                            chklstCheckedListBox1.Items.Insert(intListCount, (intcpSelectedIndex + 1).ToString() + " " + this.cboGraphFilterType.Text);
                            chklstCheckedListBox1.SetItemChecked(intListCount, true);
                            break;
                        }
                        else
                        {
                            chklstCheckedListBox1.Items.RemoveAt(intListCount);
                            chklstCheckedListBox1.Items.Insert(intListCount, (intcpSelectedIndex + 1).ToString() + " " + this.cboGraphFilterType.Text);
                            chklstCheckedListBox1.SetItemChecked(intListCount, false);
                            break;
                        }
                    }
                }

                //Refresh List of Filters

                for (int j = 0; j < chkcheckedListBox2.Items.Count; j++)
                {
                    // The second checked list is relabelled the same way.
                    string strComboFilTab = chkcheckedListBox2.Items[j].ToString();
                    strComboFilTab = strComboFilTab.Substring(0, 1);
                    if (Convert.ToInt32(strComboFilTab) == intcpSelectedIndex + 1)
                    {
                        if (chkcheckedListBox2.GetItemChecked(j))
                        {
                            chkcheckedListBox2.Items.RemoveAt(j);                            

                            chkcheckedListBox2.Items.Insert(j, (intcpSelectedIndex + 1).ToString() + " " + this.cboGraphFilterType.Text);
                            chkcheckedListBox2.SetItemChecked(j, true);
                            break;
                        }
                        else
                        {
                            chkcheckedListBox2.Items.RemoveAt(j);
                            chkcheckedListBox2.Items.Insert(j, (intcpSelectedIndex + 1).ToString() + " " + this.cboGraphFilterType.Text);
                            chkcheckedListBox2.SetItemChecked(j, false);
                            break;
                        }
                    }
                }
            }

            ///////////////////////////////////////


            if (intTempCpIndex > -1)
            {
                // The visible X range is turned from log10 exponents back into Hz, as in the drag
                // handler.
                double dblmin = chartControl1.PrimaryXAxis.Range.Min;
                dblmin = Math.Pow(10, dblmin);
                double dblmax = chartControl1.PrimaryXAxis.Range.Max;
                dblmax = Math.Pow(10, dblmax);

                double dblYmin = chartControl1.PrimaryYAxis.Range.Min;
                double dblYmax = chartControl1.PrimaryYAxis.Range.Max;

                // The frequency is applied only when its field is enabled and it lies between the
                // visible minimum and half the sample rate. Otherwise the point and the table keep
                // their old frequency with no message.
                if (txtGraphFrequency.Enabled && dblmin <= Convert.ToDouble(txtGraphFrequency.Text) && Convert.ToDouble(txtGraphFrequency.Text) <= (int)dblCurrentSampleFrequency * 0.5)
                {
                    // The frequency is rounded to whole Hz, and the graph field is rewritten with
                    // the rounded text.
                    cpCollection[intTempCpIndex].XValue = Math.Round(Convert.ToDouble(txtGraphFrequency.Text));
                    this.arrFcText[intTempCpIndex].Text = Math.Round(Convert.ToDouble(txtGraphFrequency.Text)).ToString();
                    this.txtGraphFrequency.Text = Math.Round(Convert.ToDouble(txtGraphFrequency.Text)).ToString();
                }
                if (txtGraphGain.Enabled == true)
                {
                    

                    // An EQ gain outside the visible Y range is clamped to the nearest edge of the
                    // view; with a view of -12 to 12, an entry of 15 puts the point at 12.
                    if (cboFilterType[intTempCpIndex].SelectedItem.ToString() == "EQ")
                    {
                        // The point gets the rounded entry first and is replaced below if the
                        // entry lies outside the view.
                        cpCollection[intTempCpIndex].YValue = Math.Round(Convert.ToDouble(txtGraphGain.Text), 2);
                        if ((dblYmin <= Convert.ToDouble(txtGraphGain.Text) && Convert.ToDouble(txtGraphGain.Text) <= dblYmax))
                        {
                            this.arrGainText[intTempCpIndex].Text = Math.Round(Convert.ToDouble(txtGraphGain.Text), 2).ToString();
                        }
                        else
                        {
                            // If the entry is inside neither limit's test, dblYval keeps its
                            // starting value of 0.
                            double dblYval = 0;
                            if (Convert.ToDouble(txtGraphGain.Text) < dblYmin)
                                dblYval = dblYmin;
                            if (Convert.ToDouble(txtGraphGain.Text) > dblYmax)
                                dblYval = dblYmax;
                            cpCollection[intTempCpIndex].YValue = dblYval;

                            // When the row's gain box is disabled, it is cleared, though the point
                            // still moves.
                            if (this.arrGainText[intTempCpIndex].Enabled == true)
                                arrGainText[intcpSelectedIndex].Text = dblYval.ToString();
                            else
                                this.arrGainText[intcpSelectedIndex].Text = "";

                        }
                    }
                    else
                    {
                        // Non-EQ gains are kept within ±18 dB, and in-range entries are rounded to
                        // two decimals.
                        if ((-18 <= Convert.ToDouble(txtGraphGain.Text) && Convert.ToDouble(txtGraphGain.Text) <= 18))
                        {
                            cpCollection[intTempCpIndex].YValue = Math.Round(Convert.ToDouble(txtGraphGain.Text), 2);
                            if (this.arrGainText[intcpSelectedIndex].Enabled == true)
                                this.arrGainText[intcpSelectedIndex].Text = Math.Round(Convert.ToDouble(txtGraphGain.Text), 2).ToString();
                            else
                                this.arrGainText[intcpSelectedIndex].Text = "";
                        }
                        else
                        {
                            // Entries outside ±18 snap to -18 or 18, matching the drag handler.
                            int intCPVal = 0;
                            if (Convert.ToDouble(txtGraphGain.Text) < -18)
                                intCPVal = -18;
                            if (Convert.ToDouble(txtGraphGain.Text) > 18)
                                intCPVal = 18;
                            cpCollection[intTempCpIndex].YValue = intCPVal;
                            if (this.arrGainText[intcpSelectedIndex].Enabled == true)
                                this.arrGainText[intcpSelectedIndex].Text = intCPVal.ToString();
                            else
                                this.arrGainText[intcpSelectedIndex].Text = "";

                        }
                    }
                }

                #region find the minimum and maximum of the gains of all the checked filters in the plot

                // Picks the Y range for the response charts from the types of the checked filters
                // that have gain enabled.
                try
                {
                    //From Impulse response tab after entering freq and gain the new point is drawn if we go to FR tab
                    for (int intchklstctr = 0; intchklstctr < intNoOfFilters; intchklstctr++)
                    {
                        // An EQ filter sets ±18 and ends the search; shelf types set the same
                        // range and the search goes on.
                        if (chkFilterStatus[intchklstctr].Checked == true && arrGainText[intchklstctr].Enabled == true)
                        {
                            if (cboFilterType[intchklstctr].SelectedItem.ToString() == "EQ")
                            {
                                dblgainsmax = 18;
                                dblgainsmin = -18;
                                break;
                            }
                            else if (cboFilterType[intchklstctr].SelectedItem.ToString() == "Treble Shelf" || cboFilterType[intchklstctr].SelectedItem.ToString() == "Bass Shelf")
                            {
                                dblgainsmax = 18;
                                dblgainsmin = -18;
                            }
                        }
                    }

                    // When no checked filter has gain, the range falls back to -60 to 30 dB.
                    if (dblgainsmax == 0.0 && dblgainsmin == 0.0)
                    {
                        dblgainsmax = 30;
                        dblgainsmin = -60;
                    }

                    //Floor and ceiling the values to make it as multiples of 10...
                    if (dblgainsmin != dblgainsmax && dblgainsmin != -60.0 && dblgainsmax != 30.0)
                    {
                        // Pads a non-default range by 5% outward and rounds it to whole dB; ±18
                        // becomes -19 to 19, and a zero limit moves one dB outward.
                        if (dblgainsmin != 0)
                        {
                            if (dblgainsmin < 0)
                            {
                                dblgainsmin = Math.Floor((double)(dblgainsmin + 0.05 * dblgainsmin));
                            }
                            else
                            {
                                dblgainsmin = Math.Floor((double)(dblgainsmin - 0.05 * dblgainsmin));
                            }
                        }
                        else
                        {
                            dblgainsmin = Math.Floor((double)(dblgainsmin - 1));
                        }

                        if (dblgainsmax != 0)
                        {
                            dblgainsmax = Math.Ceiling((double)(dblgainsmax + 0.05 * dblgainsmax));
                        }
                        else
                        {
                            dblgainsmax = Math.Ceiling((double)(dblgainsmax + 1));
                        }
                    }
                    // The assignments that follow replace both limits with -18 and 18, so the
                    // charts always get that range here.
                    dblgainsmax = 18;
                    dblgainsmin = -18;
                    //Set Range to the chart
                    chartControl1.PrimaryYAxis.Range.Min = dblgainsmin;
                    // With those limits the condition below holds, and the interval is the ceiling
                    // of 36/10, which is 4 dB.
                    chartControl1.PrimaryYAxis.Range.Max = dblgainsmax;

                    if (dblgainsmin != dblgainsmax && dblgainsmin != -60.0 && dblgainsmax != 30.0)
                    {
                        chartControl1.PrimaryYAxis.Range.Interval = Math.Ceiling(((dblgainsmax - dblgainsmin) / 10));
                    }
                    else
                    {
                        chartControl3.PrimaryYAxis.Range.Interval = 10.0;
                    }
                    //Set zoomed Range to the chart
                    chartControl3.PrimaryYAxis.Range.Min = Math.Floor((double)dblgainsmin);
                    // chartControl3 gets the same -18 to 18 range and, by the same test, an
                    // interval of 4.
                    chartControl3.PrimaryYAxis.Range.Max = Math.Ceiling((double)dblgainsmax);
                    if (dblgainsmin != dblgainsmax && dblgainsmin != -60.0 && dblgainsmax != 30.0)
                    {
                        chartControl3.PrimaryYAxis.Range.Interval = Math.Ceiling(((dblgainsmax - dblgainsmin) / 10));
                    }
                    else
                    {
                        chartControl3.PrimaryYAxis.Range.Interval = 10.0;
                    }
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

                #endregion
                // Coefficients are recomputed only for the applied filter at the current rate,
                // before the custom points are reset and the graph redrawn.
                CalculateFilterCoefficients(intTempCpIndex, intCurrentRateIndex);
                this.SetCustomPoints();
                this.DrawFilterGraph();
                chartControl1.Redraw(true);

                // Property names use the filter number shifted by one, the same scheme as
                // FrmCallback.
                string strInstB0 = "Inst" + (intcpSelectedIndex + 1).ToString() + "_B0";
                string strInstB1 = "Inst" + (intcpSelectedIndex + 1).ToString() + "_B1";
                string strInstB2 = "Inst" + (intcpSelectedIndex + 1).ToString() + "_B2";
                string strInstA1 = "Inst" + (intcpSelectedIndex + 1).ToString() + "_A1";
                string strInstA2 = "Inst" + (intcpSelectedIndex + 1).ToString() + "_A2";

                // The same in-place clamp to just inside ±15.99 as in FrmCallback is applied
                // before the write.
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0] = -15.9899997711182;
                }
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1] = -15.9899997711182;
                }
                if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] >= 15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] <= -15.99)
                {
                    arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2] = -15.9899997711182;
                }
                if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] >= 15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] <= -15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1] = -15.9899997711182;
                }
                if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] >= 15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] = 15.9899997711182;
                }
                else if (arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] <= -15.99)
                {
                    arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2] = -15.9899997711182;
                }

                // A0 is not read or written here either.
                double dblInstB0 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 0];
                double dblInstB1 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 1];
                double dblInstB2 = arrFilterCoefficientsB[intcpSelectedIndex, intCurrentRateIndex, 2];
                double dblInstA1 = arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 1];
                double dblInstA2 = arrFilterCoefficientsA[intcpSelectedIndex, intCurrentRateIndex, 2];


                /////////////////////////For performance enhancemnt//////////////////
                this.propAccess.BeginUpdate();

                // The five values go out as ten-decimal text inside one BeginUpdate and EndUpdate
                // pair.
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB0, dblInstB0.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB1, dblInstB1.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstB2, dblInstB2.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstA1, dblInstA1.ToString("F10"));
                this.propAccess.SetPropertyValue(strBiQuadComponentName, strInstA2, dblInstA2.ToString("F10"));
                this.propAccess.EndUpdate(strBiQuadComponentName);
            }


            // Clearing every recalculate flag and setting blnOkOrApplyClicked makes a later close
            // see no unsaved change, unless a checkbox changed state.
            for (int n = 0; n < intNoOfFilters; n++)
            {
                arrRecalculateFilter[n] = false;
            }
            blnOkOrApplyClicked = true;
            blnReCalculate = false;
            // Reset so the list labels are rebuilt only after a new graph edit sets this flag
            // again.
            blnMadechangestoFilterDatainGraph = false;

        }
        #endregion

        #endregion

        #region Function : ApplyChangesToFilterData
        /// <summary>
        /// Copies the graph panel into the table row at intcpSelectedIndex. Each enabled graph
        /// field enables the matching table control and copies its text, and each disabled one
        /// disables the control and blanks it. The index must point at a valid row.
        /// </summary>
        private void ApplyChangesToFilterData()
        {
            // The type is copied by index, so both combos must list the same types in the same
            // order.
            cboFilterType[intcpSelectedIndex].SelectedIndex = cboGraphFilterType.SelectedIndex;

            // The subtype is copied by index only when its graph combo is enabled.
            if (cboGraphFilterSubType.Enabled == true)
            {
                cboFilterSubType[intcpSelectedIndex].Enabled = true;
                cboFilterSubType[intcpSelectedIndex].SelectedIndex = cboGraphFilterSubType.SelectedIndex;
            }
            else
            {
                cboFilterSubType[intcpSelectedIndex].Enabled = false;
                cboFilterSubType[intcpSelectedIndex].Text = "";
            }

            if (txtGraphFrequency.Enabled == true)
            {
                arrFcText[intcpSelectedIndex].Enabled = true;
                arrFcText[intcpSelectedIndex].Text = txtGraphFrequency.Text;
                // Focus goes to the copied frequency, gain and bandwidth boxes in that order; the
                // Q box is filled without taking focus.
                arrFcText[intcpSelectedIndex].Focus();
            }
            else
            {
                arrFcText[intcpSelectedIndex].Enabled = false;
                arrFcText[intcpSelectedIndex].Text = "";
            }

            if (txtGraphGain.Enabled == true)
            {
                arrGainText[intcpSelectedIndex].Enabled = true;
                arrGainText[intcpSelectedIndex].Text = txtGraphGain.Text;
                arrGainText[intcpSelectedIndex].Focus();

            }
            else
            {
                arrGainText[intcpSelectedIndex].Enabled = false;
                arrGainText[intcpSelectedIndex].Text = "";
            }

            if (txtGraphBW.Enabled == true)
            {
                arrBWText[intcpSelectedIndex].Enabled = true;
                arrBWText[intcpSelectedIndex].Text = txtGraphBW.Text;
                arrBWText[intcpSelectedIndex].Focus();
            }
            else
            {
                arrBWText[intcpSelectedIndex].Enabled = false;
                arrBWText[intcpSelectedIndex].Text = "";
            }

            // Q is copied last; after it, focus stays on the bandwidth box if that was enabled.
            if (txtGraphQ.Enabled == true)
            {
                arrQText[intcpSelectedIndex].Enabled = true;
                arrQText[intcpSelectedIndex].Text = txtGraphQ.Text;
            }
            else
            {
                arrQText[intcpSelectedIndex].Enabled = false;
                arrQText[intcpSelectedIndex].Text = "";
            }
        }
        #endregion


        #region Paint Event
        /// <summary>
        /// On a form repaint, the tab control and all three charts are repainted, but only when a
        /// tab other than the first is showing.
        /// </summary>
        private void OnFormPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (tabControl1.SelectedIndex >= 1)
            {
                // Refreshes the tab control (the form's only child), not the form itself, so the
                // paint does not ask for another paint of the form.
                this.tabControl1.Refresh();
                this.chartControl1.Redraw(false);
                this.chartControl2.Redraw(false);
                this.chartControl3.Redraw(false);

            }
        }
        #endregion

        #region Move Event
        /// <summary>
        /// When the form moves while a tab other than the first is showing, the graph frequency and
        /// gain fields are refreshed and the charts repainted.
        /// </summary>
        private void OnFormMove(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedIndex >= 1)
            {
                this.txtGraphFrequency.Refresh();
                this.txtGraphGain.Refresh();

                this.chartControl1.Redraw(false);
                this.chartControl2.Redraw(false);
                this.chartControl3.Redraw(false);

            }
        }
        #endregion

        #region Zoom_Clicked Event
        /// <summary>
        /// Toggles zooming on all three charts together with the menu check mark. Zoom on stops
        /// point dragging in the mouse-move handler, and zoom off restores it.
        /// </summary>
        private void Zoom_Clicked(object sender, System.EventArgs e)
        {
            if (this.mnuZoom.Checked == true)
            {
                //Disable Zoom
                blnZoomingChecked = false;
                // Turning zoom off leaves any zoomed ranges as they are and only stops further
                // zooming.
                chartControl1.EnableXZooming = false;
                chartControl1.EnableYZooming = false;
                chartControl3.EnableXZooming = false;
                chartControl3.EnableYZooming = false;
                chartControl2.EnableXZooming = false;
                chartControl2.EnableYZooming = false;
                mnuZoom.Checked = false;
            }
            else
            {
                //Enable Zoom
                blnZoomingChecked = true;
                // Turning zoom on copies each chart's current Y range into its zoomed range, so
                // zooming starts from the view now shown.
                chartControl1.EnableXZooming = true;
                chartControl1.EnableYZooming = true;              
                                
                //Set zoomed range
                chartControl1.PrimaryYAxis.ZoomedRange.Min = chartControl1.PrimaryYAxis.Range.Min;
                chartControl1.PrimaryYAxis.ZoomedRange.Max = chartControl1.PrimaryYAxis.Range.Max;
                chartControl1.PrimaryYAxis.ZoomedRange.Interval = chartControl1.PrimaryYAxis.Range.Interval;
                //minimum level upto which chart can be zoomed
                chartControl1.MinZoomFactorY = 0.005;
                // Axes whose range reaches below -18 dB get labels with at most one decimal;
                // narrower ranges get up to two decimals for the finer zoom steps.
                if (chartControl1.PrimaryYAxis.Range.Min < -18)
                {
                    chartControl1.PrimaryYAxis.Format = "0.#";
                }
                else
                {
                    chartControl1.PrimaryYAxis.Format = "0.0#";
                }

                // chartControl3 is set up the same way as chartControl1.
                chartControl3.EnableXZooming = true;
                chartControl3.EnableYZooming = true;

                //Set zoomed range
                chartControl3.PrimaryYAxis.ZoomedRange.Min = chartControl3.PrimaryYAxis.Range.Min;
                chartControl3.PrimaryYAxis.ZoomedRange.Max = chartControl3.PrimaryYAxis.Range.Max;
                chartControl3.PrimaryYAxis.ZoomedRange.Interval = chartControl3.PrimaryYAxis.Range.Interval;
                //minimum level upto which chart can be zoomed
                chartControl3.MinZoomFactorY = 0.005;
                if (chartControl3.PrimaryYAxis.Range.Min < -18)
                {
                    chartControl3.PrimaryYAxis.Format = "0.#";
                }
                else
                {
                    chartControl3.PrimaryYAxis.Format = "0.0#";
                }

                // chartControl2 gets the same zoomed range and zoom limit, but its label format is
                // left unchanged.
                chartControl2.EnableXZooming = true;
                chartControl2.EnableYZooming = true;                
                
                //Set zoomed range
                chartControl2.PrimaryYAxis.ZoomedRange.Min = chartControl2.PrimaryYAxis.Range.Min;
                chartControl2.PrimaryYAxis.ZoomedRange.Max = chartControl2.PrimaryYAxis.Range.Max;
                chartControl2.PrimaryYAxis.ZoomedRange.Interval = chartControl2.PrimaryYAxis.Range.Interval;
                //minimum level upto which chart can be zoomed
                chartControl2.MinZoomFactorY = 0.005;
                mnuZoom.Checked = true;
            }         
        }
        #endregion                
        
        #endregion

		#endregion
	}
	#endregion
}
