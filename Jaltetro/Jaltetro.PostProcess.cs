#region namespaces
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

using CalteZa.Common;
#endregion

namespace CalteZa.Jaltetro
{
    //----------------------------------------------------------------------

    public partial class Jaltetro : System.Windows.Forms.Form
    {
        #region constants, enums and variables

        /// <summary>
        /// Flag for when graphic editor is in run mode.
        /// </summary>
        public enum RunEditModeType
        {
            /// <summary>Program is running in RunMode.</summary>
            RunMode,
            /// <summary>Program is running in EditMode.</summary>
            EditMode
        }
        /// <summary>
        /// The priority of a message when it gets inserted.  In inverse order from best to worst, Error => Warning => Ignore
        /// </summary>
        public enum PortMessageType { Error, Warning, Ignore}
        #endregion
    }
    //---------------------------------------------------------------------------
    internal class AliasPropertyConverter : TypeConverter
    {
        /// <summary>
        /// Accepting strings lets the property grid pass typed or picked text on to ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Returns the string unchanged, so the alias is not checked against the standard values
        /// here. A null context throws when its PropertyDescriptor is read, and a context without a
        /// descriptor throws explicitly.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // only conversions from string handled
            string s = value as string;
            if (s != null)
            {
                PropertyDescriptor pd = context.PropertyDescriptor;
                if (pd == null)
                    throw new NullReferenceException("Invalid property descriptor.");
                
                // just set value to s
                return s;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Builds the AliasOf drop-down. "None" is always first, followed by the InstanceId of
        /// every other symbol in the same model with the same ComponentName that is not itself an
        /// alias (AliasOf null, empty or "None"). This keeps aliases one level deep: a symbol that
        /// already points at another never appears as a target.
        /// </summary>
        public override TypeConverter.StandardValuesCollection
                GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                JaltetroModelDescriptor pd = context.PropertyDescriptor as JaltetroModelDescriptor;
                if (pd != null)
                {
                    if (pd.Name == "AliasOf")
                    {
                        JaltetroSymbol gs = context.Instance as JaltetroSymbol;
                        // When the descriptor is AliasOf, the edited instance must be a JaltetroSymbol;
                        // anything else throws.
                        if(gs==null)
                            throw new NullReferenceException();
                        List<string> ba = new List<string>();
                        ba.Add("None");
                        JaltetroSymbol o;
                        // The list follows the model's node order. The symbol being edited is
                        // skipped so it cannot alias itself.
                        foreach (INode g in gs.Model.Nodes)
                        {
                            o = g as JaltetroSymbol;
                            if (o != null && o != gs && o.ComponentName == gs.ComponentName && (o.AliasOf == null || o.AliasOf == string.Empty || o.AliasOf == "None"))//the other symbol must have AliasOf==""
                            {
                                ba.Add(o.InstanceId);
                            }
                        }
                        return new TypeConverter.StandardValuesCollection(ba);
                    }
                }
            }
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// This holds for every property using this converter, so wherever standard values are
        /// supported the grid offers a fixed list instead of free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        { //return true, and  StandardValueCollection will be type validated
            return true;
        }

