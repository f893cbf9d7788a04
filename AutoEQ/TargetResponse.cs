/*
 * Holds a seven-point target curve and moves it between memory and text files. TargetResponse
 * keeps the points, a target input mode and a gain clamping value. SendCurveParams and
 * ReceiveCurveParams write and read the communication file given to the constructor.
 * WriteToCsvFile and ReadFromCsvFile exchange just the points with a caller-chosen file. Each
 * point line is "freq, gain", produced by ToString and read back by TargetCurvePoint.Parse, and
 * every file method reports failure through a message box and returns false instead of throwing.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

namespace AutoEq_ns
{
    /// <summary>
    /// A point with fractional frequency and gain, as read from a workbook; its text form is "freq,
    /// gain" in invariant culture.
    /// </summary>
    public struct SpeakerCurvePoint
    {
        public SpeakerCurvePoint(double freq, double gain)
        {
            Frequency = freq;
            Gain = gain;
        }
        /// <summary>
        /// Splits only on commas and scans the pieces. The first piece that parses becomes the
        /// frequency, the next one becomes the gain, and pieces that fail are skipped, so "x, 100,
        /// -3.5" gives (100, -3.5) and true. With fewer than two numbers it returns false, and each
        /// missing part is 0.
        /// </summary>
        public static bool TryParse(string value, out SpeakerCurvePoint point)
        {
            char[] delim = { ',' };
            string[] strArr = null; 
            int count = 0;
            double freq = 0, gain = 0;

            strArr = value.Split(delim);
            for (int index = 0; index < strArr.Length; ++index)
            {
                switch (count)
                {
                    case 0:
                        // Float allows the leading space left by the split, so " -3.5" still
                        // parses. A thousands separator cannot appear, because commas were already
                        // split out.
                        if (double.TryParse(strArr[index], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out freq))
                            count++;
                        break;
                    case 1:
                        if (double.TryParse(strArr[index], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out gain))
                            count++;
                        break;
                }

                if (count > 1)
                    break;
            }

            point = new SpeakerCurvePoint(freq, gain);
            return (count > 1);
        }
        /// <summary>
        /// The success flag is ignored, so bad text yields a point holding zeros rather than an
        /// error.
        /// </summary>
        public static SpeakerCurvePoint Parse(string value)
        {
            SpeakerCurvePoint p;
            TryParse(value, out p);
            return p;
        }
        public override string ToString()
        {
            return Frequency.ToString(CultureInfo.InvariantCulture) + ", " + Gain.ToString(CultureInfo.InvariantCulture);
        }

        public double Frequency;
        public double Gain;
    };

    /// <summary>
    /// An integer point; seven of these make up the curve held by TargetResponse.
    /// </summary>
    public struct TargetCurvePoint
    {
        public TargetCurvePoint(int freq, int gain)
        {
            Frequency = freq;
            Gain = gain;
        }
        /// <summary>
        /// Splitting on commas and spaces turns "80, 0" into "80", "" and "0"; the empty piece
        /// fails and is skipped, giving (80, 0). Parsing uses the current culture and accepts no
        /// fraction, so in "80.5, 3" the first piece fails, 3 becomes the frequency and the gain
        /// stays 0. It never signals failure, and missing numbers are 0.
        /// </summary>
        public static TargetCurvePoint Parse(string value)
        {
            char[] delim = { ',', ' ' };
            string[] strArr = null;
            int count = 0;
            int freq = 0, gain = 0;

            strArr = value.Split(delim);
            for (int index = 0; index < strArr.Length; ++index)
            {
                switch (count)
                {
                    case 0:
                        if (int.TryParse(strArr[index], out freq))
                            count++;
                        break;
                    case 1:
                        if (int.TryParse(strArr[index], out gain))
                            count++;
                        break;
                }

                if (count > 1)
                    break;
            }

            return new TargetCurvePoint(freq, gain);
        }
        public override string ToString()
        {
            return Frequency.ToString() + ", " + Gain.ToString();
        }

        public int Frequency;
        public int Gain;
    };

    public class TargetResponse
    {
        /// <summary>
        /// The number of lines every curve read and write loops over; ResetCurveParams builds
        /// exactly this many entries.
        /// </summary>
        public const int CurveParamsCount = 7;
        /// <summary>
        /// commFile is only stored here and is opened anew on each send or receive. The curve
        /// starts with the defaults from ResetCurveParams.
        /// </summary>
        public TargetResponse(Form parent, string commFile)
        {
            this.parent = parent;
            this.commFile = commFile;
            ResetCurveParams();
        }

        public AutoEQTargetInput TargetInput
        {
            set
            {
                targetInput = value;
            }
            get
            {
                return targetInput;
            }
        }
        public string CommunicationFile
        {
            get
            {
                return commFile;
            }
        }
        /// <summary>
        /// Returns the live array, so callers can edit points in place. ResetCurveParams replaces
        /// the array, and a reference taken earlier then no longer matches this object's curve.
        /// </summary>
        public TargetCurvePoint[] CurveParams
        {
            get
            {
                return curveParams;
            }
        }

        /// <summary>
        /// Frequencies run from 80 to 20000 with every gain 0, and the mode returns to ZeroCurve.
        /// gainClampingValue is left unchanged.
        /// </summary>
        public void ResetCurveParams()
        {
            curveParams = new TargetCurvePoint[] {
                new TargetCurvePoint(80, 0), new TargetCurvePoint(200, 0), 
                new TargetCurvePoint(512, 0), new TargetCurvePoint(1280, 0),
                new TargetCurvePoint(3200, 0), new TargetCurvePoint(8000, 0),
                new TargetCurvePoint(20000, 0) };
            targetInput = AutoEQTargetInput.ZeroCurve;
        }

        public bool SendCurveParams()
        {
            StreamWriter sw = null;
            bool res = false;

            try
            {
                sw = new StreamWriter(commFile);
                string str = "";
                switch (targetInput)
                {
                    case AutoEQTargetInput.ZeroCurve:
                        str = AutoEQTargetInputString.ZeroCurve;
                        break;
                    case AutoEQTargetInput.UserCurve:
                        str = AutoEQTargetInputString.UserCurve;
                        break;
                    case AutoEQTargetInput.SavedCurve:
                        str = AutoEQTargetInputString.SavedCurve;
                        break;
                }
                sw.WriteLine(str);
                sw.WriteLine(gainClampingValue.ToString());
                for (int index = 0; index < CurveParamsCount; ++index)
                {
                    sw.WriteLine(curveParams[index].ToString());
                }
                res = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to send target response data.", parent.Text + " [Error]",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }

            return res;
        }

        /// <summary>
        /// Expects the layout written by SendCurveParams, and an unrecognised first line leaves the
        /// mode unchanged. Points are overwritten one by one, so a file cut short after three
        /// points leaves the new mode, the new clamping value and the first three points in place
        /// even though false is returned.
        /// </summary>
        public bool ReceiveCurveParams()
        {
            StreamReader sr = null;
            bool res = false;
            string str = "";

            try
            {
                sr = new StreamReader(commFile);
                str = sr.ReadLine();
                if (str == null)
                    throw new Exception("File is empty.");

                if (str == AutoEQTargetInputString.ZeroCurve)
                    targetInput = AutoEQTargetInput.ZeroCurve;
                else if (str == AutoEQTargetInputString.UserCurve)
                    targetInput = AutoEQTargetInput.UserCurve;
                else if (str == AutoEQTargetInputString.SavedCurve)
                    targetInput = AutoEQTargetInput.SavedCurve;

                str = sr.ReadLine();
                // Convert.ToInt32 gives 0 for a missing line, so a one-line file gets past this
                // step and then fails at the first point. A non-integer line throws here and ends
                // the read.
                gainClampingValue = Convert.ToInt32(str);
                for (int index = 0; index < CurveParamsCount; ++index)
                {
                    str = sr.ReadLine();
                    if (str == null)
                        throw new Exception("File is empty or does not have complete data.");

                    curveParams[index] = TargetCurvePoint.Parse(str);
                }
                res = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to receive target response data.", parent.Text + " [Error]",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            return res;
        }

        /// <summary>
        /// Reads the first seven lines as points and ignores anything after them. The mode changes
        /// to UserCurve only after all seven lines are read, but a shorter file leaves the earlier
        /// points already replaced.
        /// </summary>
        public bool ReadFromCsvFile(string path)
        {
            StreamReader sr = null;
            bool res = false;
            string str = "";

            try
            {
                sr = new StreamReader(path);
                for (int index = 0; index < CurveParamsCount; ++index)
                {
                    str = sr.ReadLine();
                    if (str == null)
                        throw new Exception("File is empty or does not have complete data.");

                    curveParams[index] = TargetCurvePoint.Parse(str);
                }
                targetInput = AutoEQTargetInput.UserCurve;
                res = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to read target response data.", parent.Text + " [Error]",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            return res;
        }

        /// <summary>
        /// Writes only the seven point lines, with no mode or clamping value, which is the form
        /// ReadFromCsvFile reads back.
        /// </summary>
        public bool WriteToCsvFile(string path)
        {
            StreamWriter sw = null;
            bool res = false;

            try
            {
                sw = new StreamWriter(path);
                for (int index = 0; index < CurveParamsCount; ++index)
                {
                    sw.WriteLine(curveParams[index].ToString());
                }
                res = true;
            }
            catch (Exception)
            {
                MessageBox.Show(parent, "Failed to write target response data.", parent.Text + " [Error]",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }

            return res;
        }

        /// <summary>
        /// Owns the error message boxes, and its Text also forms their title.
        /// </summary>
        private Form parent = null;
        private string commFile = "";
        private AutoEQTargetInput targetInput = AutoEQTargetInput.ZeroCurve;
        private TargetCurvePoint[] curveParams = null;
        /// <summary>
        /// Set only by ReceiveCurveParams and written out by SendCurveParams; nothing else in this
        /// class changes it.
        /// </summary>
        private int gainClampingValue = 0;
    };
}
