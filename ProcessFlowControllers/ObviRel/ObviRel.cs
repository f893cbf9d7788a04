using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class ObviRel : IProcessFlowController
    {
        //Required to let the FW access the property window values
        private IPropertyAccess pAccess = null;
        //used for I2C communication
        private I2C i2c = null;

        //Registers the property access interface
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            //Not used
        }

        //Property change notification handler
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode no hardware is touched, and the I2C object is created lazily on the
            // first run-mode change.
            if (!runMode)
                return;

            if(i2c == null)
                i2c = new I2C();

            // Writes regardless of which property changed.
            writeSwitchingRegisters(component);
        }




        private void writeSwitchingRegisters(string component)
        {
            byte[] buf = new byte[4];
            int INT_REG = 4;

            int switchingRate = pAccess.GetEnumValue(component, "SwitchingRate");

            buf[0] = 0; //reset everything 
            buf[1] = 0; //disable multi-coil control
            buf[2] = 0; //disable ANA_OUT (disable SAMT clock)
            // The enum value is truncated to its low byte by the cast.
            buf[3] = (byte)switchingRate; //write new switching frequency

            // Always writes all four bytes in one call to device address 79, starting at register
            // 4, so the three control registers are cleared whenever the rate is set.
            i2c.Write((byte)79, INT_REG, buf);
        }
    } //ObviRel
} //namespace CalteZa.Jaltetro
