using System;
using System.ComponentModel;
using System.Globalization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Type converter for 'Devices' type
    /// </summary>
    public class DevicesConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// This code converts the input object to a system string type object
        /// </summary>
        /// <param name="context">Context of type descriptor</param>
        /// <param name="culture">Pertinent culture information</param>
        /// <param name="value">Value to convert</param>
        /// <param name="destType">Type that the value object should be converted to</param>
        /// <returns>A string object</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Only string conversion is special-cased; everything else goes to the base converter.
            if (destType == typeof(string))
            {
                // Exact type check; a null value goes to the base converter.
                if (value != null && value.GetType() == typeof(Devices))
                {
                    Devices pm2 = value as Devices;
                    if (null != pm2)
                    {
                        // Labels use the TAS names while the members are D-prefixed; keep this
                        // list and the sort order below in step when adding a device.
                        return "{TAS5705=" + pm2.D5705
                            + ", TAS5706=" + pm2.D5706
                            + ", TAS5706A=" + pm2.D5706A 
                            + ", TAS5706B=" + pm2.D5706B 
                            + ", TAS5716=" + pm2.D5716
                            + ", TAS5707=" + pm2.D5707
                            + ", TAS5708=" + pm2.D5708
                            + ", TAS5709=" + pm2.D5709
                            + ", TAS5710=" + pm2.D5710
                            + ", TAS5711=" + pm2.D5711
                            + ", TAS5713=" + pm2.D5713     
                            + ", TAS5717=" + pm2.D5717
                            + "}";
                    }
                }
            }
			
            return base.ConvertTo(context, culture, value, destType);
        }

        #region base class overrides
        /// <summary>
        /// Gets properties for the specified 'Devices'
        /// </summary>
        /// <param name="context">The context -- unused</param>
        /// <param name="value">The object representing the 'Devices'</param>
        /// <param name="attributes">Collection of PropertyDescriptors</param>
        /// <returns>A collection of PropertyDescriptors</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                               object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection descriptorCollection = new PropertyDescriptorCollection(null);

            // Unlike the colour converter, the caller's attribute filter is passed through here.
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, attributes, true))
            {
                // Each property is wrapped in JaltetroModelDescriptor, so its behaviour in the grid
                // comes from that wrapper.
                descriptorCollection.Add(new JaltetroModelDescriptor(pd));
            }
            // Sorts by the listed names in this order instead of alphabetically; names not listed
            // come after in default order.
            return descriptorCollection.Sort(new string[]    { "TAS5705",
                                                                "TAS5706",
                                                                "TAS5706A",
                                                                "TAS5706B",
                                                                "TAS5716",
                                                                "TAS5707",
                                                                "TAS5708",
                                                                "TAS5709",
                                                                "TAS5710",
                                                                "TAS5711",
                                                                "TAS5713",
                                                                "TAS5717"
                                                                                    
                                                            });
        }
        #endregion
    }
}
