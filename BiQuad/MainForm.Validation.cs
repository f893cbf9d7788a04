/*
 * Checks the per-filter parameter boxes, and when the user switches tabs it either sends them back
 * to the parameter tab or rebuilds the charts and coefficient properties. Each *_Validating
 * handler parses one text box and range-checks it against the filter type, subtype or current
 * sampling rate. It colours a failed box red and stores the result in a per-filter validity array.
 * tabControl1_SelectedIndexChanged reads those arrays and the enabled, empty boxes before any
 * other tab is allowed. Leaving tab 0 rebuilds the Y-axis ranges and the series check lists, and
 * entering tab 1 or 2 recomputes, clamps and writes each checked filter's coefficients before
 * redrawing. intPrevTabSelection carries the previously shown tab between calls, while
 * blnParameterStatus and blnCloseFocused are flags shared by all the validators.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Syncfusion.Windows.Forms.Chart;
using CalteZa.Jaltetro;

namespace BiQuad
{
	public partial class MainForm: Form
	{

		/// <summary>
		/// Runs after the selected tab has already changed. Two guard passes come first: one for
		/// empty enabled boxes, then one for stored validity flags. Both skip unchecked and AllPass
		/// filters, and either pass can push the user back to tab 0. After the guards, work depends
		/// on the previous tab: from 2 back to 1 only menus change, leaving tab 0 rebuilds axes and
		/// lists, and any non-zero target rewrites coefficients and redraws.
		/// </summary>
		private void tabControl1_SelectedIndexChanged( object sender, System.EventArgs e )
		{
            // Zero in both limits means no gain-type filter was found; the test after the loop
            // relies on this.
            double dblMaxGain = 0, dblMinGain = 0;
            string strInstance;
            // Becomes true when any filter's check box differs from the state remembered at the
            // last rebuild, which forces the check lists to be rebuilt.
            bool blnFilterCountChanged = false;

            for( int index=0; index < this.intNoOfFilters; index++ )
            {
                // The inner if is the body of this one. Only enabled boxes are tested, so
                // parameters that the filter type disables never block the switch.
                if( this.chkFilterStatus[index].Checked && ( this.cboFilterType[index].Text != "AllPass" ) )
                    if( ( this.arrFcText[index].Enabled && this.arrFcText[index].Text == "" ) || ( this.arrGainText[index].Enabled && this.arrGainText[index].Text == "" ) || ( this.arrBWText[index].Enabled && this.arrBWText[index].Text == "" ) || ( this.arrQText[index].Enabled && this.arrQText[index].Text == "" ) || ( this.arrPbrText[index].Enabled && this.arrPbrText[index].Text == "" ) )
                    {
                        if( this.tabControl1.SelectedIndex == 0 )
                        {
                            this.intPrevTabSelection = 0;
                            return;
                        }

                        // Setting SelectedIndex raises this event again. That nested call fails
                        // the same test, sees tab 0, records it and returns, so the message below
                        // appears with the parameter tab already showing.
                        this.tabControl1.SelectedIndex = 0;
                        MessageBox.Show( "All parameters must be entered for the filter :" + (index + 1).ToString(), "Filter Parameter Error" );
                        return;
                    }
            }

            for( int index=0; index < this.intNoOfFilters; index++ )
            {
                // The validity arrays hold the last result from the matching *_Validating handler,
                // read through GetValue and cast to bool.
                if( this.chkFilterStatus[index].Checked && ( this.cboFilterType[index].Text != "AllPass" ) )
                    if( ( ( (bool)this.arrFrequencyValidity.GetValue( index ) == false ) || ( (bool)this.arrGainValidity.GetValue( index ) == false ) || ( (bool)this.arrBandwidthValidity.GetValue( index ) == false ) || ( (bool)this.arrQValidity.GetValue( index ) == false ) || ( (bool)this.arrPBRValidity.GetValue( index ) == false ) ) )
                    {
                        if( this.tabControl1.SelectedIndex == 0 )
                        {
                            this.intPrevTabSelection = 0;
                            return;
                        }

                        this.tabControl1.SelectedIndex = 0;
                        MessageBox.Show( "Invalid Parameters in the filter :" + (index + 1).ToString(), "Filter Parameter Error" );
                        return;
                    }
            }

            // Returning from phase (2) to frequency (1) needs no recomputation, because entering
            // tab 2 already wrote the coefficients; only the frequency menu items are shown again.
            if( this.intPrevTabSelection == 2 && this.tabControl1.SelectedIndex == 1 )
            {
                this.intPrevTabSelection = this.tabControl1.SelectedIndex;
                this.mnuEditFrequencyResponseXAxis.Visible = true;
                this.mnuEditFrequencyResponseYAxis.Visible = true;
                this.mnuFrequencyLogScale.Visible = true;
                return;
            }

			// Axis ranges and list contents depend only on the parameter tab, so they are rebuilt
			// only when leaving it.
			if( this.intPrevTabSelection == 0 )
			{
                // Recounted below as the number of checked filters whose type is not AllPass.
                this.intFilterCount = 0;

				/////Setting the YAxis range
				try
				{// for set the YAxis range Max and Min value
                    // EQ stops the search at once with ±18. A shelf sets the same ±18 but keeps
                    // looking, so either type yields the same limits.
                    for( int index=0; index < this.intNoOfFilters; index++ )
                    {
                        if ( ( this.chkFilterStatus[index].Checked ) && ( this.arrGainText[index].Enabled ) )
                        {
                            if( this.cboFilterType[index].SelectedItem.ToString() == "EQ" )
                            {
                                dblMaxGain = 18;
                                dblMinGain = -18;
                                break;
                            }
                            else if( ( ( this.cboFilterType[index].SelectedItem.ToString() == "Treble Shelf" ) || ( this.cboFilterType[index].SelectedItem.ToString() == "Bass Shelf" ) ) )
                            {
                                dblMaxGain = 18;
                                dblMinGain = -18;
                            }
                        }
                    }

                    // With no checked gain-enabled filter, the range falls back to -60 to +30 dB.
                    if ( ( dblMaxGain == 0 ) && ( dblMinGain==0 ) )
                    {
                        dblMaxGain = 30;
                        dblMinGain = -60;
                    }


                    // Widens a found range by 5% and rounds outward: -18 gives Math.Floor(-18.9) =
                    // -19 and 18 gives Math.Ceiling(18.9) = 19. The -60/+30 default is excluded by
                    // the test.
                    if( ( ( dblMinGain != dblMaxGain ) && dblMinGain != -60 && dblMaxGain != 30 ) )
                    {
                        if( dblMinGain != 0 )
                        {
                            if( dblMinGain < 0 )
                                dblMinGain = Math.Floor( dblMinGain + 0.05 * dblMinGain );
                            else
                                dblMinGain = Math.Floor( dblMinGain - 0.05*dblMinGain );
                        }
                        else
                            dblMinGain = Math.Floor( dblMinGain - 1 );

                        if( dblMaxGain != 0 )
                            dblMaxGain = Math.Ceiling( dblMaxGain + 0.05 * dblMaxGain );
                        else
                            dblMaxGain = Math.Ceiling( dblMaxGain + 1 );

                    }

                    // Both limits are then set to -18 and +18 whatever the steps above produced,
                    // so every chart below receives this range.
                    dblMinGain = -18;
                    dblMaxGain = 18;


                    this.chartControl1.PrimaryYAxis.Range.Min = dblMinGain;
                    this.chartControl1.PrimaryYAxis.Range.Max = dblMaxGain;
                    // With -18 and +18 the condition holds, so the interval is Math.Ceiling(36 /
                    // 10) = Math.Ceiling(3.6) = 4.
                    if( ( ( dblMinGain != dblMaxGain ) && dblMinGain != -60 && dblMaxGain != 30 ) )
                        this.chartControl1.PrimaryYAxis.Range.Interval = Math.Ceiling( ( dblMaxGain - dblMinGain ) / 10 ); //Formula is (Max - Min) / (number of Divisions - number of subdivisions)
                    else
                        this.chartControl3.PrimaryYAxis.Range.Interval = 10;



                    //Assign the calculated values to axis range Max and Min for Composite Graph with Log.
                    this.chartControl3.PrimaryYAxis.Range.Min = Math.Floor( dblMinGain );
                    // Floor and Ceiling leave the whole numbers -18 and 18 unchanged.
                    this.chartControl3.PrimaryYAxis.Range.Max = Math.Ceiling( dblMaxGain );
                    if( ( ( dblMinGain != dblMaxGain ) && dblMinGain != -60 && dblMaxGain != 30 ) )
                        this.chartControl3.PrimaryYAxis.Range.Interval = Math.Ceiling( ( dblMaxGain - dblMinGain ) / 10 ); //Formula is (Max - Min) / (number of Divisions - number of subdivisions)
                    else
                        this.chartControl3.PrimaryYAxis.Range.Interval = 10;

                    


				}
				catch ( Exception ec )
				{
					// Any exception in the range block is shown, for example a
					// NullReferenceException when a checked filter has no SelectedItem. The list
					// rebuild below still runs.
					MessageBox.Show( ec.Message, "Filter Creation Tool Message" );
				}

                /// For Calculating Filter Types (not "AllPass") in ComboBox To Populate in ChartControl1.
                for (int index = 0; index < this.intNoOfFilters; index++)
                {
                    // Inactive filters have both remembered list check states cleared, so their
                    // series are hidden when the lists are rebuilt.
                    if( ( this.cboFilterType[index].Text != "AllPass" ) && ( this.chkFilterStatus[index].Checked ) )
                    {
                        this.intFilterCount++;
                    }
                    else
                    {
                        this.checkedListBox1checkedStatus[index] = false;
                        this.checkedListBox2checkedStatus[index] = false;
                    }

                    /// To check whether any change has occured in the CheckBox status
                    if( this.chkFilterStatus[index].Checked != arrFilterPrevCheckedStatus[index] )
                    {
                        blnFilterCountChanged = true;
                        arrFilterPrevCheckedStatus[index] = this.chkFilterStatus[index].Checked;
                    }



                }

                // Rebuilds on the first pass or after any check-box change. A type change alone
                // does not rebuild lists that are already initialised.
                if ( ( blnInitializedListCheckBoxes == false ) || ( blnFilterCountChanged == true ) )
                {
                    this.SetCustomPoints();



                    // With no active filter the flag stays false, so the next exit from tab 0
                    // rebuilds again and tab 2 clears point symbols.
                    if( this.intFilterCount == 0 )
                        this.blnInitializedListCheckBoxes = false;
                    else
                        this.blnInitializedListCheckBoxes = true; 

                    /// Initialize - CheckedListBoxes.
                    this.chklstCheckedListBox1.Items.Clear();
                    // Both lists are cleared before refilling, so entries are never duplicated
                    // across rebuilds.
                    this.chkcheckedListBox2.Items.Clear();

                    // Series 0 is always shown; filter index i maps to series i + 1 in every
                    // chart.
                    this.chartControl1.Series[0].Visible = true;
                    this.chartControl3.Series[0].Visible = true;
                    this.chartControl2.Series[0].Visible = true;

              
                    // Example: three slots with filters 1 and 3 active as EQ gives the entries "0
                    // Composite Graph", "1  EQ" and "3  EQ". The filter entries take their
                    // remembered check states. With exactly one active filter, only that filter is
                    // listed, and it is forced checked.
                    for (int index = 0; index < this.intNoOfFilters; index++)
                    {
                        if( this.intNoOfFilters > 1 )
                        {
                                // The composite entry is added once, before the first filter, and
                                // only when at least two filters are active.
                                if( ( this.intFilterCount > 1 ) && ( index == 0 ) )
                                {
                                    arrFilterCheckedStatus.SetValue(true, index);
                                    chklstCheckedListBox1.Items.Add((index.ToString() + "  Composite Graph"), true);
                                    chkcheckedListBox2.Items.Add((index.ToString() + "  Composite Graph"), true);
                                }

                                // Labels use the one-based filter number followed by two spaces
                                // and the type text.
                                if( this.cboFilterType[index].Text != "AllPass" && (this.chkFilterStatus[index].Checked) && (this.intFilterCount > 1) )
                                {
                                    this.arrFilterCheckedStatus.SetValue( false, index );
                                    chklstCheckedListBox1.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox1checkedStatus[index]);
                                    chkcheckedListBox2.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox2checkedStatus[index]);
                                }

                            // The single-active-filter case also forces both remembered states
                            // true, so its series is not hidden just below.
                            if ( ( this.intFilterCount == 1 ) && ( this.cboFilterType[index].Text.ToString() != "AllPass" ) && ( this.chkFilterStatus[index].Checked ) )
                            {
                                this.arrFilterCheckedStatus.SetValue(true, index);                                
                                this.checkedListBox1checkedStatus[index] = true;
                                this.checkedListBox2checkedStatus[index] = true;
                                chklstCheckedListBox1.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox1checkedStatus[index]);
                                chkcheckedListBox2.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox2checkedStatus[index]);
                            }

                            // Series are only hidden here. A series whose remembered state is true
                            // keeps its previous visibility.
                            if( this.checkedListBox1checkedStatus[index] == false )
                            {
                                this.chartControl1.Series[index + 1].Visible = false;
                                this.chartControl3.Series[index + 1].Visible = false;
                            }

                            if( this.checkedListBox2checkedStatus[index] == false )
                                this.chartControl2.Series[index + 1].Visible = false;
                        }
                      

                        // A form with one filter slot has no composite entry and never touches
                        // series visibility in this loop.
                        if( this.intNoOfFilters == 1 && this.cboFilterType[index].Text != "AllPass" && (this.chkFilterStatus[index].Checked) )
                        {
                            this.arrFilterCheckedStatus.SetValue( true, index );
                            this.checkedListBox1checkedStatus[index] = true;
                            this.checkedListBox2checkedStatus[index] = true;
                            chklstCheckedListBox1.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox1checkedStatus[index]);
                            chkcheckedListBox2.Items.Add(((index + 1).ToString() + "  " + (String)(this.cboFilterType[index].Text)), checkedListBox2checkedStatus[index]);
                        }
                    }
                }
			}


            

			// Runs for both chart tabs, including a move between them that passed the earlier
			// checks.
			if( this.tabControl1.SelectedIndex >= 1 )
			{
				/// To draw frequency responses in chartcontrol1
				if( this.tabControl1.SelectedIndex == 1 )
				{
                    this.mnuEditFrequencyResponseXAxis.Visible = true;
					this.mnuEditFrequencyResponseYAxis.Visible = true;
                    this.mnuFrequencyLogScale.Visible = true;
                    this.chartControl1.Refresh();
                    this.chartControl3.Refresh();

                    // -1 means no filter point is selected on the frequency graph, so the graph
                    // edit boxes are cleared and disabled.
                    if (this.intPrevPtSelIndex == -1)
                    {
                        this.txtGraphFrequency.Text = "";
                        this.DisableGraphFilterData();
                    }
                    else
                        this.ApplyChangesToGraphFilterData();
				}

				/// To draw phase responses in chartcontrol2
				if( this.tabControl1.SelectedIndex == 2 )
				{
                    // Without initialised lists, the phase chart's marked points lose their
                    // symbols and labels. For each series these are point 5, then points intInc ×
                    // 1 up to intInc × 10.
                    if (!blnInitializedListCheckBoxes)
                    {
                        for (int intSeries = 0; intSeries < this.intNoOfFilters; intSeries++)
                        {
                            for (int index = 0; index <= 10; index++)
                            {
                                int intVal;
                                if (index == 0)
                                    intVal = 5;
                                else
                                    intVal = intInc * index;

                                if (this.chartControl2.Series[intSeries].Styles[intVal].HasSymbol == true)
                                {
                                    this.chartControl2.Series[intSeries].Styles[intVal].Symbol.Shape = ChartSymbolShape.None;
                                    this.chartControl2.Series[intSeries].Styles[intVal].DisplayText = false;
                                }
                            }

                        }
                    }
                    this.chartControl2.Refresh();

                    this.mnuEditFrequencyResponseXAxis.Visible = false;
                    this.mnuEditFrequencyResponseYAxis.Visible = false;
                    this.mnuFrequencyLogScale.Visible = false;
				}

				/// This block writes the Filter Coefficients B0, B1, B2, A1, A2 to Cache Properties.
				this.propAccess.BeginUpdate();
                
				// Coefficients are computed for every checked filter, AllPass included, and only
				// at the current sampling-rate index; unchecked filters write nothing.
				for( int index=0; index < this.intNoOfFilters; index++ )
				{
                    if ( this.chkFilterStatus[index].Checked )
                    {
                        this.CalculateFilterCoefficients(index, this.intCurrentRateIndex);

                        // Property names are built as "Inst" plus the one-based filter number plus
                        // "_", then the coefficient name, a colon and the rate component; filter
                        // index 0 gives "Inst1_B0:" followed by
                        // arrRateComponents[intCurrentRateIndex].
                        strInstance = "Inst" + (index + 1).ToString() + "_";

                        // Each of the five written coefficients is clamped the same way. A value
                        // at or beyond ±15.99 is replaced by ±15.98999977111817 with its sign
                        // kept, so 16.2 becomes 15.98999977111817. Values inside the band are
                        // untouched, and the array itself is changed.
                        if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 0] >= 15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 0] = 15.98999977111817;
                        else if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 0] <= -15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 0] = -15.98999977111817;

                        if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 1] >= 15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 1] = 15.98999977111817;
                        else if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 1] <= -15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 1] = -15.98999977111817;

                        if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 2] >= 15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 2] = 15.98999977111817;
                        else if ( this.arrFilterCoefficientsB[index, intCurrentRateIndex, 2] <= -15.99 )
                            this.arrFilterCoefficientsB[index, intCurrentRateIndex, 2] = -15.98999977111817;

                        if ( this.arrFilterCoefficientsA[index, intCurrentRateIndex, 1] >= 15.99 )
                            this.arrFilterCoefficientsA[index, intCurrentRateIndex, 1] = 15.98999977111817;
                        else if ( this.arrFilterCoefficientsA[index, intCurrentRateIndex, 1] <= -15.99 )
                            this.arrFilterCoefficientsA[index, intCurrentRateIndex, 1] = -15.98999977111817;

                        if ( this.arrFilterCoefficientsA[index, intCurrentRateIndex, 2] >= 15.99 )
                            this.arrFilterCoefficientsA[index, intCurrentRateIndex, 2] = 15.98999977111817;
                        else if ( this.arrFilterCoefficientsA[index, intCurrentRateIndex, 2] <= -15.99 )
                            this.arrFilterCoefficientsA[index, intCurrentRateIndex, 2] = -15.98999977111817;

                        // "F10" writes ten decimal places in the current culture, so
                        // 15.98999977111817 is stored as 15.9899997711.
                        this.propAccess.SetPropertyValue( this.strBiQuadComponentName, strInstance + "B0:" + arrRateComponents[intCurrentRateIndex], this.arrFilterCoefficientsB[index, this.intCurrentRateIndex, 0].ToString( "F10" ) );
                        this.propAccess.SetPropertyValue( this.strBiQuadComponentName, strInstance + "B1:" + arrRateComponents[intCurrentRateIndex], this.arrFilterCoefficientsB[index, this.intCurrentRateIndex, 1].ToString( "F10" ) );
                        this.propAccess.SetPropertyValue( this.strBiQuadComponentName, strInstance + "B2:" + arrRateComponents[intCurrentRateIndex], this.arrFilterCoefficientsB[index, this.intCurrentRateIndex, 2].ToString( "F10" ) );
                        this.propAccess.SetPropertyValue( this.strBiQuadComponentName, strInstance + "A1:" + arrRateComponents[intCurrentRateIndex], this.arrFilterCoefficientsA[index, this.intCurrentRateIndex, 1].ToString( "F10" ) );
                        this.propAccess.SetPropertyValue( this.strBiQuadComponentName, strInstance + "A2:" + arrRateComponents[intCurrentRateIndex], this.arrFilterCoefficientsA[index, this.intCurrentRateIndex, 2].ToString( "F10" ) );
                    }

				}

				// Closes the batch opened by BeginUpdate for the same component name.
				this.propAccess.EndUpdate( this.strBiQuadComponentName );

                
				this.DrawFilterGraph();

                // Moving from tab 1 to tab 2 records the tab and returns before SetCustomPoints
                // and the frequency chart redraw.
                if( this.intPrevTabSelection == 1 && this.tabControl1.SelectedIndex == 2 )
                {
                    this.intPrevTabSelection = this.tabControl1.SelectedIndex;
                    return;
                }

                
                

                // Runs for every other path that reaches here, including the first entry to either
                // chart tab from tab 0.
                this.SetCustomPoints();
                
                this.chartControl1.Redraw(true);

			}

			// Recorded on every path that passes the guards, so the next call can tell which tab
			// was left.
			this.intPrevTabSelection = this.tabControl1.SelectedIndex;
		}

        

        /// Method to apply the values of the InputBoxes, EVEN IF they are invalid, to the Edit Boxes of the graph
        private void ApplyChangesToGraphFilterData()
        {
            // Mirrors the filter selected on the graph (intPrevPtSelIndex) into the graph edit
            // boxes, one box per parameter. Each box is enabled only when the source box is
            // enabled. An AllPass or unchecked filter disables everything and stops.
            if (this.intPrevPtSelIndex == -1)
                this.cboGraphFilterType.Text = "";
            else
            {
                if (this.cboFilterType[this.intPrevPtSelIndex].SelectedItem.ToString() == "AllPass" || !(this.chkFilterStatus[this.intPrevPtSelIndex].Checked))
                {
                    this.DisableGraphFilterData();
                    return;
                }
                else
                {
                    this.cboGraphFilterType.Enabled = true;
                    // Copies the index rather than the text, which works only while both combo
                    // boxes list their items in the same order.
                    this.cboGraphFilterType.SelectedIndex = this.cboFilterType[this.intPrevPtSelIndex].SelectedIndex;
                }
            }



            if (this.intPrevPtSelIndex == -1)
            {
                this.cboGraphFilterSubType.Enabled = false;
                this.cboGraphFilterSubType.Text = "";
            }
            else
            {
                // The subtype box follows the enabled state of the filter's own subtype box, which
                // differs by filter type.
                if (this.cboFilterSubType[this.intPrevPtSelIndex].Enabled)
                {
                    this.cboGraphFilterSubType.Enabled = true;
                    this.cboGraphFilterSubType.SelectedIndex = this.cboFilterSubType[this.intPrevPtSelIndex].SelectedIndex;
                }
                else
                {   
                    this.cboGraphFilterSubType.Enabled = false;
                    this.cboGraphFilterSubType.Text = "";
                }
            }

            // The frequency box is filled only when intcpSelectedIndex is not -1; otherwise its
            // current text and enabled state are left as they are.
            if (this.intcpSelectedIndex != -1)
            {
                this.txtGraphFrequency.Enabled = true;
                this.txtGraphFrequency.Text = this.arrFcText[this.intPrevPtSelIndex].Text;
            }

            // The gain box's own current enabled state decides. Once disabled, it stays disabled
            // and empty here, and only code elsewhere enables it again.
            if (this.txtGraphGain.Enabled)
            {
                if (this.intPrevPtSelIndex == -1)
                {
                    this.txtGraphGain.Enabled = false;
                    this.txtGraphGain.Text = "";
                }
                else
                {
                    this.txtGraphGain.Enabled = true;
                    this.txtGraphGain.Text = this.arrGainText[this.intPrevPtSelIndex].Text;
                }
            }
            else
            {
                this.txtGraphGain.Enabled = false;
                this.txtGraphGain.Text = "";
            }

            if (this.intPrevPtSelIndex == -1)
            {
                this.txtGraphBW.Enabled = false;
                this.txtGraphBW.Text = "";
            }
            else
            {
                // Bandwidth is shown only for filters whose bandwidth input is enabled, matching
                // the types that BandWidthText_Validating accepts.
                if (this.arrBWText[this.intPrevPtSelIndex].Enabled)
                {
                    this.txtGraphBW.Enabled = true;
                    this.txtGraphBW.Text = this.arrBWText[this.intPrevPtSelIndex].Text;
                }
                else
                {
                    this.txtGraphBW.Enabled = false;
                    this.txtGraphBW.Text = "";
                }
            }

            if (this.intPrevPtSelIndex == -1)
            {
                this.txtGraphQ.Enabled = false;
                this.txtGraphQ.Text = "";
            }
            else
            {
                // Q is also shown when the source box is read-only, and that read-only state is
                // copied, so derived Q values appear but cannot be edited.
                if (this.arrQText[this.intPrevPtSelIndex].Enabled || this.arrQText[this.intPrevPtSelIndex].ReadOnly)
                {
                    this.txtGraphQ.Enabled = true;
                    this.txtGraphQ.Text = this.arrQText[this.intPrevPtSelIndex].Text;
                    this.txtGraphQ.ReadOnly = this.arrQText[this.intPrevPtSelIndex].ReadOnly;
                }
                else
                {
                    this.txtGraphQ.Enabled = false;
                    this.txtGraphQ.Text = "";
                }
            }
        }




		private void Save_MouseHover( object sender, System.EventArgs e )
		{
			// Only casts the sender; a sender that is not a Button throws InvalidCastException.
			Button cmdButton = ( Button ) sender;
		}


        private void OnchkCheckAllStatusChanged(object sender, System.EventArgs e)
        {
            CheckBox objSender;

            objSender = ( CheckBox ) sender;

            // The else belongs to this if, because the for loop is the whole body of the if.
            if( objSender.Checked == true )
                for( int index=0; index < this.intNoOfFilters; index++ )
                {
                    // Each filter's state is saved before it is forced checked.
                    arrFilterCheckedStatus[index] = this.chkFilterStatus[index].Checked;
                    this.chkFilterStatus[index].CheckState = CheckState.Checked;
                }

            else
                if( this.intFilterCheckCount == this.intNoOfFilters )
                    for( int index=0; index < this.intNoOfFilters; index++ )
                        this.chkFilterStatus[index].CheckState = CheckState.Unchecked;

        }

        private void OnFrequencyLogScale(object sender, System.EventArgs e)
        {

            // Toggles the menu's check mark and swaps the two frequency charts: checked shows
            // chartControl1, and unchecked shows chartControl3.
            if (mnuFrequencyLogScale.Checked)
            {
                mnuFrequencyLogScale.Checked = false;
                this.chartControl1.Visible = false;
                this.chartControl3.Visible = true;


            }
            else
            {               
                mnuFrequencyLogScale.Checked = true;
                this.chartControl1.Visible = true;
                this.chartControl3.Visible = false;
            }


        }



        private void tabControl1_TabIndexChanged(object sender, System.EventArgs e)
        {
            // TabIndex is the control's position in the keyboard tab order, not the selected page.
            // This handler fires only when that property changes.
            if (tabControl1.TabIndex == 1 )
            {
                MessageBox.Show("frequency Response selected");
            }
            
            if (tabControl1.TabIndex == 2 )
            {
                MessageBox.Show("Phase Response selected");
            }
         
        }



















        /// To validate the values of Frequency in fcText box that is given in Filter Parameter
        /// of the Biquad Filter
        private void FrequencyText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Holds the parsed value, which is written back on success so the box shows a
            // normalised number.
            double dblValue = 0;
            int intInstance;

            TextBox objSender = (TextBox)sender;
            // The filter index is the numeric tail after the first six characters of the control
            // name. A name without that tail makes Substring or Convert.ToInt32 throw.
            String strName = objSender.Name.Substring(6);
            intInstance = Convert.ToInt32(strName);
            // blnParameterStatus is shared by all the validators and reset at the start of each
            // one, so it reflects only this box.
            this.blnParameterStatus = true;

            this.arrFcText[intInstance].ForeColor = Color.Black; //added to reset the color after user changed it to red

            // When focus moves to Cancel, the form closes and nothing is validated.
            if (this.btnBiQuadCancel.Focused == true)
            {
                this.Close();
                return;
            }

            // Unchecked filters are skipped unless Apply has focus, and their validity flag keeps
            // its previous value.
            if ((this.btnBiQuadApply.Focused == false) && (this.chkFilterStatus[intInstance].Checked == false))
                return;

            try
            {
                // NumberStyles.Number in the current culture accepts signs, a decimal point and
                // group separators but no exponent, so "1.5e3" fails.
                dblValue = Double.Parse(this.arrFcText[intInstance].Text, System.Globalization.NumberStyles.Number);
            }
            catch (Exception ex)
            {
                this.blnParameterStatus = false;
                this.arrFrequencyValidity.SetValue(false, intInstance);
                MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
                return;
            }

            // Only the current rate index, and only if that rate is enabled, is checked. The
            // allowed range is above 0 up to half the sampling rate: at 48000 Hz, 24000 passes
            // while 0 and 24000.1 fail, and the message shows the rate as 48 kHz.
            for (int intCount = 0; intCount < 11; intCount++)
            {
                if (this.arrSamplingFrequencyStatus[intCount] && intCount == this.intCurrentRateIndex)
                {
                    if (dblValue <= 0 || dblValue > this.arrSamplingFrequency[this.intCurrentRateIndex] * 0.5)
                    {
                        this.blnParameterStatus = false;
                       
                        double dblTemp = this.arrSamplingFrequency[intCount] * 0.5;
                        // During file loading or a close, the message is suppressed but the box is
                        // still marked invalid.
                        if (this.blnFileLoaded == false && this.blnCloseFocused == false)
                        {
                            MessageBox.Show("Filter " + (intInstance + 1).ToString() + ": Set Fc(HZ) = >0 - " + dblTemp.ToString() + "Hz (@Rate = " + (this.arrSamplingFrequency[intCount] / 1000).ToString() + "KHz)", "Filter Parameter Error");
                            break;
                        }
                    }
                }
            }

            if (this.blnParameterStatus == false)
            {
                this.arrFcText[intInstance].ForeColor = Color.Red;
                this.arrFrequencyValidity.SetValue(false, intInstance);
            }
            else
            {
                // Writes the parsed value back in default format, so "1,000.50" becomes "1000.5"
                // where a comma is the group separator.
                this.arrFcText[intInstance].Text = dblValue.ToString();
                this.arrFrequencyValidity.SetValue(true, intInstance);
            }
            // Reset after each validation, so the close suppression lasts for one pass only.
            this.blnCloseFocused = false;
        }



        /// To validate the values of Gain in GainText box that is given in Filter Parameter
        /// of the Biquad Filter
        private void GainText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dblValue;
            int intInstance;

            TextBox objSender = (TextBox)sender;
            this.blnParameterStatus = true;

            // The filter index follows the first eight characters of the name.
            String strName = objSender.Name.Substring(8);
            intInstance = Convert.ToInt32(strName);

            //added to reset the color after user changed it to red
            this.arrGainText[intInstance].ForeColor = Color.Black;


            // Close is called, but without a return validation continues below.
            if (this.btnBiQuadCancel.Focused == true)
                this.Close();


            if ((this.btnBiQuadApply.Focused == false) && (this.chkFilterStatus[intInstance].Checked == false))
                return;

            try
            {
                dblValue = Double.Parse(this.arrGainText[intInstance].Text, System.Globalization.NumberStyles.Number);
            }
            catch (Exception ex)
            {
                this.blnParameterStatus = false;
                this.arrGainValidity.SetValue(false, intInstance);

                // A parse failure's message is suppressed only while closing, not during file
                // loading.
                if (this.blnCloseFocused == false)
                    MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");

                return;
            }

            // EQ and both shelf types accept -18 to +18 dB inclusive, so 18 passes and 18.5 fails.
            // Any other type rejects gain, and that message is never suppressed. A null
            // SelectedItem throws here.
            switch (this.cboFilterType[intInstance].SelectedItem.ToString())
            {
                case "EQ":
                    if (dblValue < -18 || dblValue > 18)
                    {
                        this.blnParameterStatus = false;

                        if (this.blnFileLoaded == false && this.blnCloseFocused == false)
                            MessageBox.Show("Filter " + (intInstance + 1).ToString() + ": Set Gain(dB) -18 - +18 for EQ filter", "Filter Parameter Error");
                    }
                    break;

                case "Treble Shelf":
                case "Bass Shelf":
                    if (dblValue < -18 || dblValue > 18)
                    {
                        this.blnParameterStatus = false;
                        if (this.blnFileLoaded == false && this.blnCloseFocused == false)
                            MessageBox.Show("Filter " + (intInstance + 1).ToString() + ": Set Gain(dB) = -18 - +18 for Treble Shelf filter", "Filter Parameter Error");
                    }
                    break;

                default:
                    this.blnParameterStatus = false;
                    MessageBox.Show("Gain will not be allowed for this filter","Filter Parameter Error");
                    break;
            }

            if (this.blnParameterStatus == false)
            {
                this.arrGainText[intInstance].ForeColor = Color.Red;
                this.arrGainValidity.SetValue(false, intInstance);
            }
            else
            {
                this.arrGainText[intInstance].Text = dblValue.ToString();
                this.arrGainValidity.SetValue(true, intInstance);
            }
            this.blnCloseFocused = false;
        }



        /// To validate the values of Bandwidth in BandWidthText box that is given in Filter Parameter
        /// of the Biquad Filter
        private void BandWidthText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dblValue;
            int intInstance;

            TextBox objSender = (TextBox)sender;
            
            this.blnParameterStatus = true;

            // Same six-character prefix rule as the frequency box.
            String strName = objSender.Name.Substring(6);
            intInstance = Convert.ToInt32(strName);

            if (this.btnBiQuadCancel.Focused == true)
                this.Close();

            /// Check for CheckBox status of the filter, if the filter is checked then
            /// work with the data inside the corresponding input boxes (Fc, Gain, Q, PbR, BW).

            if ((this.btnBiQuadApply.Focused == false) && (this.chkFilterStatus[intInstance].Checked == false))
                return;

            //added to reset the color after user changed it to red
            this.arrBWText[intInstance].ForeColor = Color.Black;

            // The colour was reset only after the check-box gate, so a skipped unchecked filter
            // keeps a red colour from an earlier failure.
            try
            {
                dblValue = Double.Parse(this.arrBWText[intInstance].Text, System.Globalization.NumberStyles.Number);
            }
            catch (Exception ex)
            {
                this.blnParameterStatus = false;
                this.arrBandwidthValidity.SetValue(false, intInstance);
                MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
                return;
            }

            for (int intCount = 0; intCount < 11; intCount++)
            {
                if (this.arrSamplingFrequencyStatus[intCount] && intCount == this.intCurrentRateIndex)
                {
                    // Bandwidth is accepted only for EQ, Phase Shift and Notch, with the same
                    // range as frequency: above 0 up to half the current sampling rate. The
                    // message reuses the Fc wording.
                    switch (this.cboFilterType[intInstance].SelectedItem.ToString())
                    {
                        case "EQ":
                        case "Phase Shift":
                        case "Notch":
                            if (dblValue <= 0 || dblValue > this.arrSamplingFrequency[this.intCurrentRateIndex] * 0.5)
                            {
                                this.blnParameterStatus = false;
                                double dblTemp = this.arrSamplingFrequency[intCount] * 0.5;
                                if (this.blnFileLoaded == false && this.blnCloseFocused == false)
                                    MessageBox.Show("Filter " + (intInstance + 1).ToString() + ": Set Fc(HZ) = >0 - " + dblTemp.ToString() + "Hz (@Rate = " + (this.arrSamplingFrequency[intCount] / 1000).ToString() + "KHz)", "Filter Parameter Error");
                            }
                            break;

                        default:
                            this.blnParameterStatus = false;
                            MessageBox.Show("Bandwidth will not be allowed for this filter","Filter Parameter Error");
                            break;
                    }

                    // Stops at the first failure; with only one matching rate index, the loop ends
                    // anyway.
                    if ( this.blnParameterStatus == false )
                        break;
                }
            }

            if (this.blnParameterStatus == false)
            {
                this.arrBWText[intInstance].ForeColor = Color.Red;
                this.arrBandwidthValidity.SetValue(false, intInstance);
            }
            else
            {
                this.arrBWText[intInstance].Text = dblValue.ToString();
                this.arrBandwidthValidity.SetValue(true, intInstance);
            }
            this.blnCloseFocused = false;
        }



        /// To validate the values of Q in QText box that is given in Filter Parameter
        /// of the Biquad Filter
        private void QText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dblValue;
            int intInstance;

            TextBox objSender = ( TextBox ) sender;

            // The filter index follows the first five characters of the name.
            String strName = objSender.Name.Substring(5);
            this.blnParameterStatus = true;
            intInstance = Convert.ToInt32(strName);

            //added to reset the color after user changed it to red
            this.arrQText[intInstance].ForeColor = Color.Black;

            if (this.btnBiQuadCancel.Focused == true)
                this.Close();


            if ((this.btnBiQuadApply.Focused == false) && (this.chkFilterStatus[intInstance].Checked == false))
                return;

            try
            {
                dblValue = Double.Parse(this.arrQText[intInstance].Text, System.Globalization.NumberStyles.Number);
            }
            catch (Exception ex)
            {
                this.blnParameterStatus = false;
                this.arrQValidity.SetValue(false, intInstance);
                MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
                return;
            }

            // The inner if is the body of this one. Only High Pass or Low Pass with Variable Q 2,
            // Bessel 2 or Butterworth 2 is range-checked, to above 0 up to 100: 0.707 and 100
            // pass, 0 fails. Every other combination accepts any parsed number.
            if( this.cboFilterType[intInstance].SelectedItem.ToString() == "High Pass" || this.cboFilterType[intInstance].SelectedItem.ToString() == "Low Pass" )
            	if( this.cboFilterSubType[intInstance].SelectedItem.ToString() == "Variable Q 2" || this.cboFilterSubType[intInstance].SelectedItem.ToString() == "Bessel 2" || this.cboFilterSubType[intInstance].SelectedItem.ToString()== "Butterworth 2" )
				{
					if( dblValue <= 0 || dblValue > 100 )
					{
						this.blnParameterStatus = false;
						
						if( this.blnFileLoaded == false && this.blnCloseFocused == false )
							MessageBox.Show( "Filter " + ( intInstance + 1 ).ToString() + ": Set Q = >0 - 100" , "Filter Parameter Error" );
					}
				}

            if (this.blnParameterStatus == false)
            {
                this.arrQText[intInstance].ForeColor = Color.Red;
                this.arrQValidity.SetValue(false, intInstance);
            }
            else
            {
                this.arrQText[intInstance].Text = dblValue.ToString();
                this.arrQValidity.SetValue(true, intInstance);
            }
            this.blnCloseFocused = false;
        }


        /// To validate the values of Passband ripple, that is entered in PbrText box'
        /// of the Filter Parameter Tab
        private void PassBandRipple_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double dblValue;
            int intInstance;
            
            TextBox objSender = ( TextBox ) sender;

            // The filter index follows the first seven characters of the name.
            String strName = objSender.Name.Substring(7);
            this.blnParameterStatus = true;
            intInstance = Convert.ToInt32(strName);

            //added to reset the color after user changed it to red
            this.arrPbrText[intInstance].ForeColor = Color.Black;


            // There is no check-box or Apply gate here, so ripple is validated even for unchecked
            // filters.
            if (this.btnBiQuadCancel.Focused == true)
                this.Close();

            try
            {
                dblValue = Double.Parse(this.arrPbrText[intInstance].Text, System.Globalization.NumberStyles.Number);
            }
            catch (Exception ex)
            {
                this.blnParameterStatus = false;
                this.arrPBRValidity.SetValue(false, intInstance);
                MessageBox.Show("Error in parameter, " + ex.Message, "Filter Parameter Error");
                return;
            }

            // Only High Pass or Low Pass with subtype Variable Q 2 accepts ripple, from 0 to 10
            // inclusive, so 0 passes here though it fails for Q. Every other combination is
            // rejected.
            if( ( this.cboFilterType[intInstance].SelectedItem.ToString() == "High Pass" || this.cboFilterType[intInstance].SelectedItem.ToString() == "Low Pass" )
            	&& this.cboFilterSubType[intInstance].SelectedItem.ToString() == "Variable Q 2" )
            	{
					if( dblValue < 0 || dblValue > 10 )
					{
						this.blnParameterStatus = false;
						
						if( this.blnFileLoaded == false && this.blnCloseFocused == false )
							MessageBox.Show( "Filter " + ( intInstance + 1 ).ToString() + ": Set PBR = 0 - 10" , "Filter Parameter Error" );
					}
            	}
            	else
	            {
	            	// Unlike the gain and bandwidth rejections, this message is suppressed during
	            	// file loading or a close.
	            	this.blnParameterStatus = false;
	            	
	            	if( this.blnFileLoaded == false && this.blnCloseFocused == false )
	            		MessageBox.Show("PBR will not be allowed for this filter","Filter Parameter Error");
	            }

            if (this.blnParameterStatus == false)
            {
                this.arrPbrText[intInstance].ForeColor = Color.Red;
                this.arrPBRValidity.SetValue(false, intInstance);
            }
            else
            {
                this.arrPbrText[intInstance].Text = dblValue.ToString();
                this.arrPBRValidity.SetValue(true, intInstance);
            }
            this.blnCloseFocused = false;
        }
        
        private void OnFilterDataHelp(object sender, System.EventArgs e)
        {
            // CodeBase is a file URI; its local path gives the directory for the help file.
            string strHelpPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

            try
            {
				// The help page sits in a fixed subfolder beside the executing assembly and is
				// opened through Process.Start.
				System.Diagnostics.Process.Start( strHelpPath + "\\ComponentCache\\Biquad_TI_v2\\Help\\biquad_component_help.html" );
            }
            catch ( System.SystemException ec)
            {
                // Win32Exception derives from SystemException, so a missing page or absent handler
                // is reported here instead of being thrown.
                MessageBox.Show( ec.Message, "BiQuad Message" );
            }
        }

	}
}
