/*
 * Exposes a filtered property list for an object. Outside development mode the list is empty.
 * Otherwise only the six matched properties are kept, each wrapped in a JaltetroModelDescriptor.
 */
using System;
using System.ComponentModel;
using Syncfusion.Diagram;

namespace CalteZa.Jaltetro
{
	public class JaltetroLinkConverter : TypeConverter
	{
		public JaltetroLinkConverter()
		{}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)			
		{
			// Returning true lets callers ask GetProperties for the filtered list.
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
			// An empty collection hides every property.
			if(Jaltetro.DevlopmentMode == false)
			{
				return pdc;
			}

			// Passing true skips custom type descriptors, reading the value's own properties.
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(value, attributes, true);
			foreach(PropertyDescriptor pd in col)
			{
				// Any property whose name isn't listed below is left out.
				switch(pd.Name)
				{
					case "LineColor":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
					case "LineWidth":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
					case "ThreeD":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
					case "Surround":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
					case "BassBoost":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
					case "TwoBandDrc":
						pdc.Add(new JaltetroModelDescriptor(pd));
						break;
				}
			}
			return pdc;
		}
	}
}
