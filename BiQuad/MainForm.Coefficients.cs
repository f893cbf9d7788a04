using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BiQuad
{
	public partial class MainForm
	{
		#region Filter coefficient routines
		// Each routine designs filter filterNum at arrSamplingFrequency[rateIdx] from the row's
		// text boxes (BiQuadCoefficients) and stores b0..b2 in arrFilterCoefficientsB and
		// a0 = 1, a1, a2 (negated) in arrFilterCoefficientsA, as GetEQValuesForGraphing reads them.

		private void CalculateButterworth1(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.Butterworth1(isHighPass, FilterValue(arrFcText, filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateButterworth2(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.SecondOrder(isHighPass, FilterValue(arrFcText, filterNum), BiQuadCoefficients.ButterworthQ, arrSamplingFrequency[rateIdx]));
		}

		private void CalculateBessel(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.SecondOrder(isHighPass, FilterValue(arrFcText, filterNum), BiQuadCoefficients.BesselQ, arrSamplingFrequency[rateIdx]));
		}

		private void CalculateLinkwitzRiley(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.SecondOrder(isHighPass, FilterValue(arrFcText, filterNum), BiQuadCoefficients.LinkwitzRileyQ, arrSamplingFrequency[rateIdx]));
		}

		private void CalculateChebychev(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.Chebychev(isHighPass, FilterValue(arrFcText, filterNum), FilterValue(arrPbrText, filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateVariableQ(bool isHighPass, int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.SecondOrder(isHighPass, FilterValue(arrFcText, filterNum), FilterValue(arrQText, filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateEQ(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.EQ(FilterValue(arrFcText, filterNum), FilterValue(arrGainText, filterNum), BandwidthQ(filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculatePhaseShift(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.PhaseShift(FilterValue(arrFcText, filterNum), BandwidthQ(filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateNotch(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.Notch(FilterValue(arrFcText, filterNum), BandwidthQ(filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateTrebleShelf(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.TrebleShelf(FilterValue(arrFcText, filterNum), FilterValue(arrGainText, filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateBassShelf(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.BassShelf(FilterValue(arrFcText, filterNum), FilterValue(arrGainText, filterNum), arrSamplingFrequency[rateIdx]));
		}

		private void CalculateAllPass(int filterNum, int rateIdx)
		{
			SetCoefficients(filterNum, rateIdx, BiQuadCoefficients.AllPass());
		}

		// EQ, phase shift and notch take Q as Fc/BW: the graph editor sets only their bandwidth
		// (ApplyChangesToFilterData clears the Q box), and on the data tab BW and Q are coupled.
		private double BandwidthQ(int filterNum)
		{
			return FilterValue(arrFcText, filterNum) / FilterValue(arrBWText, filterNum);
		}

		private static double FilterValue(TextBox[] boxes, int filterNum)
		{
			return Convert.ToDouble(boxes[filterNum].Text);
		}

		private void SetCoefficients(int filterNum, int rateIdx, double[] c)
		{
			arrFilterCoefficientsB[filterNum, rateIdx, 0] = c[0];
			arrFilterCoefficientsB[filterNum, rateIdx, 1] = c[1];
			arrFilterCoefficientsB[filterNum, rateIdx, 2] = c[2];
			arrFilterCoefficientsA[filterNum, rateIdx, 0] = 1;
			arrFilterCoefficientsA[filterNum, rateIdx, 1] = c[3];
			arrFilterCoefficientsA[filterNum, rateIdx, 2] = c[4];
		}
		#endregion

		#region Closing under Mono
		// Mono validates every child control on WM_CLOSE (.NET only the active one): the text-box
		// validators then report every empty box, and call Close() when Cancel has focus, which
		// re-enters WM_CLOSE until the stack overflows. During a close the children are not
		// validated here (OnFormClosing checks the fields itself) and nested closes are ignored.
		private bool blnCloseInProgress;

		public override bool ValidateChildren()
		{
			return blnCloseInProgress || base.ValidateChildren();
		}

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x0010)
			{
				if (blnCloseInProgress)
					return;
				blnCloseInProgress = true;
				try
				{
					base.WndProc(ref m);
				}
				finally
				{
					blnCloseInProgress = false;
				}
				return;
			}
			base.WndProc(ref m);
		}
		#endregion

		#region Filter data printing
		// The frequency-response menu items share these handlers with the filter-data menu; they
		// print the chart, the filter-data items print the filter table (printDocument1_PrintPage).
		private void OnFilterDataPrint(object sender, EventArgs e)
		{
			if (sender == mnuFrequencyResponsePrint)
			{
				OnFrequencyResponsePrint(sender, e);
				return;
			}
			printDialog1.Document = printDocument1;
			if (printDialog1.ShowDialog() == DialogResult.OK)
			{
				printDocument1.DocumentName = "Filter Data :" + lblFilterName.Text;
				printDocument1.Print();
			}
		}

		private void OnFilterDataPrintPreview(object sender, EventArgs e)
		{
			if (sender == mnuFrequencyResponsePrintPreview)
			{
				OnFrequencyResponsePrintPrieview(sender, e);
				return;
			}
			try
			{
				printPreviewDialog1.Document = printDocument1;
				printPreviewDialog1.ShowDialog();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "BiQuad Message");
			}
		}

		private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
		{
			intPageCount++;
			Font font = new Font("Verdana", 9f);
			float x = e.MarginBounds.Left, y = e.MarginBounds.Top, h = font.GetHeight(e.Graphics) + 6;
			float[] col = { 0, 50, 100, 210, 330, 420, 510, 600 };
			e.Graphics.DrawString("BiQuad Filter Data : " + lblFilterName.Text + "    Page " + intPageCount, font, Brushes.Black, x, y);
			y += 2 * h;
			string[] head = { "Filter", "Graph", "Type", "Sub Type", "Fc(Hz)", "Gain(dB)", "BW(Hz)", "Q" };
			for (int c = 0; c < head.Length; c++)
				e.Graphics.DrawString(head[c], font, Brushes.Black, x + col[c], y);
			for (int i = 0; i < intNoOfFilters; i++)
			{
				y += h;
				string[] row = { (i + 1).ToString(), chkFilterStatus[i].Checked ? "On" : "Off", cboFilterType[i].Text,
					cboFilterSubType[i].Enabled ? cboFilterSubType[i].Text : "", arrFcText[i].Text, arrGainText[i].Text, arrBWText[i].Text, arrQText[i].Text };
				for (int c = 0; c < row.Length; c++)
					e.Graphics.DrawString(row[c], font, Brushes.Black, x + col[c], y);
			}
			font.Dispose();
			e.HasMorePages = false;
		}
		#endregion
	}
}
