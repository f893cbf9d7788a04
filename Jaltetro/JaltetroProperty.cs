using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// One property of a symbol as the property grid and the PFCs see it: a component Property
    /// at one sample rate. A rate-specific property is named "Name:Rate48"; a rate-independent
    /// one by its plain name. An "I²C Interface N" entry groups the address, length and block
    /// properties of interface N.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(JaltetroPropertyConverter))]
    public class JaltetroProperty
    {
        // Sample frequency of each Property.SampleRate (None and RateAll have none).
        private static readonly int[] rateHz = { 0, 0, 8000, 12000, 16000, 24000, 32000, 44100, 48000, 88200, 96000, 176400, 192000 };

        private readonly Property prop;
        private readonly Property.SampleRate rate;
        private readonly JaltetroSymbol sym;
        private bool i2cInUse;
        private bool expandableI2CProperty;
        private int i2cInterfaceNumber;
        private readonly JaltetroProperty i2cAddressProp, i2cLengthProp, coefAddressProp, dataAddressProp;

        /// <summary>A design (design true) or I²C (false) property; both kinds are kept in lists of their own.</summary>
        public JaltetroProperty(Property prop, Property.SampleRate rate, bool design, JaltetroSymbol sym)
            : this(prop, rate, sym)
        {
        }

        public JaltetroProperty(Property prop, Property.SampleRate rate, JaltetroSymbol sym)
        {
            this.prop = prop;
            this.rate = rate;
            this.sym = sym;
        }

        /// <summary>The "I²C Interface N" group of the given interface properties.</summary>
        public JaltetroProperty(Property prop, Property.SampleRate rate, JaltetroSymbol sym,
            JaltetroProperty i2cAddress, JaltetroProperty i2cLength, JaltetroProperty coefStart, JaltetroProperty coefLength,
            JaltetroProperty dataStart, JaltetroProperty dataLength, JaltetroProperty handlerFunction)
            : this(prop, rate, sym)
        {
            i2cAddressProp = i2cAddress;
            i2cLengthProp = i2cLength;
            coefAddressProp = coefStart;
            dataAddressProp = dataStart;
        }

        [Browsable(false)]
        public Property Prop { get { return prop; } }

        [Browsable(false)]
        public Property.SampleRate Rate { get { return rate; } }

        [Browsable(false)]
        public JaltetroSymbol Sym { get { return sym; } }

        [Browsable(false)]
        public string Name
        {
            get { return rate == Property.SampleRate.None ? prop.Name : prop.Name + ":" + rate; }
        }

        /// <summary>The property's value at this property's rate.</summary>
        [Browsable(false)]
        public string Value
        {
            get { return prop.GetValue(rate); }
            set { prop.SetValue(rate, value); }
        }

        [Browsable(false)]
        public Property.PropType Type { get { return prop.Type; } }

        [Browsable(false)]
        public bool ReadOnly { get { return prop.ReadOnly; } }

        [Browsable(false)]
        public string Description { get { return prop.Description; } }

        public int GetEnumValue(string name)
        {
            return prop.GetEnumValue(name);
        }

        /// <summary>Set by the I²C allocator while the address held by this property is allocated.</summary>
        [Browsable(false)]
        public bool I2CInUse
        {
            get { return i2cInUse; }
            set { i2cInUse = value; }
        }

        [Browsable(false)]
        public bool ExpandableI2CProperty
        {
            get { return expandableI2CProperty; }
            set { expandableI2CProperty = value; }
        }

        [Browsable(false)]
        public int I2CInterfaceNumber
        {
            get { return i2cInterfaceNumber; }
            set { i2cInterfaceNumber = value; }
        }

        [Browsable(false)] public JaltetroProperty I2CAddressProp { get { return i2cAddressProp; } }
        [Browsable(false)] public JaltetroProperty I2CLengthProp { get { return i2cLengthProp; } }
        [Browsable(false)] public JaltetroProperty CoefAddressProp { get { return coefAddressProp; } }
        [Browsable(false)] public JaltetroProperty DataAddressProp { get { return dataAddressProp; } }

        /// <summary>The I²C address of a grouped interface, shown as a sub-property.</summary>
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(JaltetroIntConverter))]
        public int I2CAddress
        {
            get { return Convert.ToInt32(i2cAddressProp.Value); }
            set { i2cAddressProp.Value = value.ToString(); }
        }

        /// <summary>The I²C length of a grouped interface, shown as a sub-property.</summary>
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(JaltetroIntConverter))]
        public int I2CLength
        {
            get { return Convert.ToInt32(i2cLengthProp.Value); }
            set { i2cLengthProp.Value = value.ToString(); }
        }

        // Sample frequency the delay is counted in: the property's own rate, else the model's.
        private int Hz
        {
            get { return rateHz[(int)rate] != 0 ? rateHz[(int)rate] : sym.SampleRate; }
        }

        /// <summary>A delay in samples (the value).</summary>
        [NotifyParentProperty(true)]
        public int Samples
        {
            get { return Convert.ToInt32(Value); }
            set { Value = value.ToString(); }
        }

        /// <summary>A delay in milliseconds at the property's sample rate.</summary>
        [NotifyParentProperty(true)]
        public double Msecs
        {
            get { return Samples * 1000.0 / Hz; }
            set { Samples = (int)Math.Round(value * Hz / 1000.0); }
        }

        [NotifyParentProperty(true)]
        public Property.DelayWidthType DelayWidth
        {
            get { return prop.DelayWidth; }
            set { prop.DelayWidth = value; }
        }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>The design, runtime or I²C properties of a symbol.</summary>
    [Serializable]
    public class JaltetroPropertyList : List<JaltetroProperty>
    {
        /// <summary>True when one of the entries wraps the given component property.</summary>
        public bool Contains(Property p)
        {
            foreach (JaltetroProperty jp in this)
            {
                if (jp.Prop == p)
                    return true;
            }
            return false;
        }

        /// <summary>The entry of the given name, or null.</summary>
        public JaltetroProperty Find(string name)
        {
            foreach (JaltetroProperty jp in this)
            {
                if (jp.Name == name)
                    return jp;
            }
            return null;
        }
    }
}
