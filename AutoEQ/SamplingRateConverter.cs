using System.Collections.Generic;

namespace AutoEq_ns
{
    /// <summary>
    /// A static class to convert sampling rate to enums to string and vice versa.
    /// </summary>
    public static class SamplingRateConverter
    {
        private static Dictionary<string, int> enumsSamplingRateList = null;

        static SamplingRateConverter()
        {
            enumsSamplingRateList = new Dictionary<string, int>();
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._8Khz, 8000);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._11_025Khz, 11025);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._12Khz, 12000);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._16Khz, 16000);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._22_05Khz, 22050);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._24Khz, 24000);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._32Khz, 32000);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._44_1Khz, 44100);
            enumsSamplingRateList.Add(CalteZa.Common.Strings.SamplingRate._48Khz, 48000);
        }

        /// <summary>
        /// Converts sampling rate enumeration string to sampling rate integer.
        /// For example the input string "_44_1Khz" gives the integer 44100.
        /// </summary>
        /// <param name="enumSamplingRate">The enumeration string.</param>
        /// <returns>The sampling rate integer.</returns>
        public static int ToInt32(string enumSamplingRate)
        {
            int value = 0;
            enumsSamplingRateList.TryGetValue(enumSamplingRate, out value);
            return value;
        }

        /// <summary>
        /// Converts sampling rate enumeration constant to sampling rate integer.
        /// For example the input enumeration constant "_44_1Khz" gives the integer 44100. 
        /// </summary>
        /// <param name="value">The sampling rate enumeration constant.</param>
        /// <returns>The sampling rate integer.</returns>
        public static int ToInt32(CalteZa.Common.Enums.SamplingRate value)
        {
            switch (value)
            {
                case (CalteZa.Common.Enums.SamplingRate._8Khz):
                    return 8000;
                case CalteZa.Common.Enums.SamplingRate._11_025Khz:
                    return 11025;
                case CalteZa.Common.Enums.SamplingRate._12Khz:
                    return 12000;
                case CalteZa.Common.Enums.SamplingRate._16Khz:
                    return 16000;
                case CalteZa.Common.Enums.SamplingRate._22_05Khz:
                    return 22050;
                case CalteZa.Common.Enums.SamplingRate._24Khz:
                    return 24000;
                case CalteZa.Common.Enums.SamplingRate._32Khz:
                    return 32000;
                case CalteZa.Common.Enums.SamplingRate._44_1Khz:
                    return 44100;
                default:
                    return 48000;
            }
        }

        /// <summary>
        /// Converts sampling rate integer to SamplingRate enumeration constant.
        /// For example the input integer 44100 gives the enumeration constant "_44_1Khz". 
        /// </summary>
        /// <param name="value">The sampling rate integer.</param>
        /// <returns>The sampling rate enumeration constant.</returns>
        public static CalteZa.Common.Enums.SamplingRate ToEnumsSamplingRate(int value)
        {
            switch (value)
            {
                case 8000:
                    return CalteZa.Common.Enums.SamplingRate._8Khz;
                case 11025:
                    return CalteZa.Common.Enums.SamplingRate._11_025Khz;
                case 12000:
                    return CalteZa.Common.Enums.SamplingRate._12Khz;
                case 16000:
                    return CalteZa.Common.Enums.SamplingRate._16Khz;
                case 22050:
                    return CalteZa.Common.Enums.SamplingRate._22_05Khz;
                case 24000:
                    return CalteZa.Common.Enums.SamplingRate._24Khz;
                case 32000:
                    return CalteZa.Common.Enums.SamplingRate._32Khz;
                case 44100:
                    return CalteZa.Common.Enums.SamplingRate._44_1Khz;
                default:
                    return CalteZa.Common.Enums.SamplingRate._48Khz;
            }
        }
    }
}
