using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace CalteZa.Common
{
    /// <summary>
    /// Runs an I2C command file against the board. Each command line is "X" + register (two hex
    /// digits) + data bytes (two hex digits each), as I2C's log and the I2C command .cfg files write
    /// them, e.g. "X07 03 FF"; text after "!" is a comment, and blank or "!" lines are skipped.
    /// Output holds one line per command with its status, and a note for each line that is not a command.
    /// </summary>
    public class I2CCommandFile
    {
        private static readonly Regex xCmd = new Regex(@"^X(?<address>[a-fA-F0-9]{2})\s*(?<data>((?<b>[a-fA-F0-9]{2})\s*)+)(!.*|$)");

        private TextReader text;
        private StringBuilder output = new StringBuilder();

        public I2CCommandFile(TextReader text)
        {
            this.text = text;
        }

        public string Output
        {
            get { return output.ToString(); }
        }

        public void Execute()
        {
            I2C i2c = new I2C();
            string line;
            int lineNumber = 0;
            while ((line = text.ReadLine()) != null)
            {
                lineNumber++;
                string t = line.Trim();
                if (t.Length == 0 || t.StartsWith("!"))
                    continue;
                Match m = xCmd.Match(t);
                if (!m.Success)
                {
                    output.AppendFormat("Line {0}: not an I2C command, skipped: {1}{2}", lineNumber, t, Environment.NewLine);
                    continue;
                }
                byte reg = byte.Parse(m.Groups["address"].Value, NumberStyles.HexNumber);
                CaptureCollection bytes = m.Groups["b"].Captures;
                byte[] data = new byte[bytes.Count];
                StringBuilder hex = new StringBuilder();
                for (int i = 0; i < bytes.Count; i++)
                {
                    data[i] = byte.Parse(bytes[i].Value, NumberStyles.HexNumber);
                    hex.Append(' ').Append(bytes[i].Value.ToUpper());
                }
                I2C.Status status = i2c.Write(reg, data.Length, data);
                output.AppendFormat("X{0:X2}{1}: {2}{3}", reg, hex, i2c.StatusMessage(status), Environment.NewLine);
            }
            text.Close();
        }
    }
}
