/*
 * Reads frequency and gain pairs from the first two columns of the sheet named sheet1 in a binary
 * Excel workbook. The results go either into a list of SpeakerCurvePoint values or out to a text
 * file with one "freq, gain" line per point. Read and ReadAndWrite both go through OpenSheet and
 * walk every row. A row is kept only when both cells are present and come back as double or int.
 * Neither call holds a reader past its return, so the dispose pattern has nothing to release and
 * only sets the flag.
 */
using System;
using ExcelDataReader;
using System.Collections.Generic;
using System.IO;

namespace AutoEq_ns
{
    public class ExcelReader : IDisposable
    {
        public ExcelReader()
        {
        }

        // Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing argument changes nothing, because Read and ReadAndWrite each close their
        /// reader in their own finally block.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Each Read opens and closes its own sheet reader, so nothing is held here.
            }
            disposed = true;
        }

        ~ExcelReader()
        {
            Dispose(false);
        }

        /// <summary>
        /// Opens the .xls workbook and moves to the sheet named sheet1 (case ignored); throws
        /// when there is none.
        /// </summary>
        private static IExcelDataReader OpenSheet(string path)
        {
            IExcelDataReader reader = ExcelReaderFactory.CreateBinaryReader(File.OpenRead(path));
            // reader.Name is the current sheet and NextResult moves to the next one. The reader is
            // closed here before throwing because the caller's variable is still null, so its
            // finally block could not close it.
            while (!string.Equals(reader.Name, sheetName, StringComparison.OrdinalIgnoreCase))
            {
                if (!reader.NextResult())
                {
                    reader.Close();
                    throw new InvalidDataException("No sheet named " + sheetName + " in " + path);
                }
            }
            return reader;
        }

        /// <summary>
        /// Returns null when the file is missing or when opening or reading throws. Otherwise it
        /// returns a list in sheet row order, which is empty if no row qualifies.
        /// </summary>
        public List<SpeakerCurvePoint> Read(string path)
        {
            if (!File.Exists(path))
                return null;

            List<SpeakerCurvePoint> curvePoints = null;
            IExcelDataReader reader = null;

            try
            {
                curvePoints = new List<SpeakerCurvePoint>();

                // Only the sheet named sheet1 is read. The first row counts as data, so a text
                // header row is dropped by the type checks below.
                reader = OpenSheet(path);

                while (reader.Read())
                {
                    // An empty cell in either column skips only that row, so gaps in the sheet do
                    // not end the read.
                    if (reader.IsDBNull(0) || reader.IsDBNull(1))
                        continue;

                    object freqObj = reader.GetValue(0);
                    object gainObj = reader.GetValue(1);
                    // A row holding 100 and -3.5 becomes the point (100, -3.5). A header row such
                    // as Freq and Gain comes back as strings and is skipped.
                    if (freqObj is double || freqObj is int)
                    {
                        if (gainObj is double || gainObj is int)
                        {
                            curvePoints.Add(new SpeakerCurvePoint(Convert.ToDouble(freqObj), Convert.ToDouble(gainObj)));
                        }
                    }
                }
            }
            catch (Exception)
            {
                curvePoints = null;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            return curvePoints;
        }

        /// <summary>
        /// Any exception is swallowed and false is returned. True comes back only after every row
        /// has been read.
        /// </summary>
        public bool ReadAndWrite(string inputFile, string outputFile)
        {
            if (!File.Exists(inputFile))
                return false;

            IExcelDataReader reader = null;
            bool res = false;
            StreamWriter sw = null;

            try
            {
                reader = OpenSheet(inputFile);
                sw = new StreamWriter(outputFile);

                while (reader.Read())
                {
                    if (reader.IsDBNull(0) || reader.IsDBNull(1))
                        continue;

                    object freqObj = reader.GetValue(0);
                    object gainObj = reader.GetValue(1);
                    if (freqObj is double || freqObj is int)
                    {
                        if (gainObj is double || gainObj is int)
                        {
                            // ToString writes invariant-culture text, so 1.5 is written with a dot
                            // whatever the machine's culture is.
                            sw.WriteLine((new SpeakerCurvePoint(Convert.ToDouble(freqObj), Convert.ToDouble(gainObj))).ToString());
                        }
                    }
                }
                res = true;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (sw != null)
                    sw.Close();
            }

            return res;
        }

        /// <summary>
        /// ExcelDataReader reads Excel 97-2003 (.xls) workbooks without any installed provider.
        /// </summary>
        private const string sheetName = "sheet1";
        private bool disposed = false;
    };
}
