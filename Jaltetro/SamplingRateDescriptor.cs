/*
 * Wraps another property descriptor and passes reads, resets, serialization and type queries
 * straight through. Writes are translated: the kHz text chosen in the grid is mapped to a
 * SamplingRate before it reaches the wrapped property. IsReadOnly locks the property while the
 * main form is in run mode.
 */
using System;
using System.ComponentModel;
using CalteZa.Common.Enums;
namespace CalteZa.Jaltetro
{
public class SamplingRateDescriptor : PropertyDescriptor
{
  private PropertyDescriptor basePropertyDescriptor;
				
  /// <summary>
  /// Passing baseDescriptor to the base constructor gives this descriptor the same name and
  /// attributes as the wrapped one.
  /// </summary>
  public SamplingRateDescriptor(PropertyDescriptor baseDescriptor) : 
    base(baseDescriptor)
  {
    basePropertyDescriptor = baseDescriptor;
  }

  public override bool CanResetValue(Object component)
  {
    return basePropertyDescriptor.CanResetValue(component);
  }

  public override Object GetValue(Object component)
  {
    return basePropertyDescriptor.GetValue(component);
  }

  public override void ResetValue(Object component)
  {
    basePropertyDescriptor.ResetValue(component);
  }

  public override void SetValue(Object component, Object value)
  {
    Object newValue = null;
    // The text is matched exactly against the strings that SamplingRateConverter produces. For
    // example, "44.1kHz" becomes Khz_44_1.
    string theValue = value.ToString();

    if (theValue.Equals("8kHz"))
    {
      newValue = SamplingRate.Khz_8;
    }
    else  if (theValue.Equals("11.025kHz"))
    {
      newValue = SamplingRate.Khz_11_025;
    }
    else if (theValue.Equals("12kHz"))
    {
      newValue = SamplingRate.Khz_12;
    }
    else if (theValue.Equals("16kHz"))
    {
      newValue = SamplingRate.Khz_16;
    }
    else if (theValue.Equals("22.05kHz"))
    {
      newValue = SamplingRate.Khz_22_05; 
    }
    else if (theValue.Equals("24kHz"))
    {
      newValue = SamplingRate.Khz_24; 
    }
    else if (theValue.Equals("32kHz"))
    {
      newValue = SamplingRate.Khz_32;
    }
    else if (theValue.Equals("44.1kHz"))
    {
      newValue = SamplingRate.Khz_44_1; 
    }
    else if (theValue.Equals("48kHz"))
    {
      newValue = SamplingRate.Khz_48;
    }


    // Text that matches none of the nine rates leaves newValue null, and null is what gets passed
    // to the wrapped property.
    basePropertyDescriptor.SetValue(component, newValue);
  }

  public override Boolean ShouldSerializeValue(Object component)
  {
    return basePropertyDescriptor.ShouldSerializeValue(component);
  }

  public override Type ComponentType
  {
    get
    {
      return basePropertyDescriptor.ComponentType;
    }
  }

  public override Boolean IsReadOnly
  {
    get
    {

			// The mode is checked on every query, so switching between run and edit mode changes
			// whether the property can be edited without rebuilding the descriptor.
			if (Jaltetro.mainForm.CurrentRunEditMode
        == Jaltetro.RunEditModeType.RunMode)
			{

				return true;

			}
			else
			{
        return false;
			}
    }
  }

  public override Type PropertyType
  {
    get
    {
      // Reports the wrapped property's own type.
      return basePropertyDescriptor.PropertyType;
    }
  }
}
}
