/*
 * Formats a JaltetroModelFooter as a summary string and supplies its sub-properties to a property
 * grid. ConvertTo builds the summary only when converting to string and only for the exact footer
 * type, and hands every other case to the base converter. GetProperties rebuilds the browsable
 * properties on every call. It marks each one read-only while the main form is in run mode and
 * editable otherwise, so what the grid lets the user edit follows the current mode.
 */
using System;
using System.ComponentModel;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Shows a JaltetroModelFooter in a property grid as one summary string with Left, Center and Right
    /// editable below it.
    /// </summary>
    public class JaltetroModelFooterConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
          System.Globalization.CultureInfo culture,
          object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // This is an exact type match, so subclasses of the footer get the base
                // converter's text instead.
                if (value.GetType() == typeof(JaltetroModelFooter))
                {
                    JaltetroModelFooter model = value as JaltetroModelFooter;

                    if (model != null)
                    {
                        // For example, Left=A, Center=B and Right=C gives "{Left=A, Center=B,
                        // Right=C}".
                        return "{Left=" + model.Left + ", Center=" + model.Center +
                        ", Right=" + model.Right + "}";
                    }
                }
            }
            return base.ConvertTo(context, culture,
              value, destinationType);
        }

        public override PropertyDescriptorCollection
          GetProperties(ITypeDescriptorContext context,
          object value, Attribute[] attributes)
        {
            Attribute[] attr = new Attribute[] { 
        new BrowsableAttribute(true)};

            Attribute[] attr1 = new Attribute[] { 
        new BrowsableAttribute(true), 
        new ReadOnlyAttribute(true)};

            Attribute[] attr2 = new Attribute[] { 
        new BrowsableAttribute(true), 
        new ReadOnlyAttribute(false)};

            PropertyDescriptorCollection retvalCollection =
            new PropertyDescriptorCollection(null);

            // Only properties marked browsable are listed, and each is wrapped as a new descriptor
            // carrying the current mode's ReadOnly attribute.
            foreach (
                PropertyDescriptor prop in
                TypeDescriptor.GetProperties(value, attr, true))
            {
                // Jaltetro.mainForm must be set before the grid asks for properties, or this throws.
                if (CalteZa.Jaltetro.Jaltetro.mainForm.CurrentRunEditMode == CalteZa.Jaltetro.Jaltetro.RunEditModeType.RunMode)
                {
                    retvalCollection.Add(
                        TypeDescriptor.CreateProperty(
                            typeof(JaltetroModelFooter), prop, attr1));
                }
                else
                    retvalCollection.Add(
                        TypeDescriptor.CreateProperty(
                            typeof(JaltetroModelFooter), prop, attr2));
            }

            return retvalCollection;
        }

    }

}
