/*
 * Turns volume and mute property changes into I2C register writes for a family of TAS57xx
 * amplifier devices. The property host calls OnPropertyChanged, which in run mode reads the
 * model's CurrentDevice and hands each Volume or Mute change to one of three per-device encoders.
 * Each encoder acts only while the board's ShutDown property reads "0". It rebuilds the volume
 * from stored properties when needed, encodes it as one or two register bytes and writes them to
 * the device address. The property accessor must be registered before any run-mode notification,
 * and one I2C object, created on first use, is shared by all later writes.
 */
using System;

namespace CalteZa.Jaltetro
{   
    public class PfcTAS570xVolume_TI_v1: IProcessFlowController
    {
        /// <summary>
        /// Set by RegisterPropertyAccess; every run-mode path reads through it, so registration
        /// must come first.
        /// </summary>
        private IPropertyAccess pAccess = null;
        CalteZa.Common.I2C i2c = null; 
        public PfcTAS570xVolume_TI_v1()
        { 
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {

        }
     
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            if(runMode)
            {
                // Renaming a component replays its stored Volume through this same method, so the
                // newly named device gets a write at once; that replay takes the Volume branch
                // below. Changes outside run mode are ignored.
                if(property == "ComponentName")
                {
                    string curVolume = pAccess.GetPropertyValue(component, "Volume");
                    OnPropertyChanged(component, "Volume", curVolume, runMode);

                }
                else
                {  

                    // Created lazily and kept for later calls, so every write from this instance
                    // goes through the same I2C object.
                    if(this.i2c == null)
                    {
                        i2c = new CalteZa.Common.I2C();
                    }

                    if(property == "Volume" || property == "Mute")
                    {
                        // Any value other than "TAS5713" or "TAS5715", including null or empty,
                        // falls through to the TAS5727 two-byte encoding.
                        string deviceType = pAccess.GetPropertyValue("Model", "CurrentDevice");                        
                        if(!string.IsNullOrEmpty(deviceType) && deviceType.Equals("TAS5713"))
                        {
                            process5713Volume(component, property, value);
                        }
                        else if (!string.IsNullOrEmpty(deviceType) && deviceType.Equals("TAS5715"))
                        {
                            process5715Volume(component, property, value);
                        }
                        else // TAS5727 and any other device
                        {
                            process5727Volume(component, property, value);
                        }
                    }
                }
            }
        }

        private void process5727Volume(string component, string property, string value)
        {                    
            byte[] data = new byte[2];
            byte deviceAddress;
            int NumOfDebBytes = 2;
            // Writes happen only when this property trims to "0"; a missing value or any other
            // text means nothing is sent.
            string Shutdown = pAccess.GetPropertyValue("TAS57xxEVM","ShutDown");

            bool ShutdownDisable = false;
            if (!string.IsNullOrEmpty(Shutdown) && Shutdown.Trim().Equals("0"))
            {
                ShutdownDisable = true;
            }

            if(ShutdownDisable)
            {
                string masterMute = pAccess.GetPropertyValue("Master", "Mute");
                // A muted Master gets the maximum code 0x3FF (bytes 3 and 255) instead of a
                // volume; a muted channel other than Master still sends its volume.
                if (masterMute == "1" && component.Equals("Master"))
                {
                    data[0] = 3; data[1] = 255;
                }
                else
                {
                    string tempStr = value;
                    // For Master, and for any Mute change, the component's stored volume is used,
                    // not the incoming value. This way a Mute change still sends a numeric volume
                    // instead of trying to parse the mute text.
                    if (component.Equals("Master") || property.Equals("Mute"))
                    {
                        tempStr = pAccess.GetPropertyValue(component, "Volume");
                    }

                    // Volume is in dB, with 0.125 dB steps down from a +24 dB ceiling: 0 dB gives
                    // (24 - 0) / 0.125 = 192, and -10 dB gives 34 / 0.125 = 272. double.Parse
                    // throws on non-numeric text.
                    double dValue = double.Parse(tempStr);
                    double x = 24- dValue;
                    int iValue = (int)(x / 0.125);

                    // Anything at or below -103.875 dB maps to 1023 or more and is held at the
                    // 10-bit maximum of 1023.
                    if (iValue > 1023)
                    {
                        iValue = 1023;
                    }
                    // High byte first, so 272 is sent as 0x01, 0x10.
                    data[0] = (byte)((iValue & 0xFF00) >> 8);
                    data[1] = (byte)(iValue & 0xFF); 
                }

                // byte.Parse throws unless the stored address is a decimal number from 0 to 255.
                deviceAddress = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1")); 

                CalteZa.Common.I2C.Status s = i2c.Write(deviceAddress, NumOfDebBytes, data);               
            }
        }

