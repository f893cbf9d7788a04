using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace AutoEq_ns
{
    /// <summary>
    /// AutoEq
    /// </summary>
    public class AutoEQ
    {
        #region Public Methods/Events

        /// <summary>
        /// Constructs an AutoEQ object.
        /// </summary>
        public AutoEQ()
        {
            regAddress = new string[NumberOfFilters];
            data = new string[NumberOfFilters, NumberOfInstance];
            outputByteFormat = BytesFormat.TwentyBytes;
            curDir = Environment.CurrentDirectory + Path.DirectorySeparatorChar;
            filtersFile = curDir + filtersFile;
        }

        /// <summary>
        /// Gets the current project directory.
        /// </summary>
        public string CurrentDirectory
        {
            get { return curDir; }
        }

        /// <summary>
        /// Gets or sets the Speaker response file.
        /// </summary>
        public string SpeakerResponseFile
        {
            get { return speakerResponseFile; }
            set { speakerResponseFile = value; }
        }

        /// <summary>
        /// Gets or sets the Speaker response file format type.
        /// </summary>
        public SpeakerResponseFileFormat SpeakerResponseFileFormat
        {
            get { return spkResFormat; }
            set { spkResFormat = value; }
        }

        /// <summary>
        /// Gets or sets the Target response file.
        /// </summary>
        public string TargetResponseFile
        {
            get { return targetResponseFile; }
            set { targetResponseFile = value; }
        }

        /// <summary>
        /// Gets or sets the Sampling rate.
        /// </summary>
        public int SamplingRate
        {
            get { return samplingRate; }
            set { samplingRate = value; }
        }

        /// <summary>
        /// Gets the register address hex value.
        /// </summary>
        /// <param name="index">The position of address required.</param>
        /// <returns>The register address hex value.</returns>
        public string GetHexAddress(int index)
        {
            if (index >= NumberOfFilters) throw new IndexOutOfRangeException();
            return regAddress[index];
        }

        /// <summary>
        /// Sets the register address hex value.
        /// </summary>
        /// <param name="index">The position of the address to be set.</param>
        /// <param name="value">The register address value to be set.</param>
        public void SetHexAddress(int index, string value)
        {
            if (index >= NumberOfFilters) throw new IndexOutOfRangeException();
            regAddress[index] = value;
        }

        /// <summary>
        /// Gets or sets the output bytes format.
        /// </summary>
        public BytesFormat OutputByteFormat
        {
            get { return outputByteFormat; }
            set { outputByteFormat = value; }
        }

        /// <summary>
        /// Get the filter values calculated.
        /// </summary>
        /// <param name="filterAddrIndex">The register address index.</param>
        /// <param name="instNumberIndex">The instruction number index.</param>
        /// <returns>The filter values string.</returns>
        public string GetData(int filterAddrIndex, int instNumberIndex)
        {
            if ((filterAddrIndex >= NumberOfFilters) || (instNumberIndex >= NumberOfInstance))
                throw new IndexOutOfRangeException();

            return data[filterAddrIndex, instNumberIndex];
        }

        /// <summary>
        /// Gets or sets the Raw Filters Data.
        /// If this is set, user must call ParseRawData method for parsing the values.
        /// </summary>
        public string RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        /// <summary>
        /// Parses the Raw Filter Data and extracts the register and filter values.
        /// RawData property should be set before calling this method.
        /// </summary>
        /// <param name="NumberOfFilters">The number of filters to parse.</param>
        /// <returns>Whether raw data was parsed.</returns>
        public bool ParseRawData(int NumberOfFilters)
        {
            if (rawData == string.Empty) return false;

            StringReader read = new StringReader(rawData);
            string value;
            if (outputByteFormat == BytesFormat.FourBytes)
            {
                for (int i = 0; i < NumberOfFilters; i++)
                {
                    for (int j = 0; j < NumberOfInstance; j++)
                    {
                        value = read.ReadLine();
                        this.SplitToSave(value, i, j);
                    }
                }
            }
            else
            {
                for (int i = 0; i < NumberOfFilters; i++)
                {
                    value = read.ReadLine();
                    this.SplitToSave(value, i, 0);
                }
            }

            read.Close();

            return true;
        }
        #endregion

        #region Private Methods

        private void CreateConfigFile()
        {
            StreamWriter write = new StreamWriter(curDir + "registeraddress.cfg");
            if (write != null)
            {
                /// Creates and writes the config file as below.
                //address=0x11,0x21,0x24,0x31,0x41,0x51,0x61
                //output_format=20

                write.Write("address=");
                for (int i = 0; i < NumberOfFilters; i++)
                {
                    write.Write("0x{0}", regAddress[i].ToUpper());
                    if (i < NumberOfFilters - 1) write.Write(",");
                    else write.WriteLine();
                }

                write.Write("output_format={0}\n", (int)outputByteFormat);

                write.Close();
            }
        }

        private void RunApp()
        {
            Process proc = new Process();
            proc.StartInfo.FileName = curDir + "amspkeq" + ".exe";

            proc.StartInfo.WorkingDirectory = curDir;
            proc.StartInfo.Arguments = "-cmd " + samplingRate.ToString()
                                             + " \"" + speakerResponseFile + "\" "
                                             + (spkResFormat == SpeakerResponseFileFormat.ASR ? "asr" : "csv")
                                             + " \"" + filtersFile + "\" \""
                                             + targetResponseFile + "\""
                                             + " -noprompt";
            proc.Start();
            proc.WaitForExit();
        }

        /// <summary>
        /// This method generates a config file,
        /// calls the amspkeq.exe file and
        /// reads the result file as raw data.
        /// </summary>
        /// <returns>Whether the result data was read.</returns>
        public bool ShowDialog()
        {
            this.CreateConfigFile();
            this.RunApp();
            return ReadGeneratedData(false, true);
        }

        private bool ReadGeneratedData(bool parseData, bool saveRawData)
        {
            bool result = false;
            string dumpFile = filtersFile;

            if (!File.Exists(dumpFile))
            {
                return result;
            }
            
            StreamReader read = new StreamReader(dumpFile);

            if (read == null)
                return result;

            string value;
            if (parseData)
            {
                StringWriter rawDataWrite = new StringWriter();
                if (outputByteFormat == BytesFormat.FourBytes)
                {
                    for (int i = 0; i < NumberOfFilters; i++)
                    {
                        for (int j = 0; j < NumberOfInstance; j++)
                        {
                            value = read.ReadLine();
                            if(saveRawData)
                                rawDataWrite.WriteLine(value);
                            this.SplitToSave(value, i, j);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < NumberOfFilters; i++)
                    {
                        value = read.ReadLine();
                        if (saveRawData)
                            rawDataWrite.WriteLine(value);
                        this.SplitToSave(value, i, 0);
                    }
                }

                read.Close();

                if (saveRawData)
                {
                    rawDataWrite.Close();
                    rawData = rawDataWrite.ToString();
                }

                result = true;
            }
            else
            {
                if (saveRawData)
                {
                    rawData = read.ReadToEnd();
                    read.Close();
                    result = true;
                }
            }

            if(File.Exists(dumpFile))
            {
                File.Delete(dumpFile);
            }

            return result;
        }

        private void SplitToSave(string value, int filterAddrIndex, int instNumberIndex)
        {
            char[] separaters = { ' ' };
            string[] tokens;

            if( outputByteFormat == BytesFormat.FourBytes )
            {
                tokens = value.Split(separaters, (int)outputByteFormat + 1, StringSplitOptions.RemoveEmptyEntries);
                data[filterAddrIndex, instNumberIndex] = "0x" + tokens[1] + tokens[2] + tokens[3] + tokens[4];
            }
            else
            {
                tokens = value.Split(separaters, (int)outputByteFormat + 1, StringSplitOptions.RemoveEmptyEntries);
                data[filterAddrIndex, 0] = "0x" + tokens[1] + tokens[2] + tokens[3] + tokens[4];
                data[filterAddrIndex, 1] = "0x" + tokens[5] + tokens[6] + tokens[7] + tokens[8];
                data[filterAddrIndex, 2] = "0x" + tokens[9] + tokens[10] + tokens[11] + tokens[12];
                data[filterAddrIndex, 3] = "0x" + tokens[13] + tokens[14] + tokens[15] + tokens[16];
                data[filterAddrIndex, 4] = "0x" + tokens[17] + tokens[18] + tokens[19] + tokens[20];
            }
        }
        #endregion

        #region Public Static Constants

        /// <summary>
        /// Total number of filters
        /// </summary>
        public static readonly int NumberOfFilters = 7;

        /// <summary>
        /// Total number of instructions required for each filter.
        /// </summary>
        public static readonly int NumberOfInstance = 5;

        #endregion

        #region Public Enumerations Declaration

        /// <summary>
        /// Enumerations for No. of output bytes prompted by Amspkeq.exe
        /// </summary>
        public enum BytesFormat : int
        {
            /// <summary>
            /// 4 bytes
            /// </summary>
            FourBytes = 4,
            /// <summary>
            /// 20 bytes
            /// </summary>
            TwentyBytes = 20
        }

        #endregion

        #region Private Members

        private string[] regAddress;
        private BytesFormat outputByteFormat;
        private string curDir;
        private string[,] data;
        private string filtersFile = "dump.tmp";
        private string speakerResponseFile = "";
        private string targetResponseFile = "";
        private string rawData = "";
        private int samplingRate = 48000;
        private SpeakerResponseFileFormat spkResFormat = SpeakerResponseFileFormat.CSV;

        #endregion
    }
}
