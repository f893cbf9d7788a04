/*
 * Hosts the dialog that builds biquad equalizer filters for one named component from a speaker
 * response and a target response. Settings, loaded response data and the last generated filter
 * text are kept per component name in a static dictionary, so reopening the dialog for the same
 * component restores them. Speaker files in CSV or XLS form are read and rewritten to a
 * communication file that the AutoEQ object reads, while ASR files are handed to it directly. Draw
 * runs the AutoEQ dialog and shows one line per selected filter; Write parses those lines back and
 * stores the address, enable flag and five coefficients of each filter through IPropertyAccess.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using CalteZa.Jaltetro;

namespace AutoEq_ns
{
    public partial class AutoEQGUIForm : Form
    {
        /// <summary>
        /// Key into ExtendedPropertiesCollection and the component whose properties are read and
        /// written.
        /// </summary>
        private string componentName = "";
        IPropertyAccess propAccess = null;
        /// <summary>
        /// Maximum filter count for the component; it must not exceed 7, the length of the address
        /// control arrays below.
        /// </summary>
        private int numberOfFilters = 0;

        /// <summary>
        /// Shared by every instance of the form, so state outlives a single dialog and is looked up
        /// by component name.
        /// </summary>
        public static Dictionary<string, AutoEQPropertiesDescriptor> ExtendedPropertiesCollection =
           new Dictionary<string, AutoEQPropertiesDescriptor>();
        private AutoEQPropertiesDescriptor extendedProperties = null;

        AutoEQ autoEQ = null;
        SpeakerResponse speakerResponseData = null;
        TargetResponse targetResponseData = null;

        private bool filterGenerated = false;
        /// <summary>
        /// Cleared only while the constructor sets the normalize check box, so the handler does not
        /// rewrite the communication file at that point.
        /// </summary>
        bool writeOnNormalizationChecked = true;

        /// <summary>
        /// Index i holds the controls for filter i + 1; filled by InitializeReferences.
        /// </summary>
        TextBox[] filterAddr = new TextBox[7];
        Label[] filterAddrLabel = new Label[7];

        /// <summary>
        /// Both names are joined to autoEQ.CurrentDirectory by plain string concatenation.
        /// </summary>
        private const string targetCommFile = "AutoEQTargetComm.tmp";
        private const string speakerCommFile = "AutoEQSpeakerComm.csv";

        public AutoEQGUIForm(string componentName, IPropertyAccess propAccess, int numberOfFilters)
        { 
            // InitializeReferences must follow InitializeComponent, because it copies the controls
            // that InitializeComponent creates into the arrays.
            InitializeComponent();
            InitializeReferences();
            this.componentName = componentName;
            this.propAccess = propAccess;
            this.numberOfFilters = numberOfFilters;

            autoEQ = new AutoEQ();
            // Force the output format to 20 bytes
            autoEQ.OutputByteFormat = AutoEQ.BytesFormat.TwentyBytes;

            // On first use for a component, default addresses are read from its I2CAddressN
            // properties and new response objects are bound to fresh communication files; later
            // forms for that component reuse the stored objects.
            bool propertyExists = AutoEQGUIForm.ExtendedPropertiesCollection.TryGetValue(componentName, out extendedProperties);
            if (!propertyExists)
            {
                extendedProperties = new AutoEQPropertiesDescriptor();
                extendedProperties.FiltersDefaultAddress = new string[this.numberOfFilters];
                extendedProperties.FiltersAddress = new string[this.numberOfFilters];
                // All filters are selected by default.
                extendedProperties.NumberOfSelectedFilters = this.numberOfFilters;  // Default to max # of filters
                InitializeExtendedPropertiesFiltersAddress();
                extendedProperties.SpeakerResponseData = new SpeakerResponse(this, autoEQ.CurrentDirectory + speakerCommFile);
                extendedProperties.TargetResponseData = new TargetResponse(this, autoEQ.CurrentDirectory + targetCommFile);
                ExtendedPropertiesCollection.Add(componentName, extendedProperties);
            }
            speakerResponseData  = extendedProperties.SpeakerResponseData;
            targetResponseData = extendedProperties.TargetResponseData;
           
            // Pushes the stored addresses into autoEQ and the text boxes; extendedProperties must
            // be assigned before this call.
            SetFiltersAddress(numberOfFilters);

            if (extendedProperties.NormalizeSpeakerResponse)
            {
                // Suppresses the comm-file write in the check box handler, since the non-ASR
                // branch below writes the file with the normalization flag anyway.
                writeOnNormalizationChecked = false;
                normalize1KHzCheckBox.CheckState = CheckState.Checked;
                writeOnNormalizationChecked = true;
            }

            // An empty file name means no speaker response has been chosen, so any stored filter
            // text is dropped too.
            if (extendedProperties.SpeakerResponseFile != string.Empty)
            {
                if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
                {
                    speakerResponseTextBox.Text = extendedProperties.SpeakerResponseFile;
                    drawButton.Enabled = true;
                }
                else
                {
                    // The communication file is regenerated on each opening from the stored
                    // speaker data; if that fails the file choice and filter text are forgotten
                    // and Draw is disabled.
                    if ( speakerResponseData.WriteToCommFile (extendedProperties.NormalizeSpeakerResponse) )
                    {
                        speakerResponseTextBox.Text = extendedProperties.SpeakerResponseFile;
                        drawButton.Enabled = true;
                    }
                    else
                    {
                        extendedProperties.SpeakerResponseFile = string.Empty;
                        drawButton.Enabled = false;
                        extendedProperties.FiltersRawData = string.Empty;
                    }
                }
            }
            else
            {
                drawButton.Enabled = false;
                extendedProperties.FiltersRawData = string.Empty;
            }

            if (extendedProperties.TargetResponseFile != string.Empty)
            {
                targetResponseTextBox.Text = extendedProperties.TargetResponseFile;
            }

            // ASR data is read by autoEQ from the chosen file itself, and normalization does not
            // apply to it; other formats go through the CSV communication file.
            if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
            {
                autoEQ.SpeakerResponseFile = extendedProperties.SpeakerResponseFile;
                autoEQ.SpeakerResponseFileFormat = SpeakerResponseFileFormat.ASR;
                normalize1KHzCheckBox.Enabled = false;
            }
            else
            {
                autoEQ.SpeakerResponseFile = speakerResponseData.CommunicationFile;
                autoEQ.SpeakerResponseFileFormat = SpeakerResponseFileFormat.CSV;
                normalize1KHzCheckBox.Enabled = true;
            }

            autoEQ.TargetResponseFile = targetResponseData.CommunicationFile;

            // Restores filter text kept by FormClosing so Write can be used without drawing again.
            if (extendedProperties.FiltersRawData != string.Empty)
            {
                filtersTextBox.Text = extendedProperties.FiltersRawData;
                filterGenerated = true;
                writeButton.Enabled = true;
                filtersTextBox.Enabled = true;
            }
            else
            {
                filterGenerated = false;
                writeButton.Enabled = false;
                filtersTextBox.Enabled = false;
            }

            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            
            saveFileDialog.Title = "Save Target Response File";
            saveFileDialog.Filter = "Target Response File (*.csv)|*.csv";
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = "";
        }

        /// <summary>
        /// Lets the filter address boxes and labels be handled by index instead of by name.
        /// </summary>
        private void InitializeReferences()
        {
            filterAddr[0] = filter1AddrTextBox;
            filterAddr[1] = filter2AddrTextBox;
            filterAddr[2] = filter3AddrTextBox;
            filterAddr[3] = filter4AddrTextBox;
            filterAddr[4] = filter5AddrTextBox;
            filterAddr[5] = filter6AddrTextBox;
            filterAddr[6] = filter7AddrTextBox;

            filterAddrLabel[0] = filter1AddrLabel;
            filterAddrLabel[1] = filter2AddrLabel;
            filterAddrLabel[2] = filter3AddrLabel;
            filterAddrLabel[3] = filter4AddrLabel;
            filterAddrLabel[4] = filter5AddrLabel;
            filterAddrLabel[5] = filter6AddrLabel;
            filterAddrLabel[6] = filter7AddrLabel;
        }

        /// <summary>
        /// Reads the model's SamplingRate property; a converted value of zero or less falls back to
        /// 48000.
        /// </summary>
        private int GetSamplingRate()
        {
            string samplingRateStr = propAccess.GetPropertyValue("Model", "SamplingRate");
            int samplingRateInt = SamplingRateConverter.ToInt32(samplingRateStr);
            return (samplingRateInt > 0 ? samplingRateInt : 48000);
        }

        /// <summary>
        /// startFilter and numOfFilters are both 1-based filter numbers, the second inclusive:
        /// EnableFilters(4, 7, false) changes array slots 3 to 6. A start above the end changes
        /// nothing.
        /// </summary>
        private void EnableFilters(int startFilter, int numOfFilters, bool enable)
        {
            for (int i = startFilter - 1; i < numOfFilters; i++)
            {
                filterAddr[i].Enabled = enable;
                filterAddrLabel[i].Enabled = enable;
            }
        }

        private void ShowFilters(int startFilter, int numOfFilters, bool visible)
        {
            for (int i = startFilter - 1; i < numOfFilters; i++)
            {
                filterAddr[i].Visible = visible;
                filterAddrLabel[i].Visible = visible;
            }
        }

        /// <summary>
        /// Keeps the three copies of an address in step: the one autoEQ uses, the saved one and the
        /// one shown.
        /// </summary>
        private void ChangeFilterAddress(int filterNumber, string address)
        {
            int i = filterNumber - 1;
            autoEQ.SetHexAddress(i, address);
            extendedProperties.FiltersAddress[i] = address;  // Save it
            filterAddr[i].Text = address;
        }

        /// <summary>
        /// Property values are decimal; they are stored as upper-case hex strings both as the
        /// defaults and as the current addresses.
        /// </summary>
        private void InitializeExtendedPropertiesFiltersAddress()
        {
            string addr = "";
            for (int i = 1; i <= numberOfFilters; i++)
            {
                addr = propAccess.GetPropertyValue(componentName, "I2CAddress" + i);
                addr = Util.ConvertDecToHexString(addr).ToUpper();
                extendedProperties.FiltersDefaultAddress[i - 1] = addr;
                extendedProperties.FiltersAddress[i - 1] = addr;
            }
        }

        private void SetFiltersDefaultAddress(int numOfFilters)
        {
            for (int i = 1; i <= numOfFilters; i++)
            {
                ChangeFilterAddress(i, extendedProperties.FiltersDefaultAddress[i-1]);
            }
        }

        /// <summary>
        /// Unlike ChangeFilterAddress this does not update the saved addresses, because they are
        /// its source.
        /// </summary>
        private void SetFiltersAddress(int numOfFilters)
        {
            string addr = "";
            for (int i = 0; i < numOfFilters; i++)
            {
                addr = extendedProperties.FiltersAddress[i];
                autoEQ.SetHexAddress(i,addr);
                filterAddr[i].Text = addr;
            }
        }

        /// <summary>
        /// Items "1" to numberOfFilters map index k to k + 1 filters; setting SelectedIndex raises
        /// SelectedIndexChanged, which enables the matching address boxes.
        /// </summary>
        private void AutoEQGUIForm_Load(object sender, EventArgs e)
        {
            // Setup # of Filters combo box
            for (int i = 0; i < numberOfFilters; i++)
                numFiltersComboBox.Items.Add((i + 1).ToString());
            numFiltersComboBox.SelectedIndex = extendedProperties.NumberOfSelectedFilters - 1;
            ShowFilters(1, numberOfFilters, true);

            // Done on Load rather than in the constructor, after the controls are set up.
            autoEQ.SamplingRate = GetSamplingRate();
        }

        /// <summary>
        /// The extension, compared in lower case, picks the reader: .csv and .xls load points into
        /// speakerResponseData, .asr is only accepted and not read here, and any other extension
        /// fails. Loaded CSV or XLS data is then written to the communication file with the current
        /// normalization, and fileFormat becomes CSV. Returns false, after showing an error box,
        /// when reading or writing fails.
        /// </summary>
        private bool ReadSpeakerResponseFile(string path, ref SpeakerResponseFileFormat fileFormat)
        {
            List<SpeakerCurvePoint> curvePoints = null;
            bool result = false;

            string ext = Path.GetExtension(path).ToLower();
            if (ext == ".csv")
            {
                result = speakerResponseData.ReadFromCsvFile(path);
            }
            else if (ext == ".xls")
            {
                if ((curvePoints = speakerResponseData.Read(path)) != null)
                {
                    speakerResponseData.CurvePoints = curvePoints;
                    result = true;
                }
            }
            else if (ext == ".asr")
            {
                fileFormat = SpeakerResponseFileFormat.ASR;
                result = true;
            }

            // fileFormat comes in as CSV from the caller, so this branch covers every successful
            // non-ASR read, including XLS.
            if (result && (fileFormat != SpeakerResponseFileFormat.ASR))
            {
                result = speakerResponseData.WriteToCommFile(extendedProperties.NormalizeSpeakerResponse);
                fileFormat = SpeakerResponseFileFormat.CSV;
            }

            if (!result)
            {
                MessageBox.Show(this, "Failed load speaker response file. The file's data may not in correct format.",
                    this.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return result;
        }

        /// <summary>
        /// On a failed read the method returns before touching the saved file name, format or
        /// controls, so the previous choice stays in effect.
        /// </summary>
        private void browseSpeakerButton_Click(object sender, EventArgs e)
        {
            SpeakerResponseFileFormat fileFormat = SpeakerResponseFileFormat.CSV;
            openFileDialog.Title = "Select Speaker Response File";
            openFileDialog.Filter = "Speaker Response File [CSV] (*.csv)|*.csv" +
                             "|Speaker Response File [XLS] (*.xls)|*.xls" +
                             "|Speaker Response File [ASR] (*.asr)|*.asr";
            openFileDialog.DefaultExt = "csv";
            openFileDialog.FileName = "";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!ReadSpeakerResponseFile(openFileDialog.FileName, ref fileFormat))
                    return;

                extendedProperties.SpeakerResponseFile = openFileDialog.FileName;
                extendedProperties.SpeakerResponseFileFormat = fileFormat;
                speakerResponseTextBox.Text = openFileDialog.FileName;
                autoEQ.SpeakerResponseFileFormat = fileFormat;
                drawButton.Enabled = true;

                // Matches the constructor's rule: ASR files go to autoEQ directly with
                // normalization disabled; others go through the communication file.
                if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
                {
                    autoEQ.SpeakerResponseFile = openFileDialog.FileName;
                    normalize1KHzCheckBox.Enabled = false;
                }
                else
                {
                    autoEQ.SpeakerResponseFile = speakerResponseData.CommunicationFile;
                    normalize1KHzCheckBox.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The file name is recorded only when the CSV read succeeds; a failed read shows no
        /// message here.
        /// </summary>
        private void browseTargetButton_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Select Target Response File";
            openFileDialog.Filter = "Target Response File (*.csv)|*.csv";
            openFileDialog.FileName = "";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (targetResponseData.ReadFromCsvFile(openFileDialog.FileName))
                {
                    extendedProperties.TargetResponseFile = openFileDialog.FileName;
                    targetResponseTextBox.Text = extendedProperties.TargetResponseFile;
                }
            }
        }

        private void resetTargetButton_Click(object sender, EventArgs e)
        {
            extendedProperties.TargetResponseFile = "";
            targetResponseTextBox.Text = "";
            targetResponseData.ResetCurveParams();
        }

        /// <summary>
        /// Curve parameters are sent to autoEQ before the dialog and read back only when it returns
        /// true, so a cancelled dialog leaves them unchanged.
        /// </summary>
        private void drawButton_Click(object sender, EventArgs e)
        {
            targetResponseData.SendCurveParams();

            // The box is cleared even if the dialog is cancelled.
            filtersTextBox.Text = "";
            if (autoEQ.ShowDialog())
            {
                StringReader stringReader = new StringReader(autoEQ.RawData);
                // One line is taken per selected filter; ReadLine returns null past the end of
                // RawData, which appends an empty line.
                for (int i = 1; i <= extendedProperties.NumberOfSelectedFilters; i++)
                {
                    filtersTextBox.AppendText(stringReader.ReadLine() + Environment.NewLine);
                }
                stringReader.Close();

                filterGenerated = true;
                writeButton.Enabled = true;
                filtersTextBox.Enabled = true;

                targetResponseData.ReceiveCurveParams();
            }
        }

        /// <summary>
        /// The displayed text is parsed back into autoEQ, then inside BeginUpdate/EndUpdate each
        /// selected filter N gets its address (hex text converted to decimal), InstN_I2C_Write set
        /// to On and InstN_B0, _B1, _B2, _A1, _A2 from GetData columns 0 to 4. Filters above the
        /// selected count get InstN_I2C_Write set to Off. With 3 of 5 selected, Inst1 to Inst3 are
        /// written and Inst4 and Inst5 are switched off. Any exception is reported as a format
        /// error.
        /// </summary>
        private void writeButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (filterGenerated && (filtersTextBox.Text!=string.Empty) )
                {
                    string instance = "Inst";
                    // Empty, so property names end right after the coefficient name, for example
                    // Inst2_B1.
                    string blockStr = "";

                    autoEQ.RawData = filtersTextBox.Text;
                    autoEQ.ParseRawData(extendedProperties.NumberOfSelectedFilters);

                    propAccess.BeginUpdate();

                    for (int i = 1; i <= extendedProperties.NumberOfSelectedFilters; i++)
                    {
                        propAccess.SetPropertyValue(componentName, "I2CAddress" + i, Util.ConvertHexToDecString(filterAddr[i-1].Text));
                       
                        propAccess.SetPropertyValue(componentName, instance + i + "_I2C_Write", "On");
                        propAccess.SetPropertyValue(componentName, instance + i + "_B0" + blockStr, autoEQ.GetData(i - 1, 0));
                        propAccess.SetPropertyValue(componentName, instance + i + "_B1" + blockStr, autoEQ.GetData(i - 1, 1));
                        propAccess.SetPropertyValue(componentName, instance + i + "_B2" + blockStr, autoEQ.GetData(i - 1, 2));
                        propAccess.SetPropertyValue(componentName, instance + i + "_A1" + blockStr, autoEQ.GetData(i - 1, 3));
                        propAccess.SetPropertyValue(componentName, instance + i + "_A2" + blockStr, autoEQ.GetData(i - 1, 4));
                    }

                    for (int i = (extendedProperties.NumberOfSelectedFilters + 1); i <= numberOfFilters; i++)
                    {
                        propAccess.SetPropertyValue(componentName, instance + i + "_I2C_Write", "Off");                       
                    }

                      
                    propAccess.EndUpdate(componentName);

                    MessageBox.Show(this, "Filters have been written to the property successfully.", 
                                     this.Text, MessageBoxButtons.OK);
                }
                else
                {
                    MessageBox.Show(this, "Generated Filters box is empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Failed to write filters to the property. The format may have been modified incorrectly.",
                    this.Text + " [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// An empty box leaves the previously saved filter text in place.
        /// </summary>
        private void AutoEQGUIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (filtersTextBox.Text != string.Empty)
                extendedProperties.FiltersRawData = filtersTextBox.Text;
        }

        private void saveTargetButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (targetResponseData.WriteToCsvFile(saveFileDialog.FileName))
                {
                    MessageBox.Show(this, "Target response data have been saved successfully.",
                       this.Text, MessageBoxButtons.OK);
                }
            }
        }

        /// <summary>
        /// Wired to the Click event. The communication file is rewritten only when a speaker file
        /// is shown; for ASR files the box is disabled.
        /// </summary>
        private void normalize1KHzCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            extendedProperties.NormalizeSpeakerResponse = (normalize1KHzCheckBox.CheckState == CheckState.Checked);
            if (writeOnNormalizationChecked && speakerResponseTextBox.Text!=string.Empty)
                speakerResponseData.WriteToCommFile(extendedProperties.NormalizeSpeakerResponse); 
        }

        /// <summary>
        /// Selected index k means k + 1 active filters: address boxes 1 to k + 1 are enabled and
        /// the rest, up to numberOfFilters, disabled.
        /// </summary>
        private void numFiltersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableFilters(1, numFiltersComboBox.SelectedIndex + 1, true);
            EnableFilters(numFiltersComboBox.SelectedIndex + 2, numberOfFilters, false);
            extendedProperties.NumberOfSelectedFilters = numFiltersComboBox.SelectedIndex + 1;
        }

        /// <summary>
        /// Restores defaults for all numberOfFilters filters, including ones not selected.
        /// </summary>
        private void resetFiltersAddrButton_Click(object sender, EventArgs e)
        {
            SetFiltersDefaultAddress(numberOfFilters);
        }

        // for the hex character A-F, a-f & 0-9
        private bool ValidateHexChar(int ch)
        {
            if ((ch >= (int)'A' && ch <= (int)'F') || (ch >= (int)'a' && ch <= (int)'f'))
                return true;

            if (ch >= (int)'0' && ch <= (int)'9')
                return true;

            return false;
        }

        /// <summary>
        /// Backspace passes through, hex digits are upper-cased and any other key is swallowed;
        /// together with MaxLength of 2 this limits typed input to two hex digits.
        /// </summary>
        private void filtersAddrTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Back)  // Backspace
                return;

            if (ValidateHexChar(e.KeyChar))
            {
                e.KeyChar = Char.ToUpper(e.KeyChar);
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each address box's Tag holds its filter number from "1" to "7". An empty box keeps its
        /// old saved address and focus is sent back to it; otherwise the typed value is applied
        /// everywhere through ChangeFilterAddress.
        /// </summary>
        private void filtersAddrTextBox_Leave(object sender, EventArgs e)
        {
            TextBox item = (TextBox)sender;
            int filterNumber = int.Parse((string)item.Tag);
            if (item.Text == string.Empty)
            {
                MessageBox.Show(this, "Filter address must be set.", this.Text, MessageBoxButtons.OK);
                item.Focus();

            }
            else
            {
                this.ChangeFilterAddress(filterNumber, item.Text);
            }
        }
    }
}