        /// <summary>
        /// One-byte encoder used for TAS5713. Unlike the TAS5727 path, a Master volume change uses
        /// the incoming value, and only a Mute change reloads the stored volume.
        /// </summary>
        private void process5713Volume(string component, string property, string value)
        {
            byte[] data = new byte[1];
            byte deviceAddress;
            int NumOfDebBytes = 1;
            string Shutdown = pAccess.GetPropertyValue("TAS57xxEVM", "ShutDown");

            bool ShutdownDisable = false;
            if (!string.IsNullOrEmpty(Shutdown) && Shutdown.Trim().Equals("0"))
            {
                ShutdownDisable = true;
            }

            if (ShutdownDisable)
            {
                string masterMute = pAccess.GetPropertyValue("Master", "Mute");
                if (masterMute == "1" && component.Equals("Master"))
                {
                    data[0] = 255;
                }
                else
                {
                    if (property.Equals("Mute"))
                    {
                        value = pAccess.GetPropertyValue(component, "Volume");
                    }

                    float dValue = float.Parse(value);
                    // Half-dB steps offset by 48: 0 dB gives |0 - 48| = 48, -10 dB gives |-20 -
                    // 48| = 68, and +24 dB gives 0. Math.Round rounds halves to even, so -0.25 dB
                    // * 2 = -0.5 becomes 0.
                    int iDecibel = (int)(Math.Round(dValue * 2));
                    int temp = Math.Abs(iDecibel - 0x30);
                    // Keeps the code within one byte before the cast.
                    temp = temp > 255 ? 255 : temp;

                    data[0] = (byte)(temp);
                }
                
                // When PWM_OUT_AUDIO is "0", the write goes to the fixed address 12 instead of the
                // component's own I2CAddress1.
                string pwmk2sp = pAccess.GetPropertyValue("TAS57xxEVM", "PWM_OUT_AUDIO");
                if (!string.IsNullOrEmpty(pwmk2sp) && pwmk2sp.Equals("0"))
                {
                    deviceAddress = 12;
                }
                else
                {
                    deviceAddress = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                }

                CalteZa.Common.I2C.Status s = i2c.Write(deviceAddress, NumOfDebBytes, data);


                // 0 = Success, all other enums represent failure.
                if (s != CalteZa.Common.I2C.Status.Success)
                {
                    // A failed write reaches the caller of OnPropertyChanged as an
                    // ArgumentException naming the component and the status.
                    throw new System.ArgumentException(string.Format("({0}): {1}", component, s));
                }
            }
        }

        /// <summary>
        /// One-byte encoder used for TAS5715. It shares the TAS5713 encoding, address choice and
        /// error handling, and differs only in the lower clamp below.
        /// </summary>
        private void process5715Volume(string component, string property, string value)
        {
            byte[] data = new byte[1];
            byte deviceAddress;
            int NumOfDebBytes = 1;
            string Shutdown = pAccess.GetPropertyValue("TAS57xxEVM", "ShutDown");

            bool ShutdownDisable = false;
            if (!string.IsNullOrEmpty(Shutdown) && Shutdown.Trim().Equals("0"))
            {
                ShutdownDisable = true;
            }

            if (ShutdownDisable)
            {
                string masterMute = pAccess.GetPropertyValue("Master", "Mute");
                if (masterMute == "1" && component.Equals("Master"))
                {
                    data[0] = 255;
                }
                else
                {
                    if (property.Equals("Mute"))
                    {
                        value = pAccess.GetPropertyValue(component, "Volume");
                    }

                    float dValue = float.Parse(value);
                    // Clamps at -100 dB, which gives |-200 - 48| = 248, so the cast to byte never
                    // wraps. The TAS5713 path instead caps the code at 255 for values below about
                    // -103.5 dB.
                    dValue = dValue < -100 ? -100 : dValue; 
                    int iDecibel = (int)(Math.Round(dValue * 2));
                    int temp = Math.Abs(iDecibel - 0x30);

                    data[0] = (byte)(temp);
                }

                string pwmk2sp = pAccess.GetPropertyValue("TAS57xxEVM", "PWM_OUT_AUDIO");
                if (!string.IsNullOrEmpty(pwmk2sp) && pwmk2sp.Equals("0"))
                {
                    deviceAddress = 12;
                }
                else
                {
                    deviceAddress = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                }

                CalteZa.Common.I2C.Status s = i2c.Write(deviceAddress, NumOfDebBytes, data);


                // 0 = Success, all other enums represent failure.
                if (s != CalteZa.Common.I2C.Status.Success)
                {
                    throw new System.ArgumentException(string.Format("({0}): {1}", component, s));
                }
            }
        }


        /// <summary>
        /// Returns true only when ConnectionStatus is exactly "Connecting" and MuteOnConnect is
        /// exactly "On"; null or empty values give false.
        /// </summary>
        private bool isMuteOnConnect()
        {
            string status = pAccess.GetPropertyValue("Model", "ConnectionStatus");
            if (!(string.IsNullOrEmpty(status) || !status.Equals("Connecting")))
            {
                string muteOnConn = pAccess.GetPropertyValue("Model", "MuteOnConnect");
                if (!string.IsNullOrEmpty(muteOnConn) && muteOnConn.Equals("On"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets one property inside a BeginUpdate/EndUpdate pair.
        /// </summary>
        private void setSoftMute(string component, string property, string sValue)
        {
            try
            {
                pAccess.BeginUpdate();
                pAccess.SetPropertyValue(component, property, sValue);
            }
            finally
            {
                // Runs even if SetPropertyValue throws, so an update that has begun is always
                // closed.
                pAccess.EndUpdate();
            }
        }
    }
}
