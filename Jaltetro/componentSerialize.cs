/*
 * Writes a Component as XML with the value elements that do not apply to each property's type
 * removed. Serialize renders the full XmlSerializer output into an in-memory string. PruneXml
 * scans it line by line, cuts out each design, runtime or I2C property block and passes it, with
 * its declared type, to PruneProperty, which drops lines for the other value kinds. The result,
 * with its encoding declaration rewritten to utf-8, goes to the caller's writer.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public sealed class ComponentSerialize
    {
        /// <summary>
        /// The private constructor blocks instances, since the class offers only static methods.
        /// </summary>
        private ComponentSerialize() { }

        public static void Serialize(TextWriter textWriter, Component o)
        {
            // We serialize the data into a memory buffer
            StringBuilder xmlString = new StringBuilder();
            // A StringWriter reports UTF-16, which is why the serializer's declaration says utf-16
            // and PruneXml rewrites it.
            TextWriter memOut = new StringWriter(xmlString);
            XmlSerializer serializer = new XmlSerializer(typeof(Component));
            serializer.Serialize(memOut, o);
            memOut.Close();
            TextReader memIn = new StringReader(xmlString.ToString());

            // We read the contents of memory buffer and process data
            string newXml = PruneXml(memIn);

            // Write the result to the given writer
            textWriter.Write(newXml);
        }

        /// <summary>
        /// Matches an opening tag ending in _property with no attributes, such as
        /// &lt;runtime_property&gt;, &lt;design_property&gt; or &lt;i2c_property&gt;; the plural
        /// list tags do not match.
        /// </summary>
        private static Regex propertyTag = new Regex(@"<(?<kind>\w+_property)>", RegexOptions.Compiled);
        /// <summary>
        /// Matches a &lt;type&gt;Name&lt;/type&gt; element on a single line;
        /// IgnorePatternWhitespace drops the layout whitespace from the pattern.
        /// </summary>
        private static Regex typeLine = new Regex(@"
            <type>
            (?<type>\w+)
            </type>
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Relies on XmlSerializer's indented output placing each property's opening tag, type
        /// element and closing tag on separate lines.
        /// </summary>
        private static string PruneXml(TextReader text)
        {
            string line;
            StringWriter result = new StringWriter();
            while ((line = text.ReadLine()) != null)
            {
                Match match = propertyTag.Match(line);
                if (match.Success)
                {
                    StringWriter property = new StringWriter();
                    string endTag = String.Format("</{0}>", match.Groups["kind"].Value);
                    Regex end = new Regex(endTag, RegexOptions.Compiled);
                    // Stays Int when the block has no type line.
                    Property.PropType type = Property.PropType.Int;
                    string startLine = line;
                    // Reads up to the matching closing tag; if the input ends first, ReadLine
                    // returns null and Match throws ArgumentNullException.
                    while (!end.Match(line = text.ReadLine()).Success)
                    {
                        Match typeResult = typeLine.Match(line);
                        if (typeResult.Success)
                        {
                            // A type name that is not a PropType member makes Enum.Parse throw
                            // ArgumentException.
                            type = (Property.PropType)Enum.Parse(typeof(Property.PropType), typeResult.Groups["type"].Value);
                        }
                        property.WriteLine(line);
                    }
                    // The closing tag is written without a line end, so it becomes the block's
                    // last line.
                    property.Write(line);
                    // Put the pruned property body on its own lines
                    // after the opening tag
                    line = startLine + "\r\n";
                    // PruneProperty trims its trailing newline, so the WriteLine below ends the
                    // block with exactly one line break.
                    line += PruneProperty(new StringReader(property.ToString()), type);
                }
                // Runs on every line, although normally only the XML declaration contains this
                // text.
                line = line.Replace("encoding=\"utf-16", "encoding=\"utf-8");
                result.WriteLine(line);
            }
            return result.ToString();

        }

        private static string PruneProperty(TextReader text, Property.PropType type)
        {
            // True while inside an enumnames or enumvalues block that is being dropped.
            bool isInEnumList = false;
            string line;
            StringWriter result = new StringWriter();
            while ((line = text.ReadLine()) != null)
            {
                // Every type except Enum loses its enum name and value lists, including their
                // opening and closing lines.
                if (type != Property.PropType.Enum)
                {
                    // Closing tags are checked first, so a one-line element such as
                    // <enumnames>a</enumnames> is dropped without leaving the flag set.
                    if (line.IndexOf("</enumnames>") != -1 || line.IndexOf("</enumvalues>") != -1)
                    {
                        isInEnumList = false;
                        continue;
                    }
                    else if (line.IndexOf("<enumnames>") != -1 || line.IndexOf("<enumvalues>") != -1)
                    {
                        isInEnumList = true;
                        continue;
                    }
                    else if (isInEnumList == true)
                    {
                        continue;
                    }
                }
                // Lines are matched by substring, and each type keeps one set of value lines:
                // String keeps none, Int keeps _int_val, Enum keeps whole and fraction, Float
                // keeps _float_val, and DapShort and DapLong keep whole, fraction and _fix_val.
                // Other types pass through unchanged.
                switch (type)
                {
                    case Property.PropType.String:
                        // _fix_val is tested without its closing '>', so any line that contains it
                        // anywhere is removed, opening and closing tags alike.
                        if (line.IndexOf("_float_val>") != -1 || line.IndexOf("<whole>") != -1 || line.IndexOf("<fraction>") != -1 || line.IndexOf("_int_val>") != -1 || line.IndexOf("_fix_val") != -1)
                        {
                            continue;
                        }
                        break;
                    case Property.PropType.Int:
                        if (line.IndexOf("_float_val>") != -1 || line.IndexOf("<whole>") != -1 || line.IndexOf("<fraction>") != -1 || line.IndexOf("_fix_val") != -1)
                        {
                            continue;
                        }
                        break;
                    case Property.PropType.Enum:
                        if (line.IndexOf("_float_val>") != -1 || line.IndexOf("_int_val>") != -1 || line.IndexOf("_fix_val") != -1)
                        {
                            continue;
                        }
                        break;
                    case Property.PropType.Float:
                        if (line.IndexOf("<whole>") != -1 || line.IndexOf("<fraction>") != -1 || line.IndexOf("_int_val>") != -1 || line.IndexOf("_fix_val") != -1)
                        {
                            continue;
                        }
                        break;
                    case Property.PropType.DapShort:
                    case Property.PropType.DapLong:
                        if (line.IndexOf("_int_val>") != -1 || line.IndexOf("_float_val>") != -1)
                        {
                            continue;
                        }
                        break;
                }
                result.WriteLine(line);
            }
            // Last prop doesn't need trailing newline, but line we appended ends in newline
            return result.ToString().TrimEnd('\r', '\n');
        }

    }
}
