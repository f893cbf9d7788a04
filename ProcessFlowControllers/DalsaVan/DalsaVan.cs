/*
 * Runs only in run mode, packing four mux output-source selections into a four-byte message and
 * writing it over I2C to the address stored in the component's properties.
 */
using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class DalsaVan : IProcessFlowController
    {
        public void RegisterResourceManager(IResourceManager res)
        {

        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// Does nothing when runMode is false, and relies on RegisterPropertyAccess having set
        /// pAccess beforehand.
        /// </summary>
        public void OnPropertyChanged(String component, String property, String value, bool runMode)
        {           
            byte[] MASTER_TO_SLAVE = new byte[4];

            if (runMode == true)
            {
                if (i2c == null)
                {
                    // Created on the first run-mode change and reused for later writes.
                    i2c = new I2C();
                }

                int mux1_outA = pAccess.GetEnumValue(component, "OutASource");
                int mux1_outB = pAccess.GetEnumValue(component, "OutBSource");
                int mux2_outC = pAccess.GetEnumValue(component, "OutCSource");
                int mux2_outD = pAccess.GetEnumValue(component, "OutDSource");

                MASTER_TO_SLAVE[0] = 0x01;
                // Each source fills one nibble, so OutASource 2 and OutBSource 3 give 0x23.
                MASTER_TO_SLAVE[1] = (byte)((mux1_outA << 4) | mux1_outB);
                MASTER_TO_SLAVE[2] = (byte)((mux2_outC << 4) | mux2_outD);
                MASTER_TO_SLAVE[3] = 0x45;

                byte slv = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                // The write length is read from a property rather than taken from the array size.
                int numBytes = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                I2C.Status retStatus = i2c.Write(slv, numBytes, MASTER_TO_SLAVE);
            }
        }

        private IPropertyAccess pAccess = null;
        private I2C i2c = null;
    }
}
