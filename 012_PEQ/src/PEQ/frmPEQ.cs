using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using BiQuad;
using TranslationBusiness;

namespace PEQ
{
    /// <summary>
    /// PEQ dialog (BiQuadSrc "PEQ GUI"): one row per filter of the component (NoOfBQFilter) with
    /// on/off, type, Fc, gain and Q. Apply designs each filter with the BiQuad designer's routines
    /// (BiQuadCoefficients) at the component's current rate and writes the parameters and
    /// coefficients under the designer's names (InstN_On .. InstN_Q, InstN_B0 .. InstN_A2, the
    /// names the graph-tab apply and the PEQ process-flow controller use). Export writes the
    /// coefficients to a text file with FilterWriter.
    /// </summary>
    public class frmPEQ : Form
    {
        public static readonly string[] FilterTypes = { "EQ", "Bass Shelf", "Treble Shelf", "Notch", "AllPass" };

        private string componentName;
        private IPropertyAccess propAccess;
        private int noOfFilters = 7;
        private double sampleRate = 48000;
        private CheckBox[] chkOn;
        private ComboBox[] cboType;
        private TextBox[] txtFc, txtGain, txtQ;

        public frmPEQ(string componentName, IPropertyAccess propAccess)
        {
            this.componentName = componentName;
            this.propAccess = propAccess;
            try
            {
                noOfFilters = Convert.ToInt32(propAccess.GetPropertyValue(componentName, "NoOfBQFilter"));
                sampleRate = RateToHz(propAccess.GetPropertyValue(componentName, "CurrentRate"));
            }
            catch (Exception)
            {
            }
            chkOn = new CheckBox[noOfFilters];
            cboType = new ComboBox[noOfFilters];
            txtFc = new TextBox[noOfFilters];
            txtGain = new TextBox[noOfFilters];
            txtQ = new TextBox[noOfFilters];
            string[] head = { "Filter", "On", "Type", "Fc (Hz)", "Gain (dB)", "Q" };
            int[] x = { 12, 60, 100, 230, 330, 430 };
            for (int c = 0; c < head.Length; c++)
                Controls.Add(new Label { Text = head[c], Location = new Point(x[c], 10), Size = new Size(c < 5 ? x[c + 1] - x[c] - 4 : 90, 18) });
            for (int i = 0; i < noOfFilters; i++)
            {
                string inst = "Inst" + (i + 1) + "_";
                int y = 32 + 28 * i;
                Controls.Add(new Label { Text = (i + 1).ToString(), Location = new Point(x[0], y + 3), Size = new Size(40, 18) });
                chkOn[i] = new CheckBox { Location = new Point(x[1], y), Size = new Size(30, 20), Checked = Read(inst + "On") == "1" };
                cboType[i] = new ComboBox { Location = new Point(x[2], y), Size = new Size(120, 21), DropDownStyle = ComboBoxStyle.DropDownList };
                cboType[i].Items.AddRange(FilterTypes);
                cboType[i].SelectedIndex = Math.Max(0, Array.IndexOf(FilterTypes, Read(inst + "FilterType")));
                txtFc[i] = new TextBox { Location = new Point(x[3], y), Size = new Size(90, 20), Text = Read(inst + "CornerFrequency", "1000") };
                txtGain[i] = new TextBox { Location = new Point(x[4], y), Size = new Size(90, 20), Text = Read(inst + "Gain", "0") };
                txtQ[i] = new TextBox { Location = new Point(x[5], y), Size = new Size(90, 20), Text = Read(inst + "Q", "1") };
                Controls.AddRange(new Control[] { chkOn[i], cboType[i], txtFc[i], txtGain[i], txtQ[i] });
            }
            int by = 40 + 28 * noOfFilters;
            Button btnApply = new Button { Text = "Apply", Location = new Point(12, by), Size = new Size(80, 26) };
            btnApply.Click += delegate { ApplyFilters(); };
            Button btnExport = new Button { Text = "Export...", Location = new Point(100, by), Size = new Size(80, 26) };
            btnExport.Click += new EventHandler(OnExport);
            Button btnClose = new Button { Text = "Close", Location = new Point(440, by), Size = new Size(80, 26) };
            btnClose.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { btnApply, btnExport, btnClose });
            CancelButton = btnClose;
            Text = "PEQ - " + componentName + " (" + sampleRate / 1000 + " kHz)";
            ClientSize = new Size(536, by + 38);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>"Rate44" -> 44100 Hz etc., the rate names of the BiQuad designer.</summary>
        public static double RateToHz(string rate)
        {
            switch (rate)
            {
                case "Rate44": return 44100;
                case "Rate88": return 88200;
                case "Rate176": return 176400;
                default: return Convert.ToDouble(rate.Substring(4)) * 1000;
            }
        }

