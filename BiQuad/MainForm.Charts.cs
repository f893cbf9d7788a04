/*
 * Drives the interactive filter charts of the main form. A left click on chartControl3 selects a
 * filter point, mouse moves drag it, and each move writes the new frequency and gain to the edit
 * boxes and recomputes that filter's coefficients. Mouse up ends the drag. The paint handlers keep
 * zoom within the axis ranges, and chartControl2's paint also draws log-frequency grid lines and
 * labels. Two checked lists show and hide series and markers, and the remaining helpers decide
 * component ganging from model properties. The handlers share state: intcpSelectedIndex and
 * blnMouseUpEventStatus link MouseDown, MouseMove and MouseUp, and blnKeyPressExpiry links the
 * paint handlers to the key handler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using Syncfusion.Shared;
using CalteZa.Jaltetro;
using ComplexLibrary;
using Syncfusion.Windows.Forms.Chart;


namespace BiQuad
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region ChartControls Events

        
        //Capture the mouse move so as to select the poit when we click on the poin on the graph
        private void chartControl3_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {




            // While zooming is enabled on either axis, moves never drag points. If the button has
            // not been released, blnZoomingChecked is set, and chartControl2's paint reads it to
            // switch to denser zoomed labels.
            if (chartControl3.EnableXZooming == true || chartControl3.EnableYZooming == true)
            {
                if (blnMouseUpEventStatus == false)
                {
                    blnZoomingChecked = true;
                }
            }

            else
            {
                try
                {


                    ChartPoint p1 = chartControl3.ChartArea.GetValueByPoint(new Point(e.X, e.Y));
                    // A drag only runs between a MouseDown that hit a point (intcpSelectedIndex of
                    // 0 or more) and the MouseUp that sets it back to -1 and sets
                    // blnMouseUpEventStatus.
                    if (intcpSelectedIndex > -1)
                    {
                        if (blnMouseUpEventStatus == false)
                        {
                            double xAxisMin, xAxisMax;
                            double yAxisMin, yAxisMax;

                            // The X axis is logarithmic: its range holds log10 of the frequency,
                            // so min and max are raised to powers of ten to get Hz. For example, a
                            // Range.Min of 1 means 10 Hz. The Y range is linear and used as is.
                            xAxisMin = chartControl3.PrimaryXAxis.Range.Min;
                            xAxisMin = Math.Pow(10, xAxisMin);

                            xAxisMax = chartControl3.PrimaryXAxis.Range.Max;
                            xAxisMax = Math.Pow(10, xAxisMax);

                            yAxisMin = chartControl3.PrimaryYAxis.Range.Min;
                            yAxisMax = chartControl3.PrimaryYAxis.Range.Max;

                            p1 = chartControl3.ChartArea.GetValueByPoint(new Point(e.X, e.Y));
                            // Frequency is clamped to between 1 Hz and half the sample rate. The
                            // rate is cast to int before halving, so a rate of 48000 pins any
                            // cursor beyond the right edge to 24000.
                            if (p1.X > (int)dblCurrentSampleFrequency * 0.5)
                            {
                                p1.X = (int)dblCurrentSampleFrequency * 0.5;
                            }
                            if (p1.X < 1)
                            {
                                p1.X = 1;
                            }
                            // Below the visible minimum no frequency is written, so the point
                            // keeps its previous X value.
                            if ((xAxisMin <= p1.X) && (p1.X <= (int)dblCurrentSampleFrequency * 0.5))
                            {
                                // Frequency is stored rounded to whole Hz. The filter's text box
                                // shows empty when its frequency field is disabled.
                                cpCollection[intcpSelectedIndex].XValue = Math.Round(p1.X);

                                if (arrFcText[intcpSelectedIndex].Enabled)
                                {
                                    arrFcText[intcpSelectedIndex].Text = Math.Round(p1.X).ToString();
                                }
                                else
                                {
                                    arrFcText[intcpSelectedIndex].Text = "";
                                }

                                if (txtGraphFrequency.Enabled == true)
                                {
                                    txtGraphFrequency.Text = arrFcText[intcpSelectedIndex].Text;
                                }

                            }
                            // When this filter's gain field is disabled, the point's gain is
                            // forced to 0 and both gain boxes are cleared.
                            if (arrGainText[intcpSelectedIndex].Enabled == true)
                            {

                                // For EQ filters, if the visible Y range reaches ±18 the gain is
                                // clamped to ±18; otherwise it is clamped to the visible range.
                                // For example, visible -24..24 with the cursor at 21.3 gives 18,
                                // and visible -12..12 with the cursor at 15 gives 12.
                                if ((cboFilterType[intcpSelectedIndex].SelectedItem.ToString()) == "EQ")
                                {

                                    if ((yAxisMin <= -18) || (yAxisMax >= 18))
                                    {
                                        if (p1.YValues[0] < -18)
                                        {
                                            p1.YValues[0] = -18;
                                        }

                                        if (p1.YValues[0] > 18)
                                        {
                                            p1.YValues[0] = 18;
                                        }
                                    }
                                    else
                                    {
                                        if (p1.YValues[0] < yAxisMin)
                                        {
                                            p1.YValues[0] = yAxisMin;
                                        }

                                        if (p1.YValues[0] > yAxisMax)
                                        {
                                            p1.YValues[0] = yAxisMax;
                                        }
                                    }

                                    arrGainText[intcpSelectedIndex].Text = Math.Round(p1.YValues[0], 2).ToString();
                                    cpCollection[intcpSelectedIndex].YValue = Math.Round(p1.YValues[0], 2);
                                    txtGraphGain.Text = (Math.Round(p1.YValues[0], 2)).ToString();
                                }
                                else
                                {
                                    // Other filter types accept -24..24 rounded to two decimals.
                                    // Outside that range the gain snaps to the nearer bound as an
                                    // integer, so 30.7 becomes 24 and -31 becomes -24.
                                    if ((p1.YValues[0] >= -24.0) && (p1.YValues[0] <= 24.0))
                                    {
                                        cpCollection[intcpSelectedIndex].YValue = Math.Round(p1.YValues[0], 2);
                                        arrGainText[intcpSelectedIndex].Text = Math.Round(p1.YValues[0], 2).ToString();
                                        txtGraphGain.Text = Math.Round(p1.YValues[0], 2).ToString();
                                    }
                                    else
                                    {
                                        int temp = 0;
                                        if (p1.YValues[0] < -24)
                                        {
                                            temp = -24;
                                        }
                                        if (p1.YValues[0] > 24)
                                        {
                                            temp = 24;
                                        }
                                        cpCollection[intcpSelectedIndex].YValue = temp;
                                        arrGainText[intcpSelectedIndex].Text = temp.ToString();
                                        txtGraphGain.Text = temp.ToString();
                                    }
                                }
                            }
                            else
                            {
                                arrGainText[intcpSelectedIndex].Text = "";
                                cpCollection[intcpSelectedIndex].YValue = 0;
                                txtGraphGain.Text = "";
                            }


                            // For an enabled filter the coefficients are recomputed at the current
                            // rate index before redrawing, so the response curve follows the drag.
                            // A failure shows a message box but does not stop later moves. A
                            // disabled filter only redraws.
                            if (chkFilterStatus[intcpSelectedIndex].Checked == true)
                            {
                                try
                                {
                                    CalculateFilterCoefficients(intcpSelectedIndex, intCurrentRateIndex);
                                    DrawFilterGraph();
                                    chartControl3.Refresh();
                                }
                                catch (System.Exception exp)
                                {
                                    MessageBox.Show(exp.Message, "BiQuad Message");
                                }
                            }
                            else
                            {
                                DrawFilterGraph();
                                chartControl3.Redraw(true);
                            }
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    MessageBox.Show(exp.Message, "BiQuad Message");
                }
            }
            // These refreshes run on every mouse move, including zoom and idle moves, so the
            // graph-side edit boxes repaint at once.
            txtGraphFrequency.Refresh();
            txtGraphGain.Refresh();
            txtGraphBW.Refresh();
            txtGraphQ.Refresh();
            cboGraphFilterType.Refresh();
            cboGraphFilterSubType.Refresh();
            lblGraphFilterNo.Refresh();
        }

        /// <summary>
        /// A left click hit-tests the filter points and loads the hit point into the graph edit
        /// boxes. A right click sets blnMouseUpEventStatus, so later moves do not drag.
        /// </summary>
        private void chartControl3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            bool blnPointFoundFlag = false;
            // The 13-pixel box matches the 13×13 marker size used for chart symbols. It spans from
            // 5 px above and left of the cursor ((int)(6.5-1.5)) to 7 px below and right
            // ((int)(6.5+0.5)).
            double radius_X = 13;
            double radius_Y = 13;


            if (e.Button == MouseButtons.Right)
            {
                blnMouseUpEventStatus = true;
                chartControl3.Redraw(false);
            }
            else if (e.Button == MouseButtons.Left)
            {
                blnMouseUpEventStatus = false;
                Point p1 = new Point(0, 0);

                p1.X = e.X - (int)(radius_X * 0.5 - 1.5);
                p1.Y = e.Y - (int)(radius_Y * 0.5 - 1.5);

                Point p2 = new Point(0, 0);
                p2.X = e.X + (int)(radius_X * 0.5 + 0.5);
                p2.Y = e.Y + (int)(radius_Y * 0.5 + 0.5);

                // Screen Y grows downward, so the upper-left corner maps to the larger gain value.
                // That is why the test below reads p1 ≥ YValue ≥ p2 for gain but p1 ≤ XValue ≤ p2
                // for frequency.
                ChartPoint p1_value = chartControl3.ChartArea.GetValueByPoint(new Point(p1.X, p1.Y));
                ChartPoint p2_value = chartControl3.ChartArea.GetValueByPoint(new Point(p2.X, p2.Y));

                // Edit boxes are disabled first and only re-enabled when a point is hit, so a
                // click on empty space leaves them disabled.
                DisableGraphFilterData();

                for (int cpCollectionIndex = 0; cpCollectionIndex < cpCollection.Count; cpCollectionIndex++)
                {
                    // Only enabled filters that are not AllPass can be picked. The first one in
                    // collection order inside the box wins, so overlapping points resolve to the
                    // lower index.
                    if (cboFilterType[cpCollectionIndex].SelectedItem.ToString() != "AllPass" && chkFilterStatus[cpCollectionIndex].Checked)
                    {
                        if ((p1_value.X <= cpCollection[cpCollectionIndex].XValue) &&
                            (cpCollection[cpCollectionIndex].XValue <= p2_value.X) &&
                            (p1_value.YValues[0] >= cpCollection[cpCollectionIndex].YValue) &&
                            (cpCollection[cpCollectionIndex].YValue >= p2_value.YValues[0]))
                        {
                            cpCollection[cpCollectionIndex].Symbol.Color = Color.Yellow;
                            cpCollection[cpCollectionIndex].Color = Color.DarkRed;
                            intcpSelectedIndex = cpCollectionIndex;
                            blnPointFoundFlag = true;
                            CurrentPoint = p1_value;
                            blnMouseUpEventStatus = false;

                            break;
                        }
                    }
                }

                // Every point except the selected one returns to normal colours. After a MouseUp
                // the index is -1, so a click that hits nothing resets all points.
                for (int i = 0; i < cpCollection.Count; i++)
                {
                    if (i != intcpSelectedIndex)
                    {
                        cpCollection[i].Symbol.Color = Color.LightGray;
                        cpCollection[i].Color = Color.Black;
                    }
                }

                if (blnPointFoundFlag == true)
                {
                    EnableGraphFilterData();
                    // intCustomPointSelected keeps the selection after MouseUp clears
                    // intcpSelectedIndex.
                    intCustomPointSelected = intcpSelectedIndex;
                    if (arrFcText[intcpSelectedIndex].Enabled == true)
                    {
                        txtGraphFrequency.Enabled = true;
                        txtGraphFrequency.Text = (Math.Round(cpCollection[intcpSelectedIndex].XValue, 2)).ToString();
                    }
                    else
                    {
                        txtGraphFrequency.Enabled = false;
                        txtGraphFrequency.Text = "";
                    }
                    if (arrGainText[intcpSelectedIndex].Enabled == true)
                    {
                        txtGraphGain.Enabled = true;
                        txtGraphGain.Text = (Math.Round(cpCollection[intcpSelectedIndex].YValue, 2)).ToString();
                    }
                    else
                    {
                        txtGraphGain.Text = "";
                        txtGraphGain.Enabled = false;
                    }
                }
            }
        }

              private void chartControl3_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The ended selection is kept in intPrevPtSelIndex. Setting intcpSelectedIndex to -1
            // makes MouseMove treat nothing as selected.
            intPrevPtSelIndex = intcpSelectedIndex;

            blnMouseUpEventStatus = true;
            intcpSelectedIndex = -1;
        }



        /// <summary>
        /// On each paint of chartControl2, rebuilds the X-axis labels and draws vertical grid
        /// lines, because its X axis holds log10 of frequency and needs user-drawn ticks.
        /// </summary>
        private void chartControl2_ChartAreaPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            int value;
            string valueInString;

            int flagMultipleLabel = 0;
            bool reqvalue = true;
            bool labelflag = true;
            int label_count = 2;

            Rectangle chartarea = chartControl2.GetChartAreaBounds();

            // Draw the grid lines with custom interval calculation
            int vertical_label_K_count = (int)(chartControl2.PrimaryXAxis.Range.Max * 9);

            //Fs/2
            int Min_range;
            // Min_range is the starting decade exponent, truncated toward zero from the axis
            // minimum.
            Min_range = (int)(chartControl2.PrimaryXAxis.Range.Min);

            // User-mode labels are rebuilt from scratch on each paint; without this clear they
            // would pile up on every repaint.
            chartControl2.PrimaryXAxis.Labels.Clear();



            // The visible X maximum is capped at 5 (10^5 Hz) and the visible Y minimum at -180.
            if (chartControl2.PrimaryXAxis.VisibleRange.Max > 5)
            {
                chartControl2.PrimaryXAxis.VisibleRange.Max = 5;
            }
            // For Constraining the Chart Zoom Out
            if (chartControl2.PrimaryYAxis.VisibleRange.Min < -180)
            {
                chartControl2.PrimaryYAxis.VisibleRange.Min = -180;
            }

            // Once zoomed out past the full Y interval, the Y limits reset to the full range and
            // both zoom keys are rebound to Keys.Exsel, which the key handler never assigns, so
            // keyboard zoom stops. blnKeyPressExpiry then makes chartControl1_KeyDown ignore minus
            // keys.
            if (chartControl2.PrimaryYAxis.VisibleRange.Interval > chartControl2.PrimaryYAxis.Range.Interval) // Constraints while zooming out
            {
                chartControl2.PrimaryYAxis.VisibleRange.Interval = chartControl2.PrimaryYAxis.Range.Interval;
                chartControl2.PrimaryYAxis.VisibleRange.Max = chartControl2.PrimaryYAxis.Range.Max;
                chartControl2.PrimaryYAxis.VisibleRange.Min = chartControl2.PrimaryYAxis.Range.Min;

                // For Constraining the Zoom In/Out with the Keypad
                chartControl2.ZoomOut = Keys.Exsel;
                chartControl2.ZoomIn = Keys.Exsel;
                blnKeyPressExpiry = true;
            }



            for (int i = 1; i <= vertical_label_K_count; i++)
            {
                // val walks 2×, 3×, …, 9× the decade, then the count wraps to 1 in the next
                // decade. With Min_range 1 that gives 20, 30, …, 90, 100, 200, and so on. Lines
                // whose log10 falls outside the visible range are skipped.
                double val = (label_count) * Math.Pow(10, Min_range);
                double log_val = Math.Log10(val);
                chartControl2.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;
                if (log_val >= chartControl2.PrimaryXAxis.VisibleRange.Min && log_val <= chartControl2.PrimaryXAxis.VisibleRange.Max)
                {
                    ChartPoint p1 = new ChartPoint(val, chartControl2.PrimaryYAxis.VisibleRange.Max);
                    ChartPoint p2 = new ChartPoint(val, chartControl2.PrimaryYAxis.VisibleRange.Min);
                    // The line runs from the bottom to the top of the visible Y range at that
                    // frequency.
                    Point p1_point = chartControl2.ChartArea.GetPointByValue(p2);
                    PointF p2_point = (PointF)chartControl2.ChartArea.GetPointByValue(p1);
                    e.Graphics.DrawLine(new Pen(Color.Gray, 0.1f), p1_point, p2_point);



                    //To Overcome the dragging issue
                    if (((chartControl2.PrimaryXAxis.VisibleRange.Min == 0) && (chartControl2.PrimaryXAxis.VisibleRange.Max == 5)) ||
                        (blnZoomingChecked == false))
                    {
                        // When unzoomed or not zooming, each decade gets one label at its own log
                        // position. The text is 10 to the power Min_range, with exponents 3 to 5
                        // shown with K and 6 or more with M, so exponent 4 gives "10K".
                        // flagMultipleLabel limits this to once per decade.
                        if (flagMultipleLabel == 0)
                        {
                            chartControl2.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;
                            //Add your Custom Label.
                            if (Min_range <= 2)
                            {
                                value = (int)Math.Pow(10, Min_range);
                                valueInString = value.ToString();
                                chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), Min_range, "", ChartValueType.Category));

                            }
                            else if ((Min_range > 2) && (Min_range < 6))
                            {
                                value = (int)((Math.Pow(10, Min_range)) / (Math.Pow(10, 3)));
                                valueInString = value.ToString();
                                valueInString = valueInString + 'K';
                                chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), Min_range, "", ChartValueType.Category));
                            }
                            else
                            {
                                value = (int)((Math.Pow(10, Min_range)) / (Math.Pow(10, 6)));
                                valueInString = value.ToString();
                                valueInString = valueInString + 'M';
                                chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), Min_range, "", ChartValueType.Category));
                            }
                            flagMultipleLabel = 1;
                        }
                    }
                    else if (blnZoomingChecked == true)
                    {
                        // When zoomed, "1" is added once at position 0. After that, every other
                        // grid line gets a label at its own log position, reading label_count
                        // times the decade; Min_range 3 with label_count 4 gives "4K".
                        chartControl2.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;


                        if (reqvalue == true)
                        {
                            chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel("1", Color.White, new System.Drawing.Font("verdana", 10), 0, "", ChartValueType.Category));
                            reqvalue = false;
                        }

                        if ((Min_range <= 2) && (labelflag != false))
                        {
                            value = (int)(Math.Pow(10, Min_range)) * label_count;
                            valueInString = value.ToString();

                            chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), log_val, "", ChartValueType.Category));
                        }
                        else if ((Min_range > 2) && (Min_range < 6) && (labelflag != false))
                        {
                            value = (int)(Math.Pow(10, Min_range) / (Math.Pow(10, 3))) * label_count;
                            valueInString = value.ToString();
                            valueInString = valueInString + 'K';
                            chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), log_val, "", ChartValueType.Category));

                        }
                        else if (labelflag == true)
                        {
                            value = (int)(Math.Pow(10, Min_range) / (Math.Pow(10, 6))) * label_count;
                            valueInString = value.ToString();
                            valueInString = valueInString + 'M';
                            chartControl2.PrimaryXAxis.Labels.Add(new ChartAxisLabel(valueInString, Color.White, new System.Drawing.Font("verdana", 10), log_val, "", ChartValueType.Category));

                        }
                    }
                }

                // labelflag toggles on every iteration, drawn or not, so which lines get a zoomed
                // label depends on their place in the whole sequence rather than on what is
                // visible.
                if (labelflag == true)
                {
                    labelflag = false;
                }
                else
                {
                    labelflag = true;
                }
                label_count++;
                // After 9 the count wraps to 1 and the next decade starts. flagMultipleLabel is
                // cleared so that decade can get its single unzoomed label.
                if (label_count == 10)
                {
                    label_count = 1;
                    Min_range = Min_range + 1;
                    flagMultipleLabel = 0;
                }
            }
        }

        private void chartControl2_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right click triggers a redraw; other buttons do nothing here.
            if (e.Button == MouseButtons.Right)
            {
                chartControl2.Redraw(false);
            }
        }

        /// <summary>
        /// Zoom keys for all three charts are bound together: the plus key pressed decides whether
        /// the keypad pair or the main-row pair is used.
        /// </summary>
        private void chartControl1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Add:
                    chartControl1.ZoomIn = Keys.Add;
                    chartControl1.ZoomOut = Keys.Subtract;
                    chartControl3.ZoomIn = Keys.Add;
                    chartControl3.ZoomOut = Keys.Subtract;
                    chartControl2.ZoomIn = Keys.Add;
                    chartControl2.ZoomOut = Keys.Subtract;
                    // Pressing a plus key clears blnKeyPressExpiry, which re-enables the minus
                    // keys after a zoom-out limit was hit.
                    blnKeyPressExpiry = false;
                    break;
                case Keys.Oemplus:
                    chartControl1.ZoomIn = Keys.Oemplus;
                    chartControl1.ZoomOut = Keys.OemMinus;
                    chartControl3.ZoomIn = Keys.Oemplus;
                    chartControl3.ZoomOut = Keys.OemMinus;
                    chartControl2.ZoomIn = Keys.Oemplus;
                    chartControl2.ZoomOut = Keys.OemMinus;
                    blnKeyPressExpiry = false;
                    break;
                case Keys.Subtract:
                    // While a paint handler has set blnKeyPressExpiry, minus keys leave the Exsel
                    // bindings in place, so zooming out further waits until a plus key is pressed.
                    if (!blnKeyPressExpiry)
                    {
                        chartControl1.ZoomOut = Keys.Subtract;
                        chartControl1.ZoomIn = Keys.Add;
                        chartControl3.ZoomOut = Keys.Subtract;
                        chartControl3.ZoomIn = Keys.Add;
                        chartControl2.ZoomOut = Keys.Subtract;
                        chartControl2.ZoomIn = Keys.Add;
                    }
                    break;
                case Keys.OemMinus:
                    if (!blnKeyPressExpiry)
                    {
                        chartControl1.ZoomOut = Keys.OemMinus;
                        chartControl1.ZoomIn = Keys.Oemplus;

                        chartControl3.ZoomOut = Keys.OemMinus;
                        chartControl3.ZoomIn = Keys.Oemplus;

                        chartControl2.ZoomOut = Keys.OemMinus;
                        chartControl2.ZoomIn = Keys.Oemplus;
                    }
                    break;
                case Keys.Separator:
                    break;
                case Keys.Oemcomma:
                    break;
                default:
                    break;
            }
            // Passes the key on to the form's own key handling after the bindings are set.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Shows or hides filter series and their draggable points on chartControl1 and
        /// chartControl3 when an item of the first checked list is toggled.
        /// </summary>
        private void chklstCheckedListBox1_ItemCheckChanged(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            chartControl1.Redraw(false);
            chartControl2.Redraw(false);
            chartControl3.Redraw(false);
            CheckedListBox chklst = (CheckedListBox)sender;
            // ItemCheck is raised before the checked state changes, so GetItemChecked below still
            // returns the old state.
            chklst.SelectedIndex = e.Index;
            int uiLstItemIndexVal;
            // The first two characters of the item text give the index. "00" stands for all
            // filters, and "03" maps to series 3 and cpCollection index 2. Text without two
            // leading digits throws here, outside the try.
            string temp = chklst.SelectedItem.ToString();
            temp = temp.Substring(0, 2);
            int GraphIndex = Convert.ToInt32(temp);
            uiLstItemIndexVal = GraphIndex;
            // With no custom points the handler stops here, before any series visibility changes.
            if (cpCollection.Count == 0)
            {
                return;
            }
            //To overcome the large number of combochange inidices
            if ((intNoOfFilters == 1) || ((intNoOfFilters > 1) && (intFilterCount == 1)))
            {
                // With one filter, or only one counted, every item acts on series 0.
                GraphIndex = 0;
            }

            try
            {
                // A true old state means the item is being unchecked, so this branch hides.
                if (chklst.GetItemChecked(chklst.SelectedIndex) == true)
                {
                    if (GraphIndex != 0)
                    {
                        // checkedListBox1checkedStatus is indexed by filter number minus one; item
                        // 0 has no entry.
                        checkedListBox1checkedStatus[(GraphIndex) - 1] = false;
                    }
                    chartControl1.Series[GraphIndex].Visible = false;
                    chartControl3.Series[GraphIndex].Visible = false;
                    //Remove
                    if (uiLstItemIndexVal == 0)
                    {
                        // j advances once for each enabled filter that is not AllPass and is used
                        // as that filter's list position. Its point is removed only when its own
                        // item is also unchecked, so filters checked one by one keep their
                        // markers.
                        int j = 0;

                        for (int i = 0; i < intNoOfFilters; i++)
                        {
                            if (chkFilterStatus[i].Checked == true &&
                                ((cboFilterType[i].SelectedItem) != (object)"AllPass"))
                            {
                                j++;
                                if (chklst.GetItemChecked(j) == false)
                                {
                                    chartControl1.CustomPoints.Remove(cpCollection[i]);
                                    chartControl3.CustomPoints.Remove(cpCollection[i]);
                                }
                            }
                        }
                    }
                    else if ((intFilterCount > 1) && chklst.GetItemChecked(0) == false)
                    {
                        // A single filter's point is removed only while the all-filters item is
                        // unchecked; while that item is checked, the point stays.
                        chartControl1.CustomPoints.Remove(cpCollection[uiLstItemIndexVal - 1]);
                        chartControl3.CustomPoints.Remove(cpCollection[uiLstItemIndexVal - 1]);
                    }
                    else if (intFilterCount == 1)
                    {
                        chartControl1.CustomPoints.Remove(cpCollection[uiLstItemIndexVal - 1]);
                        chartControl3.CustomPoints.Remove(cpCollection[uiLstItemIndexVal - 1]);
                    }
                }
                else
                {
                    if (GraphIndex != 0)
                    {
                        checkedListBox1checkedStatus[(GraphIndex) - 1] = true;
                    }
                    chartControl1.Series[GraphIndex].Visible = true;
                    chartControl3.Series[GraphIndex].Visible = true;

                    if (uiLstItemIndexVal == 0)
                    {
                        // Both point lists are cleared before all of cpCollection is re-added, so
                        // no point is added twice, and points removed earlier come back.
                        chartControl1.CustomPoints.Clear();
                        chartControl3.CustomPoints.Clear();

                        for (int cpCollectionIndex = 0; cpCollectionIndex < cpCollection.Count; cpCollectionIndex++)
                        {
                            chartControl1.CustomPoints.Add(cpCollection[cpCollectionIndex]);
                            chartControl3.CustomPoints.Add(cpCollection[cpCollectionIndex]);
                        }
                    }
                    else if ((intFilterCount > 1) && chklst.GetItemChecked(0) == false)
                    {
                        chartControl1.CustomPoints.Add(cpCollection[uiLstItemIndexVal - 1]);
                        chartControl3.CustomPoints.Add(cpCollection[uiLstItemIndexVal - 1]);
                    }
                    else if (intFilterCount == 1)
                    {
                        chartControl1.CustomPoints.Add(cpCollection[uiLstItemIndexVal - 1]);
                        chartControl3.CustomPoints.Add(cpCollection[uiLstItemIndexVal - 1]);
                    }
                }
                chartControl1.Redraw(true);
                chartControl3.Redraw(true);
            }
            catch (System.Exception exp)
            {
                // The stack trace is shown instead of the message.
                MessageBox.Show(exp.StackTrace, "Filter Creation Tool Message");
            }
        }

        /// <summary>
        /// Shows or hides the series selected in the Check List Box 2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckedListBox2_ItemCheckChanged(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            int Value;
            int ChecklstInd;
            int latestSelInd;

            // Works like the first list's handler for chartControl2: the old check state, the
            // two-digit prefix and the single-filter mapping to series 0 all apply the same way.
            CheckedListBox chklst = (CheckedListBox)sender;
            chartControl2.Redraw(false);
            chklst.SelectedIndex = e.Index;


            string temp = chklst.SelectedItem.ToString();
            temp = temp.Substring(0, 2);
            latestSelInd = Convert.ToInt32(temp);
            ChecklstInd = latestSelInd;
            if ((intNoOfFilters == 1) || ((intNoOfFilters > 1) && (intFilterCount == 1)))
            {
                latestSelInd = 0;
            }

            if (chklst.GetItemChecked( chklst.SelectedIndex) == true)
            {
                if (latestSelInd != 0)
                {
                    checkedListBox2checkedStatus[(latestSelInd) - 1] = false;
                }
                // Hiding also turns off the series text so its marker label disappears.
                chartControl2.Series[latestSelInd].Style.DisplayText = false;
                chartControl2.Series[latestSelInd].Visible = false;
            }
            else
            {
                if (latestSelInd != 0)
                {
                    checkedListBox2checkedStatus[(latestSelInd) - 1] = true;

                }

                // Value is the point index that carries the marker: 5 for item 0, otherwise intInc
                // times the item number. With intInc 20, item 3 uses point 60.
                if (ChecklstInd == 0)
                {
                    Value = 5;
                }
                else
                {
                    Value = intInc * ChecklstInd;
                }
                // A marker at the same index on series 0 is removed, so it is not shown alongside
                // the item's own series.
                if ((Value != 5) && (chartControl2.Series[0].Styles[Value].HasSymbol == true))
                {
                    chartControl2.Series[0].Styles[Value].Symbol.Shape = ChartSymbolShape.None;
                    chartControl2.Series[0].Styles[Value].DisplayText = false;
                }

                // The marker is set up only when it is missing or its text is hidden. The loop
                // first clears a marker left at index 5 when the new marker sits elsewhere.
                if ((chartControl2.Series[latestSelInd].Styles[Value].HasSymbol == false) ||
                    ((chartControl2.Series[latestSelInd].Styles[Value].HasSymbol == true) && (chartControl2.Series[latestSelInd].Styles[Value].DisplayText == false)))
                {
                    int val = 5;
                    for (int i = 0; i < intNoOfFilters; i++)
                    {
                        if (val != Value)
                        {
                            if (chartControl2.Series[latestSelInd].Styles[val].HasSymbol == true)
                            {
                                chartControl2.Series[latestSelInd].Styles[val].Symbol.Shape = ChartSymbolShape.None;
                                chartControl2.Series[latestSelInd].Styles[val].DisplayText = false;
                            }
                            val = intInc * ChecklstInd;
                        }
                    }
                    // The marker is an image symbol sized 13×13, like the hit box on
                    // chartControl3, labelled with the item number.
                    chartControl2.Series[latestSelInd].Styles[Value].Symbol.Shape = ChartSymbolShape.Image;
                    //Assign values 
                    chartControl2.Series[latestSelInd].Styles[Value].Symbol.Color = Color.LightGray;
                    chartControl2.Series[latestSelInd].Styles[Value].Symbol.Size = new Size(13, 13);
                    chartControl2.Series[latestSelInd].Styles[Value].TextColor = Color.Black;

                    chartControl2.Series[latestSelInd].Styles[Value].Font.Size = 7;
                    chartControl2.Series[latestSelInd].Styles[Value].DisplayText = true;

                    chartControl2.Series[latestSelInd].Styles[Value].Text = ChecklstInd.ToString();
                }

                chartControl2.Redraw(true);
                chartControl2.Series[latestSelInd].Visible = true;
            }
            chartControl2.Redraw(true);
        }

        #endregion


        #region PLATFORM INDEPENDENT PRINTING

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            // The page counter is reset at the start of each print job, so page numbering
            // restarts.
            intPageCount = 0;
        }

        //The Below code for Graph zooming and Dragging the points


        private void chartControl3_ChartAreaPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {

            // Keeps chartControl3's zoom inside the full axis ranges: the visible X maximum and Y
            // minimum are pulled back when exceeded.
            bool blnRangeChanged = false;
            if (chartControl3.PrimaryXAxis.VisibleRange.Max > chartControl3.PrimaryXAxis.Range.Max)
            {
                chartControl3.PrimaryXAxis.VisibleRange.Max = chartControl3.PrimaryXAxis.Range.Max;
                blnRangeChanged = true;
            }

            if (chartControl3.PrimaryYAxis.VisibleRange.Min < chartControl3.PrimaryYAxis.Range.Min)
            {
                chartControl3.PrimaryYAxis.VisibleRange.Min = chartControl3.PrimaryYAxis.Range.Min;
                blnRangeChanged = true;
            }

            // When zoomed out past the full X interval, both axes reset to their full ranges and
            // keyboard zoom is disabled, as in chartControl2's paint.
            if (chartControl3.PrimaryXAxis.VisibleRange.Interval > chartControl3.PrimaryXAxis.Range.Interval) // Constraints while zooming out
            {
                chartControl3.PrimaryXAxis.VisibleRange.Interval = chartControl3.PrimaryXAxis.Range.Interval;
                chartControl3.PrimaryXAxis.VisibleRange.Max = chartControl3.PrimaryXAxis.Range.Max;
                chartControl3.PrimaryXAxis.VisibleRange.Min = chartControl3.PrimaryXAxis.Range.Min;




                chartControl3.PrimaryYAxis.VisibleRange.Interval = chartControl3.PrimaryYAxis.Range.Interval;
                chartControl3.PrimaryYAxis.VisibleRange.Max = chartControl3.PrimaryYAxis.Range.Max;
                chartControl3.PrimaryYAxis.VisibleRange.Min = chartControl3.PrimaryYAxis.Range.Min;



                // For Constraining the Zoom In/Out with the Keypad
                chartControl3.ZoomOut = Keys.Exsel;
                chartControl3.ZoomIn = Keys.Exsel;
                blnKeyPressExpiry = true;
                blnRangeChanged = true;
            }
            // A redraw is requested only when a limit was applied, so a paint with in-range axes
            // does not ask for another paint.
            if (blnRangeChanged)
            {
                chartControl3.Redraw(true);
            }
        }

        #endregion

        /// <summary>
        /// For the "inst2_" prefix only, pairs bq3a with BQ4a and bq4a with BQ3a, matching
        /// case-insensitively. Anything else returns null, which callers must handle. A null
        /// argument throws at ToLower.
        /// </summary>
        private string getGangedComponentName(string component, string inst)
        {
            if (component.ToLower().Equals("bq3a") && inst.ToLower().Equals("inst2_"))
            {
                return "BQ4a";
            }
            else if (component.ToLower().Equals("bq4a") && inst.ToLower().Equals("inst2_"))
            {
                return "BQ3a";
            }
            else
            {
                return null;
            }



        }

        /// <summary>
        /// Returns true only when enhDevice is set and strBiQuadComponentName is bq3a or bq4a under
        /// "inst2_". Because &amp;&amp; binds tighter than ||, each name is tested together with
        /// the prefix.
        /// </summary>
        private bool is5F_5BGanging(bool enhDevice, string inst)
        {
            String phName = strBiQuadComponentName;
            if (enhDevice)
            {
                if (phName.ToLower().Equals("bq3a") && inst.ToLower().Equals("inst2_") ||
                    phName.ToLower().Equals("bq4a") && inst.ToLower().Equals("inst2_"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A device counts as enhanced only when the Model/Device property is one of the three
        /// listed names and Model/EnhancedTwoBand is exactly "On", with case mattering. A missing
        /// or empty value gives false.
        /// </summary>
        private bool isEnhDevice()
        {
            string device;

            device = propAccess.GetPropertyValue("Model", "Device");
            if (!(System.String.IsNullOrEmpty(device)))
            {
                if (device.Equals("TAS5709") || device.Equals("TAS5710") || device.Equals("TAS5711"))
                {

                    string enhanceState = propAccess.GetPropertyValue("Model", "EnhancedTwoBand");

                    if (!string.IsNullOrEmpty(enhanceState) && enhanceState.Equals("On"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            else
            {
                return false;
            }
        }

        public void setHighPassFilter()
        {
        }

    }//End of MainForm Class here
}//End of namespace
