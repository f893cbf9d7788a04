using System;
using System.Data.OleDb;
using System.Collections.Generic;
using System.IO;

namespace AutoEq_ns
{
    public class ExcelReader : IDisposable
    {
        public ExcelReader()
        {
            // The command is created from this connection, so it follows every later
            // ConnectionString change.
            conn = new OleDbConnection();
            cmd = conn.CreateCommand();
        }

        // Implement IDisposable.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed objects are released only when called from Dispose; the finalizer path leaves
        /// them to their own finalizers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    cmd.Dispose();
                }
            }
            disposed = true;
        }

        ~ExcelReader()
        {
            Dispose(false);
        }

        private static string BuildConnectionString(string path)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = dbProvider;
            builder.DataSource = path;
            builder["Extended Properties"] = connStringExtendedProperties;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Returns null when the file is missing or any error occurs, and an empty list when no row
        /// holds two numbers. The connection is closed afterwards, so Read can be called again.
        /// </summary>
        public List<SpeakerCurvePoint> Read(string path)
        {
            if (!File.Exists(path))
                return null;

            List<SpeakerCurvePoint> curvePoints = null;
            OleDbDataReader reader = null;

            try
            {
                curvePoints = new List<SpeakerCurvePoint>();
                conn.ConnectionString = BuildConnectionString(path);
                conn.Open();

                // Only the sheet named sheet1 is read. With HDR=NO the first row counts as data,
                // so a text header row is dropped by the type checks below.
                cmd.CommandText = "SELECT * FROM [sheet1$];";
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    // Column 0 is frequency and column 1 is gain; rows with an empty or
                    // non-numeric cell in either are skipped.
                    if (reader.IsDBNull(0) || reader.IsDBNull(1))
                        continue;

                    object freqObj = reader.GetValue(0);
                    object gainObj = reader.GetValue(1);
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

                if (conn != null)
                    conn.Close();
            }

            return curvePoints;
        }

        /// <summary>
        /// Writes each point as a "frequency, gain" line, replacing outputFile. Errors are
        /// swallowed and give false, and the output may then be partial.
        /// </summary>
        public bool ReadAndWrite(string inputFile, string outputFile)
        {
            if (!File.Exists(inputFile))
                return false;

            OleDbDataReader reader = null;
            bool res = false;
            StreamWriter sw = null;

            try
            {
                conn.ConnectionString = BuildConnectionString(inputFile);
                conn.Open();

                cmd.CommandText = "SELECT * FROM [sheet1$];";
                reader = cmd.ExecuteReader();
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
                if (conn != null)
                    conn.Close();
            }

            return res;
        }

        /// <summary>
        /// Jet 4.0 with Excel 8.0 opens .xls workbooks and is available only to 32-bit processes.
        /// </summary>
        private const string dbProvider = "Microsoft.Jet.OLEDB.4.0";
        private const string connStringExtendedProperties = "Excel 8.0;HDR=NO;";
        private OleDbConnection conn = null;
        private OleDbCommand cmd = null;
        private bool disposed = false;
    };
}
