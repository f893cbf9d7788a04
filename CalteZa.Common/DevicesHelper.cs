using System;
using CalteZa.Common.Enums;

namespace CalteZa.Common
{
    /// <summary>
    /// Device families, as the host groups the boards (JaltetroModel.setDeviceSpecificSettings).
    /// The string forms take the device name the PFCs get for Model.Device (the DeviceType description).
    /// The TAS5709 class also holds the TAS5727 board (TAS5720_18EVM, a group of its own for the host): its
    /// flow has the two DRCs whose threshold, slope, offset and control registers (DRC_TI_v1 I2CAddress4-7)
    /// SydeLio writes for that class.
    /// </summary>
    public static class DevicesHelper
    {
        private static readonly DeviceType[] class5705 = { DeviceType.TAS5705_6EVM, DeviceType.TAS5706_8_26_27EVM, DeviceType.TAS5706BEVM, DeviceType.TAS570x1EVM, DeviceType.TAS5717EVM };
        private static readonly DeviceType[] class5709 = { DeviceType.TAS5707, DeviceType.TAS5711EVM, DeviceType.TAS5709EVM, DeviceType.TAS5717NPIEVM, DeviceType.TAS5720_18EVM };

        public static bool ClassTAS5705(DeviceType device)
        {
            return Array.IndexOf(class5705, device) >= 0;
        }

        public static bool ClassTAS5705(string device)
        {
            return InClass(class5705, device);
        }

        public static bool ClassTAS5709(string device)
        {
            return InClass(class5709, device);
        }

        public static bool TypeTAS5711(string device)
        {
            return device == global::Common.SDS_TypeUtils.GetEnumDescription(DeviceType.TAS5711EVM);
        }

        private static bool InClass(DeviceType[] family, string device)
        {
            foreach (DeviceType d in family)
                if (device == global::Common.SDS_TypeUtils.GetEnumDescription(d))
                    return true;
            return false;
        }
    }
}
