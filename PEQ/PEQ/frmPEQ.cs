/*
 * Shows a dialog for editing the filters of a parametric EQ component and writes them back through
 * an IPropertyAccess. The constructor reads the filter count, the current rate and the enabled
 * rates, then fills one row of controls per filter from the InstN_ properties. Apply and Export
 * both run CheckRows first; only then is it safe for DesignRow to parse the text boxes without
 * catching. Apply designs every row once for each enabled rate, while Export designs every row at
 * the current rate only.
 */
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
    /// (BiQuadCoefficients) and writes, as the designer's WriteToJALTETRO does, the parameters once
    /// (InstN_On .. InstN_Q) and the coefficients for every enabled rate (InstN_B0:RateX ..
    /// InstN_A2:RateX), the names the graph-tab apply and the PEQ process-flow controller use.
    /// Export writes the coefficients of the current rate to a text file with FilterWriter.
    /// </summary>
    public class frmPEQ : System.Windows.Forms.Form
    {
        /// <summary>
        /// The order matters: the constructor turns the stored FilterType into an index into this
        /// array, and Design matches the selected text against the same names.
        /// </summary>
        private static readonly string[] FilterTypes = { "EQ", "Bass Shelf", "Treble Shelf", "Notch", "AllPass" };
        // The designer's rate slots: property names and sampling frequencies (MainForm.Load.cs).
        private static readonly string[] RateNames = { "Rate8", "Rate12", "Rate16", "Rate24", "Rate32", "Rate44", "Rate48", "Rate88", "Rate96", "Rate176", "Rate192" };
        private static readonly double[] RateFrequencies = { 8000, 12000, 16000, 24000, 32000, 44100, 48000, 88200, 96000, 176400, 192000 };
        /// <summary>
        /// The order matches the array that Design returns, {b0, b1, b2, a1, a2}, so c[n] pairs
        /// with CoefficientNames[n].
        /// </summary>
        private static readonly string[] CoefficientNames = { "B0", "B1", "B2", "A1", "A2" };

        private string componentName;
        private IPropertyAccess propAccess;
        /// <summary>
        /// These defaults stand when the component's properties cannot be read: 7 filters, 48 kHz,
        /// and no rate enabled.
        /// </summary>
        private int noOfFilters = 7;
        private double sampleRate = 48000;
        private bool[] rateEnabled = new bool[11];
        private CheckBox[] chkOn;
        private ComboBox[] cboType;
        private TextBox[] txtFc;
        private TextBox[] txtGain;
        private TextBox[] txtQ;
        private Button btnApply;
        private Button btnExport;
        private Button btnClose;

        public frmPEQ(string componentName, IPropertyAccess propAccess)
        {
            this.componentName = componentName;
            this.propAccess = propAccess;
            try
            {
                noOfFilters = Convert.ToInt32(propAccess.GetPropertyValue(componentName, "NoOfBQFilter"));
                // An unknown CurrentRate name makes IndexOf return -1, and indexing with it
                // throws. The catch then keeps any values already read, and the later ones keep
                // their defaults.
                sampleRate = RateFrequencies[Array.IndexOf(RateNames, propAccess.GetPropertyValue(componentName, "CurrentRate"))];
                for (int k = 0; k < RateNames.Length; k++)
                    rateEnabled[k] = Convert.ToBoolean(propAccess.GetPropertyValue(componentName, RateNames[k]));
            }
            catch (Exception)
            {
            }
            // This must run after noOfFilters is known, because it sizes the row arrays and the
            // form from that count.
            InitializeComponent();
            for (int i = 0; i < noOfFilters; i++)
            {
                string inst = "Inst" + (i + 1) + "_";
                chkOn[i].Checked = Read(inst + "On", "0") == "1";
                // A missing or unknown type gives -1, which Math.Max turns into 0, so the row
                // shows "EQ".
                cboType[i].SelectedIndex = Math.Max(0, Array.IndexOf(FilterTypes, Read(inst + "FilterType", "")));
                txtFc[i].Text = Read(inst + "CornerFrequency", "1000");
                txtGain[i].Text = Read(inst + "Gain", "0");
                txtQ[i].Text = Read(inst + "Q", "1");
            }
            // The rate is shown in kHz, so 44100 appears as "44.1 kHz".
            this.Text = "PEQ - " + componentName + " (" + sampleRate / 1000 + " kHz)";
        }

        /// <summary>
        /// Builds the header, one row of controls per filter and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            string[] head = { "Filter", "On", "Type", "Fc (Hz)", "Gain (dB)", "Q" };
            int[] x = { 12, 60, 100, 230, 330, 430 };
            this.chkOn = new CheckBox[noOfFilters];
            this.cboType = new ComboBox[noOfFilters];
            this.txtFc = new TextBox[noOfFilters];
            this.txtGain = new TextBox[noOfFilters];
            this.txtQ = new TextBox[noOfFilters];
            this.btnApply = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            for (int c = 0; c < head.Length; c++)
                this.Controls.Add(NewLabel(head[c], x[c], 10, c < 5 ? x[c + 1] - x[c] - 4 : 90));
            for (int i = 0; i < noOfFilters; i++)
            {
                int y = 32 + 28 * i;
                this.Controls.Add(NewLabel((i + 1).ToString(), x[0], y + 3, 40));
                this.chkOn[i] = new System.Windows.Forms.CheckBox();
                this.chkOn[i].Location = new System.Drawing.Point(x[1], y);
                this.chkOn[i].Size = new System.Drawing.Size(30, 20);
                this.cboType[i] = new System.Windows.Forms.ComboBox();
                this.cboType[i].Location = new System.Drawing.Point(x[2], y);
                this.cboType[i].Size = new System.Drawing.Size(120, 21);
                this.cboType[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.cboType[i].Items.AddRange(FilterTypes);
                this.txtFc[i] = NewTextBox(x[3], y);
                this.txtGain[i] = NewTextBox(x[4], y);
                this.txtQ[i] = NewTextBox(x[5], y);
                this.Controls.Add(this.chkOn[i]);
                this.Controls.Add(this.cboType[i]);
                this.Controls.Add(this.txtFc[i]);
                this.Controls.Add(this.txtGain[i]);
                this.Controls.Add(this.txtQ[i]);
            }
            int by = 40 + 28 * noOfFilters;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(12, by);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(80, 26);
            this.btnApply.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(100, by);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(80, 26);
            this.btnExport.Text = "Export...";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(440, by);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 26);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmPEQ
            // 
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnClose);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(536, by + 38);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmPEQ";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Label height is fixed at 18, and the caller chooses the width.
        /// </summary>
        private static Label NewLabel(string text, int x, int y, int width)
        {
            Label lbl = new Label();
            lbl.Text = text;
            lbl.Location = new Point(x, y);
            lbl.Size = new Size(width, 18);
            return lbl;
        }

        /// <summary>
        /// Fc, gain and Q boxes all share this 90-wide size.
        /// </summary>
        private static TextBox NewTextBox(int x, int y)
        {
            TextBox txt = new TextBox();
            txt.Location = new Point(x, y);
            txt.Size = new Size(90, 20);
            return txt;
        }

        /// <summary>Coefficients {b0, b1, b2, a1, a2} of one row; a row that is off passes through.</summary>
        private static double[] Design(bool on, string type, double fc, double gainDb, double q, double fs)
        {
            // An unchecked row yields the all-pass coefficients whatever its type, so a disabled
            // filter passes the signal through.
            if (!on)
                return BiQuadCoefficients.AllPass();
            switch (type)
            {
                case "EQ": return BiQuadCoefficients.EQ(fc, gainDb, q, fs);
                // The shelf designs take no Q, and Notch takes no gain, so those fields are
                // ignored for these types.
                case "Bass Shelf": return BiQuadCoefficients.BassShelf(fc, gainDb, fs);
                case "Treble Shelf": return BiQuadCoefficients.TrebleShelf(fc, gainDb, fs);
                case "Notch": return BiQuadCoefficients.Notch(fc, q, fs);
                default: return BiQuadCoefficients.AllPass();
            }
        }

        /// <summary>The value of a property of the component, or fallback when it is empty or unreadable.</summary>
        private string Read(string property, string fallback)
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

        /// <summary>Checks every row; false after reporting the first bad entry (Fc must be above 0
        /// and at most half the current sampling rate, as in the BiQuad form).</summary>
        private bool CheckRows()
        {
            for (int i = 0; i < noOfFilters; i++)
            {
                double fc, gain, q;
                // Every row must parse, even an unchecked one, because Apply writes the parameters
                // of every row. Parsing uses the current culture, the same as DesignRow.
                if (!double.TryParse(txtFc[i].Text, out fc) || !double.TryParse(txtGain[i].Text, out gain) || !double.TryParse(txtQ[i].Text, out q))
                {
                    MessageBox.Show(this, "Filter " + (i + 1) + ": please enter numbers for Fc, gain and Q", "PEQ Message");
                    return false;
                }
                // The Fc range is checked only on enabled rows. At 48000 Hz, Fc must lie in (0,
                // 24000].
                if (chkOn[i].Checked && (fc <= 0 || fc > sampleRate * 0.5))
                {
                    MessageBox.Show(this, "Filter " + (i + 1) + ": Set Fc(HZ) = >0 - " + (sampleRate * 0.5) + "Hz", "Filter Parameter Error");
                    return false;
                }
            }
            return true;
        }

        /// <summary>Coefficients of row i at the sampling rate fs (rows are checked first).</summary>
        private double[] DesignRow(int i, double fs)
        {
            // Calling double.Parse without a guard is safe only because CheckRows has already
            // parsed the same text the same way.
            return Design(chkOn[i].Checked, cboType[i].Text, double.Parse(txtFc[i].Text), double.Parse(txtGain[i].Text), double.Parse(txtQ[i].Text), fs);
        }

        /// <summary>
        /// Writes the parameters of every filter, then its coefficients for each enabled rate (F10,
        /// as the BiQuad form), in one update.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (!CheckRows())
                return;
            // Every write of one Apply falls between BeginUpdate and EndUpdate, which closes it
            // with the component name.
            propAccess.BeginUpdate();
            for (int i = 0; i < noOfFilters; i++)
            {
                string inst = "Inst" + (i + 1) + "_";
                propAccess.SetPropertyValue(componentName, inst + "On", chkOn[i].Checked ? "1" : "0");
                propAccess.SetPropertyValue(componentName, inst + "FilterType", cboType[i].Text);
                // Parsing and re-printing normalises the text, so "1e3" is stored as "1000".
                propAccess.SetPropertyValue(componentName, inst + "CornerFrequency", double.Parse(txtFc[i].Text).ToString());
                propAccess.SetPropertyValue(componentName, inst + "Gain", double.Parse(txtGain[i].Text).ToString());
                propAccess.SetPropertyValue(componentName, inst + "Q", double.Parse(txtQ[i].Text).ToString());
                for (int k = 0; k < RateNames.Length; k++)
                {
                    // Rates that are not enabled get no new coefficients, so whatever they held
                    // before stays.
                    if (rateEnabled[k])
                    {
                        // Each rate gets its own design at its own frequency; Rate44, for example,
                        // is designed at 44100 Hz, not at the current rate.
                        double[] c = DesignRow(i, RateFrequencies[k]);
                        // The property names look like "Inst2_A1:Rate48" and the values have ten
                        // decimals, such as "0.9876543210".
                        for (int n = 0; n < CoefficientNames.Length; n++)
                            propAccess.SetPropertyValue(componentName, inst + CoefficientNames[n] + ":" + RateNames[k], c[n].ToString("F10"));
                    }
                }
            }
            propAccess.EndUpdate(componentName);
        }

        /// <summary>Writes one line per coefficient ("Inst1_B0 = 1.0123456789") of every filter at
        /// the current rate.</summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export validates in the same way, because DesignRow parses the boxes directly.
            if (!CheckRows())
                return;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Filter coefficients|*.txt";
            dlg.DefaultExt = "txt";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    using (FilterWriter writer = new FilterWriter(dlg.FileName))
                    {
                        // The file uses the invariant culture, so it always writes '.' as the
                        // decimal point. Apply instead writes with the current culture.
                        writer.addLine("# " + componentName + " PEQ filter coefficients, fs = " + sampleRate.ToString(CultureInfo.InvariantCulture) + " Hz, H(z) = (B0 + B1 z^-1 + B2 z^-2) / (1 - A1 z^-1 - A2 z^-2)");
                        for (int i = 0; i < noOfFilters; i++)
                        {
                            double[] c = DesignRow(i, sampleRate);
                            for (int n = 0; n < CoefficientNames.Length; n++)
                                writer.addLine("Inst" + (i + 1) + "_" + CoefficientNames[n] + " = " + c[n].ToString("F10", CultureInfo.InvariantCulture));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception raised while creating or writing the file is shown in a
                    // message box and the dialog stays open.
                    MessageBox.Show(this, ex.Message, "PEQ Message");
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Because btnClose is also the CancelButton, pressing Esc closes the dialog the same
            // way as clicking Close.
            this.Close();
        }
    }
}
