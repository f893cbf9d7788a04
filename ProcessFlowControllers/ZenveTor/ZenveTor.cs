/*
 * Pushes a component's LevelMeterAlpha setting over I2C whenever a property changes in run mode.
 * The property string is converted to a fixed-point unsigned value. That value and its difference
 * from 0x800000 are packed as eight big-endian bytes and written with 0x6A as the first argument.
 * RegisterPropertyAccess must run before any run-mode change, because the write reads through
 * pAccess.
 */
using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class ZenveTor : IProcessFlowController
    {
        private IPropertyAccess pAccess = null;
        
        /// <summary>
        /// Serial interface object to transfer data.
        /// </summary>
        private CalteZa.Common.I2C i2c = null;

        public ZenveTor()
        {
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            ;
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            if (!runMode)
                return;

            // The I2C object is created on the first run-mode change and reused after that.
            if(this.i2c == null)
                this.i2c = new CalteZa.Common.I2C();

            // The alpha is rewritten whatever property changed, so every change resends it.
            writeLevelMeterAlpha(component);
        }

        private void writeLevelMeterAlpha(string component)
        {
            byte[] arrayBuffer = new byte[8];
            byte writeByte = 0x6A;
            uint ui2PosLevelMeterAlpha;
            uint ui2NegLevelMeterAlpha;
            int noOfBytesWritten = 8;

            // Get string from property
            string tmp = (string)this.pAccess.GetPropertyValue(component, "LevelMeterAlpha");

            // Convert string to fixed point
			CalteZa.Common.DapShortFixed shortFixedTemp = new CalteZa.Common.DapShortFixed(tmp);
			ui2PosLevelMeterAlpha = shortFixedTemp.ToUInt();
			
            // Most significant byte first; bytes 0 to 3 carry alpha.
            arrayBuffer[0] = (byte)((ui2PosLevelMeterAlpha & 0xFF000000) >> 24);
            arrayBuffer[1] = (byte)((ui2PosLevelMeterAlpha & 0x00FF0000) >> 16);
            arrayBuffer[2] = (byte)((ui2PosLevelMeterAlpha & 0x0000FF00) >> 8);
            arrayBuffer[3] = (byte)((ui2PosLevelMeterAlpha & 0x000000FF) >> 0);

            // Bytes 4 to 7 carry the complement. For example, alpha 0x200000 gives 0x600000.
            ui2NegLevelMeterAlpha = 0x800000 - ui2PosLevelMeterAlpha;
            arrayBuffer[4] = (byte)((ui2NegLevelMeterAlpha & 0xFF000000) >> 24);
            arrayBuffer[5] = (byte)((ui2NegLevelMeterAlpha & 0x00FF0000) >> 16);
            arrayBuffer[6] = (byte)((ui2NegLevelMeterAlpha & 0x0000FF00) >> 8);
            arrayBuffer[7] = (byte)((ui2NegLevelMeterAlpha & 0x000000FF) >> 0);
            
            this.i2c.Write(writeByte, noOfBytesWritten, arrayBuffer);

        }
    }
}
