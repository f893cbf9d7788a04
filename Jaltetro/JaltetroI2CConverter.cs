/*
 * Formats a JaltetroProperty for a property grid and decides which of its subproperties the grid
 * shows. When the property is marked expandable, its collapsed text is a hex summary of the I²C,
 * coefficient and data addresses. Expanding it shows only the I2CAddress and I2CLength
 * subproperties, and only in development mode. Each of these is editable only while the form is
 * not in run mode and the subproperty itself is not read-only.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CalteZa.Jaltetro
{
    class JaltetroI2CConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Reports that the I²C property has subproperties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Converts the I²C property to a string representation.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Only string conversion is customised; every other target type, and any value that is
            // not an expandable JaltetroProperty, goes to the base converter.
            if (destType == typeof(string))
            {
                JaltetroProperty gdeproperty = value as JaltetroProperty;

                if (gdeproperty != null)
                {
                    if (gdeproperty.ExpandableI2CProperty)
                    { 
                        // Convert.ToInt32 turns a null Value into 0 and throws if the value cannot
                        // be converted to an integer.
                        int i2caddr = Convert.ToInt32(gdeproperty.I2CAddressProp.Value);
                        int coef = Convert.ToInt32(gdeproperty.CoefAddressProp.Value);
                        int data = Convert.ToInt32(gdeproperty.DataAddressProp.Value);

                        // The doubled brace escapes the literal opening brace, and X gives
                        // unpadded uppercase hex. For example, 80, 16 and 0 give "{I²C=0x50,
                        // Coef=0x10, Data=0x0" before the closing brace is appended.
                        String str1 = String.Format("{{I²C=0x{0:X}, Coef=0x{1:X}, Data=0x{2:X}",
                                i2caddr, coef, data);
                        String str2 = String.Format("}}");

                        return str1 + str2;
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            Attribute[] readonlyattributes = new System.Attribute[2] {
                    new BrowsableAttribute(true),
                    new ReadOnlyAttribute(true) };
            Attribute[] readwriteattributes = new System.Attribute[2] {
                    new BrowsableAttribute(true),
                    new ReadOnlyAttribute(false) };

            // This stays empty for non-JaltetroProperty values and outside development mode, so
            // the grid then shows no children.
            PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);

            JaltetroProperty gdeproperty = value as JaltetroProperty;
            if (gdeproperty == null) return properties;

            if (!Jaltetro.DevlopmentMode) return properties;

            // Passing true reads the type's own property descriptors without consulting any custom
            // type descriptor on the value.
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(value, attributes, true))
            {
                // Descriptors are matched by display name; any name other than these two is
                // dropped from the result.
                switch (descriptor.DisplayName)
                {
                    case "I2CAddress":
                        // A subproperty becomes writable only when all three conditions hold;
                        // otherwise it is added as read-only.
                        if (!gdeproperty.I2CAddressProp.ReadOnly
                            && Jaltetro.mainForm.runMode != Jaltetro.RunEditModeType.RunMode
                            && Jaltetro.DevlopmentMode
                            )
                            properties.Add(TypeDescriptor.CreateProperty(typeof(JaltetroProperty), descriptor, readwriteattributes));
                        else
                            properties.Add(TypeDescriptor.CreateProperty(typeof(JaltetroProperty), descriptor, readonlyattributes));
                        break;

                    case "I2CLength":
                        if (!gdeproperty.I2CLengthProp.ReadOnly
                            && Jaltetro.mainForm.runMode != Jaltetro.RunEditModeType.RunMode
                            && Jaltetro.DevlopmentMode
                            )
                            properties.Add(TypeDescriptor.CreateProperty(typeof(JaltetroProperty), descriptor, readwriteattributes));
                        else
                            properties.Add(TypeDescriptor.CreateProperty(typeof(JaltetroProperty), descriptor, readonlyattributes));
                        break;

                    default:
                        break;
                }
            }

            // Sort with explicit names lists I2CAddress before I2CLength, whatever their
            // declaration order.
            return properties.Sort(new string[] { "I2CAddress", "I2CLength" });
        }
    }
}