        /// <summary>Coefficients {b0, b1, b2, a1, a2} of one row; a row that is off passes through.</summary>
        public static double[] Design(bool on, string type, double fc, double gainDb, double q, double fs)
        {
            if (!on)
                return BiQuadCoefficients.AllPass();
            switch (type)
            {
                case "EQ": return BiQuadCoefficients.EQ(fc, gainDb, q, fs);
                case "Bass Shelf": return BiQuadCoefficients.BassShelf(fc, gainDb, fs);
                case "Treble Shelf": return BiQuadCoefficients.TrebleShelf(fc, gainDb, fs);
                case "Notch": return BiQuadCoefficients.Notch(fc, q, fs);
                default: return BiQuadCoefficients.AllPass();
            }
        }

        /// <summary>Writes filter n (1-based): its parameters and its coefficients (F10, as the BiQuad form).</summary>
        public static void WriteFilter(IPropertyAccess propAccess, string comp, int n, bool on, string type, double fc, double gainDb, double q, double[] c)
        {
            string inst = "Inst" + n + "_";
            propAccess.SetPropertyValue(comp, inst + "On", on ? "1" : "0");
            propAccess.SetPropertyValue(comp, inst + "FilterType", type);
            propAccess.SetPropertyValue(comp, inst + "CornerFrequency", fc.ToString());
            propAccess.SetPropertyValue(comp, inst + "Gain", gainDb.ToString());
            propAccess.SetPropertyValue(comp, inst + "Q", q.ToString());
            string[] names = { "B0", "B1", "B2", "A1", "A2" };
            for (int k = 0; k < 5; k++)
                propAccess.SetPropertyValue(comp, inst + names[k], c[k].ToString("F10"));
        }

        /// <summary>Writes one line per coefficient ("Inst1_B0 = 1.0123456789") for every filter.</summary>
        public static void Export(string fileName, string comp, double fs, double[][] coefficients)
        {
            string[] names = { "B0", "B1", "B2", "A1", "A2" };
            using (FilterWriter writer = new FilterWriter(fileName))
            {
                writer.addLine("# " + comp + " PEQ filter coefficients, fs = " + fs.ToString(CultureInfo.InvariantCulture) + " Hz, H(z) = (B0 + B1 z^-1 + B2 z^-2) / (1 - A1 z^-1 - A2 z^-2)");
                for (int i = 0; i < coefficients.Length; i++)
                    for (int k = 0; k < 5; k++)
                        writer.addLine("Inst" + (i + 1) + "_" + names[k] + " = " + coefficients[i][k].ToString("F10", CultureInfo.InvariantCulture));
            }
        }

        private string Read(string property, string fallback = "")
        {
            try
            {
                string value = propAccess.GetPropertyValue(componentName, property);
                return string.IsNullOrEmpty(value) ? fallback : value;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>Designs every row; null after reporting the first bad entry (Fc must be above 0
        /// and at most half the sampling rate, as in the BiQuad form).</summary>
        private double[][] DesignAll()
        {
            double[][] result = new double[noOfFilters][];
            for (int i = 0; i < noOfFilters; i++)
            {
                double fc, gain, q;
                if (!double.TryParse(txtFc[i].Text, out fc) || !double.TryParse(txtGain[i].Text, out gain) || !double.TryParse(txtQ[i].Text, out q))
                {
                    MessageBox.Show(this, "Filter " + (i + 1) + ": please enter numbers for Fc, gain and Q", "PEQ Message");
                    return null;
                }
                if (chkOn[i].Checked && (fc <= 0 || fc > sampleRate * 0.5))
                {
                    MessageBox.Show(this, "Filter " + (i + 1) + ": Set Fc(HZ) = >0 - " + (sampleRate * 0.5) + "Hz", "Filter Parameter Error");
                    return null;
                }
                result[i] = Design(chkOn[i].Checked, cboType[i].Text, fc, gain, q, sampleRate);
            }
            return result;
        }

        private void ApplyFilters()
        {
            double[][] c = DesignAll();
            if (c == null)
                return;
            propAccess.BeginUpdate();
            for (int i = 0; i < noOfFilters; i++)
                WriteFilter(propAccess, componentName, i + 1, chkOn[i].Checked, cboType[i].Text, double.Parse(txtFc[i].Text), double.Parse(txtGain[i].Text), double.Parse(txtQ[i].Text), c[i]);
            propAccess.EndUpdate(componentName);
        }

        private void OnExport(object sender, EventArgs e)
        {
            double[][] c = DesignAll();
            if (c == null)
                return;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Filter coefficients|*.txt";
            dlg.DefaultExt = "txt";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    Export(dlg.FileName, componentName, sampleRate, c);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "PEQ Message");
                }
            }
        }
    }
}
