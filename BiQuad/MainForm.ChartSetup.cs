using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Chart;
using System.Data.OleDb;

namespace BiQuad
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds the zero-valued series and axes of the three response charts: chartControl1 holds
        /// the logarithmic magnitude view, chartControl3 the linear magnitude view and
        /// chartControl2 the phase view. Only the x positions are laid out here; every y starts at
        /// 0. Series.Add appends, so the index arithmetic below assumes each chart holds no series
        /// when this runs.
        /// </summary>
        private void InitializeChartData()
        {
            // With Indexed off, the chart places each point at its own x value rather than at its
            // position in the list. The unevenly spaced x values built below depend on this.
            chartControl1.Indexed = false;
            // Each call subscribes these handlers again, so running this method twice would raise
            // each mouse event twice on chartControl3.
            chartControl3.MouseDown += new MouseEventHandler(this.chartControl3_MouseDown);
            chartControl3.MouseUp += new MouseEventHandler(this.chartControl3_MouseUp);
            chartControl3.MouseMove += new MouseEventHandler(this.chartControl3_MouseMove);

            // For the same reason as chartControl1, the linear view must plot points at their x
            // values, not at their list positions.
            chartControl3.Indexed = false;

            int NoOfPoints = 0;
            double PowerValue = 0;
            string strTempx;
            double dValue = 0;

            // Sets the point-count divisor: rate index 0 uses 128 and every other index uses 256.
            // Each series gets (int)(dblCurrentSampleFrequency / NoOfPoints) points. For example,
            // 48000 / 256 = 187.5 truncates to 187 points: x = 1 plus 186 loop steps.
            if ((intCurrentRateIndex == 0))
            {
                NoOfPoints = 128;
            }
            else
            {
                NoOfPoints = 256;
            }

            //-----------------------------Process Magnitude Logarithmic Frequency Response------------------//		

            PowerValue = 1;
            series1 = this.chartControl1.Model.NewSeries("LograrithmicFrequencyResponse");
            // The first point sits at x = 1, so the grid starts there rather than at 2^1 = 2; the
            // loop then continues from exponent 1.1.
            series1.Points.Add(1, 0);
            // If the sample frequency divided by the divisor is below 2, including zero or
            // negative values, the loop does not run and the series holds only the point at x = 1.
            for (int i = 1; i < (int)(dblCurrentSampleFrequency / NoOfPoints); i++)
            {
                PowerValue = PowerValue + 0.1;
                // Each step of 0.1 in the exponent multiplies x by 2^0.1, about 1.072, so ten
                // points span one octave: 2^1.1 ≈ 2.14, 2^1.2 ≈ 2.30, up to 2^2 = 4. With 187
                // points the last x is 2^19.6, about 794,000. PowerValue is summed rather than
                // computed, so it is close to, not exactly, 1 + 0.1 * i.
                dValue = Math.Pow(2, PowerValue);
                series1.Points.Add(dValue, 0);
            }

            // The type is set after the points are in. The filter series on this chart are also
            // created as Spline, so every curve here draws smoothed.
            series1.Type = ChartSeriesType.Spline;
            series1.Text = series1.Name;
            chartControl1.Series.Add(series1);
            // The start and end colours are the same, so the vertical gradient renders as a solid
            // fill. Every filter colour below uses the same two-equal-colours form.
            chartControl1.Series[0].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Red, Color.Red);
            chartControl1.PrimaryXAxis.DrawGrid = false;
            // This width applies to the base series only; each filter series gets its own width of
            // 4 inside the loop.
            chartControl1.Series[0].Style.Border.Width = 4;
            chartControl1.ShowLegend = false;
            // "0.#" shows at most one decimal and drops a trailing zero: 2.0 prints as "2" and
            // -3.14 as "-3.1".
            chartControl1.PrimaryYAxis.Format = "0.#";
            // Draws two small ticks inside each major interval of the magnitude axis.
            chartControl1.PrimaryYAxis.SmallTicksPerInterval = 2;
            chartControl1.PrimaryYAxis.SmallTickSize = new Size(2, 1);

            //---------code for dynamically Creating multiple filter Responses-----//


            if ((intNoOfFilters > 1))
            {
                // Filter series are built only when more than one filter exists; with a single
                // filter the chart holds just the base series.
                PowerValue = 1;
                // A fresh collection is made on every call. It holds the same filter series that
                // are also added to chartControl1.Series, so they can be reached by filter
                // position without the offset of 1 the chart index carries.
                DisplayFrequencySeries = new ChartSeriesCollection(chartControl1.Model);

                for (int i = 0; i < intNoOfFilters; i++)
                {
                    // Series names run filter1, filter2 and so on, one more than the loop index.
                    strTempx = "filter" + (i + 1).ToString();
                    ChartSeries ci = chartControl1.Model.NewSeries(strTempx, ChartSeriesType.Spline);
                    // If adding the series or its first point throws, the message is shown and no
                    // further filter series are created. Series already added to the chart stay
                    // there.
                    try
                    {
                        DisplayFrequencySeries.Add(ci);
                        // Indexing by i relies on the collection holding exactly i series before
                        // this add. That holds because any failure leaves the loop.
                        DisplayFrequencySeries[i].Points.Add(1, 0);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        break;
                    }


                    // Reset for each filter so every filter series gets exactly the same x values
                    // as the base series. Without it, the second filter would continue from the
                    // first filter's last exponent.
                    PowerValue = 1;
                    for (int d = 1; d < (int)(dblCurrentSampleFrequency / NoOfPoints); d++)
                    {
                        PowerValue = PowerValue + 0.1;
                        dValue = Math.Pow(2, PowerValue);
                        DisplayFrequencySeries[i].Points.Add(dValue, 0);
                    }

                    // Chart index 0 is the base series, so filter i lands at chart index i + 1.
                    // The next line and the switch below rely on that offset.
                    this.chartControl1.Series.Add(DisplayFrequencySeries[i]);
                    chartControl1.Series[(i + 1)].Style.Border.Width = 4;
                    DisplayFrequencySeries[i].Text = strTempx;
                }

                // Colours are fixed by position, from blue for filter1 through LimeGreen for
                // filter10. The same order is used on all three charts, so a filter keeps one
                // colour in every view. Only counts 1 to 10 are matched; any other count leaves
                // the filter series with default styling and visible. Each matched filter series
                // starts hidden.
                switch (intNoOfFilters)
                {
                    case 1:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[1].Visible = false;
                        break;
                    case 2:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        break;
                    case 3:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        break;
                    case 4:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        break;
                    case 5:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        break;
                    case 6:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        chartControl1.Series[6].Visible = false;
                        break;
                    case 7:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl1.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        chartControl1.Series[6].Visible = false;
                        chartControl1.Series[7].Visible = false;
                        break;
                    case 8:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl1.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl1.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        chartControl1.Series[6].Visible = false;
                        chartControl1.Series[7].Visible = false;
                        chartControl1.Series[8].Visible = false;
                        break;
                    case 9:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl1.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl1.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl1.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        chartControl1.Series[6].Visible = false;
                        chartControl1.Series[7].Visible = false;
                        chartControl1.Series[8].Visible = false;
                        chartControl1.Series[9].Visible = false;
                        break;
                    case 10:
                        chartControl1.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl1.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl1.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl1.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl1.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl1.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl1.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl1.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl1.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl1.Series[10].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.LimeGreen, Color.LimeGreen);
                        chartControl1.Series[1].Visible = false;
                        chartControl1.Series[2].Visible = false;
                        chartControl1.Series[3].Visible = false;
                        chartControl1.Series[4].Visible = false;
                        chartControl1.Series[5].Visible = false;
                        chartControl1.Series[6].Visible = false;
                        chartControl1.Series[7].Visible = false;
                        chartControl1.Series[8].Visible = false;
                        chartControl1.Series[9].Visible = false;
                        chartControl1.Series[10].Visible = false;
                        break;
                }
            }


            //------------------------------Process With Linear Frequency Response -----------------to display the magnitude response with actual frequency-------//
            series2 = chartControl3.Model.NewSeries("LinearFrequencyResponse");
            // The linear view draws straight Line segments, unlike the Spline curves on the other
            // two charts.
            series2.Type = ChartSeriesType.Line;
            series2.Text = series2.Name;



            //---To construct the graph in the form of real time filter response we need to convert log frequency format to linear frequency format----//
            //--So that the base filter frequency 20Hz corresponds to zero offset and other frequencies will be adjusted based on sampling frequency-----//
            //--For example, for an 22khz bandpass filter, 20hz = 0 , 1000hz = 2000, 2000hz = 4000 ---11000hz = 22000--And also this is not straight line because frequency response is logarithmic--//
            //---Below there will a spread from 0----20000 to 0-----22000 hz----//
            //--This can be done in another approach to set range property and interval-------//
            series2.Points.Add(1, 0);
            // PowerValue still holds the last exponent from the loops above, so it must be reset
            // here. Otherwise this series would not share the x grid of the logarithmic series.
            PowerValue = 1;
            for (int i = 1; i < (int)(dblCurrentSampleFrequency / NoOfPoints); i++)
            {
                PowerValue = PowerValue + 0.1;
                dValue = Math.Pow(2, PowerValue);
                series2.Points.Add(dValue, 0);
            }
            // The axis runs to half the sample frequency plus 2000 of headroom: 48000 gives 24000
            // + 2000 = 26000. Math.Round sends an exact .5 to the even neighbour, so 44101 gives
            // 22050 + 2000 = 24050.
            chartControl3.PrimaryXAxis.Range.Max = Math.Round(dblCurrentSampleFrequency / 2) + 2000;

            // Only rate indices 3, 4 and 5 or above set the interval; indices 0 to 2 keep whatever
            // interval the axis already had. Max and Interval must both be final before the label
            // loop below reads them.
            if ((intCurrentRateIndex == 3))
            {
                chartControl3.PrimaryXAxis.Range.Interval = 4000;
            }
            else if ((intCurrentRateIndex == 4))
            {
                // With 4100 the labels fall at 0, 4.1K, 8.2K and so on, rather than on round
                // thousands.
                chartControl3.PrimaryXAxis.Range.Interval = 4100;
            }
            else if ((intCurrentRateIndex >= 5))
            {
                chartControl3.PrimaryXAxis.Range.Interval = 8000;
            }


            chartControl3.PrimaryYAxis.Format = "0.#";
            chartControl3.ShowLegend = false;
            chartControl3.PrimaryYAxis.SmallTicksPerInterval = 2;
            chartControl3.PrimaryYAxis.SmallTickSize = new Size(2, 1);
            chartControl3.Series.Add(series2);
            chartControl3.Series[0].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Red, Color.Red);
            chartControl3.Series[0].Style.Border.Width = 4;

            chartControl3.Palette = ChartColorPalette.GrayScale;
            // In UserMode the axis draws only the entries in Labels, so every tick label must come
            // from the loop below. Clear drops labels left by an earlier call so they do not pile
            // up.
            chartControl3.PrimaryXAxis.TickLabelsDrawingMode = ChartAxisTickLabelDrawingMode.UserMode;
            chartControl3.PrimaryXAxis.Labels.Clear();
            // Counts the whole intervals that fit under Max, truncated. For example, 26000 / 4000
            // = 6.5 gives 6, so labels run from 0 to 24000 and none is drawn between 24000 and
            // 26000.
            double xInterval = (int)(chartControl3.PrimaryXAxis.Range.Max / chartControl3.PrimaryXAxis.Range.Interval);
            // The loop uses <= so the label at 0 is included: six intervals give seven labels.
            for ( int i = 0; i <= xInterval; i++)
            {

                // The interval is truncated to a whole number before the label positions are
                // computed from it.
                dValue = (int)chartControl3.PrimaryXAxis.Range.Interval;
                double valAux = dValue * i;
                // Converts to thousands for the text: i = 2 with an interval of 4000 gives valAux
                // = 8000 and the text "8K".
                dValue = valAux / 1000;



                // ToString follows the current culture, so 4.1 shows as "4,1" where the comma is
                // the decimal separator.
                strTempx = dValue.ToString();

                // The zero label stays "0" without the K suffix.
                if (i != 0)
                {
                    strTempx += "K";
                }
                

                // valAux is the axis position, so each label sits at an exact multiple of the
                // interval, drawn in white.
                chartControl3.PrimaryXAxis.Labels.Add(new ChartAxisLabel(strTempx, Color.White, new Font("verdana", 10), valAux, "", ChartValueType.Custom));
            }

            //---code to add multiple filter Linear Responses dynamically----//	
            if ((intNoOfFilters > 1))
            {
                // This follows the same layout as the logarithmic block: base series at index 0,
                // filter i at index i + 1, names filter1 onward, the same x grid and the same
                // colour order.
                PowerValue = 1;
                DisplayLinearFrequencySeries = new ChartSeriesCollection(chartControl3.Model);
                for (int i = 0; i < intNoOfFilters; i++)
                {
                    strTempx = "filter" + (i + 1).ToString();
                    ChartSeries di = chartControl3.Model.NewSeries(strTempx, ChartSeriesType.Line);
                    // A failure here shows the message and stops creating linear filter series;
                    // those already added stay on chartControl3.
                    try
                    {
                        DisplayLinearFrequencySeries.Add(di);

                        DisplayLinearFrequencySeries[i].Points.Add(1, 0);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        break;
                    }

                    // Reset for each filter so all linear filter series share the base series' x
                    // values.
                    PowerValue = 1;
                    for (int d = 1; d < (int)(dblCurrentSampleFrequency / NoOfPoints); d++)
                    {
                        PowerValue = PowerValue + 0.1;
                        dValue = Math.Pow(2, PowerValue);
                        DisplayLinearFrequencySeries[i].Points.Add(dValue, 0);
                    }
                    // chartControl3 index 0 is the base series, so filter i sits at chart index i
                    // + 1.
                    chartControl3.Series.Add(DisplayLinearFrequencySeries[i]);
                    chartControl3.Series[(i + 1)].Style.Border.Width = 4;
                    DisplayLinearFrequencySeries[i].Text = strTempx;
                }

                // This uses the same position-to-colour order as chartControl1, so a filter has
                // the same colour in both magnitude views. Only counts 1 to 10 are matched, and
                // matched series start hidden.
                switch (intNoOfFilters)
                {
                    case 1:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[1].Visible = false;
                        break;
                    case 2:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        break;
                    case 3:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        break;
                    case 4:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        break;
                    case 5:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        break;
                    case 6:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        chartControl3.Series[6].Visible = false;
                        break;
                    case 7:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl3.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        chartControl3.Series[6].Visible = false;
                        chartControl3.Series[7].Visible = false;
                        break;
                    case 8:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl3.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl3.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        chartControl3.Series[6].Visible = false;
                        chartControl3.Series[7].Visible = false;
                        chartControl3.Series[8].Visible = false;
                        break;
                    case 9:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl3.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl3.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl3.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        chartControl3.Series[6].Visible = false;
                        chartControl3.Series[7].Visible = false;
                        chartControl3.Series[8].Visible = false;
                        chartControl3.Series[9].Visible = false;
                        break;
                    case 10:
                        chartControl3.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl3.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl3.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl3.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl3.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl3.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl3.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl3.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl3.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl3.Series[10].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.LimeGreen, Color.LimeGreen);
                        chartControl3.Series[1].Visible = false;
                        chartControl3.Series[2].Visible = false;
                        chartControl3.Series[3].Visible = false;
                        chartControl3.Series[4].Visible = false;
                        chartControl3.Series[5].Visible = false;
                        chartControl3.Series[6].Visible = false;
                        chartControl3.Series[7].Visible = false;
                        chartControl3.Series[8].Visible = false;
                        chartControl3.Series[9].Visible = false;
                        chartControl3.Series[10].Visible = false;
                        break;
                }
            }

            //------------------------------Process PhaseResponse-------------------------------------------//
            PowerValue = 1;
            // PowerValue was reset just above so the phase series shares the x grid of the
            // magnitude series.
            series3 = chartControl2.Model.NewSeries("LograrithmicPhaseResponse");
            series3.Points.Add(1, 0);
            for (int i = 1; i < (int)(dblCurrentSampleFrequency / NoOfPoints); i++)
            {
                PowerValue = PowerValue + 0.1;
                dValue = Math.Pow(2, PowerValue);
                series3.Points.Add(dValue, 0);
            }
            // Phase curves draw as Spline, like the logarithmic magnitude view.
            series3.Type = ChartSeriesType.Spline;
            chartControl2.PrimaryXAxis.DrawGrid = false;
            chartControl2.Series.Add(series3);
            chartControl2.Series[0].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Red, Color.Red);
            chartControl2.Series[0].Style.Border.Width = 4;
            chartControl2.Palette = ChartColorPalette.GrayScale;
            // An alpha of 185 out of 255 makes this red about 73% opaque.
            Color[] colors = { Color.FromArgb(185, 255, 0, 0) };
            chartControl2.Model.ColorModel.CustomColors = colors;
            chartControl2.ShowLegend = false;
            chartControl2.Palette = ChartColorPalette.GrayScale;
            chartControl2.PrimaryYAxis.Format = "0.#";
            chartControl2.PrimaryYAxis.SmallTicksPerInterval = 2;

            //---------code for dynamically Creating multiple filter PHASE Responses-----//


            if ((intNoOfFilters > 1))
            {
                // The phase filters follow the same layout: base series at index 0, filter i at i
                // + 1, names filter1 onward.
                PowerValue = 1;
                DisplayPhaseSeries = new ChartSeriesCollection(chartControl2.Model);

                for (int i = 0; i < intNoOfFilters; i++)
                {
                    strTempx = "filter" + (i + 1).ToString();
                    ChartSeries ei = chartControl2.Model.NewSeries(strTempx, ChartSeriesType.Spline);
                    try
                    {
                        // A failure here shows the message and stops creating phase filter series;
                        // those already added stay on chartControl2.
                        DisplayPhaseSeries.Add(ei);
                        DisplayPhaseSeries[i].Points.Add(1, 0);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        break;
                    }

                    // Reset for each filter so every phase filter series gets the same x values as
                    // the base phase series.
                    PowerValue = 1;
                    for (int d = 1; d < (int)(dblCurrentSampleFrequency / NoOfPoints); d++)
                    {
                        PowerValue = PowerValue + 0.1;
                        dValue = Math.Pow(2, PowerValue);
                        DisplayPhaseSeries[i].Points.Add(dValue, 0);
                    }
                    // chartControl2 index 0 is the base phase series, so filter i sits at chart
                    // index i + 1.
                    chartControl2.Series.Add(DisplayPhaseSeries[i]);
                    chartControl2.Series[(i + 1)].Style.Border.Width = 4;
                    DisplayPhaseSeries[i].Text = strTempx;
                }

                // This uses the same position-to-colour order as the magnitude charts, so each
                // filter keeps one colour across all three views. Matched series start hidden.
                switch (intNoOfFilters)
                {
                    case 1:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[1].Visible = false;
                        break;
                    case 2:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        break;
                    case 3:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        break;
                    case 4:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        break;
                    case 5:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        break;
                    case 6:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        chartControl2.Series[6].Visible = false;
                        break;
                    case 7:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl2.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        chartControl2.Series[6].Visible = false;
                        chartControl2.Series[7].Visible = false;
                        break;
                    case 8:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl2.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl2.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        chartControl2.Series[6].Visible = false;
                        chartControl2.Series[7].Visible = false;
                        chartControl2.Series[8].Visible = false;
                        break;
                    case 9:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl2.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl2.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl2.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        chartControl2.Series[6].Visible = false;
                        chartControl2.Series[7].Visible = false;
                        chartControl2.Series[8].Visible = false;
                        chartControl2.Series[9].Visible = false;
                        break;
                    case 10:
                        chartControl2.Series[1].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Blue, Color.Blue);
                        chartControl2.Series[2].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Green, Color.Green);
                        chartControl2.Series[3].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Yellow, Color.Yellow);
                        chartControl2.Series[4].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Pink, Color.Pink);
                        chartControl2.Series[5].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Violet, Color.Violet);
                        chartControl2.Series[6].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.MediumOrchid, Color.MediumOrchid);
                        chartControl2.Series[7].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.Brown, Color.Brown);
                        chartControl2.Series[8].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.SeaGreen, Color.SeaGreen);
                        chartControl2.Series[9].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.PaleGreen, Color.PaleGreen);
                        chartControl2.Series[10].Style.Interior = new BrushInfo(GradientStyle.Vertical, Color.LimeGreen, Color.LimeGreen);
                        chartControl2.Series[1].Visible = false;
                        chartControl2.Series[2].Visible = false;
                        chartControl2.Series[3].Visible = false;
                        chartControl2.Series[4].Visible = false;
                        chartControl2.Series[5].Visible = false;
                        chartControl2.Series[6].Visible = false;
                        chartControl2.Series[7].Visible = false;
                        chartControl2.Series[8].Visible = false;
                        chartControl2.Series[9].Visible = false;
                        chartControl2.Series[10].Visible = false;
                        break;
                }
            }
            //------------------allow multiple checking of filters-----------//

            chkcheckedListBox2.CheckOnClick = true;
            chklstCheckedListBox1.CheckOnClick = true;
        }
    }
}
