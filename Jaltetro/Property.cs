using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A component property as the component XML and the .pfw files hold it: its values are
    /// kept per sample rate (None for a value that does not depend on the rate) and are written
    /// as the "values" list of rate/value pairs. Range, enum and delay settings sit beside them;
    /// ComponentSerialize prunes the range elements that do not belong to the type.
    /// </summary>
    [Serializable]
    public class Property
    {
        /// <summary>Sample rates. The Description is the text shown to the user.</summary>
        public enum SampleRate
        {
            [Description("None")] None,
            [Description("All rates")] RateAll,
            [Description("8 kHz")] Rate8,
            [Description("12 kHz")] Rate12,
            [Description("16 kHz")] Rate16,
            [Description("24 kHz")] Rate24,
            [Description("32 kHz")] Rate32,
            [Description("44.1 kHz")] Rate44,
            [Description("48 kHz")] Rate48,
            [Description("88.2 kHz")] Rate88,
            [Description("96 kHz")] Rate96,
            [Description("176.4 kHz")] Rate176,
            [Description("192 kHz")] Rate192,
            [XmlIgnore] Default = None,
        }

        /// <summary>Property types, as the component XML names them.</summary>
        public enum PropType
        {
            Int, String, Enum, Float, DapShort, DapLong, Other, Tdelay, Delay, DelayProp, IncorrectProp,
        }

        /// <summary>Word width of a delay line.</summary>
        public enum DelayWidthType { Width24bit, Bit48 }

        /// <summary>One value of the property: Key is the SampleRate name.</summary>
        [Serializable]
        public class Pair
        {
            [XmlAttribute("rate")] public string Key;
            [XmlText] public string Value;
        }

        private List<Pair> values = new List<Pair>();

        [XmlElement("name")] public string Name;
        [XmlElement("type")] public PropType Type;
        [XmlElement("description")] public string Description;
        [XmlElement("read_only")] public bool ReadOnly;
        [XmlElement("hidden")] public bool Hidden;
        /// <summary>Instance, input and output channel this property belongs to; -1 for none.</summary>
        [XmlElement("instance_number")] public int InstanceNumber = -1;
        [XmlElement("input_channel")] public int InputChannelNumber = -1;
        [XmlElement("output_channel")] public int OutputChannelNumber = -1;
        [XmlElement("delay_width")] public DelayWidthType DelayWidth;
        [XmlElement("low_int_val")] public int IntLO;
        [XmlElement("high_int_val")] public int IntHI;
        [XmlElement("delta_int_val")] public int IntDelta;
        [XmlElement("low_float_val")] public double FloatLO;
        [XmlElement("high_float_val")] public double FloatHI;
        [XmlElement("low_fix_val")] public string LowFix;
        [XmlElement("high_fix_val")] public string HighFix;
        [XmlElement("delta_fix_val")] public string DeltaFix;
        [XmlArray("enumnames")] [XmlArrayItem("name")] public List<string> EnumNames = new List<string>();
        [XmlArray("enumvalues")] [XmlArrayItem("value")] public List<int> EnumValues = new List<int>();

        public Property() { }

        public Property(PropType type) { Type = type; }

        public Property(PropType type, string name, string value)
        {
            Type = type;
            Name = name;
            Value = value;
        }

        /// <summary>All values of the property, the rate-independent one included.</summary>
        [XmlArray("values")]
        [XmlArrayItem("value")]
        public Pair[] Pairs
        {
            get { return values.ToArray(); }
            set { values = new List<Pair>(value ?? new Pair[0]); }
        }

        /// <summary>The value that does not depend on the rate.</summary>
        [XmlIgnore]
        public string Value
        {
            get { return GetValue(SampleRate.None); }
            set { SetValue(SampleRate.None, value); }
        }

        /// <summary>The rates that have a value of their own.</summary>
        [XmlIgnore]
        public List<SampleRate> SupportedRates
        {
            get
            {
                List<SampleRate> rates = new List<SampleRate>();
                foreach (Pair pair in values)
                {
                    SampleRate rate = ParseRate(pair.Key);
                    if (rate != SampleRate.None)
                        rates.Add(rate);
                }
                return rates;
            }
        }

        private static SampleRate ParseRate(string key)
        {
            return (SampleRate)Enum.Parse(typeof(SampleRate), key);
        }

        /// <summary>The value for the rate, or null when the property has none for it.</summary>
        public string GetValue(SampleRate rate)
        {
            foreach (Pair pair in values)
            {
                if (ParseRate(pair.Key) == rate)
                    return pair.Value;
            }
            return null;
        }

        public void SetValue(SampleRate rate, string value)
        {
            foreach (Pair pair in values)
            {
                if (ParseRate(pair.Key) == rate)
                {
                    pair.Value = value;
                    return;
                }
            }
            Pair p = new Pair();
            p.Key = rate == SampleRate.None ? "None" : rate.ToString();
            p.Value = value;
            values.Add(p);
        }

        public void AddEnumItem(string name, int value)
        {
            EnumNames.Add(name);
            EnumValues.Add(value);
        }

        /// <summary>The number behind an enum item name.</summary>
        public int GetEnumValue(string name)
        {
            int index = EnumNames.IndexOf(name);
            if (index < 0)
                throw new ArgumentException(String.Format("{0}: '{1}' is not one of its values", Name, name));
            return EnumValues[index];
        }

        /// <summary>Makes this property a copy of the given one (lists copied, not shared).</summary>
        public void CopyValues(Property p)
        {
            Name = p.Name;
            Type = p.Type;
            Description = p.Description;
            ReadOnly = p.ReadOnly;
            Hidden = p.Hidden;
            InstanceNumber = p.InstanceNumber;
            InputChannelNumber = p.InputChannelNumber;
            OutputChannelNumber = p.OutputChannelNumber;
            DelayWidth = p.DelayWidth;
            IntLO = p.IntLO;
            IntHI = p.IntHI;
            IntDelta = p.IntDelta;
            FloatLO = p.FloatLO;
            FloatHI = p.FloatHI;
            LowFix = p.LowFix;
            HighFix = p.HighFix;
            DeltaFix = p.DeltaFix;
            EnumNames = new List<string>(p.EnumNames);
            EnumValues = new List<int>(p.EnumValues);
            values = new List<Pair>();
            foreach (Pair pair in p.values)
                SetValue(ParseRate(pair.Key), pair.Value);
        }

        /// <summary>The legacy single channel number: the input channel.</summary>
        [XmlIgnore]
        public int ChannelNumber
        {
            get { return InputChannelNumber; }
            set { InputChannelNumber = value; }
        }

        /// <summary>The text read in the property's fixed-point format (DapLong, else DapShort).</summary>
        internal FixedPoint Fix(string text)
        {
            if (text == null)
                return null;
            return Type == PropType.DapLong ? (FixedPoint)new DapLongFixed(text) : new DapShortFixed(text);
        }

        [XmlIgnore]
        public FixedPoint FixLO { get { return Fix(LowFix); } }

        [XmlIgnore]
        public FixedPoint FixHI { get { return Fix(HighFix); } }

        /// <summary>The step of a DapShort property (DeltaFix read in the short format).</summary>
        [XmlIgnore]
        public FixedPoint DapShortDelta
        {
            get { return DeltaFix == null ? null : new DapShortFixed(DeltaFix); }
            set { DeltaFix = value.ToString(); }
        }

        /// <summary>The step of a DapLong property (DeltaFix read in the long format).</summary>
        [XmlIgnore]
        public FixedPoint DapLongDelta
        {
            get { return DeltaFix == null ? null : new DapLongFixed(DeltaFix); }
            set { DeltaFix = value.ToString(); }
        }
    }
}
