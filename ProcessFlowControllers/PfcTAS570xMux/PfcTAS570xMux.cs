using System;
using System.Linq;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// This plug-in file is for handling the mux configuration
    /// bytes for WIP-headphone depending on the rainbow demo
    /// mux selection
    /// </summary>
    public class PfcTAS570xMux : IProcessFlowController
    {
        #region "Private members"
        private IPropertyAccess pAccess = null;
        private I2C i2c = null;
        #endregion /* Private members */

        public void RegisterResourceManager(IResourceManager res)
        {
            //no resources to manage
            return;
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
            return;
        }

        /// <summary>
        /// Called if there is a change in property's value
        /// </summary>
        /// <param name="component">Name of the components to which the notification is sent</param>
        /// <param name="property">Name of the property in which the value is changed</param>
        /// <param name="value">New value of the property</param>
        /// <param name="runMode">True: Run-Mode and False: Design-Mode</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // The buffer is fresh on every call, so bytes not set below are zero.
            byte[] rxd = new byte[16];
            byte chipaddr;
            int reg = 0x04;
            string muxSelect, prevSelect, bassBoost;
            // Design-mode changes only edit properties and never touch the hardware.
            if(runMode == false)
            {
                return;
            }
            else
            {
                if(i2c == null)
                {
                    // The bus object is created lazily on the first run-mode change and reused
                    // afterwards.
                    i2c = new I2C();
                }
                // The address is read before the switch, so a missing or non-numeric I2CAddress1
                // throws even for Mux2a and Mux2b, which never write.
                chipaddr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                switch(component) // Select register settings depending on the mux number
                {
                    case "Mux3": // The Mux3 has the selector switch.
                        muxSelect = pAccess.GetPropertyValue(component, "MuxSelect");
                        rxd[0] = (byte)(0x00);
                        rxd[1] = (byte)(0x00);
                        // Any value other than "Ch1", including an unexpected or null string,
                        // falls through to the Ch2 setting.
                        if(muxSelect == "Ch1")
                        {
                            rxd[2] = (byte)(0x41);
                        }
                        else // For the Ch2.
                        {
                            rxd[2] = (byte)(0x42);
                        }
                        rxd[3] = (byte)(0x03);
                        break;
                    case "Mux2a": // The Mux2a and Mux2b have no switch. Setting is simple.
                        break;
                    case "Mux2b":
                        break;
                    case "Mux2c": // The Mux2c has the switch and that selection is depending on the other switch, Mux3.
                        prevSelect = pAccess.GetPropertyValue(component, "MuxSelect");
                        bassBoost = pAccess.GetPropertyValue("Model", "BassBoost");
                        rxd[0] = (byte)(0x00);
                        rxd[1] = (byte)(0x00);
                        // Bass-boost takes priority over the stored selection, so in that state
                        // the MuxSelect value of Mux2c is ignored.
                        if(bassBoost.Equals("On")){ // When the Bass-Boost is enabled, the Mux communication XSUB should be blocked.
                                                    // This is due to the combination of output ports and their roles. The analog channel output
                                                    // always go through the Mux3 which the hardware circuit cannot block, while the Mux2c's
                                                    // output controlling the 3-terminal headphone is also connected to another output that
                                                    // sends analog signals. Thus the digital signal from this Mux2c must be prohibited.
                            rxd[2] = (byte)(0x42);
                            rxd[3] = (byte)(0x03);
                            break;
                        } 
                        // Only "(L+R)/2" selects 0x42 here; the other two branches write the same
                        // value.
                        if(prevSelect == "Ch1") // In general for the series 4 Mux2c, the first switch selects Ch2 and the next switch
                                                // selects either of true-stereo or mono.
                        {
                            rxd[2] = (byte)(0x43);
                        }
                        else if(prevSelect == "(L+R)/2")
                        {
                            rxd[2] = (byte)(0x42);
                        }
                        else
                        {
                            // Any selection other than "(L+R)/2", including "Ch1" and a null
                            // value, gives 0x43.
                            rxd[2] = (byte)(0x43);
                        }
                        rxd[3] = (byte)(0x03);
                        break;
                    default:
                        break;
                }
                // Mux2a and Mux2b set no bytes, so skipping them keeps an all-zero buffer from
                // being written; any other component name, including unmatched ones, still
                // triggers a write.
                if(!(component.Equals("Mux2a") || component.Equals("Mux2b"))) // The mux 2a and 2b has no switch.
                {
                    // The full 16-byte buffer is written starting at register 0x04, so bytes 4
                    // through 15 always go out as zero after the four routing bytes.
                    i2c.Write(chipaddr, reg, rxd);
                }
            }
        }
    }
}
