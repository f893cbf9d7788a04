/*
 * Each run-mode property change turns the component's settings into four bytes and writes them
 * over I2C. The address and length for the write come from the component's I2CAddress1 and
 * I2CLength1 properties. The bytes come from eight source enum values packed in pairs, or from a
 * fixed block when Model's Int21Mode is "On". Surround "On" replaces either block with another
 * fixed one. RegisterPropertyAccess must run before any run-mode change, and the I2C object is
 * created on first use and then reused.
 */
using System;
using CalteZa.Common;


namespace CalteZa.Jaltetro
{ 
    public class AlneLin : IProcessFlowController
    {
        // JALTETRO calls this method to register a Resource Manager at run-time
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        // JALTETRO calls this method to register a Property Access object at run-time
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

      
        // JALTETRO calls this method whenever a property is changed
        // runMode=true if called in RunMode
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            byte[] values = new byte[4];
        
            // do not do anything unless in RunMode
            if (runMode != true)
            {
                return;
            }

            // Created once and kept across calls, so later changes reuse the same I2C object.
            if (i2c == null)
            {
                i2c = new I2C();
            }
          
            
            byte addr;
            int len;

            if (isInt21Mode() == false)
            {
                //get enum value
                int hpoutl = pAccess.GetEnumValue(component, "HPLeftSource");
                int hpoutr = pAccess.GetEnumValue(component, "HPRightSource");
                int outA = pAccess.GetEnumValue(component, "OutASource");
                int outB = pAccess.GetEnumValue(component, "OutBSource");
                int outC = pAccess.GetEnumValue(component, "OutCSource");
                int outD = pAccess.GetEnumValue(component, "OutDSource");
                int subM = pAccess.GetEnumValue(component, "SubMinusSource");
                int subP = pAccess.GetEnumValue(component, "SubPlusSource");

                // Each pair shares a byte, with the first value in the high four bits and the
                // second in the low four; for example hpoutl=2 and hpoutr=3 give 0x23.
                values[0] = (byte)((hpoutl << 4) | hpoutr);
                values[1] = (byte)((outA << 4) | outB);
                values[2] = (byte)((outC << 4) | outD);
                values[3] = (byte)((subM << 4) | subP);
                   
            }
            else {
                values[0] = 0x1;
                values[1] = 0x1;
                values[2] = 0x45;
                values[3] = 0x45;
            }
          

            // byte.Parse throws unless the text is a whole number from 0 to 255.
            addr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            len = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

            I2C.Status status;
            // This check runs after the other blocks are built, so it wins over both of them and
            // always sends four bytes.
            if (is3DOn()) {
                values[0] = 0x0;
                values[1] = 0x02;
                values[2] = 0x13;
                values[3] = 0x45;
                len = 4;
            }
            status = i2c.Write(addr, len, values);
        }

      
        private bool isInt21Mode() {
            string dType = pAccess.GetPropertyValue("Model", "Device");
            string prop = pAccess.GetPropertyValue("Model", "Int21Mode");
            // The match is case-sensitive, and a null or empty value counts as off.
            if ((!String.IsNullOrEmpty(prop)) && (prop.Equals("On")))
                return true;
            else
                return false;
        }

        private bool is3DOn() {
            string prop = pAccess.GetPropertyValue("Model", "Surround");
            if ((!String.IsNullOrEmpty(prop)) && (prop.Equals("On")))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Set by RegisterPropertyAccess and read without a null check.
        /// </summary>
        private IPropertyAccess pAccess = null;
        private I2C i2c = null;
    }
}
