/*
 * Pushes the filter design from the form's controls into property storage through propAccess, and
 * drives printing and axis editing for the response charts. WriteToJALTETRO walks each selected
 * sampling rate. For each stage that needs writing, it either sends the stage settings through
 * setPropertyValues and the coefficients from CalculateFilterCoefficients, or writes a
 * pass-through set that clears the stage. Stage settings such as filter type and corner frequency
 * go out only during the first selected rate, while coefficients go out per rate, all between one
 * BeginUpdate and EndUpdate pair. The fields arrFilterPrevCheckedStatus and blnOkOrApplyClicked
 * carry state from one call to the next and decide which stages are rewritten, and the chart
 * handlers pick chartControl1 or chartControl3 by the log-scale menu item.
 */
namespace BiQuad
{
	/// <summary>
	/// Summary description for BiQuadMainForm.
	/// </summary>
	public partial class BiQuadMainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// WriteToJALTETRO funtion: writes all calculated filter coefficients and filter information to the JALTETRO for the different sampling frequencies
		/// </summary>
		/// return true if we were able to successfully write to the JALTETRO or false if there was an error in writing.
		private bool WriteToJALTETRO()
		{
			// retStatus starts true and turns false on the first failed calculation or caught
			// exception; either ends the rate loop early, but the checked-state snapshot,
			// EndUpdate and the blnOkOrApplyClicked update below still run.
			bool retStatus = true;
			string strFilterRegName;
			// firstTimeWrite stays true only through the first selected sampling rate and is
			// cleared after that rate's filter loop, so stage settings and the On flag of the
			// second branch are written once, not once per rate.
			bool firstTimeWrite = true;
			// is5F is computed once and handed to is5F_5BGanging for every stage, to decide
			// whether a second, ganged component receives the same writes.
			bool is5F = isEnhDevice();
			// Every property write below sits between this BeginUpdate and the EndUpdate at the
			// end of the method, which still runs after an error breaks out of the loops.
			this.propAccess.BeginUpdate();
			// Index i runs over the 11 entries shared by arrSamplingFrequencyStatus,
			// arrSamplingFrequency and arrRateComponents; unselected rates are skipped entirely
			// and do not advance the progress dialog.
			for (int i = 0; i < 11; i++)
			{
				if (this.arrSamplingFrequencyStatus[i])
				{
					// The frequency is divided by 1000 for display, so an entry of 48000 shows as
					// 48KHz.
					this.waitDialog.SetValue("Calculating Filter Coefficients (@"
						+ (this.arrSamplingFrequency[i]/1000).ToString() + "KHz)");
					for (int j = 0; j < intNoOfFilters; j++)
					{
						// A stage is rewritten when its recalculate flag matches
						// blnOkOrApplyClicked (both false on the first write, both true
						// afterwards), or when its checkbox differs from the state saved at the
						// end of the previous call. Example: on a later Apply, a stage with
						// arrRecalculateFilter false and an unchanged checkbox is left as it is.
						if ((!this.arrRecalculateFilter[j] && !blnOkOrApplyClicked) || (this.arrRecalculateFilter[j] && blnOkOrApplyClicked) 
							|| (this.chkFilterStatus[j].Checked != this.arrFilterPrevCheckedStatus[j]))
						{
							// There are three outcomes. A checked stage gets its settings and
							// computed coefficients. An unchecked stage whose checkbox just
							// changed is cleared. An unchecked, unchanged stage is cleared with On
							// set to 0 at every rate, but only while blnOkOrApplyClicked is still
							// false.
							if (this.chkFilterStatus[j].Checked)
							{
								// The property prefix uses the 1-based stage number, so j = 2
								// gives "Inst3_" and coefficient names such as "Inst3_B0:"
								// followed by the rate's entry in arrRateComponents.
								strFilterRegName = "Inst"+(j+1).ToString()+"_";
								try
								{
									int intFilterOn;
									if (this.chkFilterStatus[j].Checked)
										intFilterOn = 1;
									else
										intFilterOn = 0;
									
									// set both property with just one call to reduce processing time
									if (firstTimeWrite)
									{
										string activeCompName = this.strBiQuadComponentName;
										// Settings come from this stage's combo boxes and text
										// boxes through setPropertyValues; an exception there,
										// such as from an empty filter-type selection, lands in
										// the catch below.
										setPropertyValues(activeCompName, strFilterRegName, intFilterOn, j);
										if (is5F_5BGanging(is5F, strFilterRegName)) {
											// getGangedComponentName supplies the second
											// component; a null or empty name means there is
											// nothing to mirror, and the write is skipped.
											string slaveCompName = getGangedComponentName(this.strBiQuadComponentName, strFilterRegName);
											if (!string.IsNullOrEmpty(slaveCompName))
												setPropertyValues(slaveCompName, strFilterRegName, intFilterOn, j);
										}									
									}

									// calculate and write related bi_quad coefficient
									if (!CalculateFilterCoefficients(j, i))
									{
										// A false result comes from an unrecognised Low Pass or
										// High Pass subtype; this break leaves the filter loop,
										// and the retStatus check after it leaves the rate loop.
										retStatus = false;
										break;
									}
									// check to make sure filter coefficients are within the range
									if (this.arrFilterCoefficientsB[j,i,0] >= 15.99)
										this.arrFilterCoefficientsB[j,i,0] = 15.99 - 0.0000000112/2;
									else if (this.arrFilterCoefficientsB[j,i,0] <= -15.99)
										this.arrFilterCoefficientsB[j,i,0] = -15.99 + 0.0000000112/2;
									// Like B0 above, each of B0, B1, B2, A1 and A2 is held just
									// inside plus or minus 15.99: a value of 17.2 becomes 15.99 -
									// 0.0000000056 = 15.9899999944, and -20 becomes
									// -15.9899999944. Index 0 of the A array is neither clamped
									// nor written.
									if (this.arrFilterCoefficientsB[j,i,1] >= 15.99)
										this.arrFilterCoefficientsB[j,i,1] = 15.99 - 0.0000000112/2;
									else if (this.arrFilterCoefficientsB[j,i,1] <= -15.99)
										this.arrFilterCoefficientsB[j,i,1] = -15.99 + 0.0000000112/2;
									if (this.arrFilterCoefficientsB[j,i,2] >= 15.99)
										this.arrFilterCoefficientsB[j,i,2] = 15.99 - 0.0000000112/2;
									else if (this.arrFilterCoefficientsB[j,i,2] <= -15.99)
										this.arrFilterCoefficientsB[j,i,2] = -15.99 + 0.0000000112/2;
									if (this.arrFilterCoefficientsA[j,i,1] >= 15.99)
										this.arrFilterCoefficientsA[j,i,1] = 15.99 - 0.0000000112/2;
									else if (this.arrFilterCoefficientsA[j,i,1] <= -15.99)
										this.arrFilterCoefficientsA[j,i,1] = -15.99 + 0.0000000112/2;
									if (this.arrFilterCoefficientsA[j,i,2] >= 15.99)
										this.arrFilterCoefficientsA[j,i,2] = 15.99 - 0.0000000112/2;
									else if (this.arrFilterCoefficientsA[j,i,2] <= -15.99)
										this.arrFilterCoefficientsA[j,i,2] = -15.99 + 0.0000000112/2;

									// Only the current rate's entries [j, i, *] are written, under
									// names suffixed with arrRateComponents[i], as text with ten
									// decimal places ("F10"), so 15.9899999944 is written exactly
									// and finer digits are rounded away.
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B0:"+arrRateComponents[i],this.arrFilterCoefficientsB[j,i,0].ToString("F10"));					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B1:"+arrRateComponents[i], this.arrFilterCoefficientsB[j,i,1].ToString("F10"));					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B2:"+arrRateComponents[i], this.arrFilterCoefficientsB[j,i,2].ToString("F10"));					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A1:"+arrRateComponents[i], this.arrFilterCoefficientsA[j,i,1].ToString("F10"));					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A2:"+arrRateComponents[i], this.arrFilterCoefficientsA[j,i,2].ToString("F10"));
							
									// set same coefficient for TAS5622 or TAS5624's slave one.
									if (is5F_5BGanging(is5F, strFilterRegName)) {
										// The ganged component receives the identical clamped
										// values computed once for the main component; no separate
										// calculation is made for it.
										string slaveCompName = getGangedComponentName(this.strBiQuadComponentName, strFilterRegName);
										if (!string.IsNullOrEmpty(slaveCompName)) {
											this.propAccess.SetPropertyValue(slaveCompName, strFilterRegName+"B0:"+arrRateComponents[i],this.arrFilterCoefficientsB[j,i,0].ToString("F10"));					
											this.propAccess.SetPropertyValue(slaveCompName, strFilterRegName+"B1:"+arrRateComponents[i], this.arrFilterCoefficientsB[j,i,1].ToString("F10"));					
											this.propAccess.SetPropertyValue(slaveCompName, strFilterRegName+"B2:"+arrRateComponents[i], this.arrFilterCoefficientsB[j,i,2].ToString("F10"));					
											this.propAccess.SetPropertyValue(slaveCompName, strFilterRegName+"A1:"+arrRateComponents[i], this.arrFilterCoefficientsA[j,i,1].ToString("F10"));					
											this.propAccess.SetPropertyValue(slaveCompName, strFilterRegName+"A2:"+arrRateComponents[i], this.arrFilterCoefficientsA[j,i,2].ToString("F10"));
										}
									}									
								}
								catch (System.Exception e)
								{
									// Any exception from the property writes or the coefficient
									// calculation shows its message, marks failure and stops all
									// further stages and rates; writes made before the exception
									// are not undone.
									System.Windows.Forms.MessageBox.Show("Please enter correct property name : "+e.Message, "BiQuad Message");
									retStatus = false;
									break;
								}
							}
							else if (this.chkFilterStatus[j].Checked != this.arrFilterPrevCheckedStatus[j])
							{
								// Reached only for an unchecked stage whose checkbox changed since
								// the last call.
								strFilterRegName = "Inst"+(j+1).ToString()+"_";
								try
								{
									// The On flag goes out only during the first selected rate,
									// while the clearing coefficients below are written at every
									// selected rate.
									if (firstTimeWrite)
									{
										if (this.chkFilterStatus[j].Checked)
										{
											this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"On","1");
										}
										else
										{
											this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"On","0");
										}						
									}
									// do this to clear filter
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B0:"+arrRateComponents[i],"1.0");					
									// The clearing set is B0 = 1 with B1, B2, A1 and A2 at 0, so
									// the biquad passes its input through unchanged.
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B1:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B2:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A1:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A2:"+arrRateComponents[i], "0.0");
								}
								catch (System.Exception e)
								{
									System.Windows.Forms.MessageBox.Show("Please enter correct property name : "+e.Message, "BiQuad Message");
									retStatus = false;
									break;
								}
							}
							else if (!blnOkOrApplyClicked && !this.chkFilterStatus[j].Checked)
							{
								// Reached for an unchecked stage whose checkbox is unchanged while
								// no OK or Apply has completed yet; unlike the branch above, On is
								// written at every selected rate. After the first call, such a
								// stage with its recalculate flag set gets no writes at all.
								strFilterRegName = "Inst"+(j+1).ToString()+"_";
								try
								{
									if (this.chkFilterStatus[j].Checked)
									{
										this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"On","1");
									}
									else
									{
										this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"On","0");
									}						
									// do this to clear filter
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B0:"+arrRateComponents[i],"1.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B1:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"B2:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A1:"+arrRateComponents[i], "0.0");					
									this.propAccess.SetPropertyValue(this.strBiQuadComponentName, strFilterRegName+"A2:"+arrRateComponents[i], "0.0");
								}
								catch (System.Exception e)
								{
									System.Windows.Forms.MessageBox.Show("Please enter correct property name : "+e.Message, "BiQuad Message");
									retStatus = false;
									break;
								}
							}						
						}
						// Progress advances by integer division for every stage at a selected
						// rate, skipped stages included; with 5 stages each step adds 2, so each
						// rate adds 10.
						this.waitDialog.ProgressStep(10/intNoOfFilters);
					} // Loop through all Filters
					firstTimeWrite = false;
				
					if (!retStatus) // there was an eror in a le3vel above, abort further calculations and return immediatly
						break;
				}	// if the sampling frequency was selected
			}	// Samling rate loop

			// Updated for every stage, including skipped ones, after all rates have been
			// processed, so the change test above applies at every selected rate.
			for (int j = 0; j < intNoOfFilters; j++)
				arrFilterPrevCheckedStatus[j] = this.chkFilterStatus[j].Checked;

			// Closes the update batch opened at the top; it is passed only the main component
			// name, even when a ganged component was also written.
			this.propAccess.EndUpdate(this.strBiQuadComponentName);
			// From here on, the stage test at the top of the loop rewrites a stage only when
			// arrRecalculateFilter is set or its checkbox changed. The flag is set even when
			// retStatus is false.
			this.blnOkOrApplyClicked = true;
			return retStatus;
		}

		/// <summary>
		/// setPropertyValues: write the related property for a filter stage.
		/// </summary>
		/// <param name="compName"></param>
		/// <param name="strBaseComponentPropertyName"></param>
		/// <param name="intFilterStatus"></param>
		/// <param name="i"></param>
		private void setPropertyValues(string compName, string strBaseComponentPropertyName, int intFilterStatus, int i)
		{
			// On is written first. The filter type is written only when something is selected, but
			// the switch below reads SelectedItem regardless; an empty selection makes it null,
			// the switch then throws NullReferenceException, and WriteToJALTETRO catches and
			// reports it.
			this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"On",intFilterStatus.ToString());
			// Here i is the stage index, used to pick that stage's control from each control
			// array.
			if (cboFilterType[i].SelectedIndex > -1)
				this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterType",cboFilterType[i].SelectedItem.ToString());
			
			switch (cboFilterType[i].SelectedItem.ToString())
			{
				// AllPass reads no text boxes: the subtype is "InitialValue" and every other
				// parameter is "1.0".
				case "AllPass":
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType","InitialValue");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency","1.0");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain","1.0");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth","1.0");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q","1.0");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");					
					break;
				// For Low Pass and High Pass, the subtype comes from cboFilterSubType and the
				// corner frequency from arrFcText. Q and PB are taken from their text boxes only
				// when those boxes are enabled, otherwise "1.0". Text is passed on as typed,
				// without parsing.
				case "Low Pass":					
				case "High Pass":
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType",cboFilterSubType[i].SelectedItem.ToString());
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency",arrFcText[i].Text);					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth","1.0");
					if (arrQText[i].Enabled)
						this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q",arrQText[i].Text);
					else
						this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q","1.0");
					if (arrPbrText[i].Enabled)
						this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB",arrPbrText[i].Text);
					else
						this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");
					break;
				// EQ takes corner frequency, gain, bandwidth and Q from the text boxes, with an
				// empty subtype and PB fixed at "1.0".
				case "EQ":
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType","");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency",arrFcText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain",arrGainText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth",arrBWText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q",arrQText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");
					break;
				// Phase Shift and Notch match EQ except that gain is fixed at "1.0".
				case "Phase Shift":
				case "Notch":
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType","");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency",arrFcText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth",arrBWText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q",arrQText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");
					break;
				// The shelf types take only corner frequency and gain from the text boxes;
				// bandwidth, Q and PB are fixed.
				case "Treble Shelf":
				case "Bass Shelf":
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType","");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency",arrFcText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain",arrGainText[i].Text);
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");
					break;
				// Any other type name gets fixed values and an empty subtype.
				default:
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"FilterSubType","");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"CornerFrequency","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Gain","1.0");					
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Bandwidth","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"Q","1.0");
					this.propAccess.SetPropertyValue(compName, strBaseComponentPropertyName+"PB","1.0");
					break;
			} // switch
		}

		/// <summary>
		/// Calculates the coefficients for a given filter index
		/// </summary>
		/// <param name="filterNum">filter index</param>
		/// <param name="SampleRateIndex">index of the sampling rate to calculate coefficients at</param>
		/// return true to indicate success or false to indicate error in calculations.
		private bool CalculateFilterCoefficients(int filterNum, int SampleRateIndex)
		{
			// Returns false only for an unrecognised subtype under Low Pass or High Pass, after
			// showing a message. Exceptions from the Calculate methods are not caught here and
			// reach the caller's catch. The caller reads arrFilterCoefficientsB and
			// arrFilterCoefficientsA at [filterNum, SampleRateIndex] right after this returns.
			bool retStatus = true;
			bool isHighPass;
			//Construct the filter Equations based on the filter type
			switch(cboFilterType[filterNum].SelectedItem.ToString())
			{
				case "Low Pass":					
				case "High Pass":			
						// isHighPass is the only difference between the two types, and it is
						// passed on to the shared subtype calculators.
						if (cboFilterType[filterNum].SelectedItem.ToString() == "High Pass")
							isHighPass = true;
						else
							isHighPass = false;
						switch(cboFilterSubType[filterNum].SelectedItem.ToString())
						{
							case "Butterworth 1":
								CalculateButterworth1(isHighPass, filterNum, SampleRateIndex);
								break;
							case "Butterworth 2":
								CalculateButterworth2(isHighPass, filterNum, SampleRateIndex);
								break;
							case "Bessel 2":
								CalculateBessel(isHighPass, filterNum, SampleRateIndex);
								break;
							case "Linkwitz Riley 2":
								CalculateLinkwitzRiley(isHighPass, filterNum, SampleRateIndex);
								break;
							case "Chebychev 2":
								CalculateChebychev(isHighPass, filterNum, SampleRateIndex);
								break;
							case "Variable Q 2":
								CalculateVariableQ(isHighPass, filterNum, SampleRateIndex);
								break;
							default:
								System.Windows.Forms.MessageBox.Show("Please enter a valid subtype", "BiQuad Message");
								retStatus = false;
								break;
						}
						break;
				case "EQ":
						CalculateEQ(filterNum, SampleRateIndex);
						break;
				case "Phase Shift":
						CalculatePhaseShift(filterNum, SampleRateIndex);
						break;
				case "Notch":
						CalculateNotch(filterNum, SampleRateIndex);
						break;
				case "Treble Shelf":
						CalculateTrebleShelf(filterNum, SampleRateIndex);
						break;
				case "Bass Shelf":
						CalculateBassShelf(filterNum, SampleRateIndex);
						break;
				// "AllPass" and any type name not listed fall through to CalculateAllPass, so only
				// the subtype switch above can report failure.
				case "AllPass":
				default:
						CalculateAllPass(filterNum, SampleRateIndex);
						break;
			}
			return retStatus;
			
		}

		#region chart part
		
		private void OnFrequencyResponsePrint(object sender,System.EventArgs e)
		{
			
			// docName becomes the print job name, for example "Frequency Response Graph :"
			// followed by the filter label's text.
			string docName = "Frequency Response Graph :" + lblFilterName.Text;
			// The dialog is bound to the chart that is printed, which depends on the log-scale
			// menu: the log scale prints chartControl1 and the linear scale prints
			// chartControl3.
			printDialog1.Document = this.mnuFrequencyLogScale.Checked ? this.chartControl1.PrintDocument : this.chartControl3.PrintDocument;
			if(printDialog1.ShowDialog()==System.Windows.Forms.DialogResult.OK)
			{
				// DocumentName is set and Print is called only after the user confirms with OK,
				// and the same log-scale test that bound the dialog chooses the chart; cancelling
				// prints nothing.
				if (this.mnuFrequencyLogScale.Checked)
				{
					this.chartControl1.PrintDocument.DocumentName = docName;			
					this.chartControl1.PrintDocument.Print();
				}
				else
				{
					this.chartControl3.PrintDocument.DocumentName = docName;			
					this.chartControl3.PrintDocument.Print();
				}
			}
		}

		private void OnFrequencyResponsePrintPrieview(object sender, System.EventArgs e)
		{
			try
			{
				// Print preview chooses the chart by the same log-scale test and keeps the choice
				// in the printPreviewDocument field.
				if (this.mnuFrequencyLogScale.Checked)
				{
					this.printPreviewDocument = this.chartControl1.PrintDocument;
				}
				else
				{
					this.printPreviewDocument = this.chartControl3.PrintDocument;
				}			
				//Document for print
				this.printPreviewDialog1.Document = this.printPreviewDocument;		
				this.printPreviewDialog1.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
				
				//printing the document
				this.printPreviewDialog1.ShowDialog();
			}
			catch(System.Exception ex)
			{
				// Errors from setting up or showing the preview are shown in a message box instead
				// of propagating to the menu event.
				System.Windows.Forms.MessageBox.Show(ex.Message,"BiQuad Message");
			}
		}

		private void OnEditFrequencyResponseXAxis(object sender, System.EventArgs e)
		{
			// Each axis handler creates a new modeless AxisEditForm, passing only the axis letter,
			// and replaces the reference held in frmEditForm; windows opened earlier stay open.
			frmEditForm = new AxisEditForm("X");
			frmEditForm.Show();
		}

		private void OnEditFrequencyResponseYAxis(object sender, System.EventArgs e)
		{
			frmEditForm = new AxisEditForm("Y");			
			frmEditForm.Show();
		}

		private void OnEditPhaseResponseXAxis(object sender, System.EventArgs e)
		{
			// The phase handlers pass the same "X" and "Y" as the frequency handlers, so the form
			// is not told which chart it edits.
			frmEditForm = new AxisEditForm("X");
			frmEditForm.Show();
		}

		private void OnEditPhaseResponseYAxis(object sender, System.EventArgs e)
		{
			frmEditForm = new AxisEditForm("Y");
			frmEditForm.Show();
		}

		private void AxisEditForm_myEvent(string strMin, string strMax)
		{
			if (strMax != "")
			{
				float max = (float)System.Convert.ToDouble(strMax);
			}
			else
			{
				float max1 = (float)this.chartControl1.PrimaryXAxis.Range.Max;
			}
		}
		#endregion

	}
}
