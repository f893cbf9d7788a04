/*
 * Lets the user edit biquad filters on a frequency-response chart and pushes each filter's
 * coefficients to a component through propAccess. Dragging on chartControl1 moves the selected
 * filter's marker in cpCollection and recalculates its coefficients. The Apply button copies the
 * graph panel's fields into that filter's row, recalculates and writes the coefficients, and
 * clears the pending-change flags. OnFormClosing checks those flags, and the per-filter validity
 * arrays, to decide whether to block the close, prompt to save, or just close. State is shared
 * through intcpSelectedIndex, the per-filter control arrays, and the bln* flags. Zoom_Clicked
 * turns chart zooming on, which stops MouseMove from dragging markers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IPropertyAccess;
using Syncfusion.Windows.Forms.Chart;
using Microsoft.Win32;

namespace BiQuad
{
    public partial class BiQuadMainForm :System.Windows.Forms.Form
	{
		/// <summary>
		/// While zooming is enabled, this only sets blnZoomingChecked when the button is down.
		/// Otherwise, if a marker is selected and the button is down, it moves the marker to the
		/// cursor, clamps it, copies the values into the filter's and the graph panel's text boxes,
		/// and redraws. The text boxes at the end are refreshed on every move in either branch.
		/// </summary>
		private void chartControl1_MouseMove(object sender, MouseEventArgs e)
		{
			if(chartControl1.EnableXZooming||chartControl1.EnableYZooming)//If zooming tool is enabled
			{
				if(!blnMouseUpEventStatus)//If mouse is not up
					blnZoomingChecked=true;//Zooooming mode	
			}
			else
			{
				try
				{
					//Instantiating the ChartPoint object(Structure)
					Syncfusion.Windows.Forms.Chart.ChartPoint currentCpValue;
					
					//Getting the current mouse position
					currentCpValue=chartControl1.ChartArea.GetValueByPoint(new Point(e.X,e.Y));
			
					if(intcpSelectedIndex>-1 && !blnMouseUpEventStatus)//If a filter is selected and mouse is not up
					{
						//Applying the selected filter changes to text boxes
						if(txtGraphBW.Enabled)
						{
							txtGraphBW.Text=arrBWText[intcpSelectedIndex].Text;
						}
						if(txtGraphQ.Enabled)
						{
							txtGraphQ.Text=arrQText[intcpSelectedIndex].Text;
						}

						double d_MinXValue=chartControl1.PrimaryXAxis.Range.Min;//Stoting the minimum range in x axis of Chartcontrol1
						// The X axis range is treated as a base-10 exponent, so a Min of 2 gives
						// 100 as the lowest frequency the marker may take.
						d_MinXValue=Math.Pow(10.0,d_MinXValue);//Getting the minimum value
						double d_MinYValue=chartControl1.PrimaryYAxis.Range.Min;//Stoting the minimum range in y axis of  Chartcontrol1
						double d_MaxYaxis=chartControl1.PrimaryYAxis.Range.Max;//Stoting the maximum range in y axis of  Chartcontrol1
						
						currentCpValue=chartControl1.ChartArea.GetValueByPoint(new Point(e.X,e.Y));//Retrieving the cursor position of the selected filter
																				
						//Reseting the Current Xvalue if it is more than half the sample frequency
						if(currentCpValue.X>(int)dblCurrentSampleFrequency*0.5)//Checking the Cp value more than nyquist theorm
							currentCpValue.X=(int)dblCurrentSampleFrequency*0.5;
					
						//Assigning the x value to the custom point
						if(d_MinXValue<=currentCpValue.X && currentCpValue.X<=(int)dblCurrentSampleFrequency*0.5)
						{
							// The marker's X changes only inside the allowed band and is rounded
							// to a whole number. A cursor left of the axis minimum leaves the
							// marker where it was.
							cpCollection[intcpSelectedIndex].XValue=Math.Round(currentCpValue.X,0);
				
							// A disabled frequency box is blanked rather than filled, and the
							// graph panel box copies whichever text results.
							if(arrFcText[intcpSelectedIndex].Enabled)
								arrFcText[intcpSelectedIndex].Text = Math.Round(currentCpValue.X,0).ToString();
							else
								arrFcText[intcpSelectedIndex].Text="";
		
							if(txtGraphFrequency.Enabled)
								txtGraphFrequency.Text=arrFcText[intcpSelectedIndex].Text;
						}

						if(arrGainText[intcpSelectedIndex].Enabled)
						{
							// EQ gain is clamped to ±18 when the axis reaches that far. Otherwise
							// it is clamped to the visible axis, so with an axis of -12..12 a
							// cursor at 15 gives 12.
							if(cboFilterType[intcpSelectedIndex].SelectedItem.ToString()=="EQ")
							{
								if(d_MinYValue<=-18  || d_MaxYaxis >=18)
								{
									if(currentCpValue.YValues[0] < -18.0)
										currentCpValue.YValues[0] = -18.0;
									if(currentCpValue.YValues[0] > 18.0)
										currentCpValue.YValues[0] = 18.0;
								}
								else
								{
									if(currentCpValue.YValues[0] < d_MinYValue)
										currentCpValue.YValues[0] = d_MinYValue;
									if(currentCpValue.YValues[0] > d_MaxYaxis)
										currentCpValue.YValues[0] = d_MaxYaxis;
								}
								// The same value, rounded to two decimals, goes to the filter's
								// gain box, the marker and the graph gain box.
								arrGainText[intcpSelectedIndex].Text = Math.Round(currentCpValue.YValues[0],2).ToString();								
								//Assigning the Y value to the custom point
								cpCollection[intcpSelectedIndex].YValue = Math.Round(currentCpValue.YValues[0],2);
								txtGraphGain.Text=Math.Round(currentCpValue.YValues[0],2).ToString();
							}
							else
							{
								//Assigning the Y value to the custom point
								if(currentCpValue.YValues[0] >=-18 && currentCpValue.YValues[0] <=18)
								{
									// Other filter types keep the cursor gain if it lies within
									// ±18.
									cpCollection[intcpSelectedIndex].YValue=Math.Round(currentCpValue.YValues[0],2);
									arrGainText[intcpSelectedIndex].Text=Math.Round(currentCpValue.YValues[0],2).ToString();
									txtGraphGain.Text=Math.Round(currentCpValue.YValues[0],2).ToString();
								}
								else
								{
									// Outside ±18 the gain snaps to the integer limit on that
									// side, so -25.3 becomes -18.
									int i_Value=0;
									
									if(currentCpValue.YValues[0] < -18.0)
										i_Value=-18;
									if(currentCpValue.YValues[0] > 18.0)
										i_Value=18;
									cpCollection[intcpSelectedIndex].YValue=(double)i_Value;
									arrGainText[intcpSelectedIndex].Text=i_Value.ToString();
									txtGraphGain.Text=i_Value.ToString();
								}
							}
						}
						else
						{
							// Without an enabled gain box, the marker sits at Y 0 and both gain
							// boxes are blanked.
							arrGainText[intcpSelectedIndex].Text="";
							cpCollection[intcpSelectedIndex].YValue=0.0;
							txtGraphGain.Text="";
						}
				
						// Only enabled filters get their coefficients recomputed for the current
						// rate before redrawing. A failure there is shown and the drag goes on.
						if(chkFilterStatus[intcpSelectedIndex].Checked)//Checking whether the filter status is enabled or not
						{
							try
							{
								CalculateFilterCoefficients(intcpSelectedIndex,intCurrentRateIndex);
								DrawFilterGraph();//Drawing the filter graph
								this.chartControl1.Refresh();//Refreshing the ChartControl1
							}
							catch(Exception excep)
							{			
								MessageBox.Show(excep.Message,"BiQuad Message");
							}
						}
						else
						{
							DrawFilterGraph();//Drawing the filter graph
							chartControl1.Redraw(true);//Redrawing the ChartControl
						}
						// chartControl2 is redrawn in both branches.
						chartControl2.Redraw(true);//Redrawing the ChartControl
					}
				}
				catch(Exception excp)
				{
					// Catches anything from the position lookup or the updates, so one failed move
					// only shows a message.
					MessageBox.Show(excp.Message,"BiQuad Message");
				}
			}
									
			// Runs on every mouse move, whether zooming or dragging.
			txtGraphFrequency.Refresh();//Refreshing the txtGraphFrequency
			txtGraphGain.Refresh();//Refreshing txtGraphGain
			txtGraphBW.Refresh();//Refreshing txtGraphBW
			txtGraphQ.Refresh();//Refreshing txtGraphQ
			cboGraphFilterType.Refresh();//Refreshing the cboGraphFilterType
			cboGraphFilterSubType.Refresh();//Refreshing the cboGraphFilterSubType
			lblGraphFilterNo.Refresh();//Refreshing the lblGraphFilterNo
		}
 
		/// <summary>
		/// Decides whether the form may close. Validation, a save prompt, or neither may come
		/// first, depending on which button has focus and which change flags are set.
		/// </summary>
		private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			blnCloseFocused=true;
			blnReCalculate=false;
					
			chartControl1.Redraw(false);
			chartControl2.Redraw(false);
			chartControl3.Redraw(false);

			// With the Cancel button focused, the form closes at once, with no validation and no
			// save prompt.
			if(btnBiQuadCancel.Focused)
			{
				e.Cancel=false;
				return;
			}
			else
			{

				// Validation is skipped only when OK has focus and the parameters were last found
				// valid.
				if(!(btnBiQuadOk.Focused && blnParameterStatus))
				{
					
					// For each filter, focus moves onto each enabled box in turn: frequency, gain,
					// bandwidth, Q, then Pbr. Each box's text and validity entry are read after it
					// gets focus, and focus returns to the first checkbox afterwards.
					chkFilterStatus[0].Focus();					
					for(int i=0;i<intNoOfFilters;i++)
					{
						if(arrFcText[i].Enabled)
						{
							arrFcText[i].Focus();
							// An empty enabled box counts as invalid. The first failure ends the
							// scan.
							if(arrFcText[i].Text=="" || !(bool)arrFrequencyValidity.GetValue(i))
							{
								blnParameterStatus=false;
								break;
							}
						}
						if(arrGainText[i].Enabled)
						{
							arrGainText[i].Focus();
							if(arrGainText[i].Text=="" || !(bool)arrGainValidity.GetValue(i))
							{
								blnParameterStatus=false;
								break;
							}
						}
						if(arrBWText[i].Enabled)
						{
							arrBWText[i].Focus();
							if(arrBWText[i].Text=="" || !(bool)arrBandwidthValidity.GetValue(i))
							{
								blnParameterStatus=false;
								break;
							}
						}
						if(arrQText[i].Enabled)
						{
							arrQText[i].Focus();
							if(arrQText[i].Text=="" || !(bool)arrQValidity.GetValue(i))
							{
								blnParameterStatus=false;
								break;
							}
						}
						if(arrPbrText[i].Enabled)
						{
							arrPbrText[i].Focus();
							if(arrPbrText[i].Text=="" || !(bool)arrPBRValidity.GetValue(i))
							{
								blnParameterStatus=false;
								break;
							}
						}
					}
					chkFilterStatus[0].Focus();	
					
					// Returning here skips the reset at the end, so blnParameterStatus stays false
					// and the next close attempt validates again even with OK focused.
					if(!blnParameterStatus)
					{
						MessageBox.Show("Error in parameter","Filter CreationTool Message");
						e.Cancel=true;
						return;
					}
					
				}
			}
	
			// A filter counts as changed when it is flagged for recalculation or its checkbox
			// differs from the stored previous state. The first such filter is enough.
			for(int k=0;k<intNoOfFilters;k++)
			{
				if(arrRecalculateFilter[k] || chkFilterStatus[k].Checked!=arrFilterPrevCheckedStatus[k])
				{
					blnReCalculate=true;
					blnFilterDataEdit=true;
					break;
				}	
			}
			
			// The prompt can appear only if OK/Apply has not been clicked since the last changes,
			// or a change was just found, and only when edits exist and the parameters are valid.
			if(!blnOkOrApplyClicked || blnReCalculate)
			{
				if(blnFilterDataEdit && blnParameterStatus)
				{
					// Yes saves through FilterDataProcessing and closes. No closes without saving.
					// Cancel keeps the form open.
					DialogResult result=MessageBox.Show("Do you want to save the data?","FilterCreationToolMessage",MessageBoxButtons.YesNoCancel);
					switch(result)
					{
						case DialogResult.Yes:
							
							if(blnParameterStatus)
							{	
								FilterDataProcessing();//Processing the filter data
								e.Cancel=false;//Closing the BiQuadSCS
							}
							else
							{
								MessageBox.Show("Error in parameter.Unable to save filter data.","FilterCreationToolMessage");
								e.Cancel=true;
							}
							break;
						
						case DialogResult.No:
							e.Cancel=false;
							break;
						
						case DialogResult.Cancel:
							e.Cancel=true;
							break;
					}

				}
			}
			// Resets blnParameterStatus so the next close attempt starts as valid.
			blnParameterStatus=true;

		}

		/// <summary>
		/// Clamps the selected filter's B0, B1, B2, A1 and A2 for the current rate into the range
		/// just inside ±15.99, writing the clamped values back into the arrays. It then sends them
		/// as fixed ten-decimal strings to properties named Inst{n}_B0 and so on, in one
		/// BeginUpdate/EndUpdate batch. Filter index 2 gives "Inst3_B0". Errors are shown, and it
		/// returns 0 in every case.
		/// </summary>
		private int FrmCallback()
		{
			double d_B0=0.0,d_B1=0.0,d_B2=0.0,d_A1=0.0,d_A2=0.0;
			
			string s_BiQuadCompName_B0="Inst"+(intcpSelectedIndex+1).ToString()+"_B0";
			string s_BiQuadCompName_B1="Inst"+(intcpSelectedIndex+1).ToString()+"_B1";
			string s_BiQuadCompName_B2="Inst"+(intcpSelectedIndex+1).ToString()+"_B2";
			string s_BiQuadCompName_A1="Inst"+(intcpSelectedIndex+1).ToString()+"_A1";
			string s_BiQuadCompName_A2="Inst"+(intcpSelectedIndex+1).ToString()+"_A2";
			
			try
			{
			
				// The comparisons include the bound, so 15.99 itself is also replaced, as is 16.2.
				// A0 is neither clamped nor sent.
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]=(float)-15.9899997711182;
				}

				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]=(float)-15.9899997711182;
				}
				
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]=(float)-15.9899997711182;
				}
				
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]>=15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]<=-15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]=(float)-15.9899997711182;
				}

				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]>=15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]<=-15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]=(float)-15.9899997711182;
				}
				


				d_B0=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0];
				d_B1=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1];
				d_B2=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2];
				d_A1=arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1];
				d_A2=arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2];
			

				propAccess.BeginUpdate();
				// "F10" writes a fixed ten decimals, so 0.5 goes out as "0.5000000000".
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B0,d_B0.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B1,d_B1.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B2,d_B2.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_A1,d_A1.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_A2,d_A2.ToString("F10"));
				propAccess.EndUpdate(strBiQuadComponentName);
			}
			catch(Exception excep)
			{
				MessageBox.Show(excep.Message, "BiQuad Message");
			}
			return 0;
		}

		/// <summary>
		/// Applies the graph panel's values to the selected filter, then recalculates and redraws
		/// it and pushes its coefficients. It then marks the pending changes as applied.
		/// </summary>
		private void btnFrequencyResponseApply_Click(object sender, System.EventArgs e)
		{
			int i_SelectedCheckedFilter=-1;
			double d_YRangeMin=0.0;
			double d_YRangeMax=0.0;
			for(int i=0;i<cpCollection.Count;i++)
			{
				// The selected filter is the first marker whose symbol is yellow, and
				// intcpSelectedIndex is set to it.
				if(cpCollection[i].Symbol.Color==Color.Yellow)
				{
					i_SelectedCheckedFilter=i;
					intcpSelectedIndex=i_SelectedCheckedFilter;
					break;
				}
			}
			if(i_SelectedCheckedFilter==-1)
			{
				chartControl1.Redraw(false);
				chartControl3.Redraw(false);
				chartControl2.Redraw(false);
				MessageBox.Show("No filter is selected to update","Filter Creation Tool Message");
				return;
			}
			// Only enabled graph boxes must be non-empty, and all four graph validity flags must
			// hold; otherwise nothing changes.
			if((txtGraphFrequency.Enabled && txtGraphFrequency.Text=="") || (txtGraphGain.Enabled && txtGraphGain.Text=="") ||(txtGraphBW.Enabled && txtGraphBW.Text=="") || (txtGraphQ.Enabled && txtGraphQ.Text==""))
			{
				chartControl1.Redraw(false);
				chartControl2.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("All parameters must be entered for the filter :" + (intcpSelectedIndex+1).ToString(),"Filter Parameter Error");
				
				return;
			}
			if(!(blnGraphFrequencyValidity) || !(blnGraphGainValidity) || !(blnGraphBandwidthValidity) || !(blnGraphQvalidity))
			{
				chartControl1.Redraw(false);
				chartControl2.Redraw(false);
				chartControl3.Redraw(false);
				MessageBox.Show("Invalid Parameters in the filter :" + (intcpSelectedIndex+1).ToString(),"Filter Parameter Error");
				
				return;
			}

			ApplyChangesToFilterData();

			if(blnMadechangestoFilterDatainGraph)
			{
				for(int i=0;i<chklstCheckedListBox1.Items.Count;i++)
				{
					// Only the first character of a list item is parsed as its filter number, so
					// "3 Bass Shelf" gives 3.
					string s_Filterno=chklstCheckedListBox1.Items[i].ToString();
					s_Filterno=s_Filterno.Substring(0,1);
					if(Convert.ToInt32(s_Filterno)==(intcpSelectedIndex+1))
					{
						if(chklstCheckedListBox1.GetItemChecked(i))
						{
							// The item is relabelled with the current type by removing and
							// reinserting it. Insertion leaves it unchecked, so its check state is
							// set again.
							chklstCheckedListBox1.Items.RemoveAt(i);
							chklstCheckedListBox1.Items.Insert(i,(intcpSelectedIndex+1).ToString()+" "+cboGraphFilterType.Text);
							chklstCheckedListBox1.SetItemChecked(i, true);
						}
						else
						{
							chklstCheckedListBox1.Items.RemoveAt(i);
							chklstCheckedListBox1.Items.Insert(i,(intcpSelectedIndex+1).ToString()+" "+cboGraphFilterType.Text);
							chklstCheckedListBox1.SetItemChecked(i, false);
						}
						break;
					}
				}
				for(int i=0;i<chkcheckedListBox2.Items.Count;i++)
				{
					string s_Filterno=chkcheckedListBox2.Items[i].ToString();
					s_Filterno=s_Filterno.Substring(0,1);
					if(Convert.ToInt32(s_Filterno)==(intcpSelectedIndex+1))
					{
						if(chkcheckedListBox2.GetItemChecked(i))
						{
							chkcheckedListBox2.Items.RemoveAt(i);
							chkcheckedListBox2.Items.Insert(i,(intcpSelectedIndex+1).ToString()+" "+cboGraphFilterType.Text);
							chkcheckedListBox2.SetItemChecked(i, true);
						}
						else
						{
							chkcheckedListBox2.Items.RemoveAt(i);
							chkcheckedListBox2.Items.Insert(i,(intcpSelectedIndex+1).ToString()+" "+cboGraphFilterType.Text);
							chkcheckedListBox2.SetItemChecked(i, false);
						}
						break;
					}
				}
			}
			
			
			
			// Always true here, since an unselected filter returned earlier.
			if(i_SelectedCheckedFilter>-1)
			{
				double d_MinXValue=chartControl1.PrimaryXAxis.Range.Min;//Stoting the minimum range in x axis of lineycontrol1
				d_MinXValue=Math.Pow(10.0,d_MinXValue);//Getting the minimum value
				double d_MinYValue=chartControl1.PrimaryYAxis.Range.Min;//Stoting the minimum range in y axis of lineycontrol1
				double d_MaxYaxis=chartControl1.PrimaryYAxis.Range.Max;//Stoting the maximum range in y axis of lineycontrol1
				
				// Applies the typed frequency only within [10^axis min, half the sample rate],
				// rounded to whole units. Out-of-range entries leave the marker and boxes
				// unchanged.
				if(d_MinXValue<=Convert.ToDouble(txtGraphFrequency.Text) && Convert.ToDouble(txtGraphFrequency.Text)<=(int)dblCurrentSampleFrequency*0.5)
				{
					cpCollection[i_SelectedCheckedFilter].XValue = Math.Round(Convert.ToDouble(txtGraphFrequency.Text),0);
		
					arrFcText[i_SelectedCheckedFilter].Text = Math.Round(Convert.ToDouble(txtGraphFrequency.Text),0).ToString();
					
					txtGraphFrequency.Text=Math.Round(Convert.ToDouble(txtGraphFrequency.Text),0).ToString();
				}
				if(txtGraphGain.Enabled)
				{
					if(cboFilterType[i_SelectedCheckedFilter].SelectedItem.ToString()=="EQ")
					{
						// EQ first takes the rounded entry, then falls back to the nearest axis
						// limit if it is outside the axis. With an axis of -18..18, an entry of 20
						// gives 18.
						cpCollection[i_SelectedCheckedFilter].YValue=Math.Round(Convert.ToDouble(txtGraphGain.Text),2);
						if(d_MinYValue<=Convert.ToDouble(txtGraphGain.Text) && Convert.ToDouble(txtGraphGain.Text)<=d_MaxYaxis)
						{
							arrGainText[i_SelectedCheckedFilter].Text=Math.Round(Convert.ToDouble(txtGraphGain.Text),2).ToString();
						}
						else
						{
							double d_Value=0.0;
							
							if(Convert.ToDouble(txtGraphGain.Text)<d_MinYValue)
								d_Value=(double)d_MinYValue;
							if(Convert.ToDouble(txtGraphGain.Text)>d_MaxYaxis)
								d_Value=(double)d_MaxYaxis;
							cpCollection[i_SelectedCheckedFilter].YValue=d_Value;
							if(arrGainText[i_SelectedCheckedFilter].Enabled)
								arrGainText[intcpSelectedIndex].Text=d_Value.ToString();
							else
								arrGainText[intcpSelectedIndex].Text="";
						}
					}
					else
					{
						// Non-EQ types use the same ±18 clamp as dragging, with the integer limit
						// used outside it.
						if(-18.0<=Convert.ToDouble(txtGraphGain.Text) && Convert.ToDouble(txtGraphGain.Text)<=18.0)
						{
							cpCollection[i_SelectedCheckedFilter].YValue=Math.Round(Convert.ToDouble(txtGraphGain.Text),2);
							if(arrGainText[intcpSelectedIndex].Enabled)
								arrGainText[intcpSelectedIndex].Text=Math.Round(Convert.ToDouble(txtGraphGain.Text),2).ToString();
							else
								arrGainText[intcpSelectedIndex].Text="";
						}
						else
						{
							int i_Value=0;
							
							if(Convert.ToDouble(txtGraphGain.Text)<-18.0)
								i_Value=-18;
							if(Convert.ToDouble(txtGraphGain.Text)>18.0)
								i_Value=18;
							cpCollection[i_SelectedCheckedFilter].YValue=(double)i_Value;
							if(arrGainText[intcpSelectedIndex].Enabled)
								arrGainText[intcpSelectedIndex].Text=i_Value.ToString();
							else
								arrGainText[intcpSelectedIndex].Text="";
						}
					}
				}
				try
				{
					// Enabled filters with a gain box and an EQ or shelf type choose a ±18 range.
					// With none, the range becomes -60..30.
					for(int i=0;i<intNoOfFilters;i++)
					{
						if(chkFilterStatus[i].Checked && arrGainText[i].Enabled)
						{
							if(cboFilterType[i].SelectedItem.ToString()=="EQ")
							{
								d_YRangeMax=18.0;
								d_YRangeMin=-18.0;
								break;
							}
							else if(cboFilterType[i].SelectedItem.ToString()=="Treble Shelf" || cboFilterType[i].SelectedItem.ToString()=="Bass Shelf")
							{
								d_YRangeMax=18.0;
								d_YRangeMin=-18.0;

							}

						}
					}
					if(d_YRangeMax==0.0 && d_YRangeMin==0.0)
					{
						d_YRangeMax=30.0;
						d_YRangeMin=-60.0;
					}

					if((d_YRangeMin!=d_YRangeMax) && (d_YRangeMin!=-60.0) && (d_YRangeMax!=30.0))
					{
						if(d_YRangeMin!=0.0)
						{
							if(d_YRangeMin<0.0)
							{
								d_YRangeMin=Math.Floor(d_YRangeMin+((5.0/100)*d_YRangeMin));
							}
							else
							{
								d_YRangeMin=Math.Floor(d_YRangeMin-((5.0/100)*d_YRangeMin));
							}
						}
						else
							d_YRangeMin=Math.Floor(d_YRangeMin-1.0);

						if(d_YRangeMax!=0.0)
						{
							d_YRangeMax =Math.Ceiling(d_YRangeMax+((5.0/100)*d_YRangeMax));
						}
						else
							d_YRangeMax =Math.Ceiling(d_YRangeMax+1.0);

					}
					// Both Y axes are set to -18..18. The interval test below then holds, giving
					// an interval of ceil(36/10) = 4.
					d_YRangeMax=18.0;
					d_YRangeMin=-18.0;
					chartControl1.PrimaryYAxis.Range.Min=d_YRangeMin;
					chartControl1.PrimaryYAxis.Range.Max=d_YRangeMax;
					if((d_YRangeMin!=d_YRangeMax) && (d_YRangeMin!=-60.0) && (d_YRangeMax!=30.0))
					{
						chartControl1.PrimaryYAxis.Range.Interval=Math.Ceiling((d_YRangeMax-d_YRangeMin)/10.0);
					}
					else
					{
						chartControl3.PrimaryYAxis.Range.Interval=10.0;
					}
					// chartControl3 gets the same range, floored and ceiled, and the same
					// interval.
					chartControl3.PrimaryYAxis.Range.Min=Math.Floor(d_YRangeMin);
					chartControl3.PrimaryYAxis.Range.Max=Math.Ceiling(d_YRangeMax);
					if((d_YRangeMin!=d_YRangeMax) && (d_YRangeMin!=-60.0) && (d_YRangeMax!=30.0))
					{
						chartControl3.PrimaryYAxis.Range.Interval=Math.Ceiling((d_YRangeMax-d_YRangeMin)/10.0);
					}
					else
					{
						chartControl3.PrimaryYAxis.Range.Interval=10.0;
					}
					
				}
				catch(Exception excep)
				{
					MessageBox.Show(excep.Message);
				}
				// Coefficients are recomputed before SetCustomPoints and DrawFilterGraph, so the
				// redraw shows the new response.
				CalculateFilterCoefficients(i_SelectedCheckedFilter,intCurrentRateIndex);
				
				SetCustomPoints();
				
				DrawFilterGraph();
				chartControl1.Redraw(true);
				// The same clamp-and-push sequence as FrmCallback, applied to the filter just
				// edited.
				string s_BiQuadCompName_B0="Inst"+(intcpSelectedIndex+1).ToString()+"_B0";
				string s_BiQuadCompName_B1="Inst"+(intcpSelectedIndex+1).ToString()+"_B1";
				string s_BiQuadCompName_B2="Inst"+(intcpSelectedIndex+1).ToString()+"_B2";
				string s_BiQuadCompName_A1="Inst"+(intcpSelectedIndex+1).ToString()+"_A1";
				string s_BiQuadCompName_A2="Inst"+(intcpSelectedIndex+1).ToString()+"_A2";
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0]=(float)-15.9899997711182;
				}

				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1]=(float)-15.9899997711182;
				}
				
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]>=15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]<=-15.99)
				{
					arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2]=(float)-15.9899997711182;
				}
				
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]>=15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]<=-15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1]=(float)-15.9899997711182;
				}

				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]>=15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]=(float)15.9899997711182;
				}
				if(arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]<=-15.99)
				{
					arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2]=(float)-15.9899997711182;
				}
				

				double d_B0=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,0];
				double d_B1=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,1];
				double d_B2=arrFilterCoefficientsB[intcpSelectedIndex,intCurrentRateIndex,2];
				double d_A1=arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,1];
				double d_A2=arrFilterCoefficientsA[intcpSelectedIndex,intCurrentRateIndex,2];
				

				propAccess.BeginUpdate();
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B0,d_B0.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B1,d_B1.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_B2,d_B2.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_A1,d_A1.ToString("F10"));
				propAccess.SetPropertyValue(strBiQuadComponentName,s_BiQuadCompName_A2,d_A2.ToString("F10"));
				propAccess.EndUpdate(strBiQuadComponentName);
				
			}
			// Clearing these flags means the close handler's scan no longer sees them as pending.
			// Setting blnOkOrApplyClicked lets a later close skip the save prompt unless new
			// changes appear.
			for(int i=0;i<intNoOfFilters;i++)
			{
				arrRecalculateFilter[i]=false;
			}
				blnOkOrApplyClicked=true;
				blnReCalculate=false;
			blnMadechangestoFilterDatainGraph=false;
		}

		/// <summary>
		/// Copies the graph panel into row intcpSelectedIndex of the filter controls. Each field's
		/// enabled state is mirrored, and disabled fields are blanked. The type is copied by index,
		/// so both combo boxes must list types in the same order. Focus moves onto the frequency,
		/// gain and bandwidth boxes, but not Q.
		/// </summary>
		private void ApplyChangesToFilterData()
		{
			cboFilterType[intcpSelectedIndex].SelectedIndex=cboGraphFilterType.SelectedIndex;
			
			if(cboGraphFilterSubType.Enabled)
			{
				cboFilterSubType[intcpSelectedIndex].Enabled=true;
				cboFilterSubType[intcpSelectedIndex].SelectedIndex=cboGraphFilterSubType.SelectedIndex;
			}
			else
			{
				cboFilterSubType[intcpSelectedIndex].Enabled=false;
				cboFilterSubType[intcpSelectedIndex].Text="";
			}			
			if(txtGraphFrequency.Enabled)
			{
				arrFcText[intcpSelectedIndex].Enabled=true;
				arrFcText[intcpSelectedIndex].Text=txtGraphFrequency.Text;
				arrFcText[intcpSelectedIndex].Focus();
			}
			else
			{
				arrFcText[intcpSelectedIndex].Enabled=false;
				arrFcText[intcpSelectedIndex].Text="";
			}
			if(txtGraphGain.Enabled)
			{
				arrGainText[intcpSelectedIndex].Enabled=true;
				arrGainText[intcpSelectedIndex].Text=txtGraphGain.Text;
				arrGainText[intcpSelectedIndex].Focus();
			}
			else
			{
				arrGainText[intcpSelectedIndex].Enabled=false;
				arrGainText[intcpSelectedIndex].Text="";
			}

			if(txtGraphBW.Enabled)
			{
				arrBWText[intcpSelectedIndex].Enabled=true;
				arrBWText[intcpSelectedIndex].Text=txtGraphBW.Text;
				arrBWText[intcpSelectedIndex].Focus();
			}
			else
			{
				arrBWText[intcpSelectedIndex].Enabled=false;
				arrBWText[intcpSelectedIndex].Text="";
			}

			if(txtGraphQ.Enabled)
			{
				arrQText[intcpSelectedIndex].Enabled=true;
				arrQText[intcpSelectedIndex].Text=txtGraphQ.Text;
			}
			else
			{
				arrQText[intcpSelectedIndex].Enabled=false;
				arrQText[intcpSelectedIndex].Text="";
			}

		}	
		/// <summary>
		/// Guards against OnFormPaint's own Refresh causing another Refresh.
		/// </summary>
		private bool blnFormPainting=false;

		private void OnFormPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Refresh runs once per paint; the paint it triggers does not refresh again.
			if(!blnFormPainting)
			{
				blnFormPainting=true;
				// The finally block clears the guard even if Refresh throws, so later paints still
				// refresh.
				try
				{
					this.Refresh();//Refreshing the Form completely
				}
				finally
				{
					blnFormPainting=false;
				}
			}
			// All three charts are redrawn on every paint, including the nested one.
			chartControl1.Redraw(false);//Redrawing completely
			chartControl2.Redraw(false);//Redrawing completely
			chartControl3.Redraw(false);//Redrawing completely
		}

		/// <summary>
		/// On a move, only the frequency and gain boxes and the three charts are repainted.
		/// </summary>
		private void OnFormMove(object sender, System.EventArgs e)
		{
			txtGraphFrequency.Refresh();//Refreshing the txtGraphFrequency
			txtGraphGain.Refresh();//Refreshing txtGraphGain
			
			chartControl1.Redraw(false);//Redrawing completely
			chartControl2.Redraw(false);//Redrawing completely
			chartControl3.Redraw(false);//Redrawing completely
		}
       
		/// <summary>
		/// Toggles zooming on all three charts along with the menu check. While zooming is on,
		/// MouseMove no longer drags markers.
		/// </summary>
		private void Zoom_Clicked(object sender, System.EventArgs e)
		{
			//If Zoom function is checked
			if(mnuZoom.Checked)
			{
				blnZoomingChecked=false;
				chartControl1.EnableXZooming=false;//Disabling zooming of x axis in chartControl1
				chartControl1.EnableYZooming=false;//Disabling zooming of y axis in chartControl1
				chartControl3.EnableXZooming=false;//Disabling zooming of x axis in chartControl3
				chartControl3.EnableYZooming=false;//Disabling zooming of y axis in chartControl3
				chartControl2.EnableXZooming=false;//Disabling zooming of x axis in chartControl2
				chartControl2.EnableYZooming=false;//Disabling zooming of y axis in chartControl2

				mnuZoom.Checked=false;

			}
			else//if zoom function is not checked
			{
				blnZoomingChecked=true;

				chartControl1.EnableXZooming=true;//Enabling zooming of x axis in chartControl1
				chartControl1.EnableYZooming=true;//Enabling zooming of y axis in chartControl1
				// Each chart's zoomed range is seeded from its current range and interval, so
				// zooming starts from the visible view.
				chartControl1.PrimaryYAxis.ZoomedRange.Min=chartControl1.PrimaryYAxis.Range.Min;
				chartControl1.PrimaryYAxis.ZoomedRange.Max=chartControl1.PrimaryYAxis.Range.Max;
				chartControl1.PrimaryYAxis.ZoomedRange.Interval= chartControl1.PrimaryYAxis.Range.Interval;
				chartControl1.MinZoomFactorY=0.005;
				// The "0.#" format is used only when the axis goes below -18, as with -60..30. A
				// -18..18 axis gets "0.0#", which labels 4 as "4.0". chartControl2 keeps its
				// format.
				if(chartControl1.PrimaryYAxis.Range.Min<-18.0)
				{
					chartControl1.PrimaryYAxis.Format="0.#";
				}
				else
				{
					chartControl1.PrimaryYAxis.Format="0.0#";
				}
				
				chartControl3.EnableXZooming=true;//Enabling zooming of x axis in chartControl3
				chartControl3.EnableYZooming=true;//Enabling zooming of y axis in chartControl3
				chartControl3.PrimaryYAxis.ZoomedRange.Min=chartControl3.PrimaryYAxis.Range.Min;
				chartControl3.PrimaryYAxis.ZoomedRange.Max=chartControl3.PrimaryYAxis.Range.Max;
				chartControl3.PrimaryYAxis.ZoomedRange.Interval= chartControl3.PrimaryYAxis.Range.Interval;
				chartControl3.MinZoomFactorY=0.005;
				if(chartControl3.PrimaryYAxis.Range.Min<-18.0)
				{
					chartControl3.PrimaryYAxis.Format="0.#";
				}
				else
				{
					chartControl3.PrimaryYAxis.Format="0.0#";
				}
				
				chartControl2.EnableXZooming=true;//Enabling zooming of x axis in chartControl2
				chartControl2.EnableYZooming=true;//Enabling zooming of y axis in chartControl2
				chartControl2.PrimaryYAxis.ZoomedRange.Min=chartControl2.PrimaryYAxis.Range.Min;
				chartControl2.PrimaryYAxis.ZoomedRange.Max=chartControl2.PrimaryYAxis.Range.Max;
				chartControl2.PrimaryYAxis.ZoomedRange.Interval= chartControl2.PrimaryYAxis.Range.Interval;
				chartControl2.MinZoomFactorY=0.005;

				mnuZoom.Checked=true;
			}
		}

    }
}
