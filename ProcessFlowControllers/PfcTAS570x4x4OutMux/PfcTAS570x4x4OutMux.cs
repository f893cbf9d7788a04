/*
 * Turns each run-mode property change into one I2C write: the four output source selections are
 * read from the component, packed as nibbles into a four-byte buffer, and sent to the address and
 * length stored in the component's properties.
 */
using System;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
	public class PfcTAS570x4x4OutMux : IProcessFlowController
	{
		public void RegisterResourceManager(IResourceManager res){}

		public void RegisterPropertyAccess(IPropertyAccess prop)
		{
			this.pAccess = prop;
		}

		private IPropertyAccess pAccess = null;

		#region IProcessFlowController Members
        private CalteZa.Common.I2C i2c = null;
			
		public void OnPropertyChanged(
			string component, 
			string property, 
			string value, 
			bool runMode 
		){
			if (runMode)
			{
                // Created on the first run-mode change and reused for later writes.
                if(i2c == null)
                    i2c = new CalteZa.Common.I2C();

                int OutASource = pAccess.GetEnumValue(component, "OutASource");
                int OutBSource = pAccess.GetEnumValue(component, "OutBSource");
                int OutCSource = pAccess.GetEnumValue(component, "OutCSource");
                int OutDSource = pAccess.GetEnumValue(component, "OutDSource");

                // A goes in the high nibble and B in the low one, so A=1 and B=2 give 0x12; the
                // first and last bytes stay zero.
                byte[] data = new byte[4] { 0x00, (byte)((OutASource << 4) | OutBSource), (byte)((OutCSource << 4) | OutDSource), 0x00};
                byte i2cSlaveAddress1 = Byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                int i2cLen1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                CalteZa.Common.I2C.Status ri2c = i2c.Write(i2cSlaveAddress1, i2cLen1, data);
			}
		}
		#endregion
	}
}
