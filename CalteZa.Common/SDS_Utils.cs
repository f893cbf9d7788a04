using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace CalteZa.Common
{
    /// <summary>Debug trace output (the debugger/trace listeners; silent otherwise).</summary>
    public static class SDS_Debug
    {
        public static void Print(string fmt, params object[] args)
        {
            Debug.Print(fmt, args);
        }
    }

    /// <summary>Text-file helpers. A failed write is reported through IsError rather than thrown.</summary>
    public static class SDS_FileUtils
    {
        public static bool IsError { get; private set; }

        public static void WriteToFile(string path, string text)
        {
            Write(path, text, false);
        }

        public static void AppendToFile(string path, string text)
        {
            Write(path, text, true);
        }

        private static void Write(string path, string text, bool append)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(path, append))
                    sw.Write(text);
                IsError = false;
            }
            catch (Exception e)
            {
                SDS_Debug.Print("Cannot write {0}: {1}", path, e.Message);
                IsError = true;
            }
        }

        /// <summary>Unpacks every entry of the archive below dir, replacing files already there.</summary>
        public static void ExtractZipToDir(string zipFile, string dir)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string dest = Path.Combine(dir, entry.FullName);
                    if (entry.Name.Length == 0)
                    {
                        Directory.CreateDirectory(dest);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    entry.ExtractToFile(dest, true);
                }
            }
        }
    }

    /// <summary>Integer parsing of decimal text or "0x" hex text.</summary>
    public static class SDS_NumUtils
    {
        public static bool TryParseInt(string s, out int value)
        {
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        private static bool TryParseLong(string s, out long value)
        {
            value = 0;
            if (s == null)
                return false;
            s = s.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Hex text gives the raw bits of the type (0xFFFF is -1 for a short); the value is kept when the text does not parse or fit.</summary>
        public static bool TryParseIntOrHex(string s, ref int value)
        {
            long v;
            bool hex = s != null && s.Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            if (!TryParseLong(s, out v) || (hex ? v > uint.MaxValue : (v < int.MinValue || v > int.MaxValue)))
                return false;
            value = unchecked((int)v);
            return true;
        }

        public static bool TryParseIntOrHex(string s, ref short value)
        {
            long v;
            bool hex = s != null && s.Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            if (!TryParseLong(s, out v) || (hex ? v > ushort.MaxValue : (v < short.MinValue || v > short.MaxValue)))
                return false;
            value = unchecked((short)v);
            return true;
        }

        public static bool TryParseIntOrHex(string s, ref sbyte value)
        {
            long v;
            bool hex = s != null && s.Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            if (!TryParseLong(s, out v) || (hex ? v > byte.MaxValue : (v < sbyte.MinValue || v > sbyte.MaxValue)))
                return false;
            value = unchecked((sbyte)v);
            return true;
        }
    }

    public static class SDS_ProcUtils
    {
        /// <summary>Reads a started process's redirected standard output and error to their ends.</summary>
        public static void ReadProcOutStreams(Process p, ref string stdOut, ref string stdErr)
        {
            System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
            stdOut = p.StandardOutput.ReadToEnd();
            stdErr = err.Result;
        }
    }
}

namespace Common
{
    public static class SDS_TypeUtils
    {
        /// <summary>
        /// The [Description] text of an enum value (of the first member declared with that value),
        /// else its name; any other object gives its text.
        /// </summary>
        public static string GetEnumDescription(object value)
        {
            if (value == null)
                return null;
            Type t = value.GetType();
            if (!t.IsEnum)
                return value.ToString();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!f.GetValue(null).Equals(value))
                    continue;
                DescriptionAttribute d = (DescriptionAttribute)Attribute.GetCustomAttribute(f, typeof(DescriptionAttribute));
                return d != null ? d.Description : f.Name;
            }
            return value.ToString();
        }
    }
}
