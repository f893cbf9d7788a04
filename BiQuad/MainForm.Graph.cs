/*
 * Draws and edits the frequency-response view of a chain of biquad filters. DrawFilterGraph calls
 * GetEQValuesForGraphing once per enabled filter; that method fills the shared gain and frequency
 * arrays, and DrawFilterGraph then copies dB magnitude and degree phase into the chart series,
 * multiplying the responses together when there is more than one filter. SetFiltersToCheckListBox
 * and SetCustomPoints rebuild the series check lists and the numbered draggable markers from the
 * per-filter controls. Mouse handlers hit-test those markers and load the chosen filter into the
 * graph edit panel, handing the selection to the next press through intPrevPtSelIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Chart;
using ComplexLibrary;


namespace BiQuad
{
public partial class MainForm
{
    
        #region CHART FUNCTIONS
        /// <summary>
        /// Rebuilds every response series from the current filter settings. It relies on
        /// GetEQValuesForGraphing writing arrGraphGainValues and arrGraphFreqencyValues, which are
        /// allocated here first, so the call order inside the loop matters.
        /// </summary>
        private void DrawFilterGraph()
        {
            // Holds the index of the first enabled filter, or -1 when none is enabled; below it
            // only selects between drawing real responses and drawing a flat line.
            int loGraphResolution = -1;
            // Divisor that sets how many points are plotted: sampleFrequency / divisor. For
            // example 48000 / 128 gives 375 points.
            int loFiterPointStartFreq = 0;
            // Both arrays are sized to half the sample rate. That is always at least as large as
            // the point count, because the divisor is 128 or 256.
            int loHalfSampleFreq = (int)(dblCurrentSampleFrequency * 0.5);            

            //Creates A palette for the frequency response chart control
            Color[] customPalette0 = new Color[] {
													   Color.FromArgb(185, 255, 0, 0)
												   };
			// A one-entry custom palette gives chartControl1 a single semi-transparent red (alpha
			// 185) for its series.
			chartControl1.Palette = ChartColorPalette.Custom;
            this.chartControl1.Model.ColorModel.CustomColors = customPalette0;


            // Finds the first checked filter; only whether one exists is used later.
            for (int loCurrentFilterIndex0 = 0; loCurrentFilterIndex0 < this.intNoOfFilters; loCurrentFilterIndex0++)
            {
                if (this.chkFilterStatus[loCurrentFilterIndex0].Checked )
				{			
					loGraphResolution = loCurrentFilterIndex0;
                    break;                   
				}
				else
					continue;
            }
            

            // The divisor depends on the rate index so the point count scales with that index;
            // GetEQValuesForGraphing uses the same rule, so the two loops cover the same points.
            if (this.intCurrentRateIndex == 0)
            {
                loFiterPointStartFreq = 128;
            }
            else
            {
                loFiterPointStartFreq = 256;
            }

            // Fresh arrays are created on every redraw, so no values from an earlier sample rate
            // or filter set carry over.
            this.arrGraphGainValues = new Complex[loHalfSampleFreq];
            this.arrGraphFreqencyValues = new double[loHalfSampleFreq];
            
            // The composite product exists only with more than one filter. Each point starts at
            // 1+0j, the multiplicative identity, so the first filter multiplied in leaves its own
            // response unchanged.
            if (this.intNoOfFilters >1)//check number of filters
            {
                this.arrCompositeGraphGainValues  = new Complex[loHalfSampleFreq];
                for (int loFilterPointGraphIndex0 = 0; loFilterPointGraphIndex0 < loHalfSampleFreq; loFilterPointGraphIndex0++)
                {
                    this.arrCompositeGraphGainValues[loFilterPointGraphIndex0] = new Complex(1.0, 0.0);
                }
            }
            
            // When SetFiltersToCheckListBox found no valid filter, the marker symbols and text on
            // the chartControl2 filter series are hidden at point 5 and at every intInc-th point
            // up to 10*intInc.
            if (!this.blnInitializedListCheckBoxes)
            {
                for (int loCurrentFilterIndex = 0; loCurrentFilterIndex < intNoOfFilters; loCurrentFilterIndex++)
                {
                    for (int loCurrentPointIndex = 0; loCurrentPointIndex <= 10; loCurrentPointIndex++)//eleven times for each
                    {
                        int loSeriesPointIndex;

                        // Point index 5 is used for the first marker; the others are multiples of
                        // intInc. Every index must exist in each series or the style lookup fails.
                        if (loCurrentPointIndex == 0)//one for 1Hz point
                        {
                            loSeriesPointIndex = 5;
                        }
                        else
                        {
                            loSeriesPointIndex = this.intInc * loCurrentPointIndex;
                        }

                        if (chartControl2.Series[loCurrentFilterIndex].Styles[loSeriesPointIndex].HasSymbol)
                        {
                            chartControl2.Series[loCurrentFilterIndex].Styles[loSeriesPointIndex].Symbol.Shape = ChartSymbolShape.None;
                            chartControl2.Series[loCurrentFilterIndex].Styles[loSeriesPointIndex].DisplayText = false;
                        }
                    }
                }
            }


            

            // With at least one enabled filter, each enabled filter's response is computed and
            // written. Otherwise a flat 0 dB, 0 degree line is drawn at the same frequencies.
            if (loGraphResolution != -1)//atleast one filter exists
            {

                for (int loCurrentFilterIndex = 0; loCurrentFilterIndex < this.intNoOfFilters; loCurrentFilterIndex++)
                {
                    if (this.chkFilterStatus[loCurrentFilterIndex].Checked)
                    {

                        // Overwrites arrGraphGainValues and arrGraphFreqencyValues with this
                        // filter's response, so they must be consumed before the next filter is
                        // processed.
                        this.GetEQValuesForGraphing(loCurrentFilterIndex);
                        // In composite mode, series1, series2 and series3 show the running
                        // product. After the last enabled filter they hold the cascade of all
                        // enabled filters, while the Display*Series entries show each filter
                        // alone.
                        if (this.intNoOfFilters > 1)  //composite filters
                        {
                            for (int loFilterPointGraphIndex = 0; loFilterPointGraphIndex < (int)this.dblCurrentSampleFrequency / loFiterPointStartFreq; loFilterPointGraphIndex++)
                            {
                                // Multiplying complex responses cascades the filters: magnitudes
                                // multiply, so their dB values add, and phases add.
                                this.arrCompositeGraphGainValues[loFilterPointGraphIndex] = this.arrCompositeGraphGainValues[loFilterPointGraphIndex]* this.arrGraphGainValues[loFilterPointGraphIndex];
                                // Magnitude in dB is 20*log10|H|. For example, |H| = 0.5 gives
                                // about -6.02 dB and |H| = 2 gives about +6.02 dB.
                                double CFelement_Hafximand_dB = 20 * Math.Log10(this.arrCompositeGraphGainValues[loFilterPointGraphIndex].Abs());
                                double CFelement_HafximandAbs_dB = 20 * Math.Log10(this.arrGraphGainValues[loFilterPointGraphIndex].Abs());
                                // Angle() returns radians; multiplying by 180/PI converts to
                                // degrees, so PI/2 becomes 90.
                                double CFelement_Angle = (180 * this.arrCompositeGraphGainValues[loFilterPointGraphIndex].Angle()) / Math.PI;
                                double CFelement_ArguAbs = (180 * this.arrGraphGainValues[loFilterPointGraphIndex].Angle()) / Math.PI;

                                // The X values are the tenth-octave frequencies in Hz that
                                // GetEQValuesForGraphing just wrote.
                                this.DisplayFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];                         
                                this.series1.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                // Points above the Nyquist frequency (half the sample rate) are
                                // drawn at 0 dB instead of the held value. Phase below is not
                                // clamped this way.
                                if (this.arrGraphFreqencyValues[loFilterPointGraphIndex] > (this.dblCurrentSampleFrequency * 0.5))
                                {
                                    this.series1.Points[loFilterPointGraphIndex].YValues[0] = 0;
                                    this.DisplayFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].YValues[0] = 0;
                                }
                                else
                                {
                                    this.DisplayFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].YValues[0] = CFelement_HafximandAbs_dB;
                                    this.series1.Points[loFilterPointGraphIndex].YValues[0] = CFelement_Hafximand_dB;
                                }

                                this.DisplayLinearFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                this.series2.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];

                                if (this.arrGraphFreqencyValues[loFilterPointGraphIndex] > (this.dblCurrentSampleFrequency * 0.5))
                                {
                                    this.series2.Points[loFilterPointGraphIndex].YValues[0] = 0;
                                    this.DisplayLinearFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].YValues[0] = 0.0;
                                }
                                else
                                {
                                    this.DisplayLinearFrequencySeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].YValues[0] = CFelement_HafximandAbs_dB;
                                    this.series2.Points[loFilterPointGraphIndex].YValues[0] = CFelement_Hafximand_dB;
                                }                               

                                // Phase series: series3 gets the composite angle and
                                // DisplayPhaseSeries gets this filter's own angle, both in
                                // degrees.
                                this.series3.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                this.series3.Points[loFilterPointGraphIndex].YValues[0] =CFelement_Angle;
                                this.DisplayPhaseSeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                this.DisplayPhaseSeries[loCurrentFilterIndex].Points[loFilterPointGraphIndex].YValues[0] = CFelement_ArguAbs;
                            }
                        }
                        else//Single Filter
                        {
                            // With a single filter there is no product to form; its own response
                            // goes straight into series1, series2 and series3.
                            for (int loFilterPointGraphIndex = 0; loFilterPointGraphIndex < (int)this.dblCurrentSampleFrequency / loFiterPointStartFreq; loFilterPointGraphIndex++)
                            {
                                // Same dB and degree conversions as the composite branch, applied
                                // to the one filter's response.
                                double Hx_dB = 20 * Math.Log10(this.arrGraphGainValues[loFilterPointGraphIndex].Abs());                                
                                double Hf_ang = (180 * this.arrGraphGainValues[loFilterPointGraphIndex].Angle()) / Math.PI;

                                this.series1.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                // Values above Nyquist are zeroed on both magnitude series so the
                                // curve ends flat instead of repeating the held gain.
                                if(this.arrGraphFreqencyValues[loFilterPointGraphIndex] > (this.dblCurrentSampleFrequency * 0.5))
                                    this.series1.Points[loFilterPointGraphIndex].YValues[0] = 0;
                                else
                                    this.series1.Points[loFilterPointGraphIndex].YValues[0] = Hx_dB;

                                this.series2.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                this.series2.Points[loFilterPointGraphIndex].YValues[0] = Hx_dB;
                                if(this.arrGraphFreqencyValues[loFilterPointGraphIndex] > (this.dblCurrentSampleFrequency * 0.5))
                                    this.series2.Points[loFilterPointGraphIndex].YValues[0] = 0;
                                else
                                    this.series2.Points[loFilterPointGraphIndex].YValues[0] = Hx_dB;
                                
                                this.series3.Points[loFilterPointGraphIndex].X = this.arrGraphFreqencyValues[loFilterPointGraphIndex];
                                this.series3.Points[loFilterPointGraphIndex].YValues[0] = Hf_ang;
                            }
                        }
                    }                    
                }
            }
            else//no filters exists, just refresh
            {
                // Point 0 is fixed at 1 Hz, matching the first frequency GetEQValuesForGraphing
                // uses.
                this.series1.Points[0].X = 1;
                this.series1.Points[0].YValues[0] = 0;
                this.series2.Points[0].X = 1;
                this.series2.Points[0].YValues[0] = 0;
                this.series3.Points[0].X = 1;
                this.series3.Points[0].YValues[0] = 0;

                // Rebuilds the same 2^(0.1*k) frequency grid without computing any filter, so the
                // axis keeps its spacing while all Y values are 0.
                double Freqlog = 0.0;
                for (int loFilterPointGraphIndex = 1; loFilterPointGraphIndex < (int)this.dblCurrentSampleFrequency / loFiterPointStartFreq; loFilterPointGraphIndex++)
                {
                    Freqlog += 0.1;
                    this.series1.Points[loFilterPointGraphIndex].X = Math.Pow(2, Freqlog);
                    this.series1.Points[loFilterPointGraphIndex].YValues[0] = 0;

                    this.series2.Points[loFilterPointGraphIndex].X = Math.Pow(2, Freqlog);
                    this.series2.Points[loFilterPointGraphIndex].YValues[0] = 0;

                    this.series3.Points[loFilterPointGraphIndex].X = Math.Pow(2, Freqlog);
                    this.series3.Points[loFilterPointGraphIndex].YValues[0] = 0;
                }
            }

        }
        #endregion

        #region SUPPORT FUNCTIONS
        /// <summary>
        /// Evaluates one biquad's frequency response H = (b0 + b1 z^-1 + b2 z^-2) / (1 - a1 z^-1 -
        /// a2 z^-2) at z = e^(jw), with w = 2*PI*f/fs. Coefficients are read from the [filter, rate
        /// index, tap] slots of arrFilterCoefficientsB and arrFilterCoefficientsA. Both output
        /// arrays must already be allocated by the caller.
        /// </summary>
        private void GetEQValuesForGraphing(int filterNum)
        {
            Complex Term = new Complex(0.0, 0.0);
            Complex Denomi =new Complex(1.0, 0.0);
            Complex Numo = new Complex(2.0, 0.0);
            Complex Denom = new Complex(0.0, 0.0);
            // z1 is the imaginary unit j, used to build e^(-jw) = cos w - j sin w.
            Complex z1 = new Complex(0.0, 1.0);
            Complex z2 = new Complex(0.0, 0.0);
            double dFreqEntered = 1.0;
            double dFreqIndex = 0.0;
            int dFiterPointStartFreq = 0;

            if (this.intCurrentRateIndex == 0)
            {
                dFiterPointStartFreq = 128;
            }
            else
            {
                dFiterPointStartFreq = 256;
            }

            // The first point is fixed at 1 Hz and is computed before the loop; the loop then
            // starts at index 1.
            this.arrGraphFreqencyValues[0] = dFreqEntered;
            double angle1 = (2 * Math.PI * this.arrGraphFreqencyValues[0]) / this.dblCurrentSampleFrequency;
            // Term is e^(-jw), the z^-1 factor. For example, at f = fs/4, w = PI/2 and Term = -j.
            Term = Math.Cos(angle1) - (z1 * Math.Sin(angle1));
            double angle2 = (2 * 2 * Math.PI * this.arrGraphFreqencyValues[0]) / this.dblCurrentSampleFrequency;
            // z2 is e^(-j2w), the z^-2 factor, found by doubling the angle.
            z2 = Math.Cos(angle2) - (z1 * Math.Sin(angle2));
                    

            // The a1 and a2 terms are subtracted in the denominator, so the A coefficients are
            // stored with the sign that feeds y[n-1] and y[n-2] back with a plus. a0 is taken as 1
            // and never read.
            this.arrGraphGainValues[0] = (1 * (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 0] + (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 1] * Term) + (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 2] * z2))) / (Denomi + (-1.0 * (this.arrFilterCoefficientsA[filterNum, this.intCurrentRateIndex, 1] * Term)) + (-1.0 * (this.arrFilterCoefficientsA[filterNum, this.intCurrentRateIndex, 2] * z2)));                 

            // The loop bound matches DrawFilterGraph's point count because both use the same
            // 128/256 divisor rule.
            for (int loFilterPointIndex = 1; loFilterPointIndex < (int)this.dblCurrentSampleFrequency / dFiterPointStartFreq; loFilterPointIndex++)
            {
                dFreqIndex += 0.1;               
                // Frequencies step by a tenth of an octave: k = 10 gives 2 Hz and k = 100 gives
                // 2^10 = 1024 Hz.
                this.arrGraphFreqencyValues[loFilterPointIndex] = Math.Pow(2, dFreqIndex);  
                angle1 = (2 * Math.PI * this.arrGraphFreqencyValues[loFilterPointIndex]) / this.dblCurrentSampleFrequency;
                Term = Math.Cos(angle1) - (z1 * Math.Sin(angle1));
                angle2 = (2 * 2 * Math.PI * this.arrGraphFreqencyValues[loFilterPointIndex]) / this.dblCurrentSampleFrequency;
                z2 = Math.Cos(angle2) - (z1 * Math.Sin(angle2));
                this.arrGraphGainValues[loFilterPointIndex] = (1 * (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 0] + (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 1] * Term) + (this.arrFilterCoefficientsB[filterNum, this.intCurrentRateIndex, 2] * z2))) / (Denomi + (-1.0 * (this.arrFilterCoefficientsA[filterNum, this.intCurrentRateIndex, 1] * Term)) + (-1.0 * (this.arrFilterCoefficientsA[filterNum, this.intCurrentRateIndex, 2] * z2)));
                                                               
                // Above Nyquist the response is not meaningful, so each such point repeats the
                // previous gain. The last in-band value is held to the end of the array.
                if (this.arrGraphFreqencyValues[loFilterPointIndex] > (this.dblCurrentSampleFrequency * 0.5))
                    this.arrGraphGainValues[loFilterPointIndex] = this.arrGraphGainValues[loFilterPointIndex - 1];
            } 
        }
        
        private void SetCustomPoints() //calculate
        {
            // The markers are cleared from the list and from both charts before rebuilding, so
            // repeated calls never duplicate markers.
            this.cpCollection.Clear();

            chartControl1.CustomPoints.Clear();

            chartControl3.CustomPoints.Clear();

            for (int intCurrentFilterIndex = 0; intCurrentFilterIndex < this.intNoOfFilters; intCurrentFilterIndex++)
            {


                Syncfusion.Windows.Forms.Chart.ChartCustomPoint cpNew = new Syncfusion.Windows.Forms.Chart.ChartCustomPoint();

                cpNew.CustomType = Syncfusion.Windows.Forms.Chart.ChartCustomPointType.LabelAndSymbol;
                
                cpNew.Color = Color.Black;
                
				// A disabled or AllPass filter still gets a marker object, but it has no position,
				// label or symbol settings.
				if (this.chkFilterStatus[intCurrentFilterIndex].Checked == true && this.cboFilterType[intCurrentFilterIndex].SelectedItem != (object)"AllPass")
                {

                   // The marker X is the centre-frequency text. When that is empty, the default
                   // spreads filters 1000 Hz apart: filter 0 at 1000 Hz, filter 1 at 2000 Hz.
                   if (this.arrFcText[intCurrentFilterIndex].Text !="")
				   {
					   cpNew.XValue = Convert.ToDouble(this.arrFcText[intCurrentFilterIndex].Text);
				   }
				   else
				   {
					   cpNew.XValue = 1000 + (intCurrentFilterIndex * 1000);
				   }

				   // The marker Y is the gain text in dB, or 0 when empty.
				   if (this.arrGainText[intCurrentFilterIndex].Text != "")
				   {
					cpNew.YValue = Convert.ToDouble(this.arrGainText[intCurrentFilterIndex].Text);
				   }
				   else
				   {
					cpNew.YValue = 0;
				   }

                   cpNew.Symbol.Shape = Syncfusion.Windows.Forms.Chart.ChartSymbolShape.Circle;
                   cpNew.Font.Size = 7f;
                   cpNew.Font.FontStyle = FontStyle.Bold;
                   cpNew.Symbol.Size = new Size(13, 13);
                   
				   chartControl1.Series[0].Style.TextColor = Color.DarkGreen; 
				   
                   cpNew.Alignment = Syncfusion.Windows.Forms.Chart.ChartTextOrientation.MiddleCenter;
                   cpNew.Symbol.Color = Color.LightGray;
                   // The label is the 1-based filter number, the same numbering used in the check
                   // lists.
                   cpNew.Text = (intCurrentFilterIndex + 1).ToString();
                   
                   // The marker chosen at the last mouse release keeps the highlight colours that
                   // chartControl1_MouseDown assigns.
                   if (intCurrentFilterIndex == this.intPrevPtSelIndex)
                   {
                       cpNew.Symbol.Color = Color.Yellow;
                       cpNew.Color = Color.DarkRed;
                   }

                }
                
                    // Added unconditionally to keep the index aligned with the filter index.
                    this.cpCollection.Add(cpNew);

                // Series[0] is the composite curve and Series[i+1] is filter i's curve. A marker
                // appears on the charts when the composite curve is visible, or when there are
                // several filters and this filter's own curve is visible.
                if ((this.intNoOfFilters > 1 && chartControl1.Series[intCurrentFilterIndex + 1].Visible) || (chartControl1.Series[0].Visible))   
                {
                    this.chartControl1.CustomPoints.Add(this.cpCollection[intCurrentFilterIndex]);
                    this.chartControl3.CustomPoints.Add(this.cpCollection[intCurrentFilterIndex]);
                }
                else if (this.intNoOfFilters == 1 && chartControl1.Series[0].Visible)
                {
                    this.chartControl1.CustomPoints.Add(this.cpCollection[intCurrentFilterIndex]);
                    this.chartControl3.CustomPoints.Add(this.cpCollection[intCurrentFilterIndex]);
                }
            }

            // The backup field is given the collection that was just rebuilt.
            this.cpCollectionBackUp = this.cpCollection;
        }

        /// <summary>
        /// Counts the usable filters (checked and not AllPass) and, when needed, rebuilds both
        /// checked list boxes and the series visibility of chartControl1, chartControl2 and
        /// chartControl3. It sets blnInitializedListCheckBoxes, which DrawFilterGraph reads.
        /// </summary>
        private void SetFiltersToCheckListBox()
        {
            this.intFilterCount = 0;
            bool blWithin = false;

            for (int intChkListIndex = 0; intChkListIndex < this.intNoOfFilters; intChkListIndex++)//initialize array  and check if there exists atleast one valid filter
            {
                // A valid filter is recorded as previously checked and counted. Every other filter
                // has its previous status and both list-box check states cleared.
                if (this.cboFilterType[intChkListIndex].Text != "AllPass" && this.chkFilterStatus[intChkListIndex].Checked)
                {
                    this.arrFilterPrevCheckedStatus[intChkListIndex] = true;
                    intFilterCount = intFilterCount + 1;    //number of valid filters for graph
                }
                else
                {
                    this.arrFilterPrevCheckedStatus[intChkListIndex] = false;
                    this.checkedListBox1checkedStatus[intChkListIndex] = false;
                    this.checkedListBox2checkedStatus[intChkListIndex] = false;
                }

                // The previous status was just overwritten, so it differs from the checkbox only
                // for a filter that is checked but set to AllPass. That case triggers a rebuild
                // and records the filter as checked.
                if (this.chkFilterStatus[intChkListIndex].Checked != this.arrFilterPrevCheckedStatus[intChkListIndex])
                {
                    blWithin = true;
                    this.arrFilterPrevCheckedStatus[intChkListIndex] = this.chkFilterStatus[intChkListIndex].Checked;
                }
            }

            // The flag means "at least one usable filter exists". DrawFilterGraph hides the
            // chartControl2 markers when it is false.
            if (intFilterCount == 0)
                this.blnInitializedListCheckBoxes = false;
            else
                this.blnInitializedListCheckBoxes = true;

            // The lists are rebuilt only when there is no usable filter or an AllPass filter is
            // checked. Otherwise the existing items and their check states are kept.
            if (this.blnInitializedListCheckBoxes == false || blWithin == true)
            {
                chklstCheckedListBox1.Items.Clear();
                this.chkcheckedListBox2.Items.Clear();

                // The composite series is made visible on all three charts before individual
                // filter series are hidden below.
                chartControl1.Series[0].Visible = true;
                chartControl3.Series[0].Visible = true;
                this.chartControl2.Series[0].Visible = true;
                for (int intCurrentFilterIndex = 0; intCurrentFilterIndex < this.intNoOfFilters; intCurrentFilterIndex++)
                {
                    if (this.intNoOfFilters > 1)
                    {
                        // With two or more usable filters, a "0  Composite Graph" item is added
                        // checked on the first pass only, so it always heads both lists.
                        if (this.intFilterCount > 1 && intCurrentFilterIndex == 0)//atleast one valid filter for graph
                        {
                            arrFilterCheckedStatus.SetValue(true, intCurrentFilterIndex);

                            chklstCheckedListBox1.Items.Add(intCurrentFilterIndex.ToString() + "  " + "Composite Graph", true);
                            this.chkcheckedListBox2.Items.Add(intCurrentFilterIndex.ToString() + "  " + "Composite Graph", true);
                        }

                        // Each usable filter is listed as "n  Type" with its remembered check
                        // state for each list, so the user's earlier choices survive a rebuild.
                        if(this.intFilterCount >1 && this.cboFilterType[intCurrentFilterIndex].Text != "AllPass" && this.chkFilterStatus[intCurrentFilterIndex].Checked == true)
                        {
							
                            this.arrFilterCheckedStatus.SetValue(false, intCurrentFilterIndex);
							
                            this.chklstCheckedListBox1.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox1checkedStatus[intCurrentFilterIndex]);
                            this.chkcheckedListBox2.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox2checkedStatus[intCurrentFilterIndex]);                         
                        }
                        // With exactly one usable filter it is listed checked in both lists, and
                        // its states are forced to true so its series stays visible.
                        if(intFilterCount == 1 && this.cboFilterType[intCurrentFilterIndex].Text.ToString() != "AllPass" && this.chkFilterStatus[intCurrentFilterIndex].Checked == true)
                        {
						    this.arrFilterCheckedStatus.SetValue(true, intCurrentFilterIndex);
			                this.checkedListBox1checkedStatus[intCurrentFilterIndex] = true;
                            this.checkedListBox2checkedStatus[intCurrentFilterIndex] = true;
							
                            chklstCheckedListBox1.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox1checkedStatus[intCurrentFilterIndex]);
                            chkcheckedListBox2.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox2checkedStatus[intCurrentFilterIndex]);
                        }
                        // Series visibility follows the stored states: list 1 drives chartControl1
                        // and chartControl3, list 2 drives chartControl2. Series index is filter
                        // index + 1.
                        if (this.checkedListBox1checkedStatus[intCurrentFilterIndex] == false)
                        {
                            chartControl1.Series[intCurrentFilterIndex + 1].Visible = false;
                            chartControl3.Series[intCurrentFilterIndex + 1].Visible = false;
                        }
                        if (this.checkedListBox2checkedStatus[intCurrentFilterIndex] == false)
                        {
                            this.chartControl2.Series[intCurrentFilterIndex + 1].Visible = false;
                        }
                    }
                    else if (intNoOfFilters == 1)//only a single filter
                    {
                        // With only one filter in total, no composite item is added and no series
                        // is hidden; the filter is listed only when it is usable.
                        if (this.cboFilterType[intCurrentFilterIndex].Text != "AllPass" && this.chkFilterStatus[intCurrentFilterIndex].Checked == true)
                        {
                            this.arrFilterCheckedStatus.SetValue(true, intCurrentFilterIndex);
                            this.checkedListBox1checkedStatus[intCurrentFilterIndex] = true;
                            this.checkedListBox2checkedStatus[intCurrentFilterIndex] = true;

                            this.chklstCheckedListBox1.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox1checkedStatus[intCurrentFilterIndex]);
                            this.chkcheckedListBox2.Items.Add((intCurrentFilterIndex + 1).ToString() + "  " + cboFilterType[intCurrentFilterIndex].Text.ToString(), checkedListBox2checkedStatus[intCurrentFilterIndex]);
                        }
                    }                   
                }
            }           
        }
        #endregion

        #region ChartControl1 Events
        /// <summary>
        /// Custom-paints the frequency gridlines and the X-axis labels of chartControl1 on each
        /// paint. The axis range is compared with log10 of frequency, so 0..5 spans 1 Hz to 100
        /// kHz. It also clamps the visible range and resets the zoom when the Y interval grows past
        /// the full-range interval.
        /// </summary>
        private void chartControl1_ChartAreaPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            int loChartCount = 0;
            string loChartNum;
            int loChartMulti = 2;
            int loFlag = 0;
            bool blnFlag1 = true;
            bool blnFlag2 = true;

            chartControl1.GetChartAreaBounds();

            //Draws linesonchart
            int loCurrentExponent = -1;
            // Nine gridlines per decade. With Range.Max = 5 this is 45 lines: 2..9, 10..90,
            // 100..900, 1000..9000, 10000..90000, then 100000, assuming Range.Min is 0.
            int loLines = (int)(chartControl1.PrimaryXAxis.Range.Max * 9);

            // Zooming or scrolling may not push the view above 10^5 Hz or outside -18..+18 dB.
            if (chartControl1.PrimaryXAxis.VisibleRange.Max > 5.0)
            {
                chartControl1.PrimaryXAxis.VisibleRange.Max = 5.0;
            }

            if (chartControl1.PrimaryYAxis.VisibleRange.Min < -18.0)
            {
                chartControl1.PrimaryYAxis.VisibleRange.Min = -18.0;
            }

            if (chartControl1.PrimaryYAxis.VisibleRange.Max > 18.0)
            {
                chartControl1.PrimaryYAxis.VisibleRange.Max = 18.0;
            }

            // When the zoomed Y interval is larger than the full-range interval, the view returns
            // to the full range, the zoom keys are set to Keys.Exsel, and blnKeyPressExpiry is
            // raised.
            if (chartControl1.PrimaryYAxis.VisibleRange.Interval > chartControl1.PrimaryYAxis.Range.Interval)
            {
                chartControl1.PrimaryYAxis.VisibleRange.Interval = chartControl1.PrimaryYAxis.Range.Interval;
                chartControl1.PrimaryYAxis.VisibleRange.Max = chartControl1.PrimaryYAxis.Range.Max;
                chartControl1.PrimaryYAxis.VisibleRange.Min = chartControl1.PrimaryYAxis.Range.Min;
                chartControl1.ZoomOut = Keys.Exsel;
                chartControl1.ZoomIn = Keys.Exsel;
                this.blnKeyPressExpiry = true;
            }
            
            // The line walk starts at the first decade of the full range, with multiplier 2.
            loCurrentExponent = (int)chartControl1.PrimaryXAxis.Range.Min;
            // Labels are cleared on every paint and rebuilt below, so they follow the current
            // zoom.
            chartControl1.PrimaryXAxis.Labels.Clear();
            for (int loLineIndex = 1; loLineIndex <= loLines; loLineIndex++)
            {
                // The line frequency is multiplier * 10^exponent in Hz. For example, multiplier 3
                // and exponent 2 give 300 Hz, whose log10 of about 2.48 is tested against the
                // visible range.
                double dblDistance = (loChartMulti * (Math.Pow(10, loCurrentExponent)));
                double dblDistlog = Math.Log10(dblDistance);
                this.chartControl1.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;

                // Only lines inside the visible range are drawn or labelled. The alternating and
                // decade counters below still advance for hidden lines.
                if (dblDistlog >= chartControl1.PrimaryXAxis.VisibleRange.Min && dblDistlog <= chartControl1.PrimaryXAxis.VisibleRange.Max)
                {
                    Syncfusion.Windows.Forms.Chart.ChartPoint Top = new Syncfusion.Windows.Forms.Chart.ChartPoint(dblDistance, chartControl1.PrimaryYAxis.VisibleRange.Max);
                    Point Up = chartControl1.ChartArea.GetPointByValue(Top);

                    Syncfusion.Windows.Forms.Chart.ChartPoint Bottom = new Syncfusion.Windows.Forms.Chart.ChartPoint(dblDistance, chartControl1.PrimaryYAxis.VisibleRange.Min);
                    Point Down = chartControl1.ChartArea.GetPointByValue(Bottom);
                    // The line runs from the bottom to the top of the visible Y range at that
                    // frequency, converted to pixels by the chart area.
                    e.Graphics.DrawLine(new Pen(Color.Gray, .1f), Down, Up);

                    // Unzoomed, or with zooming turned off, the chart shows one label per decade:
                    // 1, 10, 100, 1K, 10K, 100K.
                    if ((chartControl1.PrimaryXAxis.VisibleRange.Min == 0.0 && chartControl1.PrimaryXAxis.VisibleRange.Max == 5.0) || this.blnZoomingChecked == false)
                    {
                        // loFlag lets only the first visible line of each decade add a label. The
                        // label sits at the decade position loCurrentExponent and shows
                        // 10^exponent, not the line's own value.
                        if (loFlag == 0)
                        {
                            chartControl1.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;
                            if (loCurrentExponent <= 2)
                            {
                                loChartCount = (int)System.Math.Pow(10, loCurrentExponent);
                                loChartNum = loChartCount.ToString();
                                chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum,Color.White, new Font("verdana", 10), loCurrentExponent, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));
                            }
                            else if (loCurrentExponent > 2 && loCurrentExponent < 6)
                            {
                                // Exponents 3 to 5 are shown in thousands with a K suffix. For
                                // example, 10^4 / 10^3 = 10 gives "10K".
                                loChartCount = (int)(Math.Pow(10, loCurrentExponent) / Math.Pow(10, 3));
                                loChartNum = loChartCount.ToString();
                                loChartNum += 'K';
                                chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum,Color.White, new Font("verdana", 10), loCurrentExponent, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));
                            }
                            else
                            {
                                loChartCount = (int)(Math.Pow(10, loCurrentExponent) / Math.Pow(10, 6));
                                loChartNum = loChartCount.ToString();
                                loChartNum += 'M';
                                chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum,Color.White, new Font("verdana", 10), loCurrentExponent, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));

                            }
                            // Blocks further labels until the decade changes.
                            loFlag = 1;
                        }
                    }
                    else if (this.blnZoomingChecked == true)
                    {
                        this.chartControl1.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;
                        // When zoomed, a "1" label at position 0 is added once per paint.
                        if (blnFlag2 == true)
                        {
                            chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel("1",Color.White, new Font("verdana", 10), 0,"",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));
                            blnFlag2 = false;
                        }


                        // When zoomed, every other line gets its own value as a label at log10 of
                        // its frequency. blnFlag1 alternates across all lines, hidden ones
                        // included, so from 2 Hz the labels run 2, 4, 6, 8, 10, 30, 50, 70, 90,
                        // 200, 400, and so on.
                        if (loCurrentExponent <= 2 && blnFlag1 != false)
                        {
                            loChartCount = (int)Math.Pow(10, loCurrentExponent) * loChartMulti;
                            loChartNum = loChartCount.ToString();
                            chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum, Color.White, new Font("verdana", 10), dblDistlog, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));
                        }

                        else if (loCurrentExponent > 2 && loCurrentExponent < 6 && blnFlag1 != false)
                        {
                            loChartCount = (int)(Math.Pow(10, loCurrentExponent) / Math.Pow(10, 3)) * loChartMulti;
                            loChartNum = loChartCount.ToString();
                            loChartNum += 'K';
                            chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum, Color.White, new Font("verdana", 10), dblDistlog, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));
                        }
                        else if (blnFlag1)
                        {
                            loChartCount = (int)(Math.Pow(10, loCurrentExponent) / Math.Pow(10, 6)) * loChartMulti;
                            loChartNum = loChartCount.ToString();
                            loChartNum += 'M';
                            chartControl1.PrimaryXAxis.Labels.Add(new Syncfusion.Windows.Forms.Chart.ChartAxisLabel(loChartNum, Color.White, new Font("verdana", 10), dblDistlog, "",Syncfusion.Windows.Forms.Chart.ChartValueType.Category));

                        }
                    }
                }
                // Toggles after every line, so the labelled lines alternate.
                if (blnFlag1 == true)
                    blnFlag1 = false;
                else
                    blnFlag1 = true;

                // After multiplier 9 the walk wraps to 1 in the next decade, giving 10^(e+1). The
                // per-decade label flag is re-armed at that point.
                loChartMulti = loChartMulti + 1;
                if (loChartMulti == 10)
                {
                    loChartMulti = 1;
                    loCurrentExponent = loCurrentExponent + 1;
                    loFlag = 0;
                }
            }
        }
        #endregion    
        
        #region - Mouse  & Key Events
        /// <summary>
        /// A right click redraws the chart. A left click hit-tests the filter markers in a box
        /// around the cursor, highlights the one hit, and loads that filter into the graph edit
        /// panel.
        /// </summary>
        private void chartControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool blPtFlag = false;

            double dblWidthPix  = 13;
            double dblHeightPix = 13;
			
            if (e.Button == System.Windows.Forms.MouseButtons.Right )
            {
                chartControl1.Redraw(false);
            }
            else if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                blnMouseUpEventStatus= false;

                Point loShiftUp = new Point(0, 0);
                // The hit box runs from 5 px above and left of the cursor to 7 px below and right:
                // (int)(6.5 - 1.5) = 5 and (int)(6.5 + 0.5) = 7. This matches the 13 px marker
                // symbol.
                loShiftUp.X = (e.X) - (int)(dblWidthPix * 0.5 - 1.5);
                loShiftUp.Y = (e.Y) - (int)(dblHeightPix * 0.5 - 1.5);
                Point loShiftDwn = new Point(0, 0);
                loShiftDwn.X = (e.X) + (int)(dblWidthPix * 0.5 + 0.5);
                loShiftDwn.Y = (e.Y) + (int)(dblHeightPix * 0.5 + 0.5);

                // Corners are turned into chart values. Screen Y grows downward, so the upper
                // corner has the larger dB value, which is why the Y test below is reversed.
                ChartPoint clickupPt = chartControl1.ChartArea.GetValueByPoint(new Point(loShiftUp.X, loShiftUp.Y));
                ChartPoint clickdwnPt = chartControl1.ChartArea.GetValueByPoint(new Point(loShiftDwn.X, loShiftDwn.Y));

                // Only usable filters are tested. cpCollection index equals filter index because
                // SetCustomPoints adds one marker per filter. If markers overlap, the last one hit
                // wins.
                for (int loDataCPIndex = 0; loDataCPIndex < this.cpCollection.Count; loDataCPIndex++)
                {
                    if (this.cboFilterType[loDataCPIndex].SelectedItem.ToString() != "AllPass" && this.chkFilterStatus[loDataCPIndex].Checked == true)
                    {
                        if (clickupPt.X <= this.cpCollection[loDataCPIndex].XValue && this.cpCollection[loDataCPIndex].XValue <= clickdwnPt.X)
                        {
                            if (clickupPt.YValues[0] >= this.cpCollection[loDataCPIndex].YValue && this.cpCollection[loDataCPIndex].YValue >= clickdwnPt.YValues[0])
                            {
                                this.cpCollection[loDataCPIndex].Symbol.Color = Color.Yellow;
                                this.cpCollection[loDataCPIndex].Color = Color.DarkRed;
                                this.intcpSelectedIndex = loDataCPIndex;
                                blPtFlag = true;
                                // The stored point is the upper-left corner of the hit box, not
                                // the exact cursor value.
                                this.CurrentPoint = clickupPt;
                                this.blnMouseUpEventStatus = false;
                            }
                        }
                    }
                }

                // Every marker other than the selected one is reset to grey and black. After a
                // miss intcpSelectedIndex is still -1 from the last mouse release, so all markers
                // are reset.
                for (int loDataCPIndex = 0; loDataCPIndex < this.cpCollection.Count; loDataCPIndex++)
                {
                    if (loDataCPIndex != this.intcpSelectedIndex)
                    {
                        this.cpCollection[loDataCPIndex].Symbol.Color = Color.LightGray;
                        this.cpCollection[loDataCPIndex].Color = Color.Black;
                    }
                }

                // The panel is filled only on a hit. After a miss it keeps what it showed before.
                if (blPtFlag == true)
                {
                    this.intCustomPointSelected = intcpSelectedIndex;
                    this.EnableGraphFilterData();
                    // The frequency box shows the marker X rounded to 2 decimals. The validity
                    // flag is set for the previously selected filter, or for this one when nothing
                    // was selected before.
                    if (this.arrFcText[intcpSelectedIndex].Enabled)
                    {
                        txtGraphFrequency.Text = System.Math.Round(this.cpCollection[intcpSelectedIndex].XValue, 2).ToString();

                        if (this.intPrevPtSelIndex != -1)
                        {
                            this.arrFrequencyValidity.SetValue(true, intPrevPtSelIndex);
                        }
                        else
                        {
                            this.arrFrequencyValidity.SetValue(true, intcpSelectedIndex);
                        }
                    }
                    else
                    {
                        this.txtGraphFrequency.Enabled = false;
                        this.txtGraphFrequency.Text = "";
                    }

                    // The gain box is handled the same way, using the marker Y in dB and the gain
                    // validity flags.
                    if (this.arrGainText[intcpSelectedIndex].Enabled)
                    {
                        this.txtGraphGain.Enabled = true;
                        txtGraphGain.Text = System.Math.Round(this.cpCollection[intcpSelectedIndex].YValue, 2).ToString();         
                        if (this.intPrevPtSelIndex != -1)
                        {
                            this.arrGainValidity.SetValue(true, intPrevPtSelIndex);
                        }
                        else
                        {
                            this.arrGainValidity.SetValue(true, intcpSelectedIndex);
                        }                        
                    }
                    else
                    {
                        txtGraphGain.Text = "";
                        txtGraphGain.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the selected filter's type into the graph edit panel and enables only the fields
        /// that type uses. It reads intcpSelectedIndex, so it must run while a selection is active.
        /// </summary>
        private void EnableGraphFilterData()
        {
            this.btnFrequencyResponseApply.Enabled = true;
            this.lblGraphFilterNo.Text = (intcpSelectedIndex + 1).ToString();

            this.txtGraphFrequency.ForeColor = Color.Black;
            this.txtGraphGain.ForeColor = Color.Black;
            this.txtGraphBW.ForeColor = Color.Black;
            this.txtGraphQ.ForeColor = Color.Black;

            this.cboGraphFilterType.Enabled = true;
            this.cboGraphFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGraphFilterSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;

            // Mirrors the filter's type by index, so both type combo boxes must list their items
            // in the same order.
            cboGraphFilterType.SelectedIndex = Convert.ToInt32(cboFilterType[intcpSelectedIndex].SelectedIndex);

            // High Pass and Low Pass edit frequency and subtype; EQ edits frequency, gain and
            // bandwidth; Phase Shift and Notch edit frequency and bandwidth; the shelves edit
            // frequency and gain. Any other type disables every field.
            switch (this.cboGraphFilterType.SelectedItem.ToString())
            {
                case "High Pass":
                case "Low Pass":
                    txtGraphBW.Enabled = false;
                    txtGraphGain.Enabled = false;
                    txtGraphFrequency.Enabled = true;
                    this.cboGraphFilterSubType.Enabled = true;
                    this.cboGraphFilterSubType.Text = this.cboFilterSubType[this.intcpSelectedIndex].Items[this.cboFilterSubType[this.intcpSelectedIndex].SelectedIndex].ToString();
                    if (this.cboGraphFilterSubType.SelectedItem.ToString() != "Variable Q 2")
                    {
                        this.txtGraphQ.Enabled = false;
                    }
                    else if (this.cboGraphFilterSubType.SelectedItem.ToString() != "Chebychev 2")
                    {
                        this.txtGraphQ.Enabled = false;
                    }
                    else
                    {
                        this.txtGraphQ.Enabled = true;
                    }
                    break;
                case "EQ":
                    this.cboGraphFilterSubType.Text = "";
                    txtGraphBW.Text = this.arrBWText[this.intcpSelectedIndex].Text;
                    txtGraphQ.Text = "";
                    this.cboGraphFilterSubType.Enabled = false;
                    txtGraphFrequency.Enabled = true;
                    txtGraphGain.Enabled = true;
                    txtGraphBW.Enabled = true;
                    txtGraphQ.Enabled = false;
                    break;
                case "Phase Shift":
                case "Notch":
                    this.txtGraphBW.Text = this.arrBWText[this.intcpSelectedIndex].Text;
                    txtGraphQ.Text = "";
                    this.cboGraphFilterSubType.Text = "";
                    this.cboGraphFilterSubType.Enabled = false;
                    txtGraphFrequency.Enabled = true;
                    txtGraphGain.Enabled = false;
                    txtGraphBW.Enabled = true;
                    txtGraphQ.Enabled = false;
                    break;
                case "Treble Shelf":
                case "Bass Shelf":
                    this.txtGraphBW.Text = "";
                    txtGraphQ.Text = "";
                    this.cboGraphFilterSubType.Text = "";
                    this.cboGraphFilterSubType.Enabled = false;
                    txtGraphFrequency.Enabled = true;
                    txtGraphGain.Enabled = true;
                    txtGraphBW.Enabled = false;
                    txtGraphQ.Enabled = false;
                    break;
                default:
                    this.cboGraphFilterSubType.Text = "";
                    txtGraphGain.Enabled = false;
                    txtGraphFrequency.Enabled = false;
                    txtGraphBW.Enabled = false;
                    txtGraphBW.Text = "";
                    txtGraphQ.Enabled = false;
                    txtGraphQ.Text = "";
                    txtGraphQ.Enabled = false;
                    cboGraphFilterSubType.Enabled = false;
                    break;
            }

            // Only the High Pass and Low Pass case leaves the subtype combo enabled, so only those
            // types reach this subtype handling of the Q box.
            if(this.cboGraphFilterSubType.Enabled)
            {
                switch (this.cboGraphFilterSubType.SelectedItem.ToString())
                {
                    case "Chebychev 2":
                        this.txtGraphQ.Text = "";
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.Enabled = false;
                        break;
                    case "Variable Q 2":
                        this.txtGraphQ.Text = this.arrQText[this.intcpSelectedIndex].Text;
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.ReadOnly = false;
                        this.txtGraphQ.Enabled = true;
                        break;
                    case "Butterworth 1":
                        this.txtGraphQ.Text = "";
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.Enabled = false;
                        break;
                    // Butterworth 2 and Bessel 2 show a fixed Q (0.707 and 0.58) as read-only
                    // text. Variable Q 2 loads the filter's own Q and makes it editable.
                    case "Butterworth 2":
                        this.txtGraphQ.Text = "0.707";
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.Enabled = true;
                        this.txtGraphQ.ReadOnly = true;
                        break;
                    case "Bessel 2":
                        this.txtGraphQ.Text = "0.58";
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.Enabled = true;
                        this.txtGraphQ.ReadOnly = true;
                        break;
                    default:
                        this.txtGraphQ.Text = "";
                        this.txtGraphFrequency.Enabled = true;
                        this.txtGraphQ.Enabled = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Ends a marker press. The selection becomes intPrevPtSelIndex, which SetCustomPoints
        /// highlights and the next MouseDown uses for the validity flags. The current selection is
        /// then cleared to -1.
        /// </summary>
        private void chartControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.intPrevPtSelIndex = intcpSelectedIndex;
            this.blnMouseUpEventStatus = true;
            intcpSelectedIndex = -1;
        }

        /// <summary>
        /// Returns the graph edit panel to its empty, disabled state: the reverse of
        /// EnableGraphFilterData.
        /// </summary>
        private void DisableGraphFilterData()
        {
            // The combo boxes are switched back to DropDown before their Text is cleared below.
            // EnableGraphFilterData sets DropDownList again when a marker is chosen.
            this.cboGraphFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cboGraphFilterSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;

            this.btnFrequencyResponseApply.Enabled = false;
            this.lblGraphFilterNo.Text = "";
            this.txtGraphBW.Enabled = false;
            this.txtGraphBW.Text = "";
            this.txtGraphQ.Enabled = false;
            this.txtGraphQ.Text = "";
            this.txtGraphFrequency.Enabled = false;
            this.txtGraphFrequency.Text = "";
            this.txtGraphGain.Enabled = false;
            this.txtGraphGain.Text = "";
            this.cboGraphFilterType.Enabled = false;
            this.cboGraphFilterType.Text = "";
            this.cboGraphFilterSubType.Enabled = false;
            this.cboGraphFilterSubType.Text = "";

            // Refresh repaints each control immediately so the cleared state shows at once.
            this.txtGraphFrequency.Refresh();
            this.txtGraphQ.Refresh();
            this.txtGraphGain.Refresh();
            this.txtGraphBW.Refresh();
            this.cboGraphFilterType.Refresh();
            this.cboGraphFilterSubType.Refresh();
        }
        #endregion
    }
}
