/*
 * Converts JaltetroProperty values to and from text for a property grid. Outgoing text depends on
 * the property type and the main form's hex-display switches. Incoming text is wrapped in a new
 * JaltetroProperty, built on a copy of the descriptor's property, for the descriptor to check. The
 * standard-values overrides offer a drop-down of enum names for Enum properties only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    internal class JaltetroPropertyConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Only JaltetroProperty values converted to string are handled here; every other pair
            // goes to the base converter.
            JaltetroProperty jaltetroProperty = value as JaltetroProperty;
            if (destType == typeof(string) && jaltetroProperty != null)
            {
                switch (jaltetroProperty.Type)
                {
                    case Property.PropType.Int:
                        if (Jaltetro.mainForm.IntegerHexDisplay)
                        {                            
                            int valInt = Convert.ToInt32(jaltetroProperty.Value);
                            // The digit count is rounded up to even so the hex shows whole bytes:
                            // 255 gives "FF" and "0xFF", while 256 gives "100", widened to four
                            // digits as "0x0100".
                            string sHex = String.Format("{0:X}", valInt);
                            int numChar = sHex.Length;
                            if ((sHex.Length % 2) == 1) numChar++;
                            string s = "0x{0:X" + numChar + "}";
                            return String.Format(s, valInt);
                        }
                        else
                            return jaltetroProperty.Value;
                    case Property.PropType.DapShort:
                        FixedPoint real1 = new DapShortFixed(jaltetroProperty.Value);
                        // A property named LevelMeterAlpha shows as hex even when fixed-point hex
                        // display is off.
                        if (Jaltetro.mainForm.FixedPtHexDisplay || context.PropertyDescriptor.DisplayName == "LevelMeterAlpha")
                        {
                            uint u1 = real1.ToUInt();
                            // Only the low 28 bits are kept and printed as seven hex digits, so
                            // 0x12345678 shows as "0x2345678".
                            u1 &= 0x0fffffff;
                            return string.Format("0x{0,7:X7}", u1);
                        }
                        else
                           return real1.ToString();
                    case Property.PropType.DapLong:
                        FixedPoint real2 = new DapLongFixed(jaltetroProperty.Value);
                        // Volume always shows as a fixed-point number, even with hex display on.
                        if (Jaltetro.mainForm.FixedPtHexDisplay && context.PropertyDescriptor.DisplayName != "Volume")
                        {
                            ulong u2 = real2.ToULong();
                            // The mask keeps the low 48 bits, printed as twelve hex digits with
                            // leading zeros.
                            u2 &= 0x0000ffffffffffffL;
                            return string.Format("0x{0,12:X12}", u2);
                        }
                        else
                            return real2.ToString();
                    // Types without special formatting return their stored Value directly.
                    default:
                        return jaltetroProperty.Value;
                }
            }
            return base.ConvertTo(context, culture, value, destType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string convValue = value as String;
            if (convValue != null)
            {
                JaltetroPropertyDescriptor desc = context.PropertyDescriptor as JaltetroPropertyDescriptor;
                // A descriptor of any other type stops the conversion here, because the copy below
                // needs its JaltetroProp.
                if (desc == null) throw new NullReferenceException("Invalid property descriptor.");
                // A fresh JaltetroProperty on a copy of the component property is returned rather
                // than editing the one behind the descriptor, and the raw text becomes its Value;
                // the descriptor's SetValue then checks it.
                Property copy = new Property();
                copy.CopyValues(desc.JaltetroProp.Prop);
                JaltetroProperty prop = new JaltetroProperty(copy, desc.JaltetroProp.Rate, desc.JaltetroProp.Sym);
                prop.Value = convValue;
                return prop;
            }
           
            return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// The drop-down lists the property's EnumNames, read from the property's current value on
        /// the selected instance.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                // When the context is null or the value is not a JaltetroProperty, the base
                // converter supplies the values.
                JaltetroProperty prop = context.PropertyDescriptor.GetValue(context.Instance) as JaltetroProperty;
                if (prop != null)
                {
                    JaltetroSymbol sym = context.Instance as JaltetroSymbol;
                    List<string> vals = prop.Prop.EnumNames;
                    if (sym != null && prop.Name == "MuxSelect" && prop.Type == Property.PropType.Enum)
                    {
                        PropertyAccess pa = Jaltetro.mainForm.ActiveDiagram.Model.PropertyAccess;
                        if (pa != null)
                        {
                            int inputChan = int.Parse(pa.GetPropertyValue(sym.Name, "InputChannels"));
                            int currLength = vals.Count;
                            List<string> listEnumName = new List<string>();
                            int arrayLength = Math.Min(currLength, (int)(currLength * (inputChan / 8.0)));
                            for (int i = 0; i < arrayLength; ++i)
                            {
                                listEnumName.Add(vals[i]);
                            }

                            arrayLength = (inputChan) > 8 ? (int)(currLength * (inputChan / 8.0)) : currLength;
                        }
                        
                    }
                    return new StandardValuesCollection(vals);
                }
            }
            return base.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                JaltetroProperty prop = context.PropertyDescriptor.GetValue(context.Instance) as JaltetroProperty;
                // Enum properties accept only listed names; other types fall back to the base
                // converter's answer.
                if (prop != null && prop.Type == Property.PropType.Enum)
                {
                    return true;
                }
            }
            return base.GetStandardValuesExclusive(context);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (context != null)
            {
                JaltetroProperty prop = context.PropertyDescriptor.GetValue(context.Instance) as JaltetroProperty;
                if (prop != null)
                {
                    // For a JaltetroProperty, the drop-down is offered only for Enum types, and
                    // every other type gets none.
                    if (prop.Type == Property.PropType.Enum)
                        return true;
                    return false;
                }
            }
            return base.GetStandardValuesSupported(context);
        }
    }
}
