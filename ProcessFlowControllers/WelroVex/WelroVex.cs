/*
 * When a property changes in run mode, reads five enum properties, packs them into two data bytes
 * after a register and page byte, and writes the four bytes over I2C to the address and length
 * stored on the component. RegisterPropertyAccess must run first, since the stored accessor is
 * used unchecked.
 */
using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class WelroVex : IProcessFlowController
    {
        IPropertyAccess pAccess = null;
        /// <summary>
        /// Created on the first run-mode change and reused afterwards.
        /// </summary>
        I2C i2c = null;

        public WelroVex()
        {
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// Keeps the IPropertyAccess object for later use to read properties.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void OnPropertyChanged(String component, String property, String value, bool runMode)
        {
            byte[] myI2CData = new byte[4];
            byte I2CAddress;
            int I2CLength;
            I2C.Status retStatus;

            if (!runMode)
            {
                return;
            }
            if (i2c == null)
            {
                i2c = new I2C();
            }
            int Ch1_Source = pAccess.GetEnumValue(component, "Ch1_Source");
            int Ch2_Source = pAccess.GetEnumValue(component, "Ch2_Source");
            int Ch6_Source = pAccess.GetEnumValue(component, "Ch6_Source");
            int InputMux1toDownmix = pAccess.GetEnumValue(component, "InputMux1toDownmix");
            int InputMux2toDownmix = pAccess.GetEnumValue(component, "InputMux2toDownmix");

            myI2CData[0] = 0x00;//reg
            myI2CData[1] = 0x00;//page
            // Bit 6 is always set, Ch1 is shifted to bit 4, Ch2 to bit 3 and Ch6 is ORed in
            // unshifted: Ch1=2, Ch2=1, Ch6=0 gives 0x40|0x20|0x08 = 0x68.
            myI2CData[2] = (byte)((1 << 6) | (Ch1_Source << 4) | (Ch2_Source << 3) | (Ch6_Source));//data
            myI2CData[3] = (byte)((InputMux2toDownmix << 1) | (InputMux1toDownmix));//data
            // Byte.Parse throws unless the stored text is a number from 0 to 255.
            I2CAddress = Byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            I2CLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
            retStatus = i2c.Write(I2CAddress, I2CLength, myI2CData);
        }
    }
}
