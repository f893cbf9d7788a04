/*
 * Sends biquad filter coefficients, read from a component's properties, to hardware over I2C.
 * OnPropertyChanged acts only in run mode and only when the component's AutoEq is not "Disabled".
 * It creates the I2C helper on first use and calls writeCoeffValues once, then again with an
 * address offset of 10 when the Model's LRBiquadGanging is "On". writeCoeffValues packs five
 * coefficients for each enabled instance, 1 through 7, into a 20-byte buffer and writes it to
 * register 0x14. UpdateComponent reuses the same path, and both entry points need
 * RegisterPropertyAccess to have run first.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using CalteZa.Common;

namespace CalteZa.Jaltetro {
    using System;
    using CalteZa.Jaltetro;

    public class RenvaNo : IProcessFlowController, IProcessFlowController2 {

        /// <summary>
        /// Stays null until the first run-mode call to OnPropertyChanged, then is reused;
        /// writeCoeffValues depends on it already being set.
        /// </summary>
        CalteZa.Common.I2C i2c = null;
        private IPropertyAccess pAccess = null;

        public RenvaNo() {
        }

        /// <summary>
        /// Every other method reads properties through this reference, so it must be registered
        /// before OnPropertyChanged or UpdateComponent runs.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop) {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res) {
        }

        /// <summary>
        /// This function should be called when the property changes
        /// </summary>
        /// <param name="component">the component whose property changed</param>
        /// <param name="property">the changed property</param>
        /// <param name="value">the new value</param>
        /// <param name="runMode">false in design mode</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode) {
            // In design mode nothing is written. The property and value arguments are never read,
            // so any change rewrites every enabled instance.
            if(runMode)
            {
                string autoEnabled = pAccess.GetPropertyValue(component, "AutoEq");

                // Only the exact string "Disabled" stops the write; null, empty or any other value
                // lets it go ahead.
                if(!String.IsNullOrEmpty(autoEnabled) && "Disabled".Equals(autoEnabled))
                    return;
            
                // create an i2c helper object
                if(i2c == null)
                    i2c = new CalteZa.Common.I2C();

                int offset = 0;
                // Do I2C writes
                writeCoeffValues(component, offset);

                // two writes are needed if biquad ganging is on
                bool lrGang = (pAccess.GetPropertyValue("Model", "LRBiquadGanging") == "On") ? true : false;
                // String == compares by value, so only an exact "On" turns on the second pass.
                if(lrGang)
                {
                    // Added to each instance's device address, so an instance at address 52 is
                    // also written at address 62.
                    offset = 10;
                    writeCoeffValues(component, offset);
                }
            }
        }

        private void writeCoeffValues(string component, int offset)
        {
            try
            {
                // Write coefficients for Biquad instances 1-7
                for(int j=1; j<=7; j++)
                {
                    // Any value other than "Off", including null, leaves the instance enabled.
                    if(pAccess.GetPropertyValue(component, "Inst" + j + "_I2C_Write") != "Off")
                    {
                        DapShortFixed B0 = new DapShortFixed(pAccess.GetPropertyValue(component, "Inst" + j + "_" + "B0"));
                        DapShortFixed B1 = new DapShortFixed(pAccess.GetPropertyValue(component, "Inst" + j + "_" + "B1"));
                        DapShortFixed B2 = new DapShortFixed(pAccess.GetPropertyValue(component, "Inst" + j + "_" + "B2"));
                        DapShortFixed A1 = new DapShortFixed(pAccess.GetPropertyValue(component, "Inst" + j + "_" + "A1"));
                        DapShortFixed A2 = new DapShortFixed(pAccess.GetPropertyValue(component, "Inst" + j + "_" + "A2"));

                        uint b0 = B0.ToUInt();
                        uint b1 = B1.ToUInt();
                        uint b2 = B2.ToUInt();
                        uint a1 = A1.ToUInt();
                        uint a2 = A2.ToUInt();

                        string i2cAddress = "I2CAddress" + j;
                        // int.Parse throws on a missing or non-numeric value, which aborts this
                        // instance and all later ones.
                        int deviceAddr = int.Parse(pAccess.GetPropertyValue(component, i2cAddress));
                        string size = "I2CLength" + j;
                        int length = int.Parse(pAccess.GetPropertyValue(component, size));
                        int regAddr = 0x14;
                        // Holds B0, B1, B2, A1 and A2 in that order, each as four bytes with the
                        // most significant byte first. For example, b0 = 0x12345678 fills bytes 0
                        // to 3 with 0x12, 0x34, 0x56 and 0x78.
                        byte[] coeffBuff = new byte[20];
                        coeffBuff[0]  = (byte)((b0 & 0xFF000000) >> 24);
                        coeffBuff[1]  = (byte)((b0 & 0x00FF0000) >> 16);
                        coeffBuff[2]  = (byte)((b0 & 0x0000FF00) >> 8);
                        coeffBuff[3]  = (byte)((b0 & 0x000000FF));
                        coeffBuff[4]  = (byte)((b1 & 0xFF000000) >> 24);
                        coeffBuff[5]  = (byte)((b1 & 0x00FF0000) >> 16);
                        coeffBuff[6]  = (byte)((b1 & 0x0000FF00) >> 8);
                        coeffBuff[7]  = (byte)((b1 & 0x000000FF));
                        coeffBuff[8]  = (byte)((b2 & 0xFF000000) >> 24);
                        coeffBuff[9]  = (byte)((b2 & 0x00FF0000) >> 16);
                        coeffBuff[10] = (byte)((b2 & 0x0000FF00) >> 8);
                        coeffBuff[11] = (byte)((b2 & 0x000000FF));
                        coeffBuff[12] = (byte)((a1 & 0xFF000000) >> 24);
                        coeffBuff[13] = (byte)((a1 & 0x00FF0000) >> 16);
                        coeffBuff[14] = (byte)((a1 & 0x0000FF00) >> 8);
                        coeffBuff[15] = (byte)((a1 & 0x000000FF));
                        coeffBuff[16] = (byte)((a2 & 0xFF000000) >> 24);
                        coeffBuff[17] = (byte)((a2 & 0x00FF0000) >> 16);
                        coeffBuff[18] = (byte)((a2 & 0x0000FF00) >> 8);
                        coeffBuff[19] = (byte)((a2 & 0x000000FF));

                        // Write
                        i2c.Write((byte)(deviceAddr + offset), regAddr, coeffBuff);

                    }
                }
            }
            catch(Exception e)
            {
                // Exceptions from parsing or writing reach the caller, and instances after the
                // failing one are not written.
                throw e;
            }
        }

        public void UpdateComponent(string component, bool runMode) {
            // OnPropertyChanged ignores the property name and value, so this call just forces a
            // full coefficient write for the component.
            OnPropertyChanged(component, "ComponentName", component, runMode);
        }
    }
}
