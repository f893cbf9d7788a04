/*
 * Validates the graph editor's filter parameter boxes, writes every enabled biquad filter's
 * settings and coefficients through propAccess, and handles printing and axis-edit menu commands
 * for MainForm. Each Validating handler parses its text box, checks the value against the selected
 * filter type and, where it applies, the current sampling rate, then colours the box and records
 * the result in a per-box validity flag. Apply and OK first check that every enabled parameter box
 * of each filter is filled and that the per-filter validity arrays hold true, then show the wait
 * dialog and call WriteToJALTETRO. That method walks the 11 sampling-rate slots, computes each
 * filter's coefficients through CalculateFilterCoefficients, clamps them and writes them, all
 * between BeginUpdate and EndUpdate. The fields blnOkOrApplyClicked, arrRecalculateFilter and
 * arrFilterPrevCheckedStatus decide which filters are rewritten on each pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using Syncfusion.Windows.Forms.Chart;
using ComplexLibrary;
using Syncfusion.Drawing;

namespace BiQuad
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region JALTETRO Funcs

		/// <summary>
		/// Validates the corner-frequency box: it must parse as a number and, when the current rate
		/// slot is enabled, lie above 0 and at most half that sampling rate. The outcome is stored
		/// in blnGraphFrequencyValidity and shown by the box colour; e.Cancel is never set, so
		/// focus still leaves the box.
		/// </summary>
		private void GraphFrequencyText_Validating(object sender, CancelEventArgs e)
		{
			double frequency = 0;
			// blnParameterStatus is a field shared by all four Validating handlers, so each one
			// resets it to true before running its own checks.
			blnParameterStatus = true;
			txtGraphFrequency.ForeColor = Color.Black;
			// NumberStyles.Number accepts a sign, a decimal point and the current culture's group
			// separators; text that does not match lands in the catch.
			try	{ frequency = double.Parse(txtGraphFrequency.Text, System.Globalization.NumberStyles.Number);}
			catch(Exception ex)
			{
				// This early return comes before the colouring below, so the box keeps the black
				// colour set above while blnGraphFrequencyValidity records the failure.
				blnParameterStatus = false;
				blnGraphFrequencyValidity = false;
				chartControl1.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("Error in parameter, " + ex.Message,"Filter Parameter Error");
				return;
			}

			// Only the slot equal to intCurrentRateIndex is checked, and only when
			// arrSamplingFrequencyStatus enables it; if the current slot is disabled no range
			// check runs and any parsed value is accepted.
			for(int intRate = 0; intRate < 11; intRate++)
			{
				if(arrSamplingFrequencyStatus[intRate] == true)
				{
					if(intRate ==intCurrentRateIndex)
					{
						// Example: at a 48000 Hz rate the limit is 24000, so 24000 passes while 0,
						// a negative value or 24000.5 fails.
						if(frequency <= 0 || frequency > (arrSamplingFrequency[intCurrentRateIndex]*.5))
						{
							blnParameterStatus = false;
							double fs = arrSamplingFrequency[intRate]*0.5;
							chartControl1.Redraw(false);
							chartControl3.Redraw(false);
							// The message gives half the rate as the upper limit and the rate
							// divided by 1000 in KHz, for example "0 - 24000Hz (@Rate = 48KHz)" at
							// 48000 Hz.
							MessageBox.Show("Filter " + lblGraphFilterNo.Text.ToString() + ": Set Fc(HZ) = >0 - " +
								+ fs + "Hz (@Rate = " + (arrSamplingFrequency[intRate]/1000) + "KHz)","Filter Parameter Error");
							break;
						}
					}
				}
			}
			if(!blnParameterStatus)
			{
				txtGraphFrequency.ForeColor = Color.Red;
				blnGraphFrequencyValidity = false;
			}

			else
			{
				txtGraphFrequency.ForeColor = Color.Black;
				// Writing the parsed value back normalises the text, e.g. "0100" becomes "100".
				txtGraphFrequency.Text = frequency.ToString();
				blnGraphFrequencyValidity = true;
			}

			txtGraphFrequency.Refresh();
		}
		/// <summary>
		/// Validates the gain box. Gain is accepted only for EQ, Treble Shelf and Bass Shelf, and
		/// only from -18 to +18 dB inclusive. Example: 18 passes for EQ, 18.1 fails, and 3 fails
		/// for a Notch filter.
		/// </summary>
		private void GraphGainText_Validating(object sender, CancelEventArgs e)
		{
			double gain;
			blnParameterStatus = true;
			txtGraphGain.ForeColor = Color.Black;

			try	{ gain = double.Parse(txtGraphGain.Text, System.Globalization.NumberStyles.Number);}
			catch(Exception ex)
			{
				blnParameterStatus = false;
				blnGraphGainValidity = false;
				// A parse failure shows a message only while the Apply button has focus; otherwise
				// it is recorded in blnGraphGainValidity without a message.
				if(btnFrequencyResponseApply.Focused)
				{
					chartControl1.Redraw(false);
					chartControl3.Redraw(false);
					MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
				}
				return;
			}

			// The switch compares display strings exactly, so the combo box items must match these
			// case labels character for character.
			string s = cboGraphFilterType.SelectedItem.ToString();
			switch(s)
			{
				case "EQ":
					if(gain < -18 || gain > 18)
					{
						blnParameterStatus = false;
						chartControl1.Redraw(false);
						chartControl3.Redraw(false);
						MessageBox.Show("Filter " + lblGraphFilterNo.Text.ToString() + ": Set Gain(dB) -18 - +18 for EQ filter","Filter Parameter Error");
						break;
					}
					break;
				case "Treble Shelf" :
				case "Bass Shelf" :
					if(gain < -18 || gain > 18)
					{
						blnParameterStatus = false;
						chartControl1.Redraw(false);
						chartControl3.Redraw(false);
						MessageBox.Show("Filter " + lblGraphFilterNo.Text.ToString() + ": Set Gain(dB) = -18 - +18 for Treble Shelf filter","Filter Parameter Error");
						break;
					}
					break;
				// Every other filter type, including any name not listed above, rejects a gain
				// value.
				default:
					blnParameterStatus = false;
					chartControl1.Redraw(false);
					chartControl3.Redraw(false);
					MessageBox.Show("Gain will not be allowed for this filter","Filter Parameter Error");
					break;
			}

			if(!blnParameterStatus)
			{
				txtGraphGain.ForeColor = Color.Red;
				blnGraphGainValidity = false;
			}
			else
			{
				txtGraphGain.ForeColor = Color.Black;
				txtGraphGain.Text = gain.ToString();
				blnGraphGainValidity = true;
			}

			txtGraphGain.Refresh();
		}
		/// <summary>
		/// Validates the bandwidth box. Bandwidth is accepted only for EQ, Phase Shift and Notch,
		/// above 0 and at most half the sampling rate; both the type and range checks run only when
		/// the current rate slot is enabled, so with that slot disabled any parsed value passes.
		/// </summary>
		private void GraphBandWidthText_Validating(object sender, CancelEventArgs e)
		{
			double bandwidth;
			blnParameterStatus = true;
			txtGraphBW.ForeColor = Color.Black;

			try	{ bandwidth = double.Parse(txtGraphBW.Text, System.Globalization.NumberStyles.Number);}
			catch(Exception ex)
			{
				blnParameterStatus = false;
				blnGraphBandwidthValidity = false;
				chartControl1.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
				return;
			}

			for(int intRate = 0; intRate < 11; intRate++)
			{
				if(arrSamplingFrequencyStatus[intRate] == true)
				{
					if(intRate ==intCurrentRateIndex)
					{
						switch(cboGraphFilterType.SelectedItem.ToString())
						{

							case "EQ":
							case "Phase Shift" :
							case "Notch" :
								// Bandwidth shares the corner frequency's limit; at 96000 Hz, for
								// example, the largest accepted bandwidth is 48000.
								if(bandwidth <= 0 || bandwidth > (arrSamplingFrequency[intCurrentRateIndex]*.5))
								{
									blnParameterStatus = false;
									double fs = arrSamplingFrequency[intRate]*0.5;
									chartControl1.Redraw(false);
									chartControl3.Redraw(false);
									MessageBox.Show("Filter" + lblGraphFilterNo.Text.ToString() + ": Set Fc(HZ) = >0 - " +
										+ fs + "Hz (@Rate = " + (arrSamplingFrequency[intRate]/1000) + "KHz)","Filter Parameter Error");
								}
								break;
							default:
								blnParameterStatus = false;
								chartControl1.Redraw(false);
								chartControl3.Redraw(false);
								MessageBox.Show("Bandwidth will not be allowed for this filter","Filter Parameter Error");
								break;
						}
						// Leaves the rate loop as soon as the current slot has failed.
						if(!blnParameterStatus)
						{
							break;
						}
					}
				}
			}

			if(!blnParameterStatus)
			{
				txtGraphBW.ForeColor = Color.Red;
				blnGraphBandwidthValidity = false;
			}

			else
			{
				txtGraphBW.Text = bandwidth.ToString();
				blnGraphBandwidthValidity = true;
			}

			txtGraphBW.Refresh();
		}
		/// <summary>
		/// Validates the Q box. Q is accepted only for High Pass or Low Pass filters whose subtype
		/// is Variable Q 2, Bessel 2 or Butterworth 2, and only above 0 and at most 100; this check
		/// does not depend on the sampling rate. Example: 0.707 passes for Butterworth 2, while any
		/// Q for Linkwitz Riley 2 or for an EQ filter is rejected.
		/// </summary>
		private void GraphQText_Validating(object sender, CancelEventArgs e)
		{
			double q;
			blnParameterStatus = true;
			txtGraphQ.ForeColor = Color.Black;

			try	{ q = double.Parse(txtGraphQ.Text, System.Globalization.NumberStyles.Number);}
			catch(Exception ex)
			{
				blnParameterStatus = false;
				blnGraphQvalidity = false;
				chartControl1.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
				return;
			}

			if(cboGraphFilterType.SelectedItem.ToString() == "High Pass" || cboGraphFilterType.SelectedItem.ToString() == "Low Pass")
			{
				if( cboGraphFilterSubType.SelectedItem.ToString() == "Variable Q 2" || cboGraphFilterSubType.SelectedItem.ToString() == "Bessel 2" ||
					cboGraphFilterSubType.SelectedItem.ToString() == "Butterworth 2" )
				{
					if(q <= 0 || q > 100)
					{
						blnParameterStatus = false;
						chartControl1.Redraw(false);
						chartControl3.Redraw(false);
						MessageBox.Show("Filter " + lblGraphFilterNo.Text.ToString() + ": Set Q = >0 - 100" ,"Filter Parameter Error");
					}
				}
				else
				{
					blnParameterStatus = false;
					chartControl1.Redraw(false);
					chartControl3.Redraw(false);
					MessageBox.Show("Q will not be allowed for this filter" ,"Filter Parameter Error");
				}
			}
			else
			{
				blnParameterStatus = false;
				chartControl1.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("Q will not be allowed for this filter" ,"Filter Parameter Error");
			}

			if(!blnParameterStatus)
			{
				txtGraphQ.ForeColor = Color.Red;
				blnGraphQvalidity = false;
			}
			else
			{
				txtGraphQ.Text = q.ToString();
				blnGraphQvalidity = true;
			}
			txtGraphQ.Refresh();
		}




		/// <summary>
		/// Closes the form after clearing blnFilterDataEdit, without writing anything through
		/// propAccess.
		/// </summary>
		private void OnFilterDataCancel(object sender, System.EventArgs e)
		{
			blnFilterDataEdit = false;
			this.Close();

		}

		/// <summary>
		/// Creates a new WaitDialog on every call and stores it in waitDialog, replacing any
		/// earlier reference; each caller closes it once writing ends.
		/// </summary>
		private void DisplayWaitDialog()
		{
			waitDialog = new WaitDialog();
			waitDialog.Show();
		}

		/// <summary>
		/// Apply path: validates every filter, writes through WriteToJALTETRO, then refreshes the
		/// check list, custom points and graph while the form stays open. Validation stops at the
		/// first failing filter and reports its 1-based number, so index 2 is shown as filter 3.
		/// </summary>
		private void OnFilterDataApply(object sender, System.EventArgs e)
		{
			// First pass: any enabled parameter box left empty blocks the write; disabled boxes
			// are not checked.
			for(int i = 0; i < this.intNoOfFilters; i++)
			{
				if(this.arrFcText[i].Enabled == true && this.arrFcText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}

				if(this.arrGainText[i].Enabled == true && this.arrGainText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}

				if(this.arrBWText[i].Enabled == true && this.arrBWText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}

				if(this.arrQText[i].Enabled == true && this.arrQText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}

				if(this.arrPbrText[i].Enabled == true && this.arrPbrText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}
			}
			// Second pass: a false entry for the filter in any of the five validity arrays blocks
			// the write.
			for(int i =0; i< intNoOfFilters; i++)
			{
				if((bool)arrFrequencyValidity.GetValue(i)== false || (bool)arrGainValidity.GetValue(i)== false ||
					(bool)arrBandwidthValidity.GetValue(i)== false || (bool)arrQValidity.GetValue(i)== false||
					(bool)arrPBRValidity.GetValue(i)== false)

				{
					MessageBox.Show("Invalid Parameters in the filter :" + (i +1).ToString(),"Filter Parameter Error");
					return;
				}
			}
			// The wait dialog must exist before WriteToJALTETRO, which reports progress through it.
			DisplayWaitDialog();
			WriteToJALTETRO();
			SetFiltersToCheckListBox();
			SetCustomPoints();
			this.DrawFilterGraph();
			waitDialog.Close();
		}

		/// <summary>
		/// OK path: the form closes only when FilterDataProcessing succeeds, but every
		/// arrRecalculateFilter flag is cleared in either case.
		/// </summary>
		private void OnFilterDataOk(object sender, System.EventArgs e)
		{
			if(FilterDataProcessing())
			{
				this.Close();
			}
			for(int i = 0; i < intNoOfFilters; i++)
			{
				arrRecalculateFilter[i] = false;
			}
		}

		/// <summary>
		/// Runs the same two validation passes as OnFilterDataApply, then writes through
		/// WriteToJALTETRO while the wait dialog is shown. Returns false at the first empty or
		/// invalid filter, or when the write reports failure; the wait dialog is closed after
		/// either write outcome.
		/// </summary>
		private bool FilterDataProcessing()
		{
			bool blnStatus = true;
			for(int i = 0; i < intNoOfFilters; i++)
			{

				if(this.arrFcText[i].Enabled == true && this.arrFcText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}

				if(this.arrGainText[i].Enabled == true && this.arrGainText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}

				if(this.arrBWText[i].Enabled == true && this.arrBWText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}

				if(this.arrQText[i].Enabled == true && this.arrQText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}

				if(this.arrPbrText[i].Enabled == true && this.arrPbrText[i].Text == "")
				{
					MessageBox.Show("All parameters must be entered for the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}
			}
			for(int i =0; i< intNoOfFilters; i++)
			{
				if((bool)arrFrequencyValidity.GetValue(i)== false || (bool)arrGainValidity.GetValue(i)== false ||
					(bool)arrBandwidthValidity.GetValue(i)== false || (bool)arrQValidity.GetValue(i)== false||
					(bool)arrPBRValidity.GetValue(i)== false)

				{
					MessageBox.Show("Invalid Parameters in the filter :" + (i +1).ToString(),"Filter Parameter Error");
					blnStatus = false;
					return blnStatus;
				}
			}
			DisplayWaitDialog();
			if(WriteToJALTETRO())
			{
				waitDialog.Close();
			}
			else
			{
				waitDialog.Close();
				blnStatus = false;
			}
			return blnStatus;
		}

	
		/// <summary>
		/// Writes filter settings and coefficients for each enabled rate slot. For each of the 11
		/// slots flagged in arrSamplingFrequencyStatus it walks all filters, computes coefficients
		/// with CalculateFilterCoefficients(i, k) and stores them under names built from "Inst" +
		/// (i + 1) + "_". Returns false when a calculation fails or a property write throws; the
		/// remaining filters and rates are then skipped, but EndUpdate still runs.
		/// </summary>
		private bool WriteToJALTETRO()
		{			
			bool blnStatus = true;
			string strBaseComponentPropertyName;
			// blnRegSetup is true only while the first enabled slot is processed, so
			// rate-independent properties such as On and FilterType are written once while
			// coefficients are written for every slot.
			bool blnRegSetup = true;
			int intFilterStatus;
            //ENH device
            bool isEnhMode = isEnhDevice();

            // start parameter update to memory map
			propAccess.BeginUpdate();

           for (int k = 0; k < 11; k++)
			{
				if(arrSamplingFrequencyStatus[k])
				{				
					// Updates the wait dialog caption to name the rate being processed.
					waitDialog.SetValue("Calculating Filter Coefficients (@" + (arrSamplingFrequency[k]/1000) + "KHz)" );
					for(int i = 0; i < this.intNoOfFilters; i++)
					{
                        // A filter is processed when it is not flagged and no OK or Apply has
                        // completed yet (so the first write covers every filter), when it is
                        // flagged and an OK or Apply has completed, or when its check box differs
                        // from the state recorded at the last write. Example: after one Apply, an
                        // unflagged filter whose check box is unchanged is skipped.
                        if ((arrRecalculateFilter[i] == false && blnOkOrApplyClicked == false) ||
                        (arrRecalculateFilter[i] == true && blnOkOrApplyClicked == true)||
                        (chkFilterStatus[i].Checked != arrFilterPrevCheckedStatus[i]))
						{
						
                            if (chkFilterStatus[i].Checked == true)
                            {

                                // Names join this prefix with a field and, for coefficients, the
                                // rate component; filter index 0 at slot k gives "Inst1_B0:" +
                                // arrRateComponents[k].
                                strBaseComponentPropertyName = "Inst" + (i + 1).ToString() + "_";
					
						if(this.chkFilterStatus[i].Checked == true )
						{
							intFilterStatus = 1;
						}
						else
						{
							intFilterStatus = 0;
						}
						try
						{

							if(blnRegSetup)
							{
                                string compName = this.strBiQuadComponentName;
								
                                setPropertyValues(compName, strBaseComponentPropertyName, intFilterStatus, i);



                                //4Fports6/98
                                if (is5F_5BGanging(isEnhMode, strBaseComponentPropertyName))
                                {
                                    // When is5F_5BGanging returns true for isEnhMode and this
                                    // prefix, the same parameter set is written to the component
                                    // named by getGangedComponentName; a null or empty name skips
                                    // it.
                                    string gangedComp = getGangedComponentName(this.strBiQuadComponentName, strBaseComponentPropertyName);
                                    if (!String.IsNullOrEmpty(gangedComp))
                                        setPropertyValues(gangedComp, strBaseComponentPropertyName, intFilterStatus, i);
                                }
							}

							// A false result, from an unrecognised High or Low Pass subtype, ends
							// the filter loop and, through blnStatus, the rate loop.
							if(!CalculateFilterCoefficients(i,k))
							{
								blnStatus = false;
								break;
							}
										
							// overflow reporting protection
							if (this.arrFilterCoefficientsB[i,k,0]>= 15.99) this.arrFilterCoefficientsB[i,k,0]=15.9899997711182;
							else if (this.arrFilterCoefficientsB[i,k,0]<= -15.99) this.arrFilterCoefficientsB[i,k,0]=-15.9899997711182;

							// Like B0 above, each of B1, B2, A1 and A2 is clamped so a value at or
							// beyond 15.99 in either direction is replaced by 15.9899997711182
							// with the same sign; a computed 16.4 is stored as 15.9899997711182
							// and -20 as -15.9899997711182. A0 is not written, and each value is
							// formatted with ten decimals.
							if (this.arrFilterCoefficientsB[i,k,1]>= 15.99) this.arrFilterCoefficientsB[i,k,1]=15.9899997711182;
							else if (this.arrFilterCoefficientsB[i,k,1]<= -15.99) this.arrFilterCoefficientsB[i,k,1]=-15.9899997711182;

							if (this.arrFilterCoefficientsB[i,k,2]>= 15.99) this.arrFilterCoefficientsB[i,k,2]=15.9899997711182;
							else if (this.arrFilterCoefficientsB[i,k,2]<= -15.99) this.arrFilterCoefficientsB[i,k,2]=-15.9899997711182;

							if (this.arrFilterCoefficientsA[i,k,1]>= 15.99) this.arrFilterCoefficientsA[i,k,1]=15.9899997711182;
							else if (this.arrFilterCoefficientsA[i,k,1]<= -15.99) this.arrFilterCoefficientsA[i,k,1]=-15.9899997711182;

							if (this.arrFilterCoefficientsA[i,k,2]>= 15.99) this.arrFilterCoefficientsA[i,k,2]=15.9899997711182;
							else if (this.arrFilterCoefficientsA[i,k,2]<= -15.99) this.arrFilterCoefficientsA[i,k,2]=-15.9899997711182;

							//B0
							propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B0:" + arrRateComponents[k],(this.arrFilterCoefficientsB[i,k,0]).ToString("F10"));
							//B1
							propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B1:" + arrRateComponents[k],(this.arrFilterCoefficientsB[i,k,1]).ToString("F10"));
							//B2
							propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B2:" + arrRateComponents[k],(this.arrFilterCoefficientsB[i,k,2]).ToString("F10"));
							//A1
							propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A1:" + arrRateComponents[k],(this.arrFilterCoefficientsA[i,k,1]).ToString("F10"));
							//A2
							propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A2:" + arrRateComponents[k],(this.arrFilterCoefficientsA[i,k,2]).ToString("F10"));

                            //4Fports6/98
                            if (is5F_5BGanging(isEnhMode, strBaseComponentPropertyName))
                            {
                                // The ganged component receives the same clamped coefficients
                                // under the same property names.
                                string gangedComp = getGangedComponentName(this.strBiQuadComponentName, strBaseComponentPropertyName);
                                if (!String.IsNullOrEmpty(gangedComp))
                                {
                                    //B0
                                    propAccess.SetPropertyValue(gangedComp, strBaseComponentPropertyName + "B0:" + arrRateComponents[k], (this.arrFilterCoefficientsB[i, k, 0]).ToString("F10"));
                                    //B1
                                    propAccess.SetPropertyValue(gangedComp, strBaseComponentPropertyName + "B1:" + arrRateComponents[k], (this.arrFilterCoefficientsB[i, k, 1]).ToString("F10"));
                                    //B2
                                    propAccess.SetPropertyValue(gangedComp, strBaseComponentPropertyName + "B2:" + arrRateComponents[k], (this.arrFilterCoefficientsB[i, k, 2]).ToString("F10"));
                                    //A1
                                    propAccess.SetPropertyValue(gangedComp, strBaseComponentPropertyName + "A1:" + arrRateComponents[k], (this.arrFilterCoefficientsA[i, k, 1]).ToString("F10"));
                                    //A2
                                    propAccess.SetPropertyValue(gangedComp, strBaseComponentPropertyName + "A2:" + arrRateComponents[k], (this.arrFilterCoefficientsA[i, k, 2]).ToString("F10"));
                                }
                            }
                         }
							
						catch(Exception ex)
						{
							// A failed property write ends the filter loop; blnStatus being false
							// then stops the rate loop as well.
							MessageBox.Show("Please enter correct property name : " + ex.Message ,"BiQuad Message");
							blnStatus = false;
							break;
								
						}
											
					}
						else if(chkFilterStatus[i].Checked != arrFilterPrevCheckedStatus[i])
						{	
                            // Reached when the filter is unchecked but its check box changed since
                            // the last write: On is written as "0" during the first enabled slot
                            // only, and the coefficients become B0 = 1 with the rest 0, which
                            // passes the input through unchanged.
                            strBaseComponentPropertyName = "Inst" + (i + 1).ToString() + "_";
							try
							{
								if(blnRegSetup)
								{
									if(this.chkFilterStatus[i].Checked == true )
									{
										propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "On", "1");
									 }
									else
									{
										propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "On", "0");
									}										
								}
								//B0
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B0:" + arrRateComponents[k],"1.0");
								//B1
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B1:" + arrRateComponents[k],"0.0");
								//B2
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B2:" + arrRateComponents[k],"0.0");
								//A1
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A1:" + arrRateComponents[k],"0.0");
								//A2
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A2:" + arrRateComponents[k],"0.0");
											
							}
							
							catch(Exception ex)
							{
								MessageBox.Show("Please enter correct property name : " + ex.Message ,"BiQuad Message");
								blnStatus = false;
								break;
									
							}
						}
						else if(blnOkOrApplyClicked == false && chkFilterStatus[i].Checked == false)
						{
							// Reached before any OK or Apply has completed, for filters that are
							// unchecked and unchanged; it writes On at every enabled slot together
							// with the same pass-through coefficients.
							strBaseComponentPropertyName = "Inst" + (i + 1).ToString() + "_";
					
							try
							{
								if(this.chkFilterStatus[i].Checked == true )
								{
									propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "On", "1");
								}
								else
								{
									propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "On", "0");
								}
								//B0
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B0:" + arrRateComponents[k],"1.0");
								//B1
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B1:" + arrRateComponents[k],"0.0");
								//B2
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "B2:" + arrRateComponents[k],"0.0");
								//A1
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A1:" + arrRateComponents[k],"0.0");
								//A2
								propAccess.SetPropertyValue(this.strBiQuadComponentName, strBaseComponentPropertyName + "A2:" + arrRateComponents[k],"0.0");
							}
							
							catch(Exception ex)
							{
								MessageBox.Show("Please enter correct property name : " + ex.Message ,"BiQuad Message");
								blnStatus = false;
								break;
									
							}

						
						}
						}
						// ProgressStep gets an integer quotient, so with 4 filters each step is 2
						// and with 3 filters each step is 3.
						waitDialog.ProgressStep(10 / this.intNoOfFilters);
					}
					// Cleared after the first enabled slot so On, FilterType and the parameter
					// text values are not written again for later slots.
					blnRegSetup = false;

					if(!blnStatus) 
					{
						break;
					}
				}
			}
			// Recorded after all rates, so the check-box change condition applies at every
			// enabled rate.
			for (int i = 0; i < this.intNoOfFilters; i++)
				arrFilterPrevCheckedStatus[i] = this.chkFilterStatus[i].Checked;
			// Closes the batch opened by BeginUpdate; it is reached after success and failure
			// alike.
			propAccess.EndUpdate(this.strBiQuadComponentName);
			// From now on the loop above rewrites only flagged filters or those whose check box
			// changed.
			blnOkOrApplyClicked = true;
            return blnStatus;
		}



        /// <summary>
        /// Writes the rate-independent settings of one filter to compName: On, FilterType when an
        /// item is selected, then FilterSubType, CornerFrequency, Gain, Bandwidth, Q and PB. Fields
        /// the selected type does not take are written as "1.0", and box texts are copied exactly
        /// as typed. Example: an EQ filter writes its Fc, gain, bandwidth and Q texts, an empty
        /// subtype and PB "1.0".
        /// </summary>
        private void setPropertyValues(string compName, string strBaseComponentPropertyName, int intFilterStatus, int i)
        {
        //4Fports6/98 - create function to set values - needed to set ganged com ports
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "On", intFilterStatus.ToString());
        if(this.cboFilterType[i].SelectedIndex > -1)
							{
        						  propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterType",this.cboFilterType[i].SelectedItem.ToString());
                                  
							}

        string s =this.cboFilterType[i].SelectedItem.ToString();
									switch(s)
									{
										case "AllPass":
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", "InitialValue");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										
										break;

										case "High Pass":
										case "Low Pass":
        // High and Low Pass write the chosen subtype; Q and PB come from their boxes only when
        // those boxes are enabled, otherwise "1.0".
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", 
													(this.cboFilterSubType[i].SelectedItem.ToString()));
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", arrFcText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", "1.0");
										if(this.arrQText[i].Enabled == true)
										{
											propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", this.arrQText[i].Text);
										}
										else
										{
											propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", "1.0");
										}
										if(this.arrPbrText[i].Enabled == true)
										{
											propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", this.arrPbrText[i].Text);
										}
										else
										{
											propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										}
										break;

										case "EQ":
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", String.Empty);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", arrFcText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", arrGainText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", arrBWText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", arrQText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										break;

										case "Phase Shift":
										case "Notch":
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", String.Empty);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", arrFcText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", arrBWText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", arrQText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										break;

										// Treble Shelf and Bass Shelf write the same fields: Fc
										// and Gain from their boxes and "1.0" for Bandwidth, Q and
										// PB.
										case "Treble Shelf":
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", String.Empty);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", arrFcText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", arrGainText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										break;

										case "Bass Shelf":
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", String.Empty);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", arrFcText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", arrGainText[i].Text);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");
										break;
										// Unrecognised types are written like AllPass, except that
										// the subtype is empty instead of "InitialValue".
										default :
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "FilterSubType", String.Empty);
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "CornerFrequency", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Gain", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Bandwidth", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "Q", "1.0");
        propAccess.SetPropertyValue(compName, strBaseComponentPropertyName + "PB", "1.0");											
										break;
									}
        }

        


		/// <summary>
		/// Chooses the coefficient routine for one filter at one rate slot from the filter type
		/// and, for High or Low Pass, the subtype; hp is true only for High Pass. WriteToJALTETRO
		/// reads arrFilterCoefficientsB and arrFilterCoefficientsA at [filterNum, SampleRateIndex]
		/// right after this call. Returns false only for an unrecognised High or Low Pass subtype,
		/// after a message; an unrecognised filter type falls back to the all-pass routine.
		/// </summary>
		private bool CalculateFilterCoefficients(int filterNum, int SampleRateIndex)
		{
			bool hp;
			bool blnStatus = true;

			string s = cboFilterType[filterNum].SelectedItem.ToString();
			switch(s)
			{
				case "AllPass":
					CalculateAllPass(filterNum, SampleRateIndex);
					break;

				case "High Pass" :
				case "Low Pass":
					if(cboFilterType[filterNum].SelectedItem.ToString() == "High Pass") hp = true;
					else hp = false;
					s = cboFilterSubType[filterNum].SelectedItem.ToString();
					switch(s)
					{
						case "Butterworth 1":
							CalculateButterworth1(hp, filterNum, SampleRateIndex);
							break;

						case "Butterworth 2":
							CalculateButterworth2(hp, filterNum, SampleRateIndex);
							break;

						case "Bessel 2":
							CalculateBessel(hp, filterNum, SampleRateIndex);
							break;

						case "Linkwitz Riley 2":
							CalculateLinkwitzRiley(hp, filterNum, SampleRateIndex);
							break;

						case "Chebychev 2":
							CalculateChebychev(hp, filterNum, SampleRateIndex);
							break;

						case "Variable Q 2":
							CalculateVariableQ(hp,filterNum, SampleRateIndex);
							break;

						default :
							MessageBox.Show("Please enter a valid subtype", "BiQuad Message");
							blnStatus = false;
							break;
					}
					break;

				case "EQ":
					CalculateEQ(filterNum, SampleRateIndex);
					break;

				case "Phase Shift" :
					CalculatePhaseShift(filterNum, SampleRateIndex);
					break;

				case "Notch" :
					CalculateNotch(filterNum, SampleRateIndex);
					break;

				case "Treble Shelf" :
					CalculateTrebleShelf(filterNum, SampleRateIndex);
					break;

				case "Bass Shelf" :
					CalculateBassShelf(filterNum, SampleRateIndex);
					break;

				default :
					CalculateAllPass(filterNum, SampleRateIndex);
					break;
			}
			return blnStatus;
		}

		/// <summary>
		/// Prints whichever chart matches the scale menu: chartControl1 when log scale is checked,
		/// chartControl3 otherwise. The dialog is given the document of the chart that is printed,
		/// so the printer settings chosen in it apply to that chart.
		/// </summary>
		private void OnFrequencyResponsePrint(object sender, System.EventArgs e)
		{
			string strDocumentName = "Frequency Response Graph :" + lblFilterName.Text;
			printDialog1.Document = mnuFrequencyLogScale.Checked ? chartControl1.PrintDocument : chartControl3.PrintDocument;

			// display a print dialog to the user
			if(this.printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				if(mnuFrequencyLogScale.Checked == true)
				{
					// The document name is set only after the user confirms the dialog, just
					// before printing.
					chartControl1.PrintDocument.DocumentName = strDocumentName;
					chartControl1.PrintDocument.Print();
				}
				else
				{
					chartControl3.PrintDocument.DocumentName = strDocumentName;
					chartControl3.PrintDocument.Print();
				}
			}
		}

		/// <summary>
		/// Previews the same chart that OnFrequencyResponsePrint would print, chosen by the
		/// log-scale menu item; any exception thrown while building or showing the preview is
		/// reported in a message box instead of being propagated.
		/// </summary>
		private void OnFrequencyResponsePrintPrieview(object sender, System.EventArgs e)
		{
			try
			{
				if(mnuFrequencyLogScale.Checked == true)
				{
					this.printPreviewDocument = chartControl1.PrintDocument;
				}
				else
				{
					this.printPreviewDocument = chartControl3.PrintDocument;
				}
				printPreviewDialog1.Document = printPreviewDocument;
				printPreviewDialog1.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
				printPreviewDialog1.ShowDialog();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message ,"BiQuad Message");
			}
		}

		private void OnEditFrequencyResponseXAxis(object sender, System.EventArgs e)
		{
            // Each of these menu commands creates a new modeless AxisEditForm, passing "X" or "Y",
            // and stores it in frmEditForm, replacing the reference to any form opened earlier.
            this.frmEditForm = new AxisEditForm("X");
            this.frmEditForm.Show();
		}

		private void OnEditFrequencyResponseYAxis(object sender, System.EventArgs e)
		{
            this.frmEditForm = new AxisEditForm("Y");
            this.frmEditForm.Show();
		}

		private void OnEditPhaseResponseXAxis(object sender, System.EventArgs e)
		{
            this.frmEditForm = new AxisEditForm("X");
            this.frmEditForm.Show();
		}

		private void OnEditPhaseResponseYAxis(object sender, System.EventArgs e)
		{
            this.frmEditForm = new AxisEditForm("Y");
            this.frmEditForm.Show();
		}

		private void AxisEditForm_myEvent(string strMin, string strMax)
		{
			if(strMax != "")
			{
				double dblMax = Convert.ToDouble(strMax);
			}
			else
			{
				double dblMax = chartControl1.PrimaryXAxis.Range.Max;
			}
		}
		#endregion
	}
}
