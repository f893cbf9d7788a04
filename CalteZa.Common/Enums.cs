using System.ComponentModel;

// The enumerations that the host, the plug-ins and the popups share. Where callers spell one member
// in more than one way, the extra spellings are aliases of the first-declared member, and
// Common.SDS_TypeUtils.GetEnumDescription reports the [Description] of that first member.
namespace CalteZa.Common.Enums
{
    /// <summary>Evaluation boards and devices; the description is the device name the PFCs compare.</summary>
    public enum DeviceType
    {
        [Description("TAS5705")] TAS5705_6EVM,
        [Description("TAS5706")] TAS5706_8_26_27EVM,
        [Description("TAS5706B")] TAS5706BEVM,
        [Description("TAS570x1")] TAS570x1EVM,
        [Description("TAS5717EVM")] TAS5717EVM,
        [Description("TAS5707")] TAS5707,
        [Description("TAS5707")] TAS5707EVM,
        [Description("TAS5708")] TAS5708EVM,
        [Description("TAS5709")] TAS5709EVM,
        [Description("TAS5711")] TAS5711EVM,
        [Description("TAS5717")] TAS5717NPIEVM,
        [Description("TAS5713")] TAS5713_17EVM,
        [Description("TAS5715")] TAS5719_18EVM,
        [Description("TAS5727")] TAS5720_18EVM,
        [Description("TAS5721")] TAS5721_18EVM,
        TAS5508C,
        TAS5630,
        TAS5762MD,
        TAS5764,
        TAS5766,
        AM335X,
        // Device names of the device list, each naming the board that carries it.
        TAS5713 = TAS5713_17EVM,
        TAS5715 = TAS5719_18EVM,
        TAS5717 = TAS5717NPIEVM,
        TAS5719 = TAS5719_18EVM,
        TAS5727 = TAS5720_18EVM,
    }

    public enum OnOffType
    {
        [Description("Off")] Off,
        [Description("On")] On,
    }

    public enum TargetType
    {
        s0595_10108,
        TAS3108,
        TAS3202,
        TAS3204,
        TAS3208,
        TAS3308,
        TAS5xxx,
        TAS6xxx,
        TAS7xxx,
        TAS79xx,
        TAS7xxxOnly,
        Unknown,
        Tas3108 = TAS3108,
        Tas3204 = TAS3204,
        Tas3208 = TAS3208,
        Tas3308 = TAS3308,
    }

    /// <summary>
    /// The Model's sampling rate. The description is the member name GalroTia parses back
    /// (Enum.Parse) and the text AutoEQ looks up in Strings.SamplingRate.
    /// </summary>
    public enum SamplingRate
    {
        [Description("EightKHz")] Khz_8,
        [Description("ElevenPointOnekHz")] Khz_11_025,
        [Description("TwelvekHz")] Khz_12,
        [Description("SixteenKHz")] Khz_16,
        [Description("TwentytwoPointFourKHz")] Khz_22_05,
        [Description("TwentyfourKHz")] Khz_24,
        [Description("ThirtytwoKHz")] Khz_32,
        [Description("FourtyfourPointOnekHz")] Khz_44_1,
        [Description("FortyEightKHz")] Khz_48,
        [Description("SixtySixPointOneKHz")] SixtySixPointOneKHz,
        Separate_8_48_96,
        _8Khz = Khz_8, _11_025Khz = Khz_11_025, _12Khz = Khz_12, _16Khz = Khz_16, _22_05Khz = Khz_22_05,
        _24Khz = Khz_24, _32Khz = Khz_32, _44_1Khz = Khz_44_1, _48Khz = Khz_48,
        EightKHz = Khz_8, ElevenPointOnekHz = Khz_11_025, TwelvekHz = Khz_12, SixteenKHz = Khz_16,
        TwentytwoPointFourKHz = Khz_22_05, TwentyfourKHz = Khz_24, ThirtytwoKHz = Khz_32,
        FourtyfourPointOnekHz = Khz_44_1, FortyEightKHz = Khz_48,
    }

    /// <summary>Coefficient bank of a rate; the description counts banks from 1 as TelraRia does.</summary>
    public enum BankNumberType
    {
        [Description("Bank1")] Bank0,
        [Description("Bank2")] Bank1,
        [Description("Bank3")] Bank2,
    }

    public enum LinkColorType
    {
        None,
        Normal,
        Pre_Filter,
        Post_Filter,
        NumLinkColorTypes,
    }

    public enum LRBiquadGanging
    {
        [Description("Off")] GangingOff,
        [Description("On")] GangingOn,
        Off = GangingOff,
    }

    /// <summary>DRC bands; Normal writes DRCBand "0" (no DRC), LowerBandOff "1", BandOff "2".</summary>
    public enum DRCBandType
    {
        [Description("NoDRC")] Normal,
        [Description("OneBandDRC")] LowerBandOff,
        [Description("TwoBandDRC")] BandOff,
        Single_Band = LowerBandOff,
    }

    public enum PWMType
    {
        [Description("BD PWM")] BD_PWM,
        [Description("PWM D1")] PWM_D1,
    }

    /// <summary>Modulation of the PWM outputs; SlaveMode carries the AD ICD presets, BD2_2ChMode the BD ones.</summary>
    public enum PWMModeType
    {
        [Description("AD")] SlaveMode,
        [Description("BD")] BD2_2ChMode,
        [Description("Ternary")] Ternary,
    }

    public enum ModeType
    {
        [Description("Stereo")] Stereo,
        [Description("BTL")] BTL,
        [Description("Woofer")] Woofer,
    }

    public enum HPInitShutDown
    {
        Enable,
    }

    public enum EnableDisableType
    {
        Disabled,
        Enabled,
    }

    public enum CoefBankingType
    {
        NoBanking,
        Enabled,
    }

    public enum ConnectionStatusType
    {
        [Description("Disconnected")] Disconnected,
        [Description("Connecting")] Connecting,
    }
}

namespace CalteZa.Common.Strings
{
    /// <summary>The Model's SamplingRate texts (the Enums.SamplingRate descriptions) by rate.</summary>
    public static class SamplingRate
    {
        public const string _8Khz = "EightKHz";
        public const string _11_025Khz = "ElevenPointOnekHz";
        public const string _12Khz = "TwelvekHz";
        public const string _16Khz = "SixteenKHz";
        public const string _22_05Khz = "TwentytwoPointFourKHz";
        public const string _24Khz = "TwentyfourKHz";
        public const string _32Khz = "ThirtytwoKHz";
        public const string _44_1Khz = "FourtyfourPointOnekHz";
        public const string _48Khz = "FortyEightKHz";
    }
}
