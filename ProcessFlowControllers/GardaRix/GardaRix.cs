using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class GardaRix : IProcessFlowController
    {
        /// <summary>
        /// Property store set through RegisterPropertyAccess. Every other method uses it without a
        /// null check, so registration must happen before any property change arrives.
        /// </summary>
        IPropertyAccess pAccess=null;
        /// <summary>
        /// Created on the first run-mode change that reaches the mixer read, then reused for later
        /// writes.
        /// </summary>
        I2C i2c = null;

        /// <summary>
        /// Shared 12-byte buffer holding three 32-bit words. FillByteArray rewrites it before each
        /// write, so it holds the values from the last packing.
        /// </summary>
        byte[] data = new byte[12];
        /// <summary>
        /// The resource manager is accepted but not stored.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// First lets updatePropertyValue mirror mixer edits into their mode-specific variants; a
        /// true result ends handling with no write. Otherwise, in run mode and for the listed mixer
        /// components only, reads the three mixer values and writes them as one block.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // A true result means the change was to a "_3D_", "_BB_" or "_DRC_" variant of Mix55
            // or Mix52_2_1_0, and nothing is sent.
            if (updatePropertyValue(component, property, value))
                return;
            // Outside run mode, values stay only in the property store.
            if (!runMode)
                return;
            if (i2c == null)
                i2c = new I2C();

            // byte.Parse throws if the address text is null or is not a decimal number in 0..255.
            byte hexI2CAddress = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            // Start register for the 12-byte block.
            int   nRegister = 0x0C;
            string mixer2Value = pAccess.GetPropertyValue(component, "Mixer_2");
            // Each mixer text becomes a raw 32-bit word. The component name is checked only later,
            // so these reads happen for any component.
            uint mixer2 = new DapShortFixed(mixer2Value).ToUInt();
            string mixer1Value = pAccess.GetPropertyValue(component, "Mixer_1");
            uint mixer1 = new DapShortFixed(mixer1Value).ToUInt();
            string mixer0Value = pAccess.GetPropertyValue(component, "Mixer_0");
            uint mixer0 = new DapShortFixed(mixer0Value).ToUInt();

            // Every listed component packs in the same order, Mixer_2, Mixer_1, Mixer_0. Any other
            // component returns before the write.
            switch (component)
            {

                case "Mix55":
                    FillByteArray(mixer2, mixer1, mixer0);
                    break;

                case "Mix51":
                    FillByteArray(mixer2, mixer1, mixer0);
                    break;

                case "Mix52":
                case "Mix52_2_1_0":
                    FillByteArray(mixer2, mixer1, mixer0);
                    break;

                default:
                    return;
            }

            // Sends all 12 buffer bytes starting at register 0x0C.
            i2c.Write(hexI2CAddress, nRegister, data);        
        }

        /// <summary>
        /// Packs three words big-endian, four bytes each. For example, ch1 = 0x01020304 gives
        /// data[0..3] = 01 02 03 04.
        /// </summary>
        private void FillByteArray(uint ch1, uint ch2, uint ch3)
        {
            data[0] = (byte)((ch1 & 0xFF000000) >> 24);
            data[1] = (byte)((ch1 & 0x00FF0000) >> 16);
            data[2] = (byte)((ch1 & 0x0000FF00) >> 8);
            data[3] = (byte)( ch1 & 0x000000FF);

            data[4] = (byte)((ch2 & 0xFF000000) >> 24);
            data[5] = (byte)((ch2 & 0x00FF0000) >> 16);
            data[6] = (byte)((ch2 & 0x0000FF00) >> 8);
            data[7] = (byte)( ch2 & 0x000000FF);

            data[8] = (byte)((ch3 & 0xFF000000) >> 24);
            data[9] = (byte)((ch3 & 0x00FF0000) >> 16);
            data[10] = (byte)((ch3 & 0x0000FF00) >> 8);
            data[11] = (byte)(ch3 & 0x000000FF);
        }


        /// <summary>
        /// Tries the prefixes in the order Mixer_2, Mixer_1, Mixer_0 and hands the first match to
        /// updateChnProperty. Its SetPropertyValue calls fall between BeginUpdate and EndUpdate,
        /// and the finally block ends the update even when a call throws.
        /// </summary>
        private bool updatePropertyValue(string component, string property, string value)
        {
            pAccess.BeginUpdate();
            try
            {
                string channel = "Mixer_2";


                // Matching is by prefix, so both "Mixer_2" and "Mixer_2_3D_ON" reach
                // updateChnProperty.
                if (property.StartsWith(channel))
                     return updateChnProperty(component, property, value, channel);

                channel = "Mixer_1";


                if (property.StartsWith(channel))
                     return updateChnProperty(component, property, value, channel);

                channel = "Mixer_0";

                if (property.StartsWith(channel))
                    return updateChnProperty(component, property, value, channel);

                return false;
            }
            finally
            {
                pAccess.EndUpdate();
            }
            
        }

        /// <summary>
        /// Returns true only when property is one of the component's variant names. A base-name
        /// change stores the value into the variant chosen by the model mode and returns false, so
        /// the caller goes on to write.
        /// </summary>
        private bool updateChnProperty(string component, string property, string value, string tgtProperty)
        {
            if (component.Equals("Mix55"))
            {
                string enable3D = tgtProperty + "_3D_ON";
                string disable3D = tgtProperty + "_3D_OFF";

                // An empty value on a variant copies the stored variant back into the base
                // property, or "0.0" when that is null.
                if (property.Equals(enable3D))
                {
                    if(string.IsNullOrEmpty(value))
                    {
                        string defaultValue = pAccess.GetPropertyValue(component, enable3D);
                        pAccess.SetPropertyValue(component, tgtProperty, defaultValue == null ? "0.0":defaultValue);
                    }
                    return true;
                }

                if (property.Equals(disable3D))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        string defaultValue = pAccess.GetPropertyValue(component, disable3D);
                        pAccess.SetPropertyValue(component, tgtProperty, defaultValue == null ? "0.0":defaultValue);
                    }
                    return true;
                }

                // Example: with Model Surround "On", setting Mixer_1 on Mix55 stores the value
                // into Mixer_1_3D_ON. Any other or empty mode uses Mixer_1_3D_OFF.
                string surroundMode = pAccess.GetPropertyValue("Model",
                                    "Surround");

                if ((!string.IsNullOrEmpty(surroundMode)) && surroundMode.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, enable3D, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, disable3D, value);
                }
            }

            if (component.Equals("Mix52_2_1_0"))
            {
                string enableDRC = tgtProperty + "_DRC_ON";
                string disableDRC = tgtProperty + "_DRC_OFF";

                string enableBB = tgtProperty + "_BB_ON";
                string disableBB = tgtProperty + "_BB_OFF";
                
                if (property.Equals(enableBB))
                {
                    setPropertyValue(component,value,tgtProperty,enableBB);
                    return true;
                }

                if (property.Equals(disableBB))
                {
                   setPropertyValue(component,value,tgtProperty,disableBB);
                    return true;
                }

                if (property.Equals(enableDRC))
                {
                   setPropertyValue(component,value,tgtProperty,enableDRC);
                    return true;
                }

                if (property.Equals(disableDRC))
                {
                    setPropertyValue(component,value,tgtProperty,disableDRC);
                    return true;
                }

                // The DRC and bass boost modes are checked independently, so one base change
                // writes both a _DRC_ and a _BB_ variant.
                string drcMode = pAccess.GetPropertyValue("Model",
                                     "TwoBandDrc");

                if ((!string.IsNullOrEmpty(drcMode)) && drcMode.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, enableDRC, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, disableDRC, value);
                }


                string bbMode = pAccess.GetPropertyValue("Model",
                                "BassBoost");

                if ((!string.IsNullOrEmpty(bbMode)) && bbMode.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, enableBB, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, disableBB, value);
                }

            }

            return false;
        }

        /// <summary>
        /// The same empty-value restore as the Mix55 branch: copies the variant named by bbOn into
        /// tgtProperty, defaulting to "0.0". A non-empty value changes nothing here.
        /// </summary>
        private void setPropertyValue(string component, string value, string tgtProperty, string bbOn)
        {
            if (string.IsNullOrEmpty(value))
            {
                string defaultValue = pAccess.GetPropertyValue(component, bbOn);
                pAccess.SetPropertyValue(component, tgtProperty, defaultValue == null ? "0.0" : defaultValue);
            }
        }
    }
}
