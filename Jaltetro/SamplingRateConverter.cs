/*
 * Lets a property grid show a sampling rate as kHz text and choose it from a fixed drop-down list.
 * ConvertTo turns SamplingRate enum values into that text, and SamplingRateDescriptor.SetValue
 * parses the chosen text back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalteZa.Common.Enums;

namespace CalteZa.Jaltetro
{
public class SamplingRateConverter : TypeConverter
{
  public override TypeConverter.StandardValuesCollection 
  GetStandardValues(ITypeDescriptorContext context)
  {
    ArrayList values = new ArrayList();
    StandardValuesCollection theCollection 
      = new StandardValuesCollection(values);

			// Only a JaltetroModel gets the rate list; any other instance gets an empty list.
			if (context.Instance == null || !(context.Instance is JaltetroModel))

				theCollection = new StandardValuesCollection(values);

			else
			{

				JaltetroModel jaltetroModel 
          = context.Instance as JaltetroModel;

        // The list then holds the nine rates, from "8kHz" to "48kHz", in ascending order.
        values.Clear();

				values.Add("8kHz");
				values.Add("11.025kHz");
				values.Add("12kHz");
				values.Add("16kHz");

				values.Add("22.05kHz");
				values.Add("24kHz");
				values.Add("32kHz");
				values.Add("44.1kHz");

				values.Add("48kHz");

        theCollection 
          = new StandardValuesCollection(values);

			}
      return theCollection;
  }

  /// <summary>
  /// Always true, so the drop-down is offered for every instance, but only a JaltetroModel instance
  /// gets entries.
  /// </summary>
  public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
  {
    return true;
  }

  public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
				object value, Type destType)
  {
    try
    {

      // destType is not checked. A value that is not a SamplingRate, such as a string, makes the
      // cast throw, and the catch block below handles it.
      switch ((SamplingRate)value)
      {

			case SamplingRate.Khz_8:

				return "8kHz";

			case (SamplingRate.Khz_11_025):

				return "11.025kHz";

			case (SamplingRate.Khz_12):

				return "12kHz";

			case (SamplingRate.Khz_16):

				return "16kHz";

			case (SamplingRate.Khz_22_05):

				return "22.05kHz";

			case (SamplingRate.Khz_24):

				return "24kHz";

			case (SamplingRate.Khz_32):

				return "32kHz";

			case (SamplingRate.Khz_44_1):

				return "44.1kHz";

			// Khz_48, and any enum value not listed above, shows as "48kHz".
			default:

				return "48kHz";

      }
    }
    catch
    {
      // The value is returned as its own text, except "Khz_9", which shows as "48kHz".
      string returnString = value as string;

      if (returnString.Equals("Khz_9"))
      {
        return "48kHz";
      }
      return returnString;
    }
  }
}
}
