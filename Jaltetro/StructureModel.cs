/*
 * Holds the settings of one model as a plain XML-serializable record rooted at <model>: a bounds
 * rectangle, six header and footer texts, two color strings, the current sample rate and device,
 * one enable flag per sample rate, bank numbers for six rates and four on/off feature switches.
 * Every property is a plain get/set over its private field with no checks or side effects.
 * XmlSerializer therefore reads and writes the class purely through these properties and the
 * element names they declare.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using CalteZa.Common.Enums;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// The StructureModel is for saving data necessary to create a JALTETRO model.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("model")]
    public class StructureModel
    {
        /// <summary>
        /// Stored and returned exactly as given; nothing in this class keeps its width or height
        /// non-negative.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Six header and footer strings, left, center and right for each; unset ones stay null,
        /// and XmlSerializer omits null string elements instead of writing empty ones.
        /// </summary>
        private string headerLeft;
        private string headerCenter;
        private string headerRight;
        private string footerLeft;
        private string footerCenter;
        private string footerRight;
        /// <summary>
        /// Colors are held as raw strings; this class neither parses nor checks their format.
        /// </summary>
        private string editColor;
        private string runColor;
        /// <summary>
        /// Nothing in this class ties the current rate to the rateN flags, so it can hold a rate
        /// whose flag is false.
        /// </summary>
        private Property.SampleRate currentRate;
        /// <summary>
        /// One independent flag per sample rate, false on a new instance, each mapped to its own
        /// rateN element.
        /// </summary>
        private bool rate8;
        private bool rate12;
        private bool rate16;
        private bool rate24;
        private bool rate32;
        private bool rate44;
        private bool rate48;
        private bool rate88;
        private bool rate96;
        private bool rate176;
        private bool rate192;
        /// <summary>
        /// Bank numbers exist only for the 8, 12, 16, 24, 32 and 48 kHz rates; the other rates have
        /// no bank field here.
        /// </summary>
        private BankNumberType bank8Khz;
        private BankNumberType bank12Khz;
        private BankNumberType bank16Khz;
        private BankNumberType bank24Khz;
        private BankNumberType bank32Khz;
        private BankNumberType bank48Khz;
        /// <summary>
        /// Four feature switches typed as OnOffType; a new instance holds that enum's zero value
        /// for each until one is set.
        /// </summary>
        private OnOffType surround;
        private OnOffType bassBoost;
        private OnOffType twoBandDRC;
        private OnOffType enhancedTwoBand;
        /// <summary>
        /// Like the other enum fields, this starts at its enum's zero value until assigned.
        /// </summary>
        private DeviceType currentDevice;

        #region Constructor
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the object, so this
        /// one must stay even though it does nothing; fields keep their language defaults of null
        /// strings, false flags and zero enums.
        /// </summary>
        public StructureModel() { }
        #endregion

        #region Class properties
        /// <summary>
        /// The rectangle is written as a nested element whose content XmlSerializer derives from
        /// RectangleF's public members.
        /// </summary>
        [System.Xml.Serialization.XmlElement("bounds", typeof(RectangleF))]
        public RectangleF Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        [System.Xml.Serialization.XmlElement("header_left")]
        public string HeaderLeft
        {
            get { return headerLeft; }
            set { headerLeft = value; }
        }

        [System.Xml.Serialization.XmlElement("header_center")]
        public string HeaderCenter
        {
            get { return headerCenter; }
            set { headerCenter = value; }
        }

        [System.Xml.Serialization.XmlElement("header_right")]
        public string HeaderRight
        {
            get { return headerRight; }
            set { headerRight = value; }
        }

        [System.Xml.Serialization.XmlElement("footer_left")]
        public string FooterLeft
        {
            get { return footerLeft; }
            set { footerLeft = value; }
        }

        [System.Xml.Serialization.XmlElement("footer_center")]
        public string FooterCenter
        {
            get { return footerCenter; }
            set { footerCenter = value; }
        }

        [System.Xml.Serialization.XmlElement("footer_right")]
        public string FooterRight
        {
            get { return footerRight; }
            set { footerRight = value; }
        }

        [System.Xml.Serialization.XmlElement("edit_color")]
        public string EditColor
        {
            get { return editColor; }
            set { editColor = value; }
        }

        [System.Xml.Serialization.XmlElement("run_color")]
        public string RunColor
        {
            get { return runColor; }
            set { runColor = value; }
        }

        /// <summary>
        /// The element name is sample_rate here, while StructureNode maps its own current rate to
        /// current_rate, so the two XML forms are not interchangeable.
        /// </summary>
        [System.Xml.Serialization.XmlElement("sample_rate")]
        public Property.SampleRate CurrentRate
        {
            get { return currentRate; }
            set { currentRate = value; }
        }

        [System.Xml.Serialization.XmlElement("current_device")]
        public DeviceType CurrentDevice
        {
            get { return currentDevice; }
            set { currentDevice = value; }
        }

        /// <summary>
        /// The 32 kHz and higher rate flags are declared first and the 8 to 24 kHz flags after the
        /// banks; each keeps its own element name wherever it sits.
        /// </summary>
        [System.Xml.Serialization.XmlElement("rate32")]
        public bool Rate32
        {
            get { return rate32; }
            set { rate32 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate44")]
        public bool Rate44
        {
            get { return rate44; }
            set { rate44 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate48")]
        public bool Rate48
        {
            get { return rate48; }
            set { rate48 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate88")]
        public bool Rate88
        {
            get { return rate88; }
            set { rate88 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate96")]
        public bool Rate96
        {
            get { return rate96; }
            set { rate96 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate176")]
        public bool Rate176
        {
            get { return rate176; }
            set { rate176 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate192")]
        public bool Rate192
        {
            get { return rate192; }
            set { rate192 = value; }
        }

        /// <summary>
        /// Bank element names embed the rate, as in bank_8Khz; changing any of these strings stops
        /// files written under the old names from loading these values.
        /// </summary>
        [System.Xml.Serialization.XmlElement("bank_8Khz")]
        public BankNumberType Bank8Khz
        {
            get { return bank8Khz; }
            set { bank8Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("bank_12Khz")]
        public BankNumberType Bank12Khz
        {
            get { return bank12Khz; }
            set { bank12Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("bank_16Khz")]
        public BankNumberType Bank16Khz
        {
            get { return bank16Khz; }
            set { bank16Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("bank_24Khz")]
        public BankNumberType Bank24Khz
        {
            get { return bank24Khz; }
            set { bank24Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("bank_32Khz")]
        public BankNumberType Bank32Khz
        {
            get { return bank32Khz; }
            set { bank32Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("bank_48Khz")]
        public BankNumberType Bank48Khz
        {
            get { return bank48Khz; }
            set { bank48Khz = value; }
        }

        [System.Xml.Serialization.XmlElement("rate8")]
        public bool Rate8
        {
            get { return rate8; }
            set { rate8 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate12")]
        public bool Rate12
        {
            get { return rate12; }
            set { rate12 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate16")]
        public bool Rate16
        {
            get { return rate16; }
            set { rate16 = value; }
        }

        [System.Xml.Serialization.XmlElement("rate24")]
        public bool Rate24
        {
            get { return rate24; }
            set { rate24 = value; }
        }

        /// <summary>
        /// The feature switch element names are camel case, such as bassBoost, unlike the
        /// snake-case names above, and must match saved files exactly.
        /// </summary>
        [System.Xml.Serialization.XmlElement("surround")]
        public OnOffType Surround
        {
            get { return surround; }
            set { surround = value; }
        }

        [System.Xml.Serialization.XmlElement("bassBoost")]
        public OnOffType BassBoost
        {
            get { return bassBoost; }
            set { bassBoost = value; }
        }

        [System.Xml.Serialization.XmlElement("twoBandDRC")]
        public OnOffType TwoBandDRC
        {
            get { return twoBandDRC; }
            set { twoBandDRC = value; }
        }

        [System.Xml.Serialization.XmlElement("enhancedTwoBand")]
        public OnOffType EnhancedTwoBand
        {
            get { return enhancedTwoBand; }
            set { enhancedTwoBand = value; }
        }
        #endregion
    }
}
