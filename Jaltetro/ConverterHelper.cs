using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Used to display temporary value in the string format.
    /// </summary>
    public class JaltetroModelHeaderConverter :  ExpandableObjectConverter
    {
        /// <summary>
        /// Only an exact JaltetroModelHeader gets the "{Left=.., Center=.., Right=..}" text. Any other
        /// value or target type goes to the base converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // This is an exact type match, so a type derived from JaltetroModelHeader falls through
                // to the base conversion.
                if (value.GetType() == typeof(JaltetroModelHeader))
                {
                    JaltetroModelHeader prop = value as JaltetroModelHeader;
                    if (prop != null)  return ("{Left="+ prop.Left + ", Center=" + prop.Center + ", Right=" + prop.Right + "}");
                }
            }

            // Non-string targets, and values that are not JaltetroModelHeader, are handled by
            // ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
       
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
        object value, Attribute[] attributes)
        {
            // Only properties that are browsable are listed as sub-properties.
            Attribute[] showAttribs =
            {
                new BrowsableAttribute(true)
              };

            Attribute[] showMakeGroup =
            {
                new BrowsableAttribute(true),
                new ReadOnlyAttribute(true)
            };

            Attribute[] showMakeNotGroup =
            {
                new BrowsableAttribute(true),
                new ReadOnlyAttribute(false)
            };
 
            PropertyDescriptorCollection propCol = new PropertyDescriptorCollection(null);
 
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, showAttribs, true))
            {
                    // The mode is read each time the grid asks for properties, so a mode switch
                    // shows on the next refresh. In run mode every sub-property is read-only.
                    if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode )
                        propCol.Add(TypeDescriptor.CreateProperty(typeof(JaltetroModelHeader), pd, showMakeGroup));
                    else
                        propCol.Add(TypeDescriptor.CreateProperty(typeof(JaltetroModelHeader), pd, showMakeNotGroup));
             }
  
            return propCol;
        }
    }

    /// <summary>
    /// Provides the sample rates enabled on the model as standard values in the PropertyGrid
    /// </summary>
    public class CurrentRateConverter : TypeConverter
    {
        /// <summary>
        /// GetStandardValues method
        /// </summary>
        /// <param name="context">type descriptor</param>
        /// <returns>standard values collection</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list stays empty when there is no JaltetroModel instance, so the dropdown then offers
            // nothing.
            ArrayList arrList = new ArrayList();

            StandardValuesCollection values = new StandardValuesCollection(arrList);
            if ((context.Instance == null) || (! (context.Instance is JaltetroModel)))
                values = new StandardValuesCollection(arrList);
            else
            {
                JaltetroModel myModel = context.Instance as JaltetroModel;
                arrList.Clear();
                // The order of these checks sets the dropdown order, from the lowest rate up. Each
                // entry is the enum member's name as a string.
                if (myModel.SampleRates.Sample8) arrList.Add(CurrentRate.Rate8.ToString());
                if (myModel.SampleRates.Sample12) arrList.Add(CurrentRate.Rate12.ToString());
                if (myModel.SampleRates.Sample16) arrList.Add(CurrentRate.Rate16.ToString());
                if (myModel.SampleRates.Sample24) arrList.Add(CurrentRate.Rate24.ToString());
                if (myModel.SampleRates.Sample32) arrList.Add(CurrentRate.Rate32.ToString());
                if (myModel.SampleRates.Sample44) arrList.Add(CurrentRate.Rate44.ToString());
                if (myModel.SampleRates.Sample48) arrList.Add(CurrentRate.Rate48.ToString());
                if (myModel.SampleRates.Sample88) arrList.Add(CurrentRate.Rate88.ToString());
                if (myModel.SampleRates.Sample96) arrList.Add(CurrentRate.Rate96.ToString());
                if (myModel.SampleRates.Sample176) arrList.Add(CurrentRate.Rate176.ToString());
                if (myModel.SampleRates.Sample192) arrList.Add(CurrentRate.Rate192.ToString());

                values = new StandardValuesCollection(arrList);
            }

            return values;
        }
        /// <summary>
        /// GetStandardValuesSupported method
        /// </summary>
        /// <param name="context">type descriptor</param>
        /// <returns>bool</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // This always returns true, so the grid shows a dropdown even when the model enables
            // no rates and the list is empty.
            return true;
        }
    }
}
