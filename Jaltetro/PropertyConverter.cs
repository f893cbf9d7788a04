/*
 * Property-grid support for Jaltetro objects. JaltetroSampleConverter shows a JaltetroProperty as
 * a one-line samples and milliseconds summary, and exposes only Msecs, Samples and, depending on
 * run mode and property type, DelayWidth. JaltetroModelConverter filters a JaltetroModel's
 * properties by device type, development mode and NUnit testing, wraps most of them in custom
 * descriptors, then places them in a fixed order. FixedPointUpDownEditor drops down a
 * FixedPointUpDownControl for a fixed-point value and writes the edited text back through
 * PropertyAccess. Several of these decisions read global state from Jaltetro.mainForm.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalteZa.Common;

namespace CalteZa.Jaltetro {
	/// <summary>
	/// Type converter for jaltetro sample rate to modify displayed
	/// values from int to string and read-only or read-write.  
	/// Used to display a string representation of the JaltetroProperty's
	/// Samples and Msecs.
	/// </summary>
	class JaltetroSampleConverter : ExpandableObjectConverter {
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// Shows a JaltetroProperty as "{samples, ms}". For example, 256 samples at 5.33 ms gives
		/// "{256smp, 5.33ms}", or "{0x100smp, 5.33ms}" in hex mode. Delay properties also show
		/// "48bit" or "24bit". The doubled braces are literal braces.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value, Type destType) {
			if (destType == typeof(string))
			{
				JaltetroProperty prop = value as JaltetroProperty;
				if (prop != null)
				{
					if (Jaltetro.mainForm.IntegerHexDisplay)
					{
						// Samples is converted to Int32 because the X format needs an integral
						// value; 256 then prints as 0x100.
						int samples = Convert.ToInt32 (prop.Samples);
						if (prop.Type == Property.PropType.DelayProp)
						{
							// {2,4:F} right-aligns Msecs in at least four characters with the
							// culture's default number of decimals, so 5.333 shows as 5.33 where
							// that default is two.
							return	string.Format("{{0x{0:X}smp, {1}, {2,4:F}ms}}", 
												samples,
												prop.Prop.DelayWidth == Property.DelayWidthType.Bit48 ? "48bit" : "24bit",
												prop.Msecs);
						}
						else
							return	string.Format("{{0x{0:X}smp, {1,4:F}ms}}", 
												samples,
												prop.Msecs);
					}
					else
					{
						if (prop.Type == Property.PropType.DelayProp)
						{
							return	string.Format("{{{0}smp, {1}, {2,4:F}ms}}", 
												prop.Samples,
												prop.Prop.DelayWidth == Property.DelayWidthType.Bit48 ? "48bit" : "24bit",
												prop.Msecs);
						}
						else
							return	string.Format("{{{0}smp, {1,4:F}ms}}", 
												prop.Samples,
												prop.Msecs);
					}
				}
			}
			return base.ConvertTo(context, culture, value, destType);
		}

		/// <summary>
		/// Builds a new collection holding only the descriptors named below; every other property
		/// of the value is left out of the expanded grid node.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, object value, Attribute[] attributes) {

			// This array carries ReadOnly(true). It is used for DelayWidth of a delay property in
			// run mode, so the grid shows DelayWidth locked in that case.
			Attribute[] readWrite = new Attribute[2];
			readWrite[0] = new BrowsableAttribute(true);
			readWrite[1] = new ReadOnlyAttribute(true);

			Attribute[] readOnly = new Attribute[2];
			readOnly[0] = new BrowsableAttribute(true);
			readOnly[1] = new ReadOnlyAttribute(false);
  
			PropertyDescriptorCollection collection = new PropertyDescriptorCollection(null);
			JaltetroProperty prop = value as JaltetroProperty;

			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(value, attributes, true))
			{
				switch (descriptor.DisplayName)
				{
					case "Msecs":
					case "Samples":
						collection.Add(descriptor);
						break;
					case "DelayWidth":
						if ((prop != null) && (prop.Type == Property.PropType.DelayProp)
							&& (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode))
						{
							collection.Add(TypeDescriptor.CreateProperty(typeof (JaltetroProperty), descriptor.DisplayName, typeof (Property.DelayWidthType), readWrite));					
						}
						else if ((prop != null) && (prop.Type != Property.PropType.IncorrectProp))
						{
							// Outside that case DelayWidth gets ReadOnly(false) for any type but
							// IncorrectProp. A value that is not a JaltetroProperty hides DelayWidth
							// entirely.
							collection.Add(TypeDescriptor.CreateProperty(typeof (JaltetroProperty), descriptor.DisplayName, typeof (Property.DelayWidthType), readOnly));					
						}

						break;
				}
			}
			return collection;
		}
	}

	public class JaltetroModelConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		} 

		/// <summary>
		/// Works in two passes. The switch below decides which descriptors appear and how they are
		/// wrapped, and the second loop places each kept descriptor into a numbered slot, so the
		/// returned order is set here rather than by the order TypeDescriptor returns.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, 
			object value,							
			Attribute[] attributes) 
		{
			bool showBass = true;
			bool showTreble = true;
			JaltetroModel model = value as JaltetroModel;
			PropertyDescriptorCollection collection = 
				new PropertyDescriptorCollection(null);

			foreach (PropertyDescriptor descriptor in 
				TypeDescriptor.GetProperties(value, attributes, true))
			{
				switch(descriptor.DisplayName)
				{
					case "HeaderText":
					case "FooterText":
					case "LayoutSize":
					case "BackgroundColors":
						// Layout and appearance properties are shown only when
						// Jaltetro.DevlopmentMode is set.
						if (Jaltetro.DevlopmentMode)
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						break;
					case "SamplingRates":
						collection.Add(new SamplingRateDescriptor(descriptor));
						break;
					case "SampleRates":
					case "SupportedDevices":
					case "ProcessFlowDir":
					case "Device":
						collection.Add(new JaltetroModelDescriptor(descriptor));
						break;
					// CoefBanking, the Bank*Khz entries and ThreeD, Surround, BassBoost and
					// TwoBandDrc are hidden in every case by continue.
					case "CoefBanking":
						continue;
					case "LRBiquadGanging":
						// TAS5630 gets the plain descriptor; every other chip gets it wrapped in
						// JaltetroModelDescriptor.
						if (model.CurrentDevice == Common.Enums.DeviceType.TAS5630)
						{
							collection.Add(descriptor);
						}
						else
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						break;

					case "Bank8Khz":
					case "Bank12Khz":
					case "Bank16Khz":
					case "Bank24Khz":
					case "Bank32Khz":
					case "Bank48Khz":
						continue;

					case "CurrentDevice":
						collection.Add(new CurrentDeviceDescriptor(descriptor));
						break;
					case "CurrentRate":
						collection.Add(new CurrentRateDescriptor(descriptor));
						break;
					
					// Only add these properties if we're running NUnit
					// so we can view the symbol count for testing purposes
					case "SymbolCount":
					case "LinkCount":
						if (Jaltetro.mainForm.NunitTesting)
						{
							collection.Add(descriptor);
						} else
						{
							continue;
						}
						break;

					case "ThreeD":
					case "Surround":
					case "BassBoost":
					case "TwoBandDrc":
						continue;
					case "DRCBand":
						collection.Add(descriptor);
						break;
					// EnhancedTwoBand appears only for TAS5508C, and Use441K only for devices that
					// DevicesHelper.ClassTAS5705 accepts.
					case "EnhancedTwoBand":
						if ((model != null) && (model.Device == Common.Enums.DeviceType.TAS5508C)) 
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						else
						{
							continue;
						}
						break;
					case "Use441K":
						if ((model != null) &&
							DevicesHelper.ClassTAS5705(model.Device))
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						else
						{
							continue;
						}
						break;
					case "Mode":
					case "ICD1":
					case "ICD2":
					case "ICD3":
					case "ICD4":
						collection.Add(new JaltetroModelDescriptor(descriptor));
						break;
					// PWM_OUT and HP_Init_Shutdown appear only for TAS5764 and TAS5762MD, and
					// PWMMode for those two plus TAS5766. PWM_OUT is added unwrapped, while the
					// other two are wrapped.
					case "PWM_OUT":
						if ((model != null) &&
							((model.Device == Common.Enums.DeviceType.TAS5764) ||
							 (model.Device == Common.Enums.DeviceType.TAS5762MD)))
						{
							collection.Add(descriptor);
						}
						break;
					case "HP_Init_Shutdown":						
						if ((model != null) && 
							((model.Device == Common.Enums.DeviceType.TAS5764) ||
							(model.Device == Common.Enums.DeviceType.TAS5762MD)))
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						break;
					case "PWMMode":
						if ((model != null) && 
							((model.Device == Common.Enums.DeviceType.TAS5764) ||
							 (model.Device == Common.Enums.DeviceType.TAS5766) ||
							 (model.Device == Common.Enums.DeviceType.TAS5762MD)))
						{
							collection.Add(new JaltetroModelDescriptor(descriptor));
						}
						break;
				}
			}
			// Preloads 25 null slots so each kept descriptor can take a fixed index with RemoveAt
			// then Insert, which keeps the count at 25. For example, CurrentDevice always lands at
			// index 4 and CurrentRate at 5, ahead of Mode at 15.
			PropertyDescriptorCollection collection2 = new PropertyDescriptorCollection(null);
			for (int i = 0; i < 25; i++)
			{
				collection2.Add(null);
			}

			foreach (PropertyDescriptor desc in collection)
			{
				switch(desc.DisplayName)
				{
					case "HeaderText":
						collection2.RemoveAt(0);
						collection2.Insert(0, desc);
						break;
					case "FooterText":
						collection2.RemoveAt(1);
						collection2.Insert(1, desc);
						break;
					case "LayoutSize":
						collection2.RemoveAt(2);
						collection2.Insert(2, desc);
						break;
					case "BackgroundColors":
						collection2.RemoveAt(3);
						collection2.Insert(3, desc);
						break;
					case "CurrentDevice":
						collection2.RemoveAt(4);
						collection2.Insert(4, desc);
						break;
					case "CurrentRate":
						collection2.RemoveAt(5);
						collection2.Insert(5, desc);
						break;
					case "CoefBanking":
						collection2.RemoveAt(6);
						collection2.Insert(6, desc);
						break;
					case "Use441K":
						collection2.RemoveAt(7);
						collection2.Insert(7, desc);
						break;
					case "LRBiquadGanging":
						collection2.RemoveAt(8);
						collection2.Insert(8, desc);
						break;
					case "DRCBand":
						collection2.RemoveAt(9);
						collection2.Insert(9, desc);
						break;
					case "Surround":
						collection2.RemoveAt(10);
						collection2.Insert(10, desc);
						break;
					case "BassBoost":
						collection2.RemoveAt(11);
						collection2.Insert(11, desc);
						break;
					case "EnhancedTwoBand":
						collection2.RemoveAt(12);
						collection2.Insert(12, desc);
						break;
					case "Bank48Khz":
						collection2.RemoveAt(13);
						collection2.Insert(13, desc);
						break;
					case "Bank32Khz":
						collection2.RemoveAt(14);
						collection2.Insert(14, desc);
						break;
					case "Mode":
						collection2.RemoveAt(15);
						collection2.Insert(15, desc);
						break;
					case "ICD1":
						collection2.RemoveAt(16);
						collection2.Insert(16, desc);
						break;
					case "ICD2":
						collection2.RemoveAt(17);
						collection2.Insert(17, desc);
						break;
					case "ICD3":
						collection2.RemoveAt(18);
						collection2.Insert(18, desc);
						break;
					case "ICD4":
						collection2.RemoveAt(19);
						collection2.Insert(19, desc);
						break;
					// This pass repeats the device check, so PWM_OUT gets slot 20 only for
					// TAS5764, TAS5762MD or TAS5766.
					case "PWM_OUT":
						if ((model != null) &&
							((model.Device == Common.Enums.DeviceType.TAS5764) || 
							 (model.Device == Common.Enums.DeviceType.TAS5762MD) ||
							 (model.Device == Common.Enums.DeviceType.TAS5766)))
						{
							collection2.RemoveAt(20);
							collection2.Insert(20, desc);
						}
						break;
					case "HP_Init_Shutdown":
					{
						if (((model != null) && 
							((model.Device == Common.Enums.DeviceType.TAS5764) ||
							 (model.Device == Common.Enums.DeviceType.TAS5762MD) ||
							 (model.Device == Common.Enums.DeviceType.TAS5766))) &&
							showTreble)
						{
							collection2.RemoveAt(21);
							collection2.Insert(21, desc);
						}
						break;
					}
						
					case "PWMMode":
						if (((model != null) && 
							((model.Device == Common.Enums.DeviceType.TAS5764) ||
							(model.Device == Common.Enums.DeviceType.TAS5762MD) ||
							(model.Device == Common.Enums.DeviceType.TAS5766))) &&
							showBass)
						{
							collection2.RemoveAt(22);
							collection2.Insert(22, desc);
						}
						break;
					// SampleRates and SamplingRates share slot 23. If both are kept, whichever
					// comes later in the collection replaces the other.
					case "SampleRates":
						collection2.RemoveAt(23);
						collection2.Insert(23, desc);
						break;
					case "SamplingRates":
						collection2.RemoveAt(23);
						collection2.Insert(23, desc);
						break;
					// Descriptors without a slot here, such as SupportedDevices, ProcessFlowDir,
					// Device, SymbolCount and LinkCount, are not copied into collection2, even
					// when the first pass kept them.
					default:
						continue;
				}
			}

			// Removes the null placeholders so that only real descriptors are returned, in slot
			// order.
			foreach (PropertyDescriptor desc in collection2)
			{
				if (desc == null)
					collection2.Remove(null);
			}

			return collection2;
		}

		/// <summary>
		/// Offers the property's enum names as the drop-down list when the context value is a
		/// JaltetroProperty.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{

			if (context != null)
				{
				 // Reads the edited property's current value from the instance; its Prop.EnumNames
				 // become the drop-down choices.
				 JaltetroProperty prop = context.PropertyDescriptor.GetValue(context.Instance) as JaltetroProperty;
				 if (prop != null)
				 {
					 return new StandardValuesCollection(prop.Prop.EnumNames);
				}
			}
			return base.GetStandardValues(context);
		}
	}

	class FixedPointUpDownEditor : UITypeEditor
	{
		/// <summary>
		/// Both fields are replaced on each EditValue call that gets this far.
		/// </summary>
		private IWindowsFormsEditorService edSvc = null;
		private FixedPointUpDownControl upDownControl;

		public override object EditValue(ITypeDescriptorContext context,
			System.IServiceProvider provider, object value)
		{
			// When the context, instance, provider or editor service is missing, or the value is
			// not a JaltetroProperty, the value is returned unchanged and no drop-down opens.
			if (context != null && context.Instance != null
				&& provider != null)
			{
				edSvc = (IWindowsFormsEditorService)
					provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					JaltetroProperty prop = value as JaltetroProperty;

					if (prop != null)
					{						
						upDownControl = new FixedPointUpDownControl(prop.Prop);
						upDownControl.BorderStyle = BorderStyle.FixedSingle;
						// In hex display the current value is reparsed as its fixed-point type and
						// its raw bits are shown. DapShort keeps the low 28 bits as 7 hex digits,
						// and DapLong keeps the low 48 bits as 12 hex digits.
						if (Jaltetro.mainForm.FixedPtHexDisplay)
						{
							string text = string.Empty;
							if (prop.Type == Property.PropType.DapShort){
								CalteZa.Common.FixedPoint fixedPt = new CalteZa.Common.DapShortFixed(prop.ToString());
								uint bits32 = fixedPt.ToUInt();
                                bits32 &= 0x0fffffff;
                                text = string.Format("0x{0,7:X7}", bits32);
							}
							else if (prop.Type == Property.PropType.DapLong)
							{
								// long fixed point
								CalteZa.Common.FixedPoint fixedPt = new CalteZa.Common.DapLongFixed(prop.ToString());
								ulong bits64 = fixedPt.ToULong();
                                bits64 &= 0x0000ffffffffffff;
                                text = string.Format("0x{0,12:X12}", bits64);
							}
							upDownControl.Text = text;
						}
						else
						{
							upDownControl.Text = prop.ToString();
						}
						// DropDownControl blocks until the drop-down closes, so the text read next
						// is what the user left in the control.
						edSvc.DropDownControl(upDownControl);
						PropertyAccess con = new PropertyAccess(prop.Sym.Model);
						// The edit reaches the model through SetPropertyValue, keyed by the
						// symbol's instance id and the property name; the same prop object is then
						// returned.
						con.SetPropertyValue(prop.Sym.InstanceId, prop.Prop.Name, upDownControl.Text);	
						return prop;
					}
				}
			}
			return value;
		}
		/// <summary>
		/// The DropDown style gives the grid an arrow button that calls EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

	}
}
