/*
 * Turns property changes on mixer components into gain words sent over I2C. OnPropertyChanged
 * first hands each change to updatePropertyValue. That method keeps per-mode copies of each
 * Mixer_N gain in step with the live gain, and when it reports the change as handled nothing is
 * sent. Otherwise, in run mode, the component's gains are read back through the property access,
 * converted through DapShortFixed and packed big-endian into the shared 16-byte buffer. The buffer
 * is then written to the address held in the component's I2CAddress1 property.
 * RegisterPropertyAccess must run before any change arrives, since every path dereferences
 * pAccess.
 */
using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
	public class VelteNor : IProcessFlowController
	{
		/// <summary>
		/// Set only by RegisterPropertyAccess; while it is still null, OnPropertyChanged throws a
		/// NullReferenceException at BeginUpdate.
		/// </summary>
		private IPropertyAccess pAccess = null;
		/// <summary>
		/// Created on the first run-mode change that gets past the mode checks, then reused for
		/// every later write.
		/// </summary>
		private I2C i2c = null;
		/// <summary>
		/// Shared output buffer reused by every component case; each case overwrites only the bytes
		/// its length covers.
		/// </summary>
		byte[] data = new byte[16];
		
		/// <summary>
		/// The resource manager is not stored, and nothing in this class uses one.
		/// </summary>
		public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// Variant properties such as Mixer_1_3D_ON end here after updatePropertyValue, and so does
        /// design-time editing; only a run-mode change to a listed component reaches the I2C write.
        /// </summary>
        public void OnPropertyChanged(string component, string property,
                                      string value, bool runMode)
        {
            byte i2cSlaveAddr;
            int length = 16;

            // True means the change was to a stored per-mode variant rather than to a live gain,
            // so there is nothing new to send.
            if (updatePropertyValue(component, property, value))
                return;                      

            // Outside run mode the variant bookkeeping above still happens, but no hardware access
            // does.
            if (!runMode)
                return;

            if (i2c == null)
                i2c = new I2C();

            // Byte.Parse throws on a missing, non-numeric or above-255 address, and it runs before
            // the component is checked, so even components with no case below need a parsable
            // I2CAddress1.
            i2cSlaveAddr = Byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));

			// Each case fills data and sets length to the number of bytes to send: 16 for four
			// gains, 12 for Mix51_1_0 and 8 for Mix60.
			switch (component)
            {
                #region Mix53
                case "Mix53":
                    length = 16;
                    string ch3 = pAccess.GetPropertyValue(component, "Mixer_3");
                    uint val3 = new DapShortFixed(ch3).ToUInt();
                    string ch2 = pAccess.GetPropertyValue(component, "Mixer_2");
                    uint val2 = new DapShortFixed(ch2).ToUInt();
                    string ch1 = pAccess.GetPropertyValue(component, "Mixer_1");
                    uint val1 = new DapShortFixed(ch1).ToUInt();
                    string ch0 = pAccess.GetPropertyValue(component, "Mixer_0");
                    uint val0 = new DapShortFixed(ch0).ToUInt();
                    
                    // The word order sent is channel 3, 2, 1, 0, so Mixer_3 occupies bytes 0 to 3
                    // and Mixer_0 bytes 12 to 15.
                    FillByteArray(val3, val2, val1, val0);
                    break;
                #endregion

                #region Mix53_1_0
                // Channels 3 and 2 come from the sibling component Mix53_3_2 rather than from this
                // one, so a change here also resends that component's current gains.
                case "Mix53_1_0":
                    length = 16;
                    ch3 = pAccess.GetPropertyValue("Mix53_3_2", "Mixer_3");
                    val3 = new DapShortFixed(ch3).ToUInt();
                    ch2 = pAccess.GetPropertyValue("Mix53_3_2", "Mixer_2");
                    val2 = new DapShortFixed(ch2).ToUInt();
                    ch1 = pAccess.GetPropertyValue(component, "Mixer_1");
                    val1 = new DapShortFixed(ch1).ToUInt();
                    ch0 = pAccess.GetPropertyValue(component, "Mixer_0");
                    val0 = new DapShortFixed(ch0).ToUInt();
                    
                    FillByteArray(val3, val2, val1, val0);
                    break;
                #endregion

                #region Mix54
                // Same four-word layout as Mix53, read entirely from the changed component.
                case "Mix54":
                    length = 16;
					ch3 = pAccess.GetPropertyValue(component, "Mixer_3");
					val3 = new DapShortFixed(ch3).ToUInt();
                    ch2 = pAccess.GetPropertyValue(component, "Mixer_2");
                    val2 = new DapShortFixed(ch2).ToUInt();
					ch1 = pAccess.GetPropertyValue(component, "Mixer_1");
					val1 = new DapShortFixed(ch1).ToUInt();
					ch0 = pAccess.GetPropertyValue(component, "Mixer_0");
					val0 = new DapShortFixed(ch0).ToUInt();
					
					FillByteArray(val3, val2, val1, val0);
                    break;
                #endregion

                #region Mix54_1_0
                // Like Mix53_1_0, the upper two words are read from the sibling Mix54_3_2.
                case "Mix54_1_0":
                    length = 16;
                    ch3 = pAccess.GetPropertyValue("Mix54_3_2", "Mixer_3");
                    val3 = new DapShortFixed(ch3).ToUInt();
                    ch2 = pAccess.GetPropertyValue("Mix54_3_2", "Mixer_2");
                    val2 = new DapShortFixed(ch2).ToUInt();
                    ch1 = pAccess.GetPropertyValue(component, "Mixer_1");
                    val1 = new DapShortFixed(ch1).ToUInt();
                    ch0 = pAccess.GetPropertyValue(component, "Mixer_0");
                    val0 = new DapShortFixed(ch0).ToUInt();
                    
                    FillByteArray(val3, val2, val1, val0);
                    break;
                #endregion

                #region Mix51_1_0
                // The two gains fill the first eight bytes of the twelve written. The third word
                // has no gain in this component and is sent as zero, not as what an earlier
                // component left in the shared buffer.
                case "Mix51_1_0":
                    length = 12;
                    string ch1_string = pAccess.GetPropertyValue(component, "Mixer_1");
                    uint ch1_value = new DapShortFixed(ch1_string).ToUInt();
                    string ch0_string = pAccess.GetPropertyValue(component, "Mixer_0");
                    uint ch0_value = new DapShortFixed(ch0_string).ToUInt();
                    
                    //Fill in data to write.
					
                    data[0] = (byte)((ch1_value & 0xFF000000) >> 24);
					data[1] = (byte)((ch1_value & 0x00FF0000) >> 16);
					data[2] = (byte)((ch1_value & 0x0000FF00) >> 8);
					data[3] = (byte)(ch1_value & 0x000000FF);
					data[4] = (byte)((ch0_value & 0xFF000000) >> 24);
					data[5] = (byte)((ch0_value & 0x00FF0000) >> 16);
					data[6] = (byte)((ch0_value & 0x0000FF00) >> 8);
					data[7] = (byte)(ch0_value & 0x000000FF);
					Array.Clear(data, 8, 4);
                    
                    break;
                #endregion

                #region Mix60
                // Only the first eight bytes are refilled here. Bytes 8 to 15 keep what an earlier
                // component left in the buffer, and length 8 is what sizes the write to these two
                // gains.
                case "Mix60":
                    length = 8;
                    string Ch1_string = pAccess.GetPropertyValue(component, "Mixer_1");
                    uint Ch1_value = new DapShortFixed(Ch1_string).ToUInt();
                    string Ch0_string = pAccess.GetPropertyValue(component, "Mixer_0");
                    uint Ch0_value = new DapShortFixed(Ch0_string).ToUInt();
                    
                    //Fill in data to write.
					
                    data[0] = (byte)((Ch1_value & 0xFF000000) >> 24);
					data[1] = (byte)((Ch1_value & 0x00FF0000) >> 16);
					data[2] = (byte)((Ch1_value & 0x0000FF00) >> 8);
					data[3] = (byte)(Ch1_value & 0x000000FF);
					data[4] = (byte)((Ch0_value & 0xFF000000) >> 24);
					data[5] = (byte)((Ch0_value & 0x00FF0000) >> 16);
					data[6] = (byte)((Ch0_value & 0x0000FF00) >> 8);
					data[7] = (byte)(Ch0_value & 0x000000FF);
                    
                    break;
	            #endregion

                // Any other component returns without a write, even after its address was parsed.
                default:
                    return;
			}
            
            //Write data
            i2c.Write(i2cSlaveAddr, length, data);
        }

        #region Utility functions
        /// <summary>
        /// Splits each word most significant byte first; for example, ch3 = 0x12345678 puts 0x12,
        /// 0x34, 0x56 and 0x78 into data[0] to data[3].
        /// </summary>
        void FillByteArray(uint ch3, uint ch2, uint ch1, uint ch0)
        {
            data[0] = (byte)((ch3 & 0xFF000000) >> 24);
			data[1] = (byte)((ch3 & 0x00FF0000) >> 16);
			data[2] = (byte)((ch3 & 0x0000FF00) >> 8);
			data[3] = (byte)(ch3 & 0x000000FF);
			data[4] = (byte)((ch2 & 0xFF000000) >> 24);
			data[5] = (byte)((ch2 & 0x00FF0000) >> 16);
			data[6] = (byte)((ch2 & 0x0000FF00) >> 8);
			data[7] = (byte)(ch2 & 0x000000FF);
			data[8] = (byte)((ch1 & 0xFF000000) >> 24);
			data[9] = (byte)((ch1 & 0x00FF0000) >> 16);
			data[10] = (byte)((ch1 & 0x0000FF00) >> 8);
			data[11] = (byte)(ch1 & 0x000000FF);
			data[12] = (byte)((ch0 & 0xFF000000) >> 24);
			data[13] = (byte)((ch0 & 0x00FF0000) >> 16);
			data[14] = (byte)((ch0 & 0x0000FF00) >> 8);
			data[15] = (byte)(ch0 & 0x000000FF);
        }

        /// <summary>
        /// Routes any property whose name starts with Mixer_3, Mixer_2, Mixer_1 or Mixer_0 to
        /// updateChnProperty and passes on its result. Every other property returns false, so the
        /// caller goes on to the write.
        /// </summary>
        private bool updatePropertyValue(string component, string property, string value)
        {
            try
            {
                // Every call, even one for an unrelated property, is bracketed by BeginUpdate and
                // EndUpdate. The finally block closes the bracket on each return and on
                // exceptions.
                pAccess.BeginUpdate();

                // The prefix match catches both the live gain, such as Mixer_3, and its variants,
                // such as Mixer_3_3D_OFF. The matched prefix is passed on so the variant names can
                // be built from it.
                string tgtProperty = "Mixer_3";
                if (property.StartsWith(tgtProperty))
                {
                    return updateChnProperty(component, property, value, tgtProperty);
                }

                tgtProperty = "Mixer_2";
                if (property.StartsWith(tgtProperty))
                {
                    return updateChnProperty(component, property, value, tgtProperty);
                }

                tgtProperty = "Mixer_1";
                if (property.StartsWith(tgtProperty))
                {
                    return updateChnProperty(component, property, value, tgtProperty);
                }

                tgtProperty = "Mixer_0";
                if (property.StartsWith(tgtProperty))
                {
                    return updateChnProperty(component, property, value, tgtProperty);
                }

                // Reached for properties outside the four mixer prefixes.
                return false;
            }
            finally
            {
                pAccess.EndUpdate();
            }
        }

        /// <summary>
        /// Returns true only when the changed property is one of the stored variants. A change to
        /// the live gain returns false after copying its value into the variant chosen by the
        /// current Model mode.
        /// </summary>
        private bool updateChnProperty(string component, string property, string value, string tgtProperty)
        {
            // For these two components the variants are keyed by the Model Surround mode:
            // tgtProperty + _3D_ON and tgtProperty + _3D_OFF.
            if (component.Equals("Mix53") || component.Equals("Mix54"))
            {
                string cbProperty3d_on = tgtProperty + "_3D_ON";
                string cbProperty3d_off = tgtProperty + "_3D_OFF";
                // An empty value on a variant loads that variant's stored value into the live
                // gain. A non-empty value is left alone, and true is returned either way.
                if (property.Equals(cbProperty3d_on))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValue3d_on = pAccess.GetPropertyValue(component, cbProperty3d_on);
                        // A null lookup falls back to "0.0" as the gain.
                        pAccess.SetPropertyValue(component, tgtProperty, (constValue3d_on != null ? constValue3d_on : "0.0"));
                    }
                    return true;
                }
                else if (property.Equals(cbProperty3d_off))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValue3d_off = pAccess.GetPropertyValue(component, cbProperty3d_off);
                        pAccess.SetPropertyValue(component, tgtProperty, (constValue3d_off != null ? constValue3d_off : "0.0"));
                    }
                    return true;
                }
                else
                {
                    // Only the exact, case-sensitive string "On" selects the _3D_ON copy; empty,
                    // null or any other value stores into _3D_OFF.
                    string _3dMode = pAccess.GetPropertyValue("Model", "Surround");
                    if (!(String.IsNullOrEmpty(_3dMode)) && _3dMode.Equals("On"))
                    {
                        pAccess.SetPropertyValue(component, cbProperty3d_on, value);
                    }
                    else
                    {
						pAccess.SetPropertyValue(component, cbProperty3d_off, value);
                    }
                }
            }
            else if (component.Equals("Mix51_1_0"))
            {
                string bbPropery_on = tgtProperty + "_BB_ON";
                string bbPropery_off = tgtProperty + "_BB_OFF";
                string drcProperty_on = tgtProperty + "_DRC_ON";
                string drcProperty_off = tgtProperty + "_DRC_OFF";
                // Mix51_1_0 keeps four variants per gain, two for bass boost and two for DRC, and
                // each follows the same empty-value restore rule as the 3D pair.
                if (property.Equals(bbPropery_on))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValuebb_on = pAccess.GetPropertyValue(component, bbPropery_on);
                        pAccess.SetPropertyValue(component, tgtProperty, (constValuebb_on != null ? constValuebb_on : "0.0"));
                    }
                    return true;
                }
                else if (property.Equals(bbPropery_off))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValuebb_off = pAccess.GetPropertyValue(component, bbPropery_off);
                        pAccess.SetPropertyValue(component, tgtProperty, (constValuebb_off != null ? constValuebb_off : "0.0"));
                    }
                    return true;
                }
                else if (property.Equals(drcProperty_on))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValuedrc_on = pAccess.GetPropertyValue(component, drcProperty_on);
                        pAccess.SetPropertyValue(component, tgtProperty, (constValuedrc_on != null ? constValuedrc_on : "0.0"));
                    }
                    return true;
                }
                else if (property.Equals(drcProperty_off))
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        string constValuedrc_off = pAccess.GetPropertyValue(component, drcProperty_off);
                        pAccess.SetPropertyValue(component, tgtProperty, (constValuedrc_off != null ? constValuedrc_off : "0.0"));
                    }
                    return true;
                }
                else
                {
                    // A live gain change is stored twice, once into the DRC variant picked by
                    // Model TwoBandDrc and once into the bass boost variant picked below.
                    string drcMode = pAccess.GetPropertyValue("Model", "TwoBandDrc");
                    if (!(String.IsNullOrEmpty(drcMode)) && drcMode.Equals("On"))
                    {
                        pAccess.SetPropertyValue(component, drcProperty_on, value);
                    }
                    else
                    {
						pAccess.SetPropertyValue(component, drcProperty_off, value);
                    }

                    // As with Surround, only an exact "On" selects the _ON variant.
                    string bbMode = pAccess.GetPropertyValue("Model", "BassBoost");
                    if (!(String.IsNullOrEmpty(bbMode)) && bbMode.Equals("On"))
                    {
                        pAccess.SetPropertyValue(component, bbPropery_on, value);
                    }
                    else
                    {
                        pAccess.SetPropertyValue(component, bbPropery_off, value);
                    }
                }
            }

            // Also reached for components with no variants, such as Mix53_1_0 or Mix60, so their
            // gain changes always go on to the write.
            return false;
        }
        #endregion
    }
}
