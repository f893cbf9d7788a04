/*
 * Steps a fixed-point property value up or down in a DomainUpDown, clamping it to the property's
 * limits. Each button press reads the current Text, parses it as hex when it matches the 0x
 * pattern and otherwise passes it to the fixed-point type's text constructor, applies the
 * property's delta, and clamps to FixLO or FixHI. It then formats the result as hex or decimal
 * according to the main form's FixedPtHexDisplay setting. The list then holds only that string,
 * which the base move and the SelectedIndex reset show. Only DapShort and DapLong properties are
 * stepped; other types get just the base behaviour.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Domain up down control for fixed point 
    /// use internally by FixedPointUITypeEditor
    /// </summary>
    class FixedPointUpDownControl : DomainUpDown
    {
        /// <summary>
        /// p supplies the type, step deltas and limits that both button handlers read.
        /// </summary>
        public FixedPointUpDownControl(Property p)
        {
            Wrap = true;
            prop = p;
        }
        public override void DownButton()
        {
            if (prop.Type == Property.PropType.DapShort)
            {
                FixedPoint fp;
                int a = (int)0;
                // The pattern accepts only optional leading whitespace, "0x" and hex digits;
                // anything else, a decimal value included, goes to the text constructor.
                Match m = hexValue.Match(Text);
                string ascii;

                if (m.Success)
                {
                    // int.Parse with HexNumber reads up to eight digits as a 32-bit pattern; a
                    // longer digit string throws OverflowException.
                    a = int.Parse(m.Groups["number"].Value, NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                    fp = new DapShortFixed(a);
                }
                else
                {
                    fp = new DapShortFixed(Text);
                }

                // Value and delta are both cut to their low 28 bits before subtracting, matching
                // the seven-digit hex width used for display.
                int tmp = (int)(fp.ToUInt() & 0xFFFFFFF);
                tmp -= Convert.ToInt32(prop.DapShortDelta.ToUInt() & 0xFFFFFFF);
                fp = new DapShortFixed(tmp);
                // Clamping after the step means repeated presses stop at FixLO instead of going
                // below it.
                if (fp < prop.FixLO)
                    fp = prop.FixLO;

                if (Jaltetro.mainForm.FixedPtHexDisplay)
                {
                    uint b = fp.ToUInt();
                    b &= 0xFFFFFFF;
                    // Seven uppercase hex digits with leading zeros, e.g. a masked value of 0xC
                    // shows as "0x000000C".
                    ascii = String.Format("0x{0,7:X7}", b);
                }
                else
                    ascii = fp.ToString();

                // The list is rebuilt with the one new string on every press, so the base move has
                // no other item to land on.
                Items.Clear();
                Items.Add(ascii);
            }
            else if (prop.Type == Property.PropType.DapLong)
            {
                FixedPoint fp;
                long a = (long)0;
                Match m = hexValue.Match(Text);
                string ascii;

                if (m.Success)
                {
                    a = long.Parse(m.Groups["number"].Value, NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                    fp = new DapLongFixed(a);
                }
                else
                {
                    fp = new DapLongFixed(Text);
                }

                // The long type works in 48 bits: value and delta are masked to their low 48 bits,
                // shown as twelve hex digits.
                long tmp = (long)(fp.ToULong() & 0xFFFFFFFFFFFF);
                tmp -= (long)(((FixedPoint)prop.DapLongDelta).ToULong() & 0xFFFFFFFFFFFF);
                fp = new DapLongFixed(tmp);
                if (fp < prop.FixLO)
                    fp = prop.FixLO;

                if (Jaltetro.mainForm.FixedPtHexDisplay)
                {
                    ulong b = fp.ToULong();
                    b &= 0xFFFFFFFFFFFF;
                    ascii = String.Format("0x{0,12:X12}", b);
                }
                else
                    ascii = fp.ToString();

                Items.Clear();
                Items.Add(ascii);
            }

            // Setting SelectedIndex to 0 after the base call makes Text show the single new entry.
            base.DownButton();
            SelectedIndex = 0;
        }
        public override void UpButton()
        {
            string ascii;

            if (prop.Type == Property.PropType.DapShort)
            {
                FixedPoint fp;
                int a = (int)0;
                Match m = hexValue.Match(Text);

                if (m.Success)
                {
                    a = int.Parse(m.Groups["number"].Value, NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                    fp = new DapShortFixed(a);
                }
                else
                {
                    fp = new DapShortFixed(Text);
                }

                int tmp = (int)(fp.ToUInt() & 0xFFFFFFF);
                tmp += Convert.ToInt32(prop.DapShortDelta.ToUInt() & 0xFFFFFFF);
                fp = new DapShortFixed(tmp);
                // Mirror of the down step: the sum is clamped to FixHI.
                if (fp > prop.FixHI)
                    fp = prop.FixHI;

                if (Jaltetro.mainForm.FixedPtHexDisplay)
                {
                    uint b = fp.ToUInt();
                    b &= 0xFFFFFFF;
                    ascii = String.Format("0x{0,7:X7}", b);
                }
                else
                    ascii = fp.ToString();

                Items.Clear();
                Items.Add(ascii);
            }
            else if (prop.Type == Property.PropType.DapLong)
            {
                FixedPoint fp;
                long a = (long)0;
                Match m = hexValue.Match(Text);

                if (m.Success)
                {
                    a = long.Parse(m.Groups["number"].Value, NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                    fp = new DapLongFixed(a);
                }
                else
                {
                    fp = new DapLongFixed(Text);
                }

                long tmp = (long)(fp.ToULong() & 0xFFFFFFFFFFFF);
                tmp += (long)(((FixedPoint)prop.DapLongDelta).ToULong() & 0xFFFFFFFFFFFF);
                fp = new DapLongFixed(tmp);
                if (fp > prop.FixHI)
                    fp = prop.FixHI;

                if (Jaltetro.mainForm.FixedPtHexDisplay)
                {
                    ulong b = fp.ToULong();
                    b &= 0xFFFFFFFFFFFF;
                    ascii = String.Format("0x{0,12:X12}", b);
                }
                else
                    ascii = fp.ToString();

                Items.Clear();
                Items.Add(ascii);
            }

            base.UpButton();
            SelectedIndex = 0;
        }
        //Add a Regular Expression control to this class
        static Regex hexValue = new Regex(@"
            ^                       # beginning of line
            \s*                     # optional whitespace
            0x                      # '0x'
            (?<number>[0-9a-fA-F]+) # valid hex digits
            $                       # end of line                   
            ", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        private Property prop;
    }
}
