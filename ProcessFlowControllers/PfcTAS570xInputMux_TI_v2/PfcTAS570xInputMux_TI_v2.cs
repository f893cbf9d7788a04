using System.Windows.Forms;
using CalteZa.Jaltetro;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Holds the interface implementation for the PFC
    /// </summary>
    public class PfcTAS570xInputMux_TI_v2 : IProcessFlowController
    {
        private IPropertyAccess pAccess = null;     
        private I2C i2c = null;
        
        /// <summary>
        /// Empty default constructor
        /// </summary>
        public PfcTAS570xInputMux_TI_v2()
        {
        }
        /// <summary>
        /// Interface method implementation. Empty method not used.
        /// </summary>
        /// <param name="res">IResourceManager interface instance</param>
        public void RegisterResourceManager(IResourceManager res)
        {
            // Not used as there are no individual resources
        }
        /// <summary>
        /// Implementation for the interface method. Holds the instance of the property access object.
        /// </summary>
        /// <param name="prop">IPropertyAccess interface instance</param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }
        /// <summary>
        /// Interface method implementation. Provide on Property Change event.
        /// </summary>
        /// <param name="component">Name of the component</param>
        /// <param name="property">Name of the property that is being changed</param>
        /// <param name="value">Value being set to the component</param>
        /// <param name="runMode">Current run mode</param>
        public void OnPropertyChanged(string component,
            string property, string value, bool runMode)
        {
            byte[] data = new byte[4];

            // Outside run mode nothing is read and no I2C object is created.
            if (runMode == false) return;
           
            // First Open I2C
            if (i2c == null)
            {
                // Created once on the first run-mode change and reused for later calls.
                i2c = new I2C();
            }
                   
            // Indexed as [deviceType][noiseShaperIndex][register], and the register index runs
            // from 0 to 3 for BP31, BP32, BP61 and BP62. Both device rows hold the same bytes, so
            // the device choice does not change what is written.
            byte[][][] inputRegValue = { new byte[2][] { new byte[] { 0xAC, 0x54, 0xAC, 0x54 }, 
                                                         new byte[] { 0x4C, 0x34, 0x1C, 0x64 } }, 
                                         new byte[2][] { new byte[] { 0xAC, 0x54, 0xAC, 0x54 }, 
                                                         new byte[] { 0x4C, 0x34, 0x1C, 0x64 } } };

           
            // Get system states
            int ns1 = pAccess.GetEnumValue(component, "NoiseShaper1");
            int ns2 = pAccess.GetEnumValue(component, "NoiseShaper2");
            int input1 = pAccess.GetEnumValue(component, "Ch1_Source");
            int input2 = pAccess.GetEnumValue(component, "Ch2_Source");
             
            // Fill Data
            data[0] = 0x00;
            // Packs both channels into one control byte: bit 7 is ns1, bits 6-4 are input1, bit 3
            // is ns2 and bits 2-0 are input2. For example ns1=1, input1=2, ns2=0, input2=3 gives
            // 0x80|0x20|0x00|0x03 = 0xA3. Values outside these widths are not masked and spill
            // into the neighbouring fields.
            data[1] = (byte)((ns1 << 7) | (input1 << 4) | (ns2 << 3) | input2);
            data[2] = 0x77;
            data[3] = 0x72;

            // Gather Parameters
            byte i2cAddress = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            int i2cLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

            string device = pAccess.GetPropertyValue("Model", "Device");
            string ns1_property = pAccess.GetPropertyValue(component, "NoiseShaper1");
            string ns2_property = pAccess.GetPropertyValue(component, "NoiseShaper2");

            // Write Register
            byte registerBP31 = 0;
            byte registerBP32 = 0;
            byte registerBP61 = 0;
            byte registerBP62 = 0;

            // Only the exact text "AD" selects row 0. Any other text, including null, selects row
            // 1.
            int noiseShaperIndex1 = (ns1_property == "AD")? 0 : 1;
            int noiseShaperIndex2 = (ns2_property == "AD")? 0 : 1;
            // Any model other than "TAS5707", including a missing one, uses table row 1.
            int deviceType = (device == "TAS5707") ? 0 : 1;
            
            // Channel 1's shaper picks registers 0 and 2, and channel 2's shaper picks registers 1
            // and 3.
            registerBP31 = inputRegValue[deviceType][noiseShaperIndex1][0];
            registerBP32 = inputRegValue[deviceType][noiseShaperIndex2][1];
            registerBP61 = inputRegValue[deviceType][noiseShaperIndex1][2];
            registerBP62 = inputRegValue[deviceType][noiseShaperIndex2][3];
            
            // The four shaper registers are written before the mux control bytes, one byte each.
            i2c.Write(0x11, 1, new byte[]{registerBP31});
            i2c.Write(0x12, 1, new byte[]{registerBP32});
            i2c.Write(0x13, 1, new byte[]{registerBP61});
            i2c.Write(0x14, 1, new byte[]{registerBP62});

             // Write
            i2c.Write(i2cAddress, i2cLength, data);
        }
    }
}
