using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Grid and PropertyAccess view of one JaltetroProperty of a symbol. Named like the property
    /// ("Gain" or "Gain:Rate48"), in the category of its list; setting it checks and stores the text
    /// value and raises ValueChanged with PropertyChangedEventArgs naming the property.
    /// </summary>
    public class JaltetroPropertyDescriptor : PropertyDescriptor
    {
        private readonly JaltetroProperty jaltetroProp;
        private readonly PropertyDescriptor listDescriptor;

        public JaltetroPropertyDescriptor(JaltetroProperty jaltetroProp, PropertyDescriptor listDescriptor)
            : base(jaltetroProp.Name, new Attribute[] {
                new CategoryAttribute(listDescriptor.Category),
                new DescriptionAttribute(jaltetroProp.Description ?? string.Empty) })
        {
            this.jaltetroProp = jaltetroProp;
            this.listDescriptor = listDescriptor;
        }

        public JaltetroProperty JaltetroProp
        {
            get { return jaltetroProp; }
        }

        public override Type ComponentType
        {
            get { return listDescriptor.ComponentType; }
        }

        public override Type PropertyType
        {
            get { return typeof(JaltetroProperty); }
        }

        public override bool IsReadOnly
        {
            get { return jaltetroProp.Prop.ReadOnly; }
        }

        public override bool IsBrowsable
        {
            get { return !jaltetroProp.Prop.Hidden; }
        }

        public override TypeConverter Converter
        {
            get
            {
                if (jaltetroProp.ExpandableI2CProperty)
                    return new JaltetroI2CConverter();
                switch (jaltetroProp.Type)
                {
                    case Property.PropType.Tdelay:
                    case Property.PropType.Delay:
                    case Property.PropType.DelayProp:
                        return new JaltetroSampleConverter();
                    default:
                        return new JaltetroPropertyConverter();
                }
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (editorBaseType == typeof(UITypeEditor)
                && (jaltetroProp.Type == Property.PropType.DapShort || jaltetroProp.Type == Property.PropType.DapLong))
                return new FixedPointUpDownEditor();
            return base.GetEditor(editorBaseType);
        }

        public override object GetValue(object component)
        {
            return jaltetroProp;
        }

        /// <summary>
        /// Takes the text, or the value of a JaltetroProperty the converter made from it. An Int,
        /// Float, DapShort or DapLong value that does not parse, or lies outside the limits of the
        /// component XML (a property without them has none), is refused with an exception and not stored.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            JaltetroProperty other = value as JaltetroProperty;
            string text = other != null ? other.Value : Convert.ToString(value);
            decimal number = 0, min, max;
            switch (jaltetroProp.Type)
            {
                case Property.PropType.Int:
                    // Int values are kept in decimal, as the grid and the popups read them back; hex text
                    // ("0x0F520000", as the MDRC sliders write it) is stored as its number.
                    int n = 0;
                    if (!CalteZa.Common.SDS_NumUtils.TryParseIntOrHex(text, ref n))
                        throw new FormatException(String.Format("{0}: \"{1}\" is not a whole number.", Name, text));
                    text = n.ToString();
                    number = n;
                    break;
                case Property.PropType.Float:
                case Property.PropType.DapShort:
                case Property.PropType.DapLong:
                    // Fixed-point hex text is the raw bits, read as the format reads them.
                    string digits = jaltetroProp.Type != Property.PropType.Float && text.Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                        ? jaltetroProp.Prop.Fix(text).ToString() : text;
                    if (!decimal.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        throw new FormatException(String.Format("{0}: \"{1}\" is not a number.", Name, text));
                    break;
            }
            SliderControl.GetRange(jaltetroProp, out min, out max);
            if (min < max && (number < min || number > max))
                throw new ArgumentException(String.Format("{0}: {1} is outside its limits {2} to {3}.", Name, text, min, max));
            jaltetroProp.Value = text;
            OnValueChanged(component, new PropertyChangedEventArgs(Name));
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }

    /// <summary>
    /// Wraps a property of the model, a link or a symbol for the grid: the wrapped property is
    /// read-only in run mode. Built with a symbol, the value is read and written on that symbol.
    /// </summary>
    public class JaltetroModelDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor baseDescriptor;
        private readonly JaltetroSymbol symbol;

        public JaltetroModelDescriptor(PropertyDescriptor baseDescriptor)
            : this(baseDescriptor, null)
        {
        }

        public JaltetroModelDescriptor(PropertyDescriptor baseDescriptor, JaltetroSymbol symbol)
            : base(baseDescriptor)
        {
            this.baseDescriptor = baseDescriptor;
            this.symbol = symbol;
        }

        private object Owner(object component)
        {
            return symbol ?? component;
        }

        public override Type ComponentType
        {
            get { return baseDescriptor.ComponentType; }
        }

        public override Type PropertyType
        {
            get { return baseDescriptor.PropertyType; }
        }

        public override bool IsReadOnly
        {
            get { return baseDescriptor.IsReadOnly || Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode; }
        }

        public override object GetValue(object component)
        {
            return baseDescriptor.GetValue(Owner(component));
        }

        public override void SetValue(object component, object value)
        {
            baseDescriptor.SetValue(Owner(component), value);
        }

        public override bool CanResetValue(object component)
        {
            return baseDescriptor.CanResetValue(Owner(component));
        }

        public override void ResetValue(object component)
        {
            baseDescriptor.ResetValue(Owner(component));
        }

        public override bool ShouldSerializeValue(object component)
        {
            return baseDescriptor.ShouldSerializeValue(Owner(component));
        }
    }
}
