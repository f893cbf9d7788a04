using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
	class JaltetroIntConverter : System.ComponentModel.TypeConverter
	{
      

		/// <summary>
		/// Convert an integer to a string. If HexDisplay is set then the string will be in hex (0xABCD)
		/// </summary>
		/// <param name="context">Not used</param>
		/// <param name="culture">Not used</param>
		/// <param name="value">Input int</param>
		/// <param name="destType">Convert to string, Convert from string</param>
		/// <returns>String representation of the integer.</returns>
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context
		                                 , System.Globalization.CultureInfo culture, object value, Type destType)
        {
             
		
			if (destType == typeof(System.String))
			{
                
					// The value must be a boxed int. Any other type throws InvalidCastException.
					int iReg = (int)value;
                   

					// The global display setting is read on every call, so toggling it changes the
					// shown text on the next refresh.
					bool writeRegAsHex = Jaltetro.mainForm.IntegerHexDisplay; 
  
					// convert register, arbitrary display..
					if (writeRegAsHex)
					{
						// For example, 255 becomes "0xFF". Negative values show their
						// two's-complement bits, so -1 becomes "0xFFFFFFFF".
						return String.Format("{0}{1:X}", "0x", iReg);
					}
					else
						return iReg.ToString();
                
			}

			return base.ConvertTo(context, culture, value, destType);
			
		}

		/// <summary>
		/// Tell converter what types it supports. 
		/// </summary>
		/// <param name="context">Type Descriptor Context is ignored in this function.</param>
		/// <param name="sourceType">A string is supported, anything else will return the base class type conversion</param>
		/// <returns>True if the source type is string and the destination type is int.</returns>
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context
		                                    ,System.Type sourceType)
		{

			if (sourceType == typeof (System.String))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context
		                                   , System.Globalization.CultureInfo culture, object value)
		{
			string corVal = (value as string);
			int iResult = 0;
			if (corVal != null)
			{
                // If the helper rejects the text, Convert.ToInt32 is tried. Bad or out-of-range
                // text then throws FormatException or OverflowException, which the grid reports as
                // an invalid entry.
                if (SDS_NumUtils.TryParseIntOrHex(corVal, ref iResult))
                {
                    return iResult;
                }
                else
                    return Convert.ToInt32(corVal);
			}
			// Values that are not strings go to the base converter.
			return base.ConvertFrom(context, culture, value);
		}
	}   
    

}
