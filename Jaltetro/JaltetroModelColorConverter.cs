using System;
using System.ComponentModel;
using System.Globalization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Type converter for 'JaltetroModelColor' type
    /// </summary>
    public class JaltetroModelColorConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// This code converts the input object to a system string type object
        /// </summary>
        /// <param name="context">Context of type descriptor</param>
        /// <param name="culture">Pertinent culture information</param>
        /// <param name="value">Value to convert</param>
        /// <param name="destinationType">Type that the value object should be converted to</param>
        /// <returns>A string object</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string conversion is handled here; every other destination type falls through
            // to the base converter.
            if (destinationType == typeof(string))
            {
                // Exact type match, so a subclass of JaltetroModelColor is not given this summary and
                // goes to the base converter; a null value throws here before any check.
                if (value.GetType() == typeof(JaltetroModelColor))
                {
                    JaltetroModelColor jaltetroModelColor = value as JaltetroModelColor;
                    if (null != jaltetroModelColor)
                    {
                        // Grid summary shows both colours, for example "{EditMode=Red,
                        // RunMode=Blue}" when each member formats that way.
                        return "{EditMode=" + jaltetroModelColor.EditMode + ", RunMode=" + jaltetroModelColor.RunMode + "}";
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #region base class overrides
        /// <summary>
        /// Gets properties for JaltetroModelColor
        /// </summary>
        /// <param name="context">The context -- unused</param>
        /// <param name="value">The object representing the JaltetroModelColor</param>
        /// <param name="attributes">Collection of PropertyDescriptors</param>
        /// <returns>A collection of PropertyDescriptors</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The incoming attribute filter is ignored; every browsable property is listed
            // regardless of what the grid asks for.
            Attribute[] runEditAttributes = new Attribute[] { new BrowsableAttribute(true) };
            Attribute[] readOnlyAttributes = new Attribute[] { new BrowsableAttribute(true), new ReadOnlyAttribute(true) };
            Attribute[] notReadOnlyAttributes = new Attribute[] { new BrowsableAttribute(true), new ReadOnlyAttribute(false) };

            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, runEditAttributes, true))
            {
                // The mode is read on each call, so the grid must re-query properties after a
                // run/edit switch for the read-only state to change.
                if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode)
                {
                    // In run mode each property is rewrapped read-only so colours cannot be edited
                    // while running.
                    pdc.Add(TypeDescriptor.CreateProperty(typeof(JaltetroModelColor), pd, readOnlyAttributes));
                }
                else
                    pdc.Add(TypeDescriptor.CreateProperty(typeof(JaltetroModelColor), pd, notReadOnlyAttributes));
            }
            return pdc;
        }
        #endregion
    }
}
