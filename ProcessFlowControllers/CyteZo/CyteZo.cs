/*
 * Pushes a component's noise-shaper and channel-source settings to hardware over I2C when a
 * property changes in run mode. RegisterPropertyAccess must be called first, because
 * OnPropertyChanged reads every setting through that object. Each call packs enum values into a
 * four-byte block written to a configured address, then writes six single bytes picked from a
 * fixed table.
 */
#region USING_DECLARATIONS

using CalteZa.Common;

#endregion

namespace CalteZa.Jaltetro
{
  public class CyteZo : IProcessFlowController
  {
    #region Private_Variables
    IPropertyAccess pAccess = null;
    I2C i2c = null;
    #endregion
    #region Public_Functions
    public void RegisterResourceManager(IResourceManager res)
    {
    }

    public void RegisterPropertyAccess(IPropertyAccess prop)
    {
      pAccess = prop;
    }

    /// <summary>
    /// Design-mode calls return before pAccess or the I2C object is touched.
    /// </summary>
    public void OnPropertyChanged(string component, string property, string value, bool runMode)
    {
      byte[] buffer = new byte[4];

      if (!runMode)
      {
        //Nothing to do here if we are in design mode.
        return;
      }
      // The I2C object is created on the first run-mode change and reused afterwards.
      if (i2c == null)
      {
        i2c = new I2C();
      }
      int _n1 = pAccess.GetEnumValue(component, "NoiseShaper1");
      int _n2 = pAccess.GetEnumValue(component, "NoiseShaper2");
      int _n6 = pAccess.GetEnumValue(component, "NoiseShaper6");
      int _c1_s = pAccess.GetEnumValue(component, "Ch1_Source");
      int _c2_s = pAccess.GetEnumValue(component, "Ch2_Source");
      int _c3_s = pAccess.GetEnumValue(component, "Ch3_Source");
      int _c4_s = pAccess.GetEnumValue(component, "Ch4_Source");
      int _c5_s = pAccess.GetEnumValue(component, "Ch5_Source");
      int _c6_s = pAccess.GetEnumValue(component, "Ch6_Source");

      buffer[0] = 0x00;
      // Noise-shaper flags take one bit and sources three, so a source value above 7 spills into
      // the neighbouring field. Example: n1=1, c1=2, n2=0, c2=3 gives 0x80|0x20|0x03 = 0xA3.
      buffer[1] = (byte)((_n1 << 7) | (_c1_s << 4) | (_n2 << 3) | _c2_s);
      buffer[2] = (byte)((_c3_s << 4) | _c4_s);
      buffer[3] = (byte)((_c5_s << 4) | (_n6 << 3) | _c6_s);
      // A parse failure throws here, before the block write, so nothing is sent.
      byte _address1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
      int _length1 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
      i2c.Write(_address1, _length1, buffer);

      //Enable/Disable Filters in device
      string _device = pAccess.GetPropertyValue("Model", "Device");
      string _n1s = pAccess.GetPropertyValue(component, "NoiseShaper1");
      string _n2s = pAccess.GetPropertyValue(component, "NoiseShaper2");
      string _n6s = pAccess.GetPropertyValue(component, "NoiseShaper6");

      byte _c1s = 0x00;
      byte _c2s = 0x00;
      byte _c3s = 0x00;
      byte _c4s = 0x00;
      byte _c5s = 0x00;
      byte _c6s = 0x00;

      byte[][][] filters = {
        new byte[2][] {
          new byte[] { 0xAC, 0x54, 0xAC, 0x54, 0x00, 0x00 },
          new byte[] { 0xB8, 0x60, 0xA0, 0x48, 0xF4, 0x0C }
        },
        new byte[2][] {
          new byte[] { 0x5C, 0x24, 0x54, 0x2C, 0xA4, 0xAC },
          new byte[] { 0x4C, 0x34, 0x1C, 0x64, 0xD0, 0x90 }
        }
      };

      //CH1, CH2 have and options so check to see what its defined as AD or BD
      int idx_1 = (_n1s == "AD") ? 0 : 1;
      // Any value other than "AD", including null, selects the second row.
      int idx_2 = (_n2s == "AD") ? 0 : 1;
      int idx_6 = (_n6s == "AD") ? 0 : 1;
      int dev = DevicesHelper.TypeTAS5711(_device) ? 0 : 1;

      // The table is indexed by device type, then noise-shaper choice, then channel minus one.
      // Channels 1 and 3 follow NoiseShaper1, channels 2 and 4 follow NoiseShaper2, and channels 5
      // and 6 follow NoiseShaper6.
      _c1s = filters[dev][idx_1][0];
      _c2s = filters[dev][idx_2][1];
      _c3s = filters[dev][idx_1][2];
      _c4s = filters[dev][idx_2][3];
      _c5s = filters[dev][idx_6][4];
      _c6s = filters[dev][idx_6][5];

      i2c.Write(0x11, 1, new byte[] { _c1s });
      i2c.Write(0x12, 1, new byte[] { _c2s });
      i2c.Write(0x13, 1, new byte[] { _c3s });
      i2c.Write(0x14, 1, new byte[] { _c4s });
      i2c.Write(0x15, 1, new byte[] { _c5s });
      i2c.Write(0x16, 1, new byte[] { _c6s });
    }

    #endregion
  }
};