        /// <summary>
        /// Only the AliasOf property, seen through a JaltetroModelDescriptor, gets a list; everything
        /// else defers to the base converter.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        { //true= provides list of collection coices, vs false= you get list of all properties
            if (context != null)
            {
                JaltetroModelDescriptor pd = context.PropertyDescriptor as JaltetroModelDescriptor;
                if (pd != null)
                {
                    if (pd.Name == "AliasOf")
                    {
                        return true; // ok, true it does support
                    }
                }
            }
            return base.GetStandardValuesSupported(context);
        }
    }
    //---------------------------------------------------------------------------

    /// <summary>
    /// Process final .i2c configuration file information to .cfg file.
    /// </summary>
    internal class PostProcess
    {
        private static Regex biquadCmd = new Regex(@"
            ^
            biquad(?<rate>[a-fA-F0-9]{2})
            (!.*|$)
            ",
            RegexOptions.Multiline | RegexOptions.Compiled |
            RegexOptions.IgnorePatternWhitespace);

        private static Regex drcCmd = new Regex(@"
            ^
            drc(?<rate>[a-fA-F0-9]{2})
            (!.*|$)
            ",
            RegexOptions.Multiline | RegexOptions.Compiled |
            RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Matches one register write per line: an uppercase "X", two hex digits of address, then
        /// one or more two-digit hex bytes with optional whitespace, optionally followed by a "!"
        /// comment. Lines starting with lowercase "x" or ending in an odd single digit do not
        /// match. Example: "X20 11 22 ! note" gives address "20" and data "11 22 ".
        /// </summary>
        private static Regex xCmd = new Regex(@"
            ^
            X(?<address>[a-fA-F0-9]{2})
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            (!.*|$)
            ",
            RegexOptions.Multiline | RegexOptions.Compiled |
            RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// These lists are static and shared by every entry point, so calls must not overlap; each
        /// entry point empties them after writing.
        /// </summary>
        private static List<NumberedLine> allRates = new List<NumberedLine>();
        private static List<NumberedLine> biquad32 = new List<NumberedLine>();
        private static List<NumberedLine> biquad48 = new List<NumberedLine>();
        private static List<NumberedLine> biquad96 = new List<NumberedLine>();

        private static List<NumberedLine> drc32 = new List<NumberedLine>();
        private static List<NumberedLine> drc48 = new List<NumberedLine>();
        private static List<NumberedLine> drc96 = new List<NumberedLine>();

        /// <summary>
        /// Line numbers count matched commands only, starting at 1, so BuildString can tell which
        /// lines came before the first 32 kHz biquad line.
        /// </summary>
        internal class NumberedLine
        {
            internal int lineNumber;
            internal string line;

            internal NumberedLine(int ln, string l)
            {
                lineNumber = ln;
                line = l;
            }
        }

        /// <summary>
        /// The main function that Processes .i2c configuration into a .cfg file.
        /// </summary>
        /// <param name="device">TAS5707 or TAS5508.</param>
        /// <param name="text">TextReader to hold .i2c file.</param>
        /// <param name="cf">File name for .cfg file.</param>
        /// <param name="isGangingOn">Flag for using TAS5707 chip ganging feature.</param>
        /// <param name="isAppending">Flag to indicate whether to append file version to last line of .cfg file (for debugging). </param>
        public static void Process(string device, TextReader text, string cf, bool isGangingOn, bool isAppending)
        {
            try
            {
                // Parse must run first, because BuildString reads the static lists it fills.
                Parse(device, text);
                List<string> strCommands = BuildString(device, isGangingOn);

                // The extension test is exact and case-sensitive: ".CFG" or any other extension
                // writes nothing, though the lists are still cleared.
                if (Path.GetExtension(cf) == ".cfg")
                {
                    WriteCfg(device, strCommands, cf, isAppending);

                }
                else if (Path.GetExtension(cf) == ".csv")
                {
                    WriteCsv(device, strCommands, cf);
                }
                else if (Path.GetExtension(cf) == ".4cfg")
                {
                    Write4Cfg(device, strCommands, cf, isAppending);
                }
            }
            finally
            {
                // The lists are cleared even when parsing or writing throws, so no line of this
                // run comes ahead of the next run's output.
                allRates.Clear();
                biquad32.Clear();
                biquad48.Clear();
                biquad96.Clear();
                drc32.Clear();
                drc48.Clear();
                drc96.Clear();
            }
        }

        /// <summary>
        /// Same pipeline as Process, but always writes the Addr/Data form, whatever the extension
        /// of cf.
        /// </summary>
        public static void ProcessFileSSFormat(string device, TextReader text, string cf, bool isGangingOn, bool isAppending)
        {
            try
            {
                Parse(device, text);
                List<string> strCommands = BuildString(device, isGangingOn);
                WriteFileSSFormatCfg(strCommands, cf, isAppending);
            }
            finally
            {
                allRates.Clear();
                biquad32.Clear();
                biquad48.Clear();
                biquad96.Clear();
                drc32.Clear();
                drc48.Clear();
                drc96.Clear();
            }
        }


        /// <summary>
        /// Writes .i2c configuration file information to .cfg file.
        /// </summary>
        /// <param name="sb">The StringBuilder holding all of the data needing to be printed to .cfg file.</param>
        /// <param name="filepath">The name of the .cfg file.</param>
        /// <param name="isAppending">Flag to indicate whether to append file version to last line of .cfg file (for debugging). </param>
        private static void WriteFileSSFormatCfg(List<string> sb, string filepath, bool isAppending)
        {
            // isAppending picks AppendText over CreateText. The header line is written in either
            // case, so appended output gets a repeated header.
            StreamWriter sw;
            if (isAppending) { sw = File.AppendText(filepath); }
            else { sw = File.CreateText(filepath); }
            sw.WriteLine("! I2C Configuration file for TAS5713x");
            foreach (string line in sb)
            {
                if (line == null) continue;
                Match m = xCmd.Match(line);
                if (m.Success)
                {
                    string address = m.Groups["address"].ToString();
                    string data = m.Groups["data"].ToString();
                    // Splits on spaces only; bytes separated by tabs stay joined in one entry.
                    string[] list = data.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    string head = string.Format("Addr 0x{0} Data 0x", address);
                    bool first = true;
                    string con = string.Empty;
                    // Bytes are gathered in fours with no separator. The first group uses the
                    // command's own address and every later group uses 0xFE. Example: "X20 11 22
                    // 33 44 55 66 77 88" gives "Addr 0x20 Data 0x11223344" then "Addr 0xFE Data
                    // 0x55667788".
                    for (int i = 1; i <= list.Length; i++)
                    {
                        if (i % 4 == 0)
                        {
                            if (first)
                            {
                                first = false;
                                con += list[(i - 1)];
                                sw.WriteLine(head + con);
                                con = string.Empty;
                            }
                            else
                            {
                                head = "Addr 0xFE Data 0x";
                                con += list[(i - 1)];
                                sw.WriteLine(head + con);
                                con = string.Empty;
                            }
                        }
                        else
                        {
                            con += list[(i - 1)];
                        }
                    }
                    // Bytes after the last full group of four are written as one last, shorter
                    // group: with fewer than four bytes under the original address, e.g. "X07 FF"
                    // gives "Addr 0x07 Data 0xFF", and after a full group under 0xFE.
                    if (con != string.Empty)
                    {
                        sw.WriteLine((first ? head : "Addr 0xFE Data 0x") + con);
                    }
                }
                else sw.WriteLine(line);
            }
            sw.Close();
        }

        /// <summary>
        /// The file is processed and read like in Process, but this 
        /// outputs the file in the I2C command format instead.
        /// </summary>
        /// <param name="device">TAS5707 or TAS5508.</param>
        /// <param name="text">TextReader to hold .i2c file.</param>
        /// <param name="cf">File name for .cfg file.</param>
        /// <param name="isGangingOn">Flag for using TAS5707 chip ganging feature.</param>
        /// <param name="isAppending">Flag to indicate whether to append file version to last line of .cfg file (for debugging). </param>
        public static void ProcessI2CCommandFile(string device, TextReader text, string cf, bool isGangingOn, bool isAppending)
        {
            try
            {
                Parse(device, text);
                List<string> strCommands = BuildString(device, isGangingOn);
                WriteI2CCommandCfg(strCommands, cf, isAppending);
            }
            finally
            {
                allRates.Clear();
                biquad32.Clear();
                biquad48.Clear();
                biquad96.Clear();
                drc32.Clear();
                drc48.Clear();
                drc96.Clear();
            }
        }

        /// <summary>
        /// Writes .i2c configuration file information to .i2c format file.
        /// </summary>
        /// <param name="sb">The StringBuilder holding all of the data needing to be printed to .cfg file.</param>
        /// <param name="filepath">The name of the .cfg file.</param>
        /// <param name="isAppending">Flag to indicate whether to append file version to last line of .cfg file (for debugging). </param>
        private static void WriteI2CCommandCfg(List<string> sb, string filepath, bool isAppending)
        {
            StreamWriter sw;
            if (isAppending)
            {
                sw = File.AppendText(filepath);
            }
            else
            {
                sw = File.CreateText(filepath);
            }
            sw.WriteLine("! I2C Configuration file for TAS57xx");
            foreach (string line in sb)
            {
                if (line == null) continue;
                Match m = xCmd.Match(line);
                if (m.Success)
                {
                    string address = m.Groups["address"].ToString();
                    string data = m.Groups["data"].ToString();
                    string[] list = data.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // The head ends in a space and each byte is prefixed with one. "X20 11   22"
                    // therefore becomes "X20  11 22": two spaces after the address and single
                    // spaces between bytes.
                    string head = string.Format("X{0} ", address);
                    string con = string.Empty;
                    //Keep adding a space and the data together
                    for (int i = 1; i <= list.Length; i++)
                    {
                        con = con + " " + list[(i - 1)];
                    }
                    sw.WriteLine(head + con);
                }
                else sw.WriteLine(line);
            }
            sw.Close();
        }

        /// <summary>
        /// Parses .i2c file.
        /// Break out each register address for sorting.
        /// Sort each rate based upon the BQ set to 0x25 and the Rate set to 0x26.
        /// Create header for cfg file containing I2C slave address and 3D and Softvol registers.
        /// </summary>
        /// <param name="device">The device being processed to .cfg format.</param>
        /// <param name="text">TextReader to hold .i2c file.</param>
        private static void Parse(string device, TextReader text)
        {
            // Only lines matching xCmd are kept, in input order; comments and blank lines are
            // dropped.
            string line;
            List<NumberedLine> currentRate = allRates;
            int currentLine = 1;

            string _3d = null;
            bool is3DVolumeMul=false;

            //Parse .i2c file.
            while ((line = text.ReadLine()) != null)
            {
                Match m = PostProcess.xCmd.Match(line);
                if (m.Success)
                {
                    string strAddress = m.Groups["address"].ToString();

                    // Register 07 is remembered so the closing 07 write below can pick its form.
                    // Trimmed data longer than two characters means more than one byte: "03 FF"
                    // (length 5) selects the two-byte form and "FF" the one-byte form. Only the
                    // last 07 line seen decides.
                    if (strAddress.Equals("07"))
                    {
                        string strData = m.Groups["data"].ToString();
                        strData = strData.Trim();
                        _3d = line;
                        is3DVolumeMul = strData.Length > 2;
                    }
                    currentRate.Add(new NumberedLine(currentLine, line));
                    currentLine++;
                }
            }

            // The extra 07 write goes after every parsed line, so it is the last write to that
            // register. When the input has a 07 line, it is added only if Jaltetro.MuteOnDisconnect is
            // set. When the input has none it is always added, and because is3DVolumeMul is still
            // false it is "X07 FF".
            if (_3d != null)
            {
                if (Jaltetro.MuteOnDisconnect)
                {
                    if (!is3DVolumeMul)
                    {
                        allRates.Add(new NumberedLine(currentLine++, "X07 FF"));
                    }
                    else
                    {
                        allRates.Add(new NumberedLine(currentLine++, "X07 03 FF"));
                    }
                }
                else
                {
                    // don't change volume
                }
            }
            else
            {
                if (!is3DVolumeMul)
                {
                    allRates.Add(new NumberedLine(currentLine++, "X07 FF"));
                }
                else
                {
                    allRates.Add(new NumberedLine(currentLine++, "X07 03 FF"));
                }
            }
            // Closes the caller's reader, so it cannot be read again afterwards.
            text.Close();
        }

        /// <summary>
        /// Build final strings to be put into .cfg file.
        /// </summary>
        /// <param name="device">Device for .cfg file. </param>
        /// <param name="isGangingOn">Flag to indicate whether using TAS chip ganging feature. </param>
        /// <returns>The StringBuilder holding all of the commands needing to be written into the .cfg file. </returns>
        private static List<String> BuildString(string device, bool isGangingOn)
        {
            List<String> array = new List<string>();
            NumberedLine line;

            foreach (NumberedLine num in allRates)
            {
                line = num;
                // For TAS5715, lines containing X50, X27 to X2F or X07 are dropped, including the
                // 07 line Parse appended. The test is a case-sensitive substring search over the
                // whole line, so a match inside a trailing "!" comment also drops it.
                if (device.Equals("TAS5715"))
                {
                    if (line.line != null && ((line.line.IndexOf("X50") > -1) || (line.line.IndexOf("X27") > -1) ||
                        (line.line.IndexOf("X28") > -1) || (line.line.IndexOf("X29") > -1) ||
                        (line.line.IndexOf("X2A") > -1) || (line.line.IndexOf("X2B") > -1) ||
                        (line.line.IndexOf("X2C") > -1) || (line.line.IndexOf("X2D") > -1) ||
                        (line.line.IndexOf("X2E") > -1) || (line.line.IndexOf("X2F") > -1) ||
                        (line.line.IndexOf("X07") > -1)))
                    {
                        continue; // Dual Rate registers that are no longer supported
                    }
                }
                // If there are 32 kHz biquad lines, only lines numbered before the first of them
                // are copied here; with none, every line is copied.
                if (biquad32.Count > 0 && line.lineNumber < biquad32[0].lineNumber)
                {
                    array.Add(line.line);
                }
                else if (biquad32.Count == 0)
                {
                    array.Add(line.line);
                }
            }

            // Only the last byte of the X50 write ever changes; the first three stay 00.
            byte[] bits = new byte[4];
            bits[0] = 0x00;
            bits[1] = 0x00;
            bits[2] = 0x00;
            bits[3] = 0x00;
            I2C i2c = new I2C();

            // Each rate group is preceded by its own X50 write. Ganging adds bit 4 (0x10) to the
            // low selector value in byte 3.
            if (biquad32.Count != 0)
            {
                if (biquad48.Count == 0)
                {
                    if (isGangingOn)
                    {
                        bits[3] = (1 << 4);
                        // Each byte is printed as two uppercase hex digits, with two spaces
                        // between bytes. For example, ganging on with 48 kHz lines gives "X50 00
                        // 00  00  11". WriteCsv relies on those double spaces to place commas.
                        array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1],
                            bits[2], bits[3]));
                    }
                    else
                    {
                        bits[3] = 0;
                        array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1],
                            bits[2], bits[3]));
                    }
                }
                else if (biquad48.Count != 0)
                {
                    if (isGangingOn)
                    {
                        // (1 << 4) | 1 = 0x11.
                        bits[3] = (1 << 4) | 1;
                    }
                    else
                    {
                        bits[3] = 1;
                    }
                    array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1],  // Start 32kHz biquad and drc
                        bits[2], bits[3]));
                }
                foreach (NumberedLine num in biquad32)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            if (biquad48.Count != 0)
            {
                if (isGangingOn)
                {
                    bits[3] = (1 << 4) | 2;
                }
                else
                {
                    bits[3] = 2;
                }
                array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3]));   // Start 48 kHz biquad and drc
                foreach (NumberedLine num in biquad48)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            if (biquad96.Count != 0)
            {
                if (isGangingOn)
                {
                    bits[3] = 3;
                }
                else
                {
                    // On the non-ganging path the earlier values are 0, 1 or 2, so the OR always
                    // yields 0x03.
                    bits[3] |=  3;
                }
                array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3])); // Start 96 kHz biquad and drc
                foreach (NumberedLine num in biquad96)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            if (drc32.Count != 0)
            {
                if (drc48.Count != 0)
                {
                    if (isGangingOn)
                    {
                        bits[3] = (1 << 4) | 1;
                    }
                    else
                    {
                        bits[3] = 1;
                    }
                    array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3])); // Don't need to add extra command if drc32 is last
                }
                foreach (NumberedLine num in drc32)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            if (drc48.Count != 0) // Continuation of 48 kHz
            {
                if (isGangingOn)
                {
                    bits[3] = (1 << 4) | 2;
                }
                else
                {
                    bits[3] = 2;
                }
                array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3]));
                foreach (NumberedLine num in drc48)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            if (drc96.Count != 0)  // 96 kHz, comes last so add command
            {
                if (isGangingOn)
                {
                    bits[3] = (1 << 4) | 3;
                }
                else
                {
                    bits[3] = 3;
                }
                array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3]));
                foreach (NumberedLine num in drc96)
                {
                    line = num;
                    array.Add(line.line);
                }
            }
            // Any 96 kHz lines end the list with a comment line and one more X50 write with low
            // value 4 (0x14 with ganging).
            if (biquad96.Count > 0 || drc96.Count > 0)
            {
                array.Add("! Automatic bank selection");
                if (isGangingOn)
                {
                    bits[3] = (1 << 4) | 4;
                }
                else
                {
                    bits[3] = 4;
                }
                array.Add(string.Format("X50 {0,2:X2}  {1,2:X2}  {2,2:X2}  {3,2:X2}", bits[0], bits[1], bits[2], bits[3]));
            }
            return array;
        }
        /// <summary>
        /// Writes .i2c configuration file information to .cfg file.
        /// </summary>
        /// <param name="device">The device being outputted to .cfg file.</param>
        /// <param name="sb">The StringBuilder holding all of the data needing to be printed to .cfg file.</param>
        /// <param name="filepath">The name of the .cfg file.</param>
        /// <param name="isAppending">Flag to indicate whether to append file version to last line of .cfg file (for debugging). </param>
        private static void WriteCfg(string device, List<string> sb, string filepath, bool isAppending)
        {
            // Every line is copied verbatim, including "!" comments; a null entry writes an empty
            // line.
            StreamWriter sw;
            if (isAppending) { sw = File.AppendText(filepath); }
            else { sw = File.CreateText(filepath); }
            sw.WriteLine("! I2C Configuration file for TAS5713");
            foreach (string line in sb)
            {
                sw.WriteLine(line);
            }
            sw.Close();
        }

        private static void Write4Cfg(string device, List<string> sb, string filepath, bool isAppending)
        {
            StreamWriter sw;
            if (isAppending) { sw = File.AppendText(filepath); }
            else { sw = File.CreateText(filepath); }
            sw.WriteLine("! I2C Configuration file for TAS5713");
            // The length of "00 00 00 00" is 11 characters. Data longer than this is split into
            // groups of four bytes; shorter data is written as one line.
            int UPA_BANK_SWITCH_COEF_COUNT = "00 00 00 00".Length;
            foreach (string line in sb)
            {
                if (line == null) continue;
                Match m = xCmd.Match(line);
                // Lines not matching xCmd, including "!" comments, are left out of .4cfg and .csv
                // output.
                if (m.Success)
                {
                    // Two hex digits always fit in a byte. The address is printed back as two
                    // uppercase digits.
                    byte address = byte.Parse(m.Groups["address"].ToString(), System.Globalization.NumberStyles.HexNumber);
                    string data = m.Groups["data"].ToString().Trim();
                    // Length is measured in characters, so BuildString's double-spaced X50 data
                    // ("00  00  00  11", 14 characters) also takes this path; it still comes out
                    // as one line "0x50 00 00 00 11".
                    if (data.Length > UPA_BANK_SWITCH_COEF_COUNT)
                    {
                        int count = 0;
                        string extra = "";
                        foreach (string bytes in data.Split(' '))
                        {
                            if (bytes.Trim().Length > 0)
                            {
                                count++;
                                extra += (" " + bytes);
                                // The first full group carries the command's address, while later
                                // full groups and any remainder go to 0xFE. For X20 with bytes 01
                                // to 0A: "0x20 01 02 03 04", "0xFE 05 06 07 08", "0xFE 09 0A".
                                if (count == 4)
                                {
                                    sw.WriteLine("0x{0,2:X2} {1}", address, extra.Trim());
                                    extra = "";
                                }
                                else if (count % 4 == 0)
                                {
                                    sw.WriteLine("0xFE {0}", extra.Trim());
                                    extra = "";
                                }
                            }
                        }
                        if (extra.Length > 0)
                        {
                            sw.WriteLine("0xFE {0}", extra.Trim());
                        }
                    }
                    else
                    {
                        // Short data is written trimmed but with its original spacing.
                        sw.WriteLine("0x{0,2:X2} {1}", address, data);
                    }
                }
            }
            sw.Close();
        }

        /// <summary>
        /// Unlike the other writers, failure to open the file is caught and reported, to the main
        /// form if there is one and otherwise to the console, and nothing is written. The file is
        /// always overwritten.
        /// </summary>
        private static void WriteCsv(string device, List<string> sb, string filepath)
        {
            StreamWriter sw;
            try
            {
                sw = File.CreateText(filepath);
            }
            catch (Exception)
            {
                if (Jaltetro.mainForm != null) { Jaltetro.mainForm.PrintOutputWindowError("File access error.  .csv file not written."); }
                else { Console.WriteLine("File access error.  .csv file not written."); }
                return;
            }

            sw.WriteLine("! I2C CSV file for TAS570x");
            sw.WriteLine("! To view in Excel use Import External Data feature");
            sw.WriteLine("! with Text Format on all columns.");
            foreach (string line in sb)
            {
                if (line == null) continue;
                Match m = xCmd.Match(line);
                if (m.Success)
                {
                    byte address = byte.Parse(m.Groups["address"].ToString(), System.Globalization.NumberStyles.HexNumber);
                    string data = m.Groups["data"].ToString();
                    // Only double spaces become commas, so single-spaced data keeps its spaces
                    // inside one field; "00  00  00  11" gives "0x50,00,00,00,11".
                    data = data.Replace("  ", ",");
                    sw.WriteLine("0x{0,2:X2},{1}", address, data);
                }
            }
            sw.Close();
        }
    }
    //---------------------------------------------------------------------------
    /// <summary>
    /// Implementation to allow size of shape to be displayed.
    /// </summary>
    public class JaltetroModelSizeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Produces "{Height=h, Width=w}" for the grid's collapsed row. The type test is exact, so
        /// a subclass of JaltetroModelSize falls through to the base, and a null value throws on
        /// GetType.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value.GetType() == typeof(JaltetroModelSize))
                {
                    JaltetroModelSize gms = value as JaltetroModelSize;
                    if (gms != null)
                    {
                        return "{Height=" + gms.Height + ", Width=" + gms.Width + "}";
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Wrapping in JaltetroModelDescriptor is what lets AliasPropertyConverter recognise these
        /// properties.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Create a new collection object PropertyDescriptorCollection
            PropertyDescriptorCollection returnCollection = new PropertyDescriptorCollection(null);

            // Fetch all the properties of the object; pass true for the
            // last parameter of TypeDescriptor.GetProperties to get
            // the properties without a custom type descriptor.
            foreach (PropertyDescriptor oProp in TypeDescriptor.GetProperties(value, attributes, true))
            {

                // Wrap each property descriptor of the original collection
                // into a custom property descriptor, and add it to the
                // return collection object.
                returnCollection.Add(new JaltetroModelDescriptor(oProp));
            }

            return returnCollection;
        }

    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Checkbox control.
    /// </summary>
    public class CheckBoxControlWrite : CheckBox
    {
        JaltetroSymbol mySymbol;

        public CheckBoxControlWrite()
        {
            this.CheckedChanged += new EventHandler(CheckBoxControl_CheckedChanged);
        }
        public JaltetroSymbol MySymbol
        {
            get { return mySymbol; }
            set { mySymbol = value; }
        }

        /// <summary>
        /// The file is written only on the change to checked. Unchecking does nothing, and setting
        /// Checked to true in code triggers the write too.
        /// </summary>
        private void CheckBoxControl_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Checked)
            {
                PWMReaderWriter.PWMFileWrite();
            }
        }
        public void InitCheckBoxControlWrite(JaltetroProperty prop, JaltetroSymbol sym)
        {
            // sym must be non-null; the box also takes its background from the symbol's fill
            // color.
            MySymbol = sym;

            this.AutoSize = true;
            this.BackColor = sym.FillStyle.Color;
            this.Font = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular);
            this.Text = "Write";
        }
    }
}
