using System;
using System.Globalization;

namespace CalteZa.Common
{
    /// <summary>
    /// A signed two's-complement fixed-point number of the DSP: the raw bits plus the count of
    /// fraction bits. Text is either a decimal number ("1.5", "-6.0") or "0x" hex raw bits.
    /// </summary>
    public abstract class FixedPoint
    {
        protected long raw;
        private readonly int bits;
        private readonly int fraction;

        protected FixedPoint(int bits, int fraction)
        {
            this.bits = bits;
            this.fraction = fraction;
        }

        /// <summary>Keeps the low <c>bits</c> bits of v, sign-extended.</summary>
        protected long SignExtend(long v)
        {
            return (v << (64 - bits)) >> (64 - bits);
        }

        protected void Parse(string text)
        {
            string s = text.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                raw = SignExtend(long.Parse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
            else
                raw = SignExtend((long)Math.Round(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture) * (1L << fraction)));
        }

        public double ToDouble()
        {
            return (double)raw / (1L << fraction);
        }

        public uint ToUInt()
        {
            return unchecked((uint)raw);
        }

        public ulong ToULong()
        {
            return unchecked((ulong)raw);
        }

        /// <summary>The exact decimal value, at least one fraction digit: "-16.0", "15.99999988079071044921875".</summary>
        public override string ToString()
        {
            string s = ((decimal)raw / (1L << fraction)).ToString(CultureInfo.InvariantCulture);
            return s.IndexOf('.') < 0 ? s + ".0" : s;
        }

        public static bool operator <(FixedPoint a, FixedPoint b) { return a.ToDouble() < b.ToDouble(); }
        public static bool operator >(FixedPoint a, FixedPoint b) { return a.ToDouble() > b.ToDouble(); }
    }

    /// <summary>28-bit coefficient in 5.23 format (1.0 = 0x00800000).</summary>
    public class DapShortFixed : FixedPoint
    {
        public DapShortFixed(string text) : base(28, 23) { Parse(text); }

        /// <summary>Raw bits; only the low 28 count.</summary>
        public DapShortFixed(int rawBits) : base(28, 23) { raw = SignExtend(rawBits); }
    }

    /// <summary>48-bit data word in 25.23 format (1.0 = 0x000000800000).</summary>
    public class DapLongFixed : FixedPoint
    {
        public DapLongFixed(string text) : base(48, 23) { Parse(text); }

        /// <summary>Raw bits; only the low 48 count.</summary>
        public DapLongFixed(long rawBits) : base(48, 23) { raw = SignExtend(rawBits); }

        public long ToLong()
        {
            return raw;
        }

        /// <summary>The whole-number quotient of two values.</summary>
        public static long operator /(DapLongFixed a, DapLongFixed b)
        {
            return a.raw / b.raw;
        }
    }
}
