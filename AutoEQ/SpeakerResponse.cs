using System;
using System.IO;

namespace AutoEq_ns
	{
    /// <summary>
    /// Represents speaker response and related functionality.
    /// </summary>
    public class SpeakerResponse:ExcelReader
    {
        const double closestNormalize1KHzValueRange = 5;

        System.Windows.Forms.Form parent = null;
        private string commFile = "";
        private System.Collections.Generic.List<SpeakerCurvePoint> points = null;
        private double normalize1KHzValue = 0.0;
        private bool hasNormailzeValue = false;

        #region Public Methods
        /// <summary>
        /// Constructs SpeakerResponse object.
        /// </summary>
        /// <param name="parent">The form which is calling.</param>
        /// <param name="commFile">The .asr file to save the response.</param>
        public SpeakerResponse(System.Windows.Forms.Form parent, string commFile)
        {
            this.parent = parent;
            this.commFile = commFile;
            this.points = new System.Collections.Generic.List<SpeakerCurvePoint>();
        }

        /// <summary>
        /// Sets the points of response.
        /// </summary>
        public System.Collections.Generic.List<SpeakerCurvePoint> CurvePoints
        {
            get { return points; }
            set { 
                points = value;
                this.CalculateNormalizeValue();
            }
        }

        /// <summary>
        /// Sets the .asr EQ file to save the response.
        /// </summary>
        public string CommunicationFile
        {
            get { return commFile; }
            set { commFile = value; }
        }

        /// <summary>
        /// Calculates normalize value for speaker response.
        /// The normalize value is the value at the 1KHz or the point closest to 1KHz (with limited range).
        /// </summary>
        /// <returns>Whether the value exists or not.</returns>
        public Boolean CalculateNormalizeValue()
        {
            hasNormailzeValue = false;
            normalize1KHzValue = 0.0;

            double normalize1KHzClosestValue = 0.0;
            double closestDistance = double.MaxValue;

            if (points != null && points.Count > 0)
            {
                // First assume the first speaker point value is the normalize value.
                normalize1KHzClosestValue = points[0].Gain;
                closestDistance = Math.Abs(points[0].Frequency - 1000.0);

                foreach (SpeakerCurvePoint point in points)
                {
                    if (point.Frequency == 1000.0)
                    {
                        normalize1KHzValue = point.Gain;
                        hasNormailzeValue = true;
                        break;
                    }

                    double freqDistance = Math.Abs(point.Frequency - 1000.0);

                    if (freqDistance < closestDistance)
                    {
                        closestDistance = freqDistance;
                        normalize1KHzClosestValue = point.Gain;
                    }
                }
            }

            if (!(hasNormailzeValue) && closestDistance <= closestNormalize1KHzValueRange)
            {
                // Use the closest value found within limited range.
                normalize1KHzValue = normalize1KHzClosestValue;
                hasNormailzeValue = true;
            }

            return hasNormailzeValue;
        }

        /// <summary>
        /// Try get the normalize value, call this instead of CalculateNormalizeValue.
        /// This will return the normalize value if exist, otherwise try generating one.
        /// </summary>
        /// <param name="value">The value found, 0.0 if not found.</param>
        /// <returns>Whether the value exists or not.</returns>
        public Boolean TryGetNormalizeValue(out double value)
        {
            if (hasNormailzeValue)
                value = normalize1KHzValue;
            else if (CalculateNormalizeValue())
                value = normalize1KHzValue;
            else
                value = 0.0;

            return hasNormailzeValue;
        }

        /// <summary>
        /// Gets true if normalize value exists.
        /// </summary>
        public Boolean HasNormalizeValue
        {
            get { return hasNormailzeValue; }
        }

        /// <summary>
        /// Reads speaker response from CSV file.
        /// </summary>
        /// <param name="path">The file path.</param>
        /// <returns>Whether the read is successful or not.</returns>
        public Boolean ReadFromCsvFile(String path)
        {
            StreamReader read = null;
            Boolean status = false;
            String sLine = "";
            SpeakerCurvePoint point;

            try
            {
                read = new StreamReader(path);

                points = new System.Collections.Generic.List<SpeakerCurvePoint>();
                
                while (true)
                {
                    sLine = read.ReadLine();
                    if (sLine == null)
                        break;

                    if (SpeakerCurvePoint.TryParse(sLine, out point))
                        points.Add(point);
                }

                this.CalculateNormalizeValue();

                status = true;
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(parent, "Failed to read speaker response data.", 
                    parent.Text + " [Error]",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if (read != null)
                    read.Close();
            }

            return status;
        }

        /// <summary>
        /// Writes speaker response to .ASR file format.
        /// </summary>
        /// <param name="doNormalization">Whether to do normalization or not while writing.</param>
        /// <returns>whether the writing is  sucessful or not.</returns>
        public Boolean WriteToCommFile(Boolean doNormalization)
        {
            if (points == null)
                return false;

            doNormalization = hasNormailzeValue ? doNormalization : false;

            StreamWriter write = null;
            Boolean status = false;
            int countPoints = points.Count;
            SpeakerCurvePoint normalizedResult = new SpeakerCurvePoint();

            try
            {
                write = new StreamWriter(commFile);

                for (int i = 0; i < countPoints; i++)
                {
                    if (doNormalization)
                    {
                        normalizedResult = new SpeakerCurvePoint(points[i].Frequency, points[i].Gain - normalize1KHzValue);
                    }
                    else
                        normalizedResult = points[i];

                    write.WriteLine(normalizedResult.ToString());
                }

                status = true;
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show(parent, "Failed to write speaker response data.", 
                    parent.Text + " [Error]" ,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                if(write != null)
                    write.Close();
            }

            return status;
        }

        #endregion
    }
}
