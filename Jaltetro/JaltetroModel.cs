/*
 * Holds the diagram model for an audio process-flow editor built on the Syncfusion diagram Model.
 * It stores device, sample-rate and feature settings that the property grid shows, and turns each
 * change into property writes through PropertyAccess or into process flow controller notifications
 * for named symbols. Symbol insertion and removal pass first through OnChildrenChanging, which can
 * veto an insert through CanInsertSymbol and frees addresses on removal, and then through
 * OnChildrenChangeComplete, which loads components, allocates I2C addresses, tracks singleton use
 * and wires link ports. Node names come from GenerateUniqueNodeName, which uses the inherited
 * nameTable and baseNameTable to pick Name_N suffixes, or keeps saved names while LoadingPfwFile
 * is set. Many setters read Jaltetro.mainForm to learn whether the editor is in run mode, so the
 * main form must exist before those properties are assigned.
 */
namespace CalteZa.Jaltetro
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Data;
    using System.Text.RegularExpressions;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Syncfusion.Windows.Forms.Diagram;
    using Enums = CalteZa.Common.Enums;
    using SystemException = System.SystemException;

    /// <summary>
    /// Serialization goes through the ISerializable pair in this class: the protected constructor
    /// reads the same keys that GetObjectData writes. The TypeConverter attribute gives the
    /// property grid a custom converter for the model.
    /// </summary>
    [
        Serializable,
        TypeConverter( typeof( JaltetroModelConverter ) )
    ]
    public class JaltetroModel
        :
        Model
    {
        #region Constructors

        /// <summary>
        /// Builds a new, empty model. initSampleRates stays true during setup, so any check guarded
        /// by InitSampleRates is skipped while defaults are only partly applied. The device, rate,
        /// banking and ganging fields are written directly rather than through their setters, so
        /// here they cause no property writes, no descriptor cache clearing and no Modified change.
        /// </summary>
        public JaltetroModel()
        {
            this.initSampleRates = true;
            this.singletons = new Hashtable();
            this.codeGenerated = false;
            HeaderFooterData.Header.Visible = true;
            HeaderFooterData.Footer.Visible = true;
            // Each helper object receives this model, so they are all created before the code
            // below, which reaches through them.
            this.backgroundColors = new JaltetroModelColor( this );
            this.headerText = new JaltetroModelHeader( this );
            this.footerText = new JaltetroModelFooter( this );
            this.layoutSize = new JaltetroModelSize( this );
            this.sampleRates = new SampleRates( this );
            this.supportedDevices = new Devices( this );
            this.propertyAccess = new PropertyAccess( this );
            // The default rate set is 32, 48 and 96 kHz. This is the same family that Use441K
            // writes when disabled, and the starting rate of 48 kHz belongs to it.
            this.sampleRates.Sample32 = true;
            this.sampleRates.Sample48 = true;
            this.sampleRates.Sample96 = true;
            this.currentRate = Property.SampleRate.Rate48;
            // D5707 and D5708 start out unsupported here, while the deserializing constructor
            // marks both as supported.
            this.supportedDevices.D5707 = false;
            this.supportedDevices.D5708 = false;
            this.currentDevice = Enums.DeviceType.TAS5713_17EVM;
            this.coefBanking = Enums.CoefBankingType.NoBanking;
            this.lrBiquadGanging = Enums.LRBiquadGanging.GangingOff;
            this.pfcMgr = new ProcessFlowControllerManager();
            this.resMgr = new JALTETROResourceManager();
            // I2CAllocator has to exist before any symbol is inserted, because
            // OnChildrenChangeComplete allocates and initializes addresses through it.
            this.I2CAllocator = new I2CAllocation();
            this.samplingRates = Enums.SamplingRate.Separate_8_48_96;
            // Singletons was created above, so the items read from the component cache can be
            // added to it. When the cache directory is null the table stays empty, and
            // CanInsertSymbol then enforces no one-per-diagram limits.
            this.GetSingletonComponent();
            // initSampleRates is cleared before PWMMode is assigned through its setter, which is
            // the only setting here that goes through a property. That setter tests the device
            // field, which this constructor never assigns, so ICD1 to ICD4 are rewritten only if
            // that field's default value is one of the listed device types.
            this.initSampleRates = false;
            //Added to set the default mode of the TAS57xx device to Slave
            this.PWMMode = Enums.PWMModeType.SlaveMode;
        }

        /// <summary>
        /// Rebuilds a model from saved data, using the keys that GetObjectData writes. The order of
        /// steps matters. propertyAccess and pfcMgr are created before CurrentDevice is assigned,
        /// because that setter reads through PropertyAccess, and through Device and
        /// setModulationSchemeDefaultValue it can ask PfcMgr for controllers. CurrentRate and
        /// CurrentDevice are assigned through their setters, which read Jaltetro.mainForm, so the
        /// main form must exist whenever a saved model is loaded.
        /// </summary>
        protected JaltetroModel(
            SerializationInfo info,
            StreamingContext context )
            :
            base( info, context )
        {
            this.initSampleRates = true;
            // The saved singleton table replaces the one the default constructor would read from
            // the component cache. Each SingletonItem Value flag therefore comes from the saved
            // data.
            this.Singletons = (Hashtable)info.GetValue( "Singletons", typeof( Hashtable ) );
            this.BackgroundColors = (JaltetroModelColor)info.GetValue( "BackgroundColor", typeof( JaltetroModelColor ) );
            this.HeaderText = (JaltetroModelHeader)info.GetValue( "HeaderText", typeof( JaltetroModelHeader ) );
            this.FooterText = (JaltetroModelFooter)info.GetValue( "FooterText", typeof( JaltetroModelFooter ) );
            this.LayoutSize = (JaltetroModelSize)info.GetValue( "Size", typeof( JaltetroModelSize ) );
            this.SampleRates = (SampleRates)info.GetValue( "SampleRate", typeof( SampleRates ) );
            this.SupportedDevices = (Devices)info.GetValue( "SupportedDevices", typeof( Devices ) );
            // Loading a saved model resets the sample-rate set to the 48 kHz family and the banking
            // and ganging options to their defaults; the saved values do not carry these. A saved
            // Use441K set to Enabled moves the rates to the 44.1 kHz family below.
            this.sampleRates.Sample32 = true;
            this.sampleRates.Sample48 = true;
            this.sampleRates.Sample96 = true;
            this.coefBanking = Enums.CoefBankingType.NoBanking;
            this.lrBiquadGanging = Enums.LRBiquadGanging.GangingOff;
            // Assigning CurrentRate through its setter sets Modified to true. In run mode it also
            // throws NotImplementedException for any rate its switch does not list. Modified is
            // cleared again at the end of this constructor.
            this.CurrentRate = (Property.SampleRate)info.GetValue( "CurrentRate", typeof( Property.SampleRate ) );
            // Unlike the default constructor, a loaded model marks D5707 and D5708 as supported.
            this.supportedDevices.D5707 = true;
            this.supportedDevices.D5708 = true;
            this.propertyAccess = new PropertyAccess( this );
            this.pfcMgr = new ProcessFlowControllerManager();
            // Going through the CurrentDevice setter also resets the drcBand field to Normal, and
            // for any device other than TAS5720_18EVM it resets pwm_out to BD_PWM.
            this.CurrentDevice = (Enums.DeviceType)info.GetValue( "CurrentDevice", typeof( Enums.DeviceType ) );
            // Use441K is applied after CurrentRate so that its setter can move the loaded rate
            // into the chosen family. For example, a saved 48 kHz becomes 44.1 kHz when Use441K is
            // Enabled, and a saved 88.2 kHz becomes 96 kHz when it is Disabled.
            this.Use441K = (Enums.EnableDisableType)info.GetValue( "Use441K", typeof( Enums.EnableDisableType ) );
            // The setters above mark the model modified. Clearing the flag here keeps a freshly
            // loaded model from appearing changed.
            this.Modified = false;
            this.initSampleRates = false;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Hidden from the property grid. The default constructor starts it as false, and nothing
        /// else in this class changes it.
        /// </summary>
        [
            Browsable( false ),

        ]
        public bool CodeGenerated
        {
            get { return this.codeGenerated; }
            set { this.codeGenerated = value; }
        }

        /// <summary>
        /// Replacing the header only swaps the reference; unlike BackgroundColors, no diagram style
        /// is touched.
        /// </summary>
        [
            Category( "Appearance" ),
            Browsable( true )
        ]
        public JaltetroModelHeader HeaderText
        {
            get { return this.headerText; }
            set { this.headerText = value; }
        }

        [
            Category( "Appearance" ),
            Browsable( true )
        ]
        public JaltetroModelFooter FooterText
        {
            get { return this.footerText; }
            set { this.footerText = value; }
        }

        [
            Category( "Appearance" ),
            Browsable( true )
        ]
        public JaltetroModelSize LayoutSize
        {
            get { return this.layoutSize; }
            set { this.layoutSize = value; }
        }

        /// <summary>
        /// Besides storing the colors, the setter copies the EditMode color into the diagram's
        /// BackgroundStyle, so the canvas changes at once. When BackgroundStyle is null, only the
        /// field changes.
        /// </summary>
        [
            Category( "Appearance" ),
            Browsable( true )
        ]
        public JaltetroModelColor BackgroundColors
        {
            get { return this.backgroundColors; }
            set
            {
                this.backgroundColors = value;
                if (this.BackgroundStyle != null)
                {
                    this.BackgroundStyle.Color = value.EditMode;
                }
            }
        }

        /// <summary>
        /// This is the flag set that Use441K and SetSupportedRate rewrite. Replacing the object
        /// discards those flags. The deserializing constructor sets 32, 48 and 96 on whatever
        /// object was loaded.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public SampleRates SampleRates
        {
            get { return this.sampleRates; }
            set { this.sampleRates = value; }
        }

        /// <summary>
        /// Stored only: nothing in this class links it to SampleRates or CurrentRate, and
        /// GetObjectData does not save it.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true ),
            TypeConverter( typeof( SamplingRateConverter ) )
        ]
        public Enums.SamplingRate SamplingRates
        {
            get { return this.samplingRates; }
            set { this.samplingRates = value; }
        }

        /// <summary>
        /// Switches the supported set between two families and keeps CurrentRate inside the new
        /// one. Enabled allows 32, 44.1 and 88.2 kHz; any other value allows 32, 48 and 96 kHz.
        /// Every flag from 8 to 192 kHz is rewritten on each assignment, even when the value is
        /// unchanged.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.EnableDisableType Use441K
        {
            get { return this.use441K; }
            set
            {
                this.use441K = value;
                if (this.use441K == Enums.EnableDisableType.Enabled)
                {
                    this.sampleRates.Sample8 = false;
                    this.sampleRates.Sample12 = false;
                    this.sampleRates.Sample16 = false;
                    this.sampleRates.Sample24 = false;
                    this.sampleRates.Sample32 = true;
                    this.sampleRates.Sample44 = true;
                    this.sampleRates.Sample48 = false;
                    this.sampleRates.Sample88 = true;
                    this.sampleRates.Sample96 = false;
                    this.sampleRates.Sample176 = false;
                    this.sampleRates.Sample192 = false;
                    // 96 kHz is tested before 48 kHz, and each mapping is tested on its own, so 96
                    // moves to 88.2 and 48 moves to 44.1. 32 kHz belongs to both families and
                    // stays as it is. Each move goes through the CurrentRate setter, so it marks
                    // the model modified and clears the symbol descriptor caches.
                    if (this.currentRate == Property.SampleRate.Rate96)
                    {
                        this.CurrentRate = Property.SampleRate.Rate88;
                    }
                    if (this.currentRate == Property.SampleRate.Rate48)
                    {
                        this.CurrentRate = Property.SampleRate.Rate44;
                    }
                }
                else
                {
                    this.sampleRates.Sample8 = false;
                    this.sampleRates.Sample12 = false;
                    this.sampleRates.Sample16 = false;
                    this.sampleRates.Sample24 = false;
                    this.sampleRates.Sample32 = true;
                    this.sampleRates.Sample44 = false;
                    this.sampleRates.Sample48 = true;
                    this.sampleRates.Sample88 = false;
                    this.sampleRates.Sample96 = true;
                    this.sampleRates.Sample176 = false;
                    this.sampleRates.Sample192 = false;
                    // 88.2 kHz moves back to 96 and 44.1 back to 48. A rate outside both families,
                    // such as 192 kHz, keeps its value even though its flag has just been cleared.
                    if (this.currentRate == Property.SampleRate.Rate88)
                    {
                        this.CurrentRate = Property.SampleRate.Rate96;
                    }

                    if (this.CurrentRate == Property.SampleRate.Rate44)
                    {
                        this.CurrentRate = Property.SampleRate.Rate48;
                    }
                }

            }
        }

        /// <summary>
        /// Applies one of three dual-band DRC layouts. It picks the upper and lower band symbol
        /// names for the current device, recolors those symbols, writes a band selector to the
        /// TAS57xxEVM component, resets both output mixers and sets which parameters stay editable.
        /// A DRCBandType value other than BandOff, LowerBandOff or Normal is stored and mirrored,
        /// but changes no property.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.DRCBandType DRCBand
        {
            get { return this.drcBand; }
            set
            {
                // Every branch writes the band selector to this component: "2" for BandOff, "1"
                // for LowerBandOff and "0" for Normal.
                String coefSuffix = "TAS57xxEVM";
                this.drcBand = value;
                // The band is also copied to a static on Jaltetro, so code reading it there sees the
                // same value as this model.
                Jaltetro.DRCBand = value;
                string upperStr = "";
                string lowerStr = "";
                // Only TAS5713_17EVM uses the DRC1_UPPERBAND and DRC2_LOWERBAND symbol names.
                // Every other device uses UPPERBAND and LOWERBAND, so the same writes reach
                // different components.
                switch (this.CurrentDevice)
                {
                    case Enums.DeviceType.TAS5713_17EVM:
                        {
                            upperStr = "DRC1_UPPERBAND";
                            lowerStr = "DRC2_LOWERBAND";
                        }
                        break;
                    default:
                        {
                            upperStr = "UPPERBAND";
                            lowerStr = "LOWERBAND";
                        }
                        break;
                }

                // BandOff restores the saved fill of both band symbols. It leaves the output
                // mixers, the crossover frequency and every lower-band parameter editable.
                if (this.drcBand == Enums.DRCBandType.BandOff)
                {
                    // Passing true restores a fill color saved by an earlier call with false. If
                    // nothing was saved under that name, the symbol keeps its current color.
                    this.SetComponentEnableDisableColor(upperStr, true);
                    this.SetComponentEnableDisableColor(lowerStr, true);

                    this.PropertyAccess.SetPropertyValue(coefSuffix, "DRCBand", "2");

                    // All three branches write the same mixer values, Mixer_1 = 0.0 and Mixer_0 =
                    // 1.0 on both OUTMIX components. The branches differ only in whether those
                    // entries stay editable.
                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_1", false);

                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_0", false);

                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_1", false);
                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_0", false);
                    this.PropertyAccess.SetReadOnly("Two__Band__DRC_Crossover", "CrossOverHz", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Threshold", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilter", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Attack", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Release", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "ReleaseThreshold", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "RateSliders", false);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilterLower", false);
                    // Only the upper-band threshold depends on the device. All other upper-band
                    // values are identical in the three branches.
                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x090A0000");
                    else
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "ReleaseThreshold", "0x0909FFFF");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilter", "0x00200000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilterLower", "0x00400000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Attack", "0x00001000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Release", "0xFFFFFFFD");

                    // The lower-band threshold again depends only on the device. The remaining
                    // lower-band values written by BandOff differ from the other two branches in
                    // release threshold, both softening filters, attack and release.
                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0438874F");
                    else
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "ReleaseThreshold", "0x0438874E");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilter", "0x00001000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilterLower", "0x007FFF00");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Attack", "0x00001000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Release", "0xFFFFFFFD");

                }
                else if (this.drcBand == Enums.DRCBandType.LowerBandOff)
                {
                    #region LowerBandOff
                    // LowerBandOff restores the upper symbol's saved fill and grays the lower
                    // symbol. It then locks the mixers, the crossover and the lower-band
                    // parameters as read-only.
                    this.SetComponentEnableDisableColor(upperStr, true);
                    this.SetComponentEnableDisableColor(lowerStr, false);

                    this.PropertyAccess.SetPropertyValue(coefSuffix, "DRCBand", "1");

                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_1", true);
                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_0", true);

                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_1", true);
                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_0", true);

                    this.PropertyAccess.SetReadOnly("Two__Band__DRC_Crossover", "CrossOverHz", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Threshold", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "ReleaseThreshold", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilter", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Attack", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Release", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "RateSliders", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilterLower", true);
                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x090A0000");
                    else
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "ReleaseThreshold", "0x0909FFFF");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilter", "0x00200000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilterLower", "0x00400000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Attack", "0x00001000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Release", "0xFFFFFFFD");

                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0438874F");
                    else
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "ReleaseThreshold", "0x04EFFFFF");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilter", "0x00200000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilterLower", "0x00400000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Attack", "0x00080000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Release", "0xFFF80000");
                    #endregion

                }
                else if (this.drcBand == Enums.DRCBandType.Normal)
                {
                    #region Normal
                    // Normal grays both band symbols. It writes exactly the same property values
                    // and read-only flags as LowerBandOff, so the two branches differ only in
                    // symbol colors and in the band selector value.
                    this.SetComponentEnableDisableColor(upperStr, false);
                    this.SetComponentEnableDisableColor(lowerStr, false);

                    this.PropertyAccess.SetPropertyValue(coefSuffix, "DRCBand", "0");

                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_1", true);
                    this.PropertyAccess.SetPropertyValue("OUTMIX1", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX1", "Mixer_0", true);

                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_1", "0.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_1", true);
                    this.PropertyAccess.SetPropertyValue("OUTMIX2", "Mixer_0", "1.0");
                    this.PropertyAccess.SetReadOnly("OUTMIX2", "Mixer_0", true);

                    this.PropertyAccess.SetReadOnly("Two__Band__DRC_Crossover", "CrossOverHz", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Threshold", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "ReleaseThreshold", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilter", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Attack", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "Release", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "RateSliders", true);
                    this.PropertyAccess.SetReadOnly(lowerStr, "SofteningFilterLower", true);

                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x090A0000");
                    else
                        this.PropertyAccess.SetPropertyValue(upperStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "ReleaseThreshold", "0x0909FFFF");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilter", "0x00200000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "SofteningFilterLower", "0x00400000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Attack", "0x00001000");
                    this.PropertyAccess.SetPropertyValue(upperStr, "Release", "0xFFFFFFFD");

                    if (this.CurrentDevice == Enums.DeviceType.TAS5713_17EVM)
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0438874F");
                    else
                        this.PropertyAccess.SetPropertyValue(lowerStr, "Threshold", "0x0D480000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "ReleaseThreshold", "0x04EFFFFF");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilter", "0x00200000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "SofteningFilterLower", "0x00400000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Attack", "0x00080000");
                    this.PropertyAccess.SetPropertyValue(lowerStr, "Release", "0xFFF80000");
                    #endregion

                }
            }
        }

        /// <summary>
        /// Text for ICD1, stored in reg08. A new value is kept only if it parses to an integer from
        /// 1 to 254. Otherwise the assignment is silently ignored and the previous text stays.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public string ICD1
        {
            get { return this.reg08; }
            set
            {
                // Null or empty input is ignored, which keeps the previous value.
                if (!String.IsNullOrEmpty(value))
                {
                    bool parsed = true;
                    int val = -1;
                    try
                    {
                        // Only a lowercase 0x prefix selects base 16. For example, "0XAC" falls
                        // through to the decimal parse, fails and is rejected.
                        if (value.StartsWith("0x"))
                        {
                            val = Convert.ToInt32(value, 16);
                        }
                        else
                        {
                            val = Convert.ToInt32(value);
                        }
                    }
                    catch (Exception ee)
                    {
                        // don't throw, just consider unparsed
                    }
                    // val stays -1 whenever parsing throws, so unparsable text fails this check.
                    // For example, "0xAC" (172) passes, while "0", "255" and "0xFF" are dropped.
                    // The text is stored as typed, so "172" and "0xAC" are kept in different
                    // forms.
                    if ((val > 0) && (val < 255))
                    {
                        this.reg08 = value;
                    }
                }
            }
        }
        /// <summary>
        /// Same parsing and 1 to 254 rule as ICD1; an accepted value is stored in reg09.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public string ICD2
        {
            get { return this.reg09; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    bool parsed = true;
                    int val = -1;
                    try
                    {
                        if (value.StartsWith("0x"))
                        {
                            val = Convert.ToInt32(value, 16);
                        }
                        else
                        {
                            val = Convert.ToInt32(value);
                        }
                    }
                    catch (Exception ee)
                    {
                        // don't throw, just consider unparsed
                    }
                    if ((val > 0) && (val < 255))
                    {
                        this.reg09 = value;
                    }
                }
            }
        }
        /// <summary>
        /// Same parsing and 1 to 254 rule as ICD1; an accepted value is stored in icd3.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public string ICD3
        {
            get { return this.icd3; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    bool parsed = true;
                    int val = -1;
                    try
                    {
                        if (value.StartsWith("0x"))
                        {
                            val = Convert.ToInt32(value, 16);
                        }
                        else
                        {
                            val = Convert.ToInt32(value);
                        }
                    }
                    catch (Exception ee)
                    {
                        // don't throw, just consider unparsed
                    }
                    if ((val > 0) && (val < 255))
                    {
                        this.icd3 = value;
                    }
                }
            }
        }
        /// <summary>
        /// Same parsing and 1 to 254 rule as ICD1; an accepted value is stored in icd4.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public string ICD4
        {
            get { return this.icd4; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    bool parsed = true;
                    int val = -1;
                    try
                    {
                        if (value.StartsWith("0x"))
                        {
                            val = Convert.ToInt32(value, 16);
                        }
                        else
                        {
                            val = Convert.ToInt32(value);
                        }
                    }
                    catch (Exception ee)
                    {
                        // don't throw, just consider unparsed
                    }
                    if ((val > 0) && (val < 255))
                    {
                        this.icd4 = value;
                    }
                }
            }
        }
        /// <summary>
        /// On writes Mode "2.1" to TAS5705_6EVM, sets InMux noise shapers 1 and 2 to AD and sets
        /// noise shaper 6 to BD. Any other value writes "2.0" and swaps those assignments.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.OnOffType Int21Mode
        {
            get { return this.int21Mode; }
            set
            {
                this.int21Mode = value;
                if (this.int21Mode == Enums.OnOffType.On)
                {
                    this.PropertyAccess.SetPropertyValue("TAS5705_6EVM", "Mode", "2.1");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper1", "AD");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper2", "AD");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper6", "BD");
                }
                else
                {
                    this.PropertyAccess.SetPropertyValue("TAS5705_6EVM", "Mode", "2.0");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper1", "BD");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper2", "BD");
                    this.PropertyAccess.SetPropertyValue("InMux", "NoiseShaper6", "AD");
                }
            }
        }

        /// <summary>
        /// BTL sets both FINEMIXER MX entries to -6.000; every other mode sets them to 0.0.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.ModeType Mode
        {
            get { return this.mode; }
            set
            {
                this.mode = value;
                if (this.mode == Enums.ModeType.BTL)
                {
                    this.PropertyAccess.SetPropertyValue("FINEMIXER1", "MX", "-6.000");
                    this.PropertyAccess.SetPropertyValue("FINEMIXER2", "MX", "-6.000");
                }
                else
                {
                    this.PropertyAccess.SetPropertyValue("FINEMIXER1", "MX", "0.0");
                    this.PropertyAccess.SetPropertyValue("FINEMIXER2", "MX", "0.0");
                }

            }
        }

        /// <summary>
        /// BD_PWM writes "1" to PWM_OUT_AUDIO on TAS57xxEVM, and any other output type writes "0".
        /// CurrentDevice and setDeviceSpecificSettings change the pwm_out field directly without
        /// making this write.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.PWMType PWM_OUT
        {
            get { return this.pwm_out; }
            set
            {
                this.pwm_out = value;
                String coefSuffix = "TAS57xxEVM";

                if (value == Enums.PWMType.BD_PWM)
                {
                    this.PropertyAccess.SetPropertyValue(coefSuffix, "PWM_OUT_AUDIO", "1");
                }
                else
                {
                    this.PropertyAccess.SetPropertyValue(coefSuffix, "PWM_OUT_AUDIO", "0");
                }
            }
        }
        /// <summary>
        /// Stores the mode and, for five listed devices, rewrites ICD1 to ICD4 to a fixed set for
        /// that mode. RefreshProperties.All makes the property grid re-read every property, so the
        /// new ICD values appear at once.
        /// </summary>
        [
            Category("Configuration"),
            Browsable(true),
            RefreshProperties(RefreshProperties.All),
        ]
        public Enums.PWMModeType PWMMode
        {
            get { return this.pwmMode; }
            set
            {
                this.pwmMode = value;
                bool allowICD1 = false;
                // This test reads the device field, which the Device property sets, not
                // currentDevice.
                if ((device == Enums.DeviceType.TAS5720_18EVM) || (device == Enums.DeviceType.TAS5717NPIEVM) ||
                       (device == Enums.DeviceType.TAS5721_18EVM) || (device == Enums.DeviceType.TAS5719_18EVM) ||
                       (device == Enums.DeviceType.TAS5713_17EVM) )
                    allowICD1 = true;
                if (allowICD1)
                {
                    // The values go through the validating ICD setters, and all of them lie from 1
                    // to 254, so each one is accepted. SlaveMode gives 0xAC and 0x54 pairs,
                    // BD2_2ChMode gives 0xB8, 0x60, 0xA0 and 0x48, and any other mode gives 0x80
                    // and 0x7C pairs.
                    if (this.pwmMode == Enums.PWMModeType.SlaveMode)
                    {
                        this.ICD1 = "0xAC"; this.ICD2 = "0x54";
                        this.ICD3 = "0xAC"; this.ICD4 = "0x54";
                    }
                    else if (this.pwmMode == Enums.PWMModeType.BD2_2ChMode)
                    {
                        this.ICD1 = "0xB8"; this.ICD2 = "0x60";
                        this.ICD3 = "0xA0"; this.ICD4 = "0x48";
                    }
                    else
                    {
                        this.ICD1 = "0x80"; this.ICD2 = "0x7C";
                        this.ICD3 = "0x80"; this.ICD4 = "0x7C";
                    }
                }
            }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.HPInitShutDown HP_Init_Shutdown
        {
            get { return this.hp_init_shutdown; }
            set
            {
                this.hp_init_shutdown = value;
                String coefSuffix = "TAS57xxEVM";
                // Both branches pick the same component name, so every device writes to
                // TAS57xxEVM. Enable writes "1" and any other value writes "0".
                if (this.device == Enums.DeviceType.TAS5721_18EVM || this.device == Enums.DeviceType.TAS5717NPIEVM)
                {
                    coefSuffix = "TAS57xxEVM";
                }
                else
                {
                    coefSuffix = "TAS57xxEVM";
                }
                if (value == Enums.HPInitShutDown.Enable)
                {
                    this.PropertyAccess.SetPropertyValue(coefSuffix, "HP_Init_Shutdown_AUDIO", "1");
                }
                else
                {
                    this.PropertyAccess.SetPropertyValue(coefSuffix, "HP_Init_Shutdown_AUDIO", "0");
                }
            }
        }

        /// <summary>
        /// Hidden from the grid and edited through CurrentRateConverter. Every assignment sets the
        /// field and Modified before any check, and it reads Jaltetro.mainForm, so the main form
        /// must exist. The setter does not compare the rate with the SampleRates flags.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false ),
            TypeConverter( typeof( CurrentRateConverter ) )
        ]
        public Property.SampleRate CurrentRate
        {
            get { return this.currentRate; }
            set
            {
                this.currentRate = value;
                Modified = true;
                byte newMask;
                string rateStr;
                // In run mode the switch only accepts listed rates. A value it does not list
                // throws NotImplementedException, but by then currentRate and Modified have
                // already been changed.
                if (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode)
                {
                    switch (this.currentRate)
                    {
                        case Property.SampleRate.Rate8:
                            {
                                newMask = 0;
                                rateStr = "8 Khz";
                            }

                            break;
                        case Property.SampleRate.Rate12:
                            {
                                newMask = 1;
                                rateStr = "12 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate16:
                            {
                                newMask = 2;
                                rateStr = "16 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate24:
                            {
                                newMask = 3;
                                rateStr = "24 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate32:
                            {
                                newMask = 4;
                                rateStr = "32 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate44:
                            {
                                newMask = 5;
                                rateStr = "44.1 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate48:
                            {
                                newMask = 6;
                                rateStr = "48 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate88:
                            {
                                newMask = 7;
                                rateStr = "88.2 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate96:
                            {
                                newMask = 8;
                                rateStr = "96 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate176:
                            {
                                newMask = 9;
                                rateStr = "176.4 Khz";

                            }

                            break;
                        case Property.SampleRate.Rate192:
                            {
                                newMask = 10;
                                rateStr = "192 Khz";

                            }

                            break;
                        default:
                            {
                                throw new System.NotImplementedException( "Invalid sample rate selected" );
                            }
                    }
                }
                // Each symbol's propDescriptorCache is dropped, so descriptors built for the
                // previous rate are not reused. This happens in both run and edit mode.
                foreach (INode node in this.Nodes)
                {
                    JaltetroSymbol symbol = node as JaltetroSymbol;
                    if (symbol != null)
                        symbol.propDescriptorCache = null;
                }
            }
        }

        /// <summary>
        /// Flags for device families. setDeviceSpecificSettings rewrites them, and each constructor
        /// sets D5707 and D5708 explicitly.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false )
        ]
        public Devices SupportedDevices
        {
            get { return this.supportedDevices; }
            set { this.supportedDevices = value; }
        }

        /// <summary>
        /// Switching devices copies the value into Device and clears every symbol's descriptor
        /// cache. It also resets the drcBand and pwm_out fields. RefreshProperties.All makes the
        /// grid re-read the properties, because visible values depend on the device.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false ),
            TypeConverter( typeof( CurrentDeviceConverter ) ),
            RefreshProperties( RefreshProperties.All )
        ]
        public Enums.DeviceType CurrentDevice
        {
            get { return this.currentDevice; }
            set
            {
                this.currentDevice = value;
                string drcBand = this.PropertyAccess.GetPropertyValue("Model", "DRCBand");
                // The Device setter stores the device field, clears the caches and updates the
                // InMux modulation scheme. After this line, PWMMode and HP_Init_Shutdown see the
                // new device.
                Device = currentDevice;
                foreach (INode node in Nodes)
                {
                    JaltetroSymbol symbol = node as JaltetroSymbol;
                    if (symbol != null)
                        symbol.propDescriptorCache = null;
                }
                // drcBand is reset on the field only. Jaltetro.DRCBand, the band symbols' colors
                // and the DRC properties keep whatever the DRCBand setter last wrote.
                this.drcBand = Enums.DRCBandType.Normal;
                if (this.currentDevice == Enums.DeviceType.TAS5720_18EVM)
                {
                    this.drcBand = Enums.DRCBandType.Normal;
                }
                else
                {
                    // pwm_out is reset on the field without writing PWM_OUT_AUDIO.
                    // setDeviceSpecificSettings assigns pwm_out after calling this setter for
                    // TAS5721_18EVM so that its choice is not overwritten here.
                    this.pwm_out = Enums.PWMType.BD_PWM;
                }
            }
        }

        /// <summary>
        /// True only while the main form is in run mode. Reading it requires Jaltetro.mainForm to
        /// exist.
        /// </summary>
        [
            Browsable( false )
        ]
        public bool RunMode
        {
            get { return (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode) ? true : false; }
        }

        /// <summary>
        /// Both constructors create this with the model as its argument. The feature setters use it
        /// to write named component properties.
        /// </summary>
        [
            Browsable( false )
        ]
        public PropertyAccess PropertyAccess
        {
            get { return this.propertyAccess; }
        }

        /// <summary>
        /// Maps a singleton name to its SingletonItem. Value is set to true when a symbol of that
        /// singleton is inserted and to false when one is removed, and CanInsertSymbol uses it to
        /// refuse a second instance.
        /// </summary>
        [
            Browsable( false )
        ]
        public Hashtable Singletons
        {
            get { return this.singletons; }
            set { this.singletons = value; }
        }

        [
            Browsable( false )
        ]
        public ProcessFlowControllerManager PfcMgr
        {
            get { return this.pfcMgr; }
            set { this.pfcMgr = value; }
        }

        /// <summary>
        /// True while a constructor runs. ValidateCurrentRate returns without checking while it is
        /// set.
        /// </summary>
        public bool InitSampleRates
        {
            get { return this.initSampleRates; }
            set { this.initSampleRates = value; }
        }

        /// <summary>
        /// While this is true, GenerateUniqueNodeName keeps each symbol's saved name and only
        /// records its numeric suffix. A name that already exists throws instead of being renamed.
        /// </summary>
        [
            Browsable( false )
        ]
        public bool LoadingPfwFile
        {
            get { return this.loadingPfwFile; }
            set { this.loadingPfwFile = value; }
        }

        /// <summary>
        /// Set from the first target type of a Framework symbol when that symbol is inserted.
        /// </summary>
        [
            Browsable( false )
        ]
        public Enums.TargetType TasTarget
        {
            get { return this.tasTarget; }
            set { this.tasTarget = value; }
        }

        [
            Browsable( false )
        ]
        public JALTETROResourceManager ResMgr
        {
            get { return this.resMgr; }
        }

        /// <summary>
        /// Recounted on every read by walking the top-level Nodes; symbols nested inside other
        /// nodes are not counted.
        /// </summary>
        [
            Browsable( true )
        ]
        public int SymbolCount
        {
            get
            {
                int newTargetCount = 0;

                foreach (INode node in Nodes)
                {
                    if (node is JaltetroSymbol)
                    {
                        newTargetCount++;
                    }
                }

                return newTargetCount;
            }

        }

        /// <summary>
        /// Counts JaltetroLink nodes among the top-level Nodes. The count is independent of the
        /// links list used for recoloring.
        /// </summary>
        [
            Browsable( true )
        ]
        public int LinkCount
        {
            get
            {
                int newLinkCount = 0;

                foreach (INode node in Nodes)
                {
                    if (node is JaltetroLink)
                    {
                        newLinkCount++;
                    }
                }

                return newLinkCount;
            }

        }

        /// <summary>
        /// Starts as an empty string and is only stored here.
        /// </summary>
        [
            Browsable( false )
        ]
        public string ProcessFlowDir
        {
            get { return this.processFlowDir; }
            set { this.processFlowDir = value; }
        }

        /// <summary>
        /// Stored only. Both constructors reset it to NoBanking, and GetObjectData does not save
        /// it.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.CoefBankingType CoefBanking
        {
            get { return this.coefBanking; }
            set
            {
                this.coefBanking = value;
            }
        }

        /// <summary>
        /// Returns null when no node has that name, or when the match is not a JaltetroSymbol.
        /// </summary>
        public JaltetroSymbol FindSymbol( string compName )
        {
            // The lookup uses the node name, not the label text, and depends on Nodes being a
            // NodeCollection so that Find can be called.
            NodeCollection nodes = this.Nodes as NodeCollection;
            int index = nodes.Find( compName );
            if (index == -1)
                return null;
            JaltetroSymbol sym = nodes[index] as JaltetroSymbol;
            return sym;
        }

        #endregion

        #region JALTETRO Win Forms Designer interface

        /// <summary>
        /// Only the first color saved for a name is kept, and the entry is never removed. For
        /// example, disabling a red symbol saves "Red"; disabling it again while gray keeps "Red",
        /// so re-enabling still restores red.
        /// </summary>
        public void SaveComponentFillColor(String compName, string color)
        {
            if (!this.componentFillColor.ContainsKey(compName))
                this.componentFillColor.Add(compName, color);

        }

        /// <summary>
        /// String.Empty stands for "nothing saved", and SetComponentEnableDisableColor then leaves
        /// the symbol's color alone.
        /// </summary>
        public String GetSavedComponentFillColor(String compName)
        {
            if (this.componentFillColor.ContainsKey(compName))
                return this.componentFillColor[compName];
            else
                return String.Empty;
        }
        /// <summary>
        /// Passing false saves the current fill under the symbol's name and paints the symbol dark
        /// gray; passing true restores the saved fill. If no symbol has that name, nothing happens.
        /// DRCBand and LRBiquadGanging use this to show parts of the flow that are bypassed.
        /// </summary>
        public void SetComponentEnableDisableColor( String compName, bool enabled )
        {
            JaltetroSymbol jaltetroSym = FindSymbol(compName);
            if( jaltetroSym == null ) return;
            if (enabled)
            {

                string colorStr = GetSavedComponentFillColor(compName);
                if(colorStr != String.Empty)
                    jaltetroSym.FillColor = Color.FromName(colorStr);
            }
            else
            {
                // The fill is saved by its Color name and rebuilt with Color.FromName on restore.
                string currentColor = jaltetroSym.FillColor.Name;
                SaveComponentFillColor(compName, currentColor);
                jaltetroSym.FillColor = Color.FromName("DarkGray");
            }
        }

        /// <summary>
        /// Enabled links are drawn black and disabled ones dark gray. Line width is left as it is.
        /// </summary>
        private void SetLinkEnableDisableColor(JaltetroLink link, bool enabled)
        {
            if (enabled)
                link.LineColor = Color.Black;
            else
                link.LineColor = Color.DarkGray;
        }

        /// <summary>
        /// Matches the two InstanceIds in either direction. It reads DrawStartSymbol and
        /// DrawEndSymbol, which OnChildrenChangeComplete sets from each link's CirclePort
        /// connections.
        /// </summary>
        public bool IsLinkConnectedSymbols(JaltetroLink link, String startSymbolName, String endSymbolName)
        {
            if ((link.DrawStartSymbol.InstanceId == startSymbolName && link.DrawEndSymbol.InstanceId == endSymbolName) ||
                (link.DrawStartSymbol.InstanceId == endSymbolName && link.DrawEndSymbol.InstanceId == startSymbolName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Recolors the links around the BQ2 branch and stops once numOfLinkes matched links have
        /// been handled. Links on the BQ1 path get the opposite of enabled, and links on the BQ2
        /// path get enabled itself. Any other compName matches nothing, so every link is visited
        /// and none changes.
        /// </summary>
        public void SetComponentLinkEnableDisableColor(String compName, int numOfLinkes, bool enabled)
        {
            foreach (JaltetroLink jaltetroLink in links)
            {
                if (compName == "BQ2")
                {
                    if (IsLinkConnectedSymbols(jaltetroLink, "BQ2InChSplit", "BQ1") || IsLinkConnectedSymbols(jaltetroLink, "BQ1", "BQ2OutChMerge"))
                    {
                        // With enabled false (ganging on), the links between BQ2InChSplit, BQ1 and
                        // BQ2OutChMerge turn black, while the matching BQ2 links turn dark gray.
                        SetLinkEnableDisableColor(jaltetroLink, !enabled);
                        numOfLinkes--;
                    }
                    else if (IsLinkConnectedSymbols(jaltetroLink, "BQ2InChSplit", "BQ2") || IsLinkConnectedSymbols(jaltetroLink, "BQ2", "BQ2OutChMerge"))
                    {
                        SetLinkEnableDisableColor(jaltetroLink, enabled);
                        numOfLinkes--;
                    }
                }
                // The count is checked after each link. A starting value of 0 stops after the
                // first link, and a negative value never stops early.
                if (numOfLinkes == 0)
                    return;
            }
        }

        /// <summary>
        /// Turns left/right biquad ganging on or off. In run mode the device register is changed
        /// first; the field is then stored and the bypassed biquad is grayed.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false )
        ]
        public Enums.LRBiquadGanging LRBiquadGanging
        {
            get { return this.lrBiquadGanging; }
            set
            {
                // In edit mode no I2C traffic happens; only the stored value and the colors
                // change.
                if (RunMode)
                {
                    // Read the current register contents and toggle the ganging bit
                    CalteZa.Common.I2C i2c = new CalteZa.Common.I2C();
                    int length = 4;
                    byte[] readData = new byte[length];
                    // Reads four bytes from subaddress 0x50 and writes the same four back,
                    // changing only one bit of the last byte.
                    CalteZa.Common.I2C.Status status = i2c.Read(0x50, length, ref readData);
                    byte[] writeData = new byte[length];
                    writeData[0] = readData[0];
                    writeData[1] = readData[1];
                    writeData[2] = readData[2];
                    writeData[3] = readData[3];
                    if (value == Enums.LRBiquadGanging.GangingOn)
                    {
                        // Sets bit 0x10 of the last byte. For example, 0x03 becomes 0x13.
                        writeData[3] = (byte)(readData[3] | 0x10);
                        status = i2c.Write(0x50, length, writeData);
                        // After ganging is enabled on the device, BQ1's component properties are
                        // refreshed for run mode.
                        this.PropertyAccess.UpdateComponentProperties("BQ1", RunMode);
                    }
                    else
                    {
                        // Mask 0xEF clears only bit 0x10 and keeps the rest. For example, 0x13
                        // becomes 0x03.
                        writeData[3] = (byte)(readData[3] & 0xEF);
                        status = i2c.Write(0x50, length, writeData);
                    }
                }
                // The field is stored after the hardware write. While UpdateComponentProperties
                // runs, IsLRBiquadGangingOn still reports the old setting.
                this.lrBiquadGanging = value;
                // On TAS5713_17EVM, ganging on grays BQ2 and its four branch links. Other devices
                // only gray BQ4, and no links change for them.
                if (this.currentDevice == Enums.DeviceType.TAS5713_17EVM)
                {
                    this.SetComponentEnableDisableColor("BQ2", value == Enums.LRBiquadGanging.GangingOff);
                    this.SetComponentLinkEnableDisableColor("BQ2", 4, value == Enums.LRBiquadGanging.GangingOff);
                }
                else
                {
                    this.SetComponentEnableDisableColor("BQ4", value == Enums.LRBiquadGanging.GangingOff);
                }
            }
        }

        /// <summary>
        /// Stores the device used by PWMMode and HP_Init_Shutdown. It also drops every symbol's
        /// descriptor cache and updates the InMux modulation scheme. It does not change
        /// currentDevice; CurrentDevice calls this setter, but this setter does not call
        /// CurrentDevice.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false ),
            RefreshProperties( RefreshProperties.All )
        ]
        public Enums.DeviceType Device
        {
            get { return this.device; }
            set
            {
                this.device = value;
                foreach (INode node in Nodes)
                {
                    JaltetroSymbol symbol = node as JaltetroSymbol;
                    if (symbol != null)
                        symbol.propDescriptorCache = null;
                }
                this.setModulationSchemeDefaultValue(this.device);
            }
        }

        /// <summary>
        /// The bank selections are stored only. Defaults are Bank2 for 8 to 24 kHz, Bank0 for 32
        /// kHz and Bank1 for 48 kHz, and none of them is saved by GetObjectData.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank8Khz
        {
            get { return this.bank8Khz; }
            set { this.bank8Khz = value; }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank12Khz
        {
            get { return this.bank12Khz; }
            set { this.bank12Khz = value; }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank16Khz
        {
            get { return this.bank16Khz; }
            set { this.bank16Khz = value; }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank24Khz
        {
            get { return this.bank24Khz; }
            set { this.bank24Khz = value; }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank32Khz
        {
            get { return this.bank32Khz; }
            set { this.bank32Khz = value; }
        }

        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.BankNumberType Bank48Khz
        {
            get { return this.bank48Khz; }
            set { this.bank48Khz = value; }
        }

        /// <summary>
        /// Accepted only while TwoBandDrc is Off. In that case the setter redraws the links and
        /// sends the _3D_ON or _3D_OFF properties to the surround mixers and biquads. Otherwise a
        /// message box is shown and the value is left unchanged.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.OnOffType Surround
        {
            get { return this.surround; }
            set
            {
                // The guard also refuses Off, but TwoBandDrc On already forces surround Off, so in
                // practice only turning surround on is refused.
                if (this.TwoBandDrc == Enums.OnOffType.Off)
                {
                    this.surround = value;
                    this.setLinkColorAndWidth();
                    this.setSurroundValue();
                }
                else
                {
                    MessageBox.Show("Surround Can't be On when TwoBandDrc On");
                }
            }
        }

        /// <summary>
        /// Same rule as Surround, except that the setter sends the _BB_ON or _BB_OFF properties to
        /// the Mix51/Mix52 mixers and BQ4a.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.OnOffType BassBoost
        {
            get { return this.bassBoost; }
            set
            {
                if (this.TwoBandDrc == Enums.OnOffType.Off)
                {
                    this.bassBoost = value;
                    this.setLinkColorAndWidth();
                    this.setBassBoostValue();
                }
                else
                {
                    MessageBox.Show("bassBoost Can't be On when TwoBandDrc On");
                }
            }
        }

        /// <summary>
        /// Turning TwoBandDrc on forces surround and bass boost off, because those two cannot be on
        /// alongside it. Every assignment then redraws the links and sends all three property sets.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.OnOffType TwoBandDrc
        {
            get { return this.twoBandDrc; }
            set
            {
                if (value == Enums.OnOffType.On)
                {
                    // The fields are written directly, so the Surround and BassBoost setters, with
                    // their message boxes, never run. Their _OFF properties are sent by the calls
                    // below.
                    this.bassBoost = Enums.OnOffType.Off;
                    this.surround = Enums.OnOffType.Off;
                }
                this.twoBandDrc = value;
                // The DRC set is sent last. On symbols that more than one set touches (BQ3a, BQ4a,
                // Mix51_1_0 and Mix52_2_1_0), the DRC property update therefore arrives after the
                // surround and bass boost updates.
                this.setLinkColorAndWidth();
                this.setSurroundValue();
                this.setBassBoostValue();
                this.setTwoBandDrcValue();
            }
        }

        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( true )
        ]
        public Enums.OnOffType EnhancedTwoBand
        {
            get { return this.enhancedTwoBand; }
            set { this.enhancedTwoBand = value; }
        }

        /// <summary>
        /// Stored only. The default is On, and GetObjectData does not save it.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false )
        ]
        public Enums.OnOffType MuteOnConnect
        {
            get { return this.muteOnConnect; }
            set { this.muteOnConnect = value; }
        }

        /// <summary>
        /// Stored only. The default is Disconnected.
        /// </summary>
        [
            Category( "Configuration" ),
            Browsable( false )
        ]
        public Enums.ConnectionStatusType ConnectionStatus
        {
            get { return this.connectionStatus; }
            set { this.connectionStatus = value; }
        }

        /// <summary>
        /// Goes through the LRBiquadGanging getter, so it reports the stored field. During that
        /// setter's hardware write, this is still the old value.
        /// </summary>
        public bool IsLRBiquadGangingOn
        {
            get { return this.LRBiquadGanging == Enums.LRBiquadGanging.GangingOn; }
        }
        #endregion


        #region overrides

        /// <summary>
        /// Writes the keys that the deserializing constructor reads. Renaming a key would stop
        /// previously saved models from loading. DRCBand, the ICD values, the feature switches and
        /// the banks are not saved.
        /// </summary>
        [
            SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )
        ]
        protected override void GetObjectData(
            SerializationInfo info,
            StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( "Singletons", this.Singletons );
            info.AddValue( "BackgroundColor", this.BackgroundColors );
            info.AddValue( "HeaderText", this.HeaderText );
            info.AddValue( "FooterText", this.FooterText );
            info.AddValue( "Size", this.LayoutSize );
            info.AddValue( "SampleRate", this.SampleRates );
            // CurrentRate is saved as a value, but SampleRates flags are overwritten on load, so
            // only the rate itself survives a round trip.
            info.AddValue( "CurrentRate", this.CurrentRate );
            info.AddValue( "SupportedDevices", this.SupportedDevices );
            info.AddValue( "CurrentDevice", this.CurrentDevice );
            info.AddValue( "Use441K", this.use441K );
            // Saving counts as a clean state, so Modified is cleared.
            Modified = false;
        }

        /// <summary>
        /// Keeps the base defaults, then turns off line bridging and keeps line routing on for
        /// every model.
        /// </summary>
        public override void SetDefaultPropertyValues()
        {
            base.SetDefaultPropertyValues();
            LineBridgingEnabled = false;
            LineRoutingEnabled = true;
        }

        /// <summary>
        /// Accepts identifier-like labels. For example, "BQ1_2" and "_x" match, while "1BQ", "my
        /// name" and an empty string do not.
        /// </summary>
        private static Regex idRegEx = new Regex( @"^[a-zA-Z_][0-9a-zA-Z_]*$", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace );

        /// <summary>
        /// Passing null reaches Regex.Match, which throws ArgumentNullException.
        /// </summary>
        private static bool DoIdentifier( string addr )
        {
            return idRegEx.Match( addr ).Success;
        }

        /// <summary>
        /// Names a newly added node. Only nodes whose exact type is JaltetroSymbol are handled
        /// here, so subclasses and other nodes use the base naming. While a file is loading, the
        /// saved name is kept. Otherwise a base name is built and the lowest free suffix from the
        /// counter in baseNameTable is appended.
        /// </summary>
        protected override bool GenerateUniqueNodeName(
            INode obj,
            out string nodeName )
        {
            if (obj.GetType() != typeof( JaltetroSymbol ))
            {
                return base.GenerateUniqueNodeName( obj, out nodeName );
            }

            JaltetroSymbol jaltetroSym = obj as JaltetroSymbol;
            if (jaltetroSym == null)
                throw new System.ArgumentException( "Invalid component.\n" );
            // On the file-load path, GeneratePfwNodeName throws DuplicateNodeNameException if the
            // saved name already exists, and otherwise records its suffix so later generated names
            // do not collide. This path returns false, while the generated path returns true.
            if (LoadingPfwFile)
            {
                GeneratePfwNodeName( jaltetroSym, jaltetroSym.Name );
                nodeName = jaltetroSym.Name;

                return false;
            }

            string baseName;
            // An empty label falls back to the component name. A label's trailing numeric suffix
            // is stripped, so relabeled copies do not accumulate suffixes.
            if (jaltetroSym.LabelText == null || jaltetroSym.LabelText == String.Empty)
            {
                baseName = jaltetroSym.Component.ComponentName;
            }
            else
            {
                int lastPart;
                baseName = jaltetroSym.LabelText;
                // For example, "EQ_12" gives base "EQ". "EQ_x" stays whole because "x" is not a
                // number. "_3" also stays whole, because an underscore at position 0 is not
                // treated as a separator.
                int index = jaltetroSym.LabelText.LastIndexOf("_");
                if (index > 0)
                    if (Int32.TryParse(jaltetroSym.LabelText.Substring(index + 1), out lastPart))
                        baseName = jaltetroSym.LabelText.Substring(0, index);

            }
            // If neither a label nor a component name gives text, the runtime type name is used as
            // the base.
            if (baseName == null || baseName.Length == 0)
            {
                baseName = obj.GetType().Name;
            }

            // JALTETRO 3466: every full module must be uniquely identifiable

            // construct a base name, in the form "Component Name"
            nodeName = baseName + "_1";           // start with 1

            // If the base name doesn't already occur, we can use it.
            // Otherwise test the set of base names, "Component name_#" in ascending
            // order, to see if we can find one that doesn't already occur.
            while (nameTable.Contains( nodeName ))
            {
                // Worked example: base "EQ", with EQ_1 and EQ_2 taken and no counter yet. EQ_1 is
                // taken, so the counter starts at 2 and EQ_2 is tried; that is taken too, so EQ_3
                // is tried, and the loop ends when EQ_3 is free. The counter is left at 4.
                int index = 2;
                if( baseNameTable.Contains(baseName ))
                    index = (int)baseNameTable[baseName];
                else
                    baseNameTable.Add( baseName, index );

                nodeName = baseName + "_" + index;
                // The counter only grows. A freed number below it is reused only when it is _1,
                // which is always tried first.
                baseNameTable[baseName] = ++index;
            }

            return true;
        }

        /// <summary>
        /// Records the numeric suffix of a loaded name, so that GenerateUniqueNodeName later starts
        /// counting above it. A name already in nameTable throws DuplicateNodeNameException.
        /// </summary>
        private void GeneratePfwNodeName( JaltetroSymbol sym, string nodeName )
        {
            //JALTETRO 3466: every full module must be uniquely identifiable
            if (nameTable.Contains( nodeName ))
                throw new DuplicateNodeNameException( nodeName );
            int lastPart;
            // The name is split at its last underscore. A trailing integer becomes lastPart;
            // otherwise the whole name is the base and lastPart stays 0.
            int index = sym.Name.LastIndexOf( "_" );
            lastPart = 0;
            string baseName;
            if (index < 0)
            {
                baseName = sym.Name;
                lastPart = 0;
            }
            else
            {
                if (index > 0)
                {
                    if (Int32.TryParse( sym.Name.Substring( index + 1 ), out lastPart ))
                        baseName = sym.Name.Substring( 0, index );
                    else
                        baseName = sym.Name;
                }
                else
                    baseName = sym.Name;
            }

            // construct a base name, in the form "Component Name"
            
            int baseNo = 1;           // start with 1
            // For example, loading "EQ_4" when the counter is 3 raises it to 5, while "EQ_2"
            // leaves it at 3. A new base "EQ" with no suffix starts its counter at 1. When
            // lastPart equals the counter, for example EQ_3 with a counter of 3, nothing changes,
            // and the generator's loop later skips the taken EQ_3.
            if (baseNameTable.Contains( baseName ))            // Check for existance of base in the table
            {
                baseNo = (int)baseNameTable[baseName];
                if (lastPart > baseNo)                         // if a larger base No is there, update the table
                    baseNameTable[baseName] = ++lastPart;
            }
            else
                baseNameTable.Add( baseName, ++lastPart );
        }

        /// <summary>
        /// Checks and applies a new label as the symbol's InstanceId. Invalid syntax throws
        /// InvalidDataException, and a name used by another node throws DuplicateNodeNameException.
        /// Nothing is changed when either exception is thrown.
        /// </summary>
        public string ValidateLabelTextValue( JaltetroSymbol sym, string value )
        {
            if (!DoIdentifier( value ))
                throw new InvalidDataException(
                    String.Format(
                        "{0} : Invalid Label syntax.  Must start with an alphabetic character or underscore, followed by alphanumeric characters or underscores, with no spaces.",
                        value ) );
            // A symbol may keep its own current name, so confirming "BQ1" on BQ1 passes even
            // though "BQ1" is in nameTable.
            if( sym.InstanceId != value && nameTable.Contains(value) )
            {
                throw new DuplicateNodeNameException( 
                    String.Format(
                        "{0} : A component with the same name already exists.",
                        value ) );
            }
            sym.InstanceId = value;
            return value;
        }

        /// <summary>
        /// Finishes each inserted or removed node after the base collection has changed. An
        /// inserted symbol gets its component and initial state, singleton tracking, address
        /// allocation for its creation path and a controller notification, and is then marked
        /// Complete. A removed symbol releases its singleton slot. Links claim or release the
        /// symbol ports they connect. A second pass then refreshes delay usage for symbols that
        /// carry a delay.
        /// </summary>
        protected override void OnChildrenChangeComplete(
            NodeCollectionEventArgs evtArgs )
        {
            base.OnChildrenChangeComplete( evtArgs );
            JaltetroSymbol jaltetroSym;
            foreach (INode node in evtArgs.Nodes)
            {
                INode child = node;

                if (child is JaltetroSymbol)
                {
                    // Component symbols.
                    jaltetroSym = (JaltetroSymbol)child;

                    //
                    // If child was inserted or symbol was dragged from another diagram.
                    //
                    if (evtArgs.ChangeType == CollectionExChangeType.Insert)
                    {
                        // Symbols restored by a node-level undo may arrive without an id or
                        // component, so both are rebuilt from the default label name.
                        if (jaltetroSym.ComponentID == null)
                        {
                            jaltetroSym.ComponentID = jaltetroSym.DefaultLabelName;
                        }
                        // The component has to be generated when the node level undo/redo happens
                        // because there is no way to store component instance.
                        if (jaltetroSym.Component == null)
                        {
                            jaltetroSym.GetComponent( jaltetroSym.ComponentID );
                        }
                        // Complete or Removed symbols are not initialized again, so a symbol
                        // re-inserted after removal, for example by undo, keeps its existing
                        // state.
                        if (jaltetroSym.CreationType != JaltetroSymbol.SymbolCreationType.Complete &&
                            jaltetroSym.CreationType != JaltetroSymbol.SymbolCreationType.Removed)
                        {
                            jaltetroSym.InitializeSymbol();
                        }
                        // Try to label newly inserted symbols with just their component
                        // names.
                        SymbolLabel symbolLabel = jaltetroSym.Labels[0] as SymbolLabel;
                        // The first label is renamed BottomLabel and anchored below the symbol
                        // only once; later inserts see the name and skip this step.
                        if (symbolLabel != null && symbolLabel.Name != "BottomLabel")
                        {
                            symbolLabel.Name = "BottomLabel";
                            symbolLabel.Anchor = BoxPosition.BottomCenter;
                        }
                        // The visible label is forced to match the node name chosen by
                        // GenerateUniqueNodeName.
                        if (jaltetroSym.LabelText != jaltetroSym.Name)
                                jaltetroSym.LabelText = jaltetroSym.Name;

                        // Set the symbol's EditStyle.AllowResize to false.
                        // This prevents the problem where the symbol
                        // is sized smaller than the ControlNode child.
                        jaltetroSym.EditStyle.AllowResize = false;
                        // Every port is marked free. Links inserted alongside or later claim their
                        // ports in the link branch below.
                        foreach (Syncfusion.Windows.Forms.Diagram.Port port in jaltetroSym.Ports)
                        {
                            jaltetroSym.PortsUsed[port.Name] = null;
                        }
                        // Marks this singleton as present, which CanInsertSymbol checks to refuse
                        // a second instance. Singleton names missing from the table are not
                        // tracked.
                        if (jaltetroSym.Component.Singleton != null)
                        {
                            if (Singletons.Contains( jaltetroSym.Component.Singleton ))
                            {
                                SingletonItem item = Singletons[jaltetroSym.Component.Singleton] as SingletonItem;
                                if (item != null)
                                    item.Value = true;
                            }
                        }

                        // Inserting the Framework symbol sets the model's target type and
                        // initializes the coefficient and data address lists before allocating.
                        // Enum.Parse throws ArgumentException if the first target type is not a
                        // TargetType member.
                        if (jaltetroSym.Component.Singleton == "Framework")
                        {
                            TasTarget = (Enums.TargetType)Enum.Parse(
                                typeof( Enums.TargetType ),
                                jaltetroSym.Component.TargetTypes[0] );

                            // Initialize the component addresses
                            I2CAllocator.InitializeCoefAddressList( jaltetroSym );
                            I2CAllocator.InitializeDataAddressList( jaltetroSym );
                            I2CAllocator.AllocateAddresses( jaltetroSym, 1, 256 );
                        }
                        else if (jaltetroSym.CreationType == JaltetroSymbol.SymbolCreationType.DragDrop ||
                                    jaltetroSym.CreationType == JaltetroSymbol.SymbolCreationType.CopyPaste)
                        {

                            //
                            // Get the process flow controller for this component type.
                            //

                            IProcessFlowController pfc = this.PfcMgr.GetProcessFlowController(
                                jaltetroSym.Component,
                                this );

                            //
                            // Allocate addresses for component instance
                            // 
                            I2CAllocator.AllocateAddresses( jaltetroSym, 1, 256 );

                            // Controller errors are written to the output window and are not
                            // rethrown, so insertion still completes.
                            if (pfc != null)
                            {
                                try
                                {
                                    pfc.OnPropertyChanged(
                                        jaltetroSym.InstanceId,
                                        "ComponentName",
                                        jaltetroSym.InstanceId, Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);
                                }
                                catch (Exception ioe)
                                {
                                    Jaltetro.mainForm.PrintOutputWindowError(ioe.Message);
                                    if (ioe.InnerException != null)
                                    {
                                        Jaltetro.mainForm.PrintOutputWindowError(ioe.InnerException.Message);
                                    }
                                }
                            }

                            // after inserting a component, the delay pointers need to be reset
                            Jaltetro.mainForm.DelaySupport.ResetDelayPointers(jaltetroSym);
                        }
                        else if (jaltetroSym.CreationType == JaltetroSymbol.SymbolCreationType.Removed)
                        {
                            // Allocate addresses for component instance
                            I2CAllocator.AllocateAddresses( jaltetroSym, 1, 256 );
                        }
                        // Disable moving of symbols if Development Mode is disabled.        
                        if (!Jaltetro.DevlopmentMode || Jaltetro.readOnlyPfw)
                        {
                            // Symbols stay fixed unless development mode is on and the loaded file
                            // is writable.
                            jaltetroSym.EditStyle.AllowMove = false;
                        }
                        else
                        {
                            jaltetroSym.EditStyle.AllowMove = true;
                        }

                        // This is the very last thing we do.  While this symbol was in the
                        // copy buffer, its container was set to null.  That changed the
                        // basis for computing event trails, and (being the newly-added
                        // child) this node's trail was likely wrong in at least one way.
                        // In any case, any listeners watching for node container
                        // requests and granting them positive answers (as ProcessFlowControllers
                        // do, since the container has to be a diagram, and that's what's
                        // being asked for) would not get notification of this node's
                        // container until after processing all other trail events.  Setting
                        // the creation type to "Complete" at the very last step assures
                        // that the assignment of a container fires a trail event.
                        jaltetroSym.CreationType = JaltetroSymbol.SymbolCreationType.Complete;
                    }

                    //
                    // If child removed or symbol was dragged to another diagram.
                    //
                    else if (evtArgs.ChangeType == CollectionExChangeType.Remove)
                    {
                        // Removing a singleton symbol clears its flag, so another instance can be
                        // inserted later.
                        if (jaltetroSym.Component.Singleton != null)
                        {
                            if (Singletons.Contains( jaltetroSym.Component.Singleton ))
                            {
                                SingletonItem item = Singletons[jaltetroSym.Component.Singleton] as SingletonItem;
                                if (item != null)
                                    item.Value = false;
                            }
                        }

                        // Delay usage is recomputed when a removed symbol carried a delay.
                        if (Jaltetro.mainForm.DelaySupport.ContainsDelay(jaltetroSym))
                        {
                            Jaltetro.mainForm.DelaySupport.UpdateDelayUsage();
                        }
                    }

                }
                else if (child is JaltetroLink)
                {
                    // Links.
                    JaltetroLink link = child as JaltetroLink;

                    // A connection is treated as the link's start when its source port is a
                    // CirclePort, and otherwise as its end when its target port is a CirclePort.
                    // The Draw* fields are set on both insert and remove.
                    foreach (Connection connection in link.Connections)
                    {
                        jaltetroSym = null;
                        Syncfusion.Windows.Forms.Diagram.Port jaltetroPort = null;
                        if (connection.SourcePort is CirclePort)
                        {
                            jaltetroSym = connection.SourcePort.Container as JaltetroSymbol;
                            jaltetroPort = connection.SourcePort;

                            link.DrawStartSymbol = jaltetroSym;
                            link.DrawStartPort = jaltetroPort;
                        }
                        else if (connection.TargetPort is CirclePort)
                        {
                            jaltetroSym = connection.TargetPort.Container as JaltetroSymbol;
                            jaltetroPort = connection.TargetPort;

                            link.DrawEndSymbol = jaltetroSym;
                            link.DrawEndPort = jaltetroPort;
                        }
                        if (jaltetroSym != null)
                        {
                            // On removal a port is freed only if this link holds it, so another
                            // link's claim is never cleared.
                            if (evtArgs.ChangeType == CollectionExChangeType.Remove)
                            {
                                if (jaltetroSym.PortsUsed[jaltetroPort.Name] == link)
                                {
                                    jaltetroSym.PortsUsed[jaltetroPort.Name] = null;
                                }
                            }
                            else if (evtArgs.ChangeType == CollectionExChangeType.Insert)
                            {
                                // On insertion a link takes a port only when the port is free. It
                                // then tells the connection that the symbol moved, so its geometry
                                // is recomputed.
                                if (jaltetroSym.PortsUsed[jaltetroPort.Name] == null)
                                {
                                    jaltetroSym.PortsUsed[jaltetroPort.Name] = link;
                                    connection.SymbolMoved(jaltetroSym);
                                }
                            }
                        }
                    }
                    // In a read-only file, links cannot be moved either.
                    if (Jaltetro.readOnlyPfw)
                    {
                        link.EditStyle.AllowMove = false;
                    }
                    
                }
            }

            // This second pass runs after every node in the batch has been handled, so each delay
            // usage update sees all inserted symbols already initialized. UpdateDelayUsage can run
            // once for each delay symbol in the batch.
            foreach (INode node1 in evtArgs.Nodes)
            {
                INode child = node1;
                if (child is JaltetroSymbol && evtArgs.ChangeType != CollectionExChangeType.Remove)
                {
                    jaltetroSym = (JaltetroSymbol)child;
                   
                    if (Jaltetro.mainForm.DelaySupport.ContainsDelay(jaltetroSym))
                    {
                        Jaltetro.mainForm.DelaySupport.UpdateDelayUsage();
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the collection changes. It picks the default layer by node type and can
        /// cancel an insert. On removal it frees addresses unless the symbol is an alias, and it
        /// marks the symbol Removed for OnChildrenChangeComplete.
        /// </summary>
        protected override void OnChildrenChanging(
            NodeCollectionEventArgs evtArgs )
        {
            foreach (INode node in evtArgs.Nodes)
            {
                INode child = node;
                if (child is BitmapNode)
                {
                    // DefaultLayerName is set once per node, so in a mixed batch the last node's
                    // type decides the layer.
                    DefaultLayerName = "ImageLayer";
                }
                else if (child is RichTextNode)
                {
                    DefaultLayerName = "RichTextLayer";
                }
                else if (child is JaltetroLink)
                {
                    DefaultLayerName = "LinkLayer";
                }
                else
                {
                    DefaultLayerName = "Default";
                }
                if (child is JaltetroSymbol)
                {
                    JaltetroSymbol jaltetroSym = (JaltetroSymbol)child;
                    //
                    // If child added or dragged in from another diagram.
                    //
                    if (evtArgs.ChangeType == CollectionExChangeType.Insert)
                    {
                        // One refused symbol cancels the whole change, including the other nodes
                        // in the batch.
                        if (!CanInsertSymbol( jaltetroSym ))
                        {
                            evtArgs.Cancel = true;
                        }
                    }
                    //
                    // If child removed or dragged to another diagram.
                    //
                    else if (evtArgs.ChangeType == CollectionExChangeType.Remove)
                    {
                        //
                        // Free allocated memory for this instance.
                        //
                        // Check if this is a replicated module
                        if (jaltetroSym.AliasOf == string.Empty || jaltetroSym.AliasOf == "None")
                        {
                            // Only symbols that are not aliases own their addresses. An alias has
                            // its AliasOf reset to "None" and frees nothing.
                            this.I2CAllocator.ClearAddresses( jaltetroSym, 1, 256 );
                        }
                        else
                        {
                            jaltetroSym.AliasOf = "None";
                        }
                        // Removed tells OnChildrenChangeComplete to reallocate addresses if this
                        // symbol comes back, for example through undo.
                        jaltetroSym.CreationType = JaltetroSymbol.SymbolCreationType.Removed;
                    }
                }
            }
        }

        /// <summary>
        /// Interpret Control-Node event information and get the control connected through it.
        /// Provide the control with "knowledge" of its domain and default values.
        /// </summary>
        /// <param name="evtArgs"></param>
        protected override void OnControlNodeInfo(
            ControlNodeEventArgs evtArgs )
        {
            // The event type is Add Control.
            if (evtArgs.EventInfo == ControlNodeEventInfo.Add)
            {
                // On Add, a control node inside a symbol stores its own name as PropertyName and
                // creates its control from this assembly. On Activate, the control is initialized
                // from the parent symbol's matching design and runtime properties. Any other event
                // only reaches the base handler.
                if (((NodeEventArgs)evtArgs).Node.Parent is JaltetroSymbol)
                {
                    // Initializing childs properties.
                    Syncfusion.Windows.Forms.Diagram.ControlNode node = ((NodeEventArgs)evtArgs).Node as Syncfusion.Windows.Forms.Diagram.ControlNode;
                    if (node == null)
                        throw new System.ArgumentException( "Illegal reference encountered in the JALTETRO." );

                    // PropertyName links the control to the symbol property with the same name,
                    // and the Activate branch reads it back.
                    node.SetPropertyValue( "PropertyName", node.Name );

                    //  Get the control type based on the data type.
                    //  and create the control.
                    //
                    node.ControlAssemblyName = typeof( Jaltetro ).Assembly.FullName;
                    node.CreateControl();
                }
            }
            // The event type is Activate Control
            else if (evtArgs.EventInfo == ControlNodeEventInfo.Activate)
            {
                // Activate the control in the control node.
                Syncfusion.Windows.Forms.Diagram.ControlNode node = ((NodeEventArgs)evtArgs).Node as Syncfusion.Windows.Forms.Diagram.ControlNode;
                if (node == null)
                    throw new System.ArgumentException( "Illegal reference encountered in the JALTETRO." );
                // The activate style is set before ActivateControl, so the control is shown in
                // that style.
                node.ActivateStyle = (Syncfusion.Windows.Forms.Diagram.ActivateStyle)4;
                node.ActivateControl();


                //
                // Update the control information.
                //

                //
                // Get the diagram component this control will be associated with.
                JaltetroSymbol parentSymbol = node.Parent as JaltetroSymbol;
                if (parentSymbol == null)
                    throw new System.ArgumentException( "Illegal reference encountered in the JALTETRO." );

                // Get control instance
                Control ctrl = parentSymbol.GetControl( node );

                // Get property name for this control.
                string propertyName = node.GetPropertyValue( "PropertyName" ) as string;

                // Update the step value in the control.
                foreach (object propObj in parentSymbol.DesignProperties)
                {
                    JaltetroProperty property = (JaltetroProperty)propObj;
                    // A design property named "<name>Step" sets the slider step or spin increment.
                    // It is parsed with en-US culture, so "0.5" reads the same on any machine
                    // locale.
                    if (property.Name == propertyName + "Step")
                    {
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo( "en-US" );
                        if (ctrl is SliderControl)
                        {
                            // Initialize the slider control with default values
                            SliderControl slider = ctrl as SliderControl;
                            slider.SliderStep = Decimal.Parse( property.Value, culture );
                        }
                        else if (ctrl is SpinControl)
                        {
                            // Initialize the spin control with default values
                            SpinControl spinControl = ctrl as SpinControl;
                            spinControl.Increment = Decimal.Parse( property.Value, culture );
                        }
                    }
                    else if (property.Name == propertyName)
                    {
                        // Update the control using the datatype and its default values.
                        if (ctrl is SliderControl)
                        {
                            // Initialize the slider control with default values
                            SliderControl slider = ctrl as SliderControl;
                            slider.InitSliderControl( property, parentSymbol );
                        }
                        else if (ctrl is SpinControl)
                        {
                            // Initialize the spin control with default values
                            SpinControl spinControl = ctrl as SpinControl;
                            spinControl.InitSpinControl( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControl)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControl checkBoxControl = ctrl as CheckBoxControl;
                            // Only check boxes take their caption from the node's CheckBoxText,
                            // and only in the design property pass.
                            checkBoxControl.Text = node.GetPropertyValue( "CheckBoxText" ) as string;

                            checkBoxControl.InitCheckBoxControl( property, parentSymbol );
                        }
                        else if (ctrl is TextBoxControl)
                        {
                            // Initialize the text box control with default values
                            TextBoxControl textBoxControl = ctrl as TextBoxControl;

                            textBoxControl.InitTextBoxControl( property, parentSymbol );
                        }
                        else if (ctrl is ButtonControl)
                        {
                            // Initialize the button control with default values
                            ButtonControl buttonControl = ctrl as ButtonControl;

                            buttonControl.InitButtonControl( property, parentSymbol );
                        }
                        else if (ctrl is LabelControl)
                        {
                            // Initialize the label control with default values
                            LabelControl labelControl = ctrl as LabelControl;
                            labelControl.InitLabelControl( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControlTest)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControlTest checkBoxControlTest = ctrl as CheckBoxControlTest;

                            checkBoxControlTest.InitCheckBoxControlTest( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControlWrite)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControlWrite checkBoxControlWrite = ctrl as CheckBoxControlWrite;

                            checkBoxControlWrite.InitCheckBoxControlWrite( property, parentSymbol );
                        }
                    }
                }

                // Runtime properties are matched after design properties. If a name appears in
                // both lists, the control is initialized twice and the runtime property is applied
                // last. Step entries are not handled in this pass.
                foreach (object propObj in parentSymbol.RuntimeProperties)
                {
                    JaltetroProperty property = (JaltetroProperty)propObj;
                    if (property.Name == propertyName)
                    {
                        // Update the control using the datatype and its default values.
                        if (ctrl is SliderControl)
                        {
                            // Initialize the slider control with default values
                            SliderControl slider = ctrl as SliderControl;
                            slider.InitSliderControl( property, parentSymbol );
                        }
                        else if (ctrl is SpinControl)
                        {
                            // Initialize the spin control with default values
                            SpinControl spinControl = ctrl as SpinControl;
                            spinControl.InitSpinControl( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControl)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControl checkBoxControl = ctrl as CheckBoxControl;

                            checkBoxControl.InitCheckBoxControl( property, parentSymbol );
                        }
                        else if (ctrl is TextBoxControl)
                        {
                            // Initialize the text box control with default values
                            TextBoxControl textBoxControl = ctrl as TextBoxControl;

                            textBoxControl.InitTextBoxControl( property, parentSymbol );
                        }
                        else if (ctrl is ButtonControl)
                        {
                            // Initialize the button control with default values
                            ButtonControl buttonControl = ctrl as ButtonControl;

                            buttonControl.InitButtonControl( property, parentSymbol );
                        }
                        else if (ctrl is LabelControl)
                        {
                            // Initialize the label control with default values
                            LabelControl labelControl = ctrl as LabelControl;

                            labelControl.InitLabelControl( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControlTest)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControlTest checkBoxControlTest = ctrl as CheckBoxControlTest;

                            checkBoxControlTest.InitCheckBoxControlTest( property, parentSymbol );
                        }
                        else if (ctrl is CheckBoxControlWrite)
                        {
                            // Initialize the check box control with default values
                            CheckBoxControlWrite checkBoxControlWrite = ctrl as CheckBoxControlWrite;

                            checkBoxControlWrite.InitCheckBoxControlWrite( property, parentSymbol );
                        }
                    }
                }
            }
            // This is ALWAYS the default case, a control must have its default action executed.
            base.OnControlNodeInfo( evtArgs );
        }

        // Get process flow controllers supported by singleton components
        private void GetSingletonComponent()
        {
            // If no default cache then return.
            if (Jaltetro.componentCacheDir == null)
            {
                // With no component cache directory, no singletons are loaded and the table stays
                // empty.
                return;
            }
            // To make looking up items faster on repeated holds, cache the SingletonItems
            // into a hashtable.

            //
            // Singleton objects
            // 

            XmlSerializer sing = new XmlSerializer( typeof( SingletonComponent ) );

            // Reads Singletons.xml from the Singletons folder of the component cache. A missing
            // file makes the FileStream constructor throw.
            String singDir = System.IO.Path.Combine( Jaltetro.componentCacheDir, "Singletons" );

            FileStream fs = new FileStream(
                            System.IO.Path.Combine( singDir, "Singletons.xml" ),
                            FileMode.Open,
                            FileAccess.Read );

            SingletonComponent singletons = (SingletonComponent)sing.Deserialize( fs );
            fs.Close();
            foreach (SingletonItem item in singletons.SingletonList)
            {
                // Hashtable.Add throws ArgumentException if two items share a name or the table
                // already holds one.
                Singletons.Add( item.Name, item );
            }
        }

        /// <summary>
        /// Decides whether a symbol may enter the diagram, writing the reason to the output window
        /// when it may not. Non-framework components need an existing Framework with a compatible
        /// target, and a singleton already present is refused. The component's controller must also
        /// be creatable. The symbol's ComponentID and Component may be filled in even when the
        /// answer is false.
        /// </summary>
        public bool CanInsertSymbol( JaltetroSymbol sym )
        {
            if (sym.ComponentID == null)
            {
                sym.ComponentID = sym.DefaultLabelName;
            }
            // The component has to be generated when the node level undo/redo happens
            // because there is no way to store component instance.
            if (sym.Component == null)
            {
                try
                {
                    // Only InvalidOperationException from loading the component is turned into a
                    // refusal; any other exception propagates to the caller.
                    sym.GetComponent( sym.ComponentID );
                }
                catch (InvalidOperationException ex)
                {
                    string msg = string.Format( "There was an error reading the {0} component XML file.", sym.ComponentName );
                    if (ex.InnerException != null)
                    {
                        msg += string.Format( " ({0})", ex.InnerException.Message );
                    }
                    msg += "\n";
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError( msg );
                    return false;
                }
            }
            // If a user adds a non-framework component, there must already be a framework in the diagram
            // and it must be the same target, or cancel the operation.
            if (sym.Component.Singleton != "Framework")
            {
                // A Framework is required before anything else, and the target check runs only
                // after this, so CheckTargetType always finds a Framework on this path.
                if (!CheckFrameworkComponent())
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage( "A Framework component must be inserted first.\n" );
                    return false;
                }
                if (!CheckTargetType( sym ))
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage( string.Format( "{0} component target type does not match the framework target type.\n",
                        sym.Component.ComponentName ) );
                    return false;
                }
            }

            if (sym.Component.Singleton != null)
            {
                if( Singletons.Contains(sym.Component.Singleton) )
                {
                    SingletonItem si = Singletons[sym.Component.Singleton] as SingletonItem;
                    if (si == null)
                        throw new System.ArgumentException( "Illegal reference encountered in the JALTETRO." );
                    // Value is true when an instance of this singleton is already in the diagram.
                    if( si.Value )
                    {
                        // During a file load (creation type Default) the duplicate is reported but
                        // accepted, so the user can delete it after loading. Interactive inserts
                        // are refused.
                        if (sym.CreationType == JaltetroSymbol.SymbolCreationType.Default)
                        {
                            //
                            // Display error message if the singleton already in diagram from file loading.
                            //
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError( string.Format( "One {0} component must be removed from the diagram.\n", sym.Component.Singleton ) );
                            // Do not cancel to allow component to load so it can be
                            // deleted.  This is more user friendly then trying to
                            // prohibit reading this singleton component.
                            return true;
                        }
                        else
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowMessage( string.Format( "Only one {0} component is allowed.\n", sym.Component.Singleton ) );
                            return false;
                        }
                    }
                }
            }

            // Only a thrown exception refuses the symbol; a controller manager returning null is
            // accepted.
            try
            {
                IProcessFlowController pfc = this.PfcMgr.GetProcessFlowController(
                    sym.Component,
                    this );
            }
            catch (Exception ioe)
            {
                Jaltetro.mainForm.PrintOutputWindowMessage( string.Format( "Failed to create process flow controller for {0}:{1}\n", sym.Component, ioe.Message ) );
                return false;
            }

            return true;
        }

        /// <summary>
        /// True as soon as any top-level symbol's component is the Framework singleton.
        /// </summary>
        private bool CheckFrameworkComponent()
        {
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    // Component symbols.
                    JaltetroSymbol s = node as JaltetroSymbol;
                    if (s.Component.Singleton == "Framework")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the Framework and accepts the symbol if any of its target types is "Any" or equals
        /// the Framework's first target, ignoring case. A Framework with no targets accepts
        /// everything, and a component with no targets is refused.
        /// </summary>
        private bool CheckTargetType( JaltetroSymbol sym )
        {
            JaltetroSymbol frameWork = null;
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    // Component symbols.
                    frameWork = node as JaltetroSymbol;
                    if (frameWork.Component.Singleton == "Framework")
                    {
                        break;
                    }
                }
            }
            // If the loop ends without a Framework, frameWork holds the last symbol visited rather
            // than null. CanInsertSymbol runs CheckFrameworkComponent first, so that path always
            // has a Framework here.
            if (frameWork != null)
            {
                if (frameWork.Component.TargetTypes.Count < 1)
                {
                    return true;
                }
                foreach (string target in sym.Component.TargetTypes)
                {
                    if (string.Compare( target, "Any", true ) == 0 ||
                        string.Compare( target, Convert.ToString( frameWork.Component.TargetTypes[0] ), true ) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first top-level Framework symbol, or null when there is none.
        /// </summary>
        public JaltetroSymbol GetFrameworkComponent()
        {
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol s = node as JaltetroSymbol;
                    if (s.Component.Singleton == "Framework")
                    {
                        return s;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks that the Sample rate to be set is valid or not.
        /// </summary>
        /// <param name="newCurRate">Sample Rate value</param>
        private void ValidateCurrentRate( Property.SampleRate newCurRate )
        {
            // Accepts a rate only if its flag in SampleRates is set, and skips the check while a
            // constructor runs. Rates 8, 12, 16 and 24 kHz have no case, so they always reach the
            // throw.
            if (InitSampleRates)
                return;
            switch (newCurRate)
            {
                case Property.SampleRate.Rate32:
                    if (this.SampleRates.Sample32)
                        return;
                    break;
                case Property.SampleRate.Rate44:
                    if (this.SampleRates.Sample44)
                        return;
                    break;

                case Property.SampleRate.Rate48:
                    if (this.SampleRates.Sample48)
                        return;
                    break;
                case Property.SampleRate.Rate88:
                    if (this.SampleRates.Sample88)
                        return;
                    break;
                case Property.SampleRate.Rate96:
                    if (this.SampleRates.Sample96)
                        return;
                    break;

                case Property.SampleRate.Rate176:
                    if (this.SampleRates.Sample176)
                        return;
                    break;
                case Property.SampleRate.Rate192:
                    if (this.SampleRates.Sample192)
                        return;
                    break;

            }
            throw new InvalidDataException( string.Format( "{0} is not in the set of supported sample rates.", Convert.ToString( newCurRate ) ) );
        }

        /// <summary>
        /// Sets the specified Sample rate to be supported in the JALTETRO.
        /// </summary>
        /// <param name="newCurRate">Sample Rate value</param>
        private void SetSupportedRate( Property.SampleRate newCurRate )
        {
            // Clears the flags from 32 to 192 kHz and sets only the given rate. The 8 to 24 kHz
            // flags are untouched, and passing one of those rates leaves all the upper flags
            // cleared.
            sampleRates.Sample32 = false;
            sampleRates.Sample44 = false;
            sampleRates.Sample48 = false;
            sampleRates.Sample88 = false;
            sampleRates.Sample96 = false;
            sampleRates.Sample176 = false;
            sampleRates.Sample192 = false;
            switch (newCurRate)
            {
                case Property.SampleRate.Rate32:
                    sampleRates.Sample32 = true;
                    break;
                case Property.SampleRate.Rate44:
                    sampleRates.Sample44 = true;
                    break;

                case Property.SampleRate.Rate48:
                    sampleRates.Sample48 = true;
                    break;
                case Property.SampleRate.Rate88:
                    sampleRates.Sample88 = true;
                    break;
                case Property.SampleRate.Rate96:
                    sampleRates.Sample96 = true;
                    break;

                case Property.SampleRate.Rate176:
                    sampleRates.Sample176 = true;
                    break;
                case Property.SampleRate.Rate192:
                    sampleRates.Sample192 = true;
                    break;

            }
        }


        /// <summary>
        /// Activates the control nodes one level below each top-level symbol; deeper descendants
        /// are not visited.
        /// </summary>
        public void ActivateControlNodes()
        {
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    // Component symbols.
                    JaltetroSymbol s = node as JaltetroSymbol;
                    foreach (INode node1 in s.Nodes)
                    {
                        if (node1 is Syncfusion.Windows.Forms.Diagram.ControlNode)
                        {
                            Syncfusion.Windows.Forms.Diagram.ControlNode ctlNode = node1 as Syncfusion.Windows.Forms.Diagram.ControlNode;
                            ctlNode.ActivateControl();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of ActivateControlNodes: deactivates the same one-level set of control nodes.
        /// </summary>
        public void DeactivateControlNodes()
        {
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    // Component symbols.
                    JaltetroSymbol s = node as JaltetroSymbol;
                    foreach (INode node1 in s.Nodes)
                    {
                        if (node1 is Syncfusion.Windows.Forms.Diagram.ControlNode)
                        {
                            Syncfusion.Windows.Forms.Diagram.ControlNode ctlNode = node1 as Syncfusion.Windows.Forms.Diagram.ControlNode;
                            ctlNode.DeactivateControl();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notifies every symbol's controller of a ComponentName change in InitOrder order. The
        /// notifications go out in ascending key order, and delay usage is updated once at the end.
        /// A symbol with InitOrder 0, or with an order already taken, gets the lowest free key at
        /// or above a counter that only moves up.
        /// </summary>
        public void FireAllPFCs()
        {

            int nextAvailInitOrder = 0;
            SortedDictionary<int, JaltetroSymbol> SortedJALTETROSymbols = new SortedDictionary<int, JaltetroSymbol>();
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol s = node as JaltetroSymbol;
                    // Worked example in node order: A(0) gets 0, B(2) gets 2, C(2) is a duplicate
                    // and gets 1, and D(0) steps past 1 and 2 to get 3. The notification order is
                    // then A, C, B, D. A later explicit order that collides with an assigned key
                    // is itself reassigned.
                    if (s.InitOrder == 0 || SortedJALTETROSymbols.ContainsKey(s.InitOrder))
                    {
                        while (SortedJALTETROSymbols.ContainsKey(nextAvailInitOrder)) { nextAvailInitOrder++; }
                        SortedJALTETROSymbols.Add(nextAvailInitOrder, s);
                    }
                    else
                    {
                        SortedJALTETROSymbols.Add (s.InitOrder, s);
                    }
                }
            }
            // A controller that throws is reported in the output window, and the loop goes on to
            // the next symbol.
            foreach (JaltetroSymbol s in SortedJALTETROSymbols.Values)
            {
                JaltetroSymbol jaltetroSym = s;
                IProcessFlowController pfc = PfcMgr.GetProcessFlowController(jaltetroSym.Component, this);

                if (pfc != null)
                {
                    
                    try
                    {

                        pfc.OnPropertyChanged(jaltetroSym.InstanceId,
                            "ComponentName",
                            jaltetroSym.InstanceId, Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);



                    }
                    catch (Exception ioe)
                    {
                        Jaltetro.mainForm.PrintOutputWindowError(ioe.Message);
                        if (ioe.InnerException != null)
                        {
                            Jaltetro.mainForm.PrintOutputWindowError(ioe.InnerException.Message);
                        }
                    }
                }
            }
            Jaltetro.mainForm.DelaySupport.UpdateDelayUsage();
        }

        /// <summary>
        /// Collapses a device type onto one representative CurrentDevice and sets the
        /// supported-device flags for that family. Flags not named in a branch keep their previous
        /// values, and a device type not listed here changes nothing.
        /// </summary>
        public void setDeviceSpecificSettings(Enums.DeviceType device)
        {
            switch (device)
            {
                case Enums.DeviceType.TAS5705_6EVM:
                case Enums.DeviceType.TAS5706_8_26_27EVM:
                case Enums.DeviceType.TAS5706BEVM:
                case Enums.DeviceType.TAS570x1EVM:
                case Enums.DeviceType.TAS5717EVM:
                    {
                        // The TAS5705 family enables D5705, D5706, D5706A, D5706B and D5716. This
                        // branch does not touch D5711, D5713, D5715 or D5717.
                        this.SupportedDevices.D5705 = true;
                        this.SupportedDevices.D5706 = true;
                        this.SupportedDevices.D5706A = true;
                        this.SupportedDevices.D5706B = true;
                        this.SupportedDevices.D5716 = true;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5727 = false;
                        // Assigning CurrentDevice runs its full setter: the device is copied,
                        // caches are cleared, the modulation scheme is updated and drcBand and
                        // pwm_out are reset.
                        this.CurrentDevice = Enums.DeviceType.TAS5705_6EVM;
                        break;
                    }
                case Enums.DeviceType.TAS5707EVM:
                case Enums.DeviceType.TAS5708EVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = true;
                        this.SupportedDevices.D5708 = true;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5727 = false;
                        this.CurrentDevice = Enums.DeviceType.TAS5707EVM;
                        break;
                    }
                case Enums.DeviceType.TAS5707:
                case Enums.DeviceType.TAS5711EVM:
                case Enums.DeviceType.TAS5709EVM:
                case Enums.DeviceType.TAS5717NPIEVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = true;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5711 = false;
                        this.SupportedDevices.D5715 = false;
                        this.SupportedDevices.D5713 = false;
                        this.supportedDevices.D5717 = true;
                        this.SupportedDevices.D5727 = false;
                        this.CurrentDevice = Enums.DeviceType.TAS5717NPIEVM;
                        break;
                    }
                case Enums.DeviceType.TAS5713_17EVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5711 = false;
                        this.SupportedDevices.D5715 = false;
                        this.SupportedDevices.D5713 = true;
                        this.supportedDevices.D5717 = false;
                        this.SupportedDevices.D5727 = false;
                        this.CurrentDevice = Enums.DeviceType.TAS5713_17EVM;
                        break;
                    }
                case Enums.DeviceType.TAS5719_18EVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5711 = false;
                        this.SupportedDevices.D5715 = true;
                        this.SupportedDevices.D5713 = false;
                        this.supportedDevices.D5717 = false;
                        this.SupportedDevices.D5727 = false;
                        this.CurrentDevice = Enums.DeviceType.TAS5719_18EVM;
                        break;
                    }
                case Enums.DeviceType.TAS5720_18EVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5711 = false;
                        this.SupportedDevices.D5715 = false;
                        this.SupportedDevices.D5713 = false;
                        this.supportedDevices.D5717 = false;
                        this.SupportedDevices.D5727 = true;
                        this.CurrentDevice = Enums.DeviceType.TAS5720_18EVM;
                        break;
                    }
                case Enums.DeviceType.TAS5721_18EVM:
                    {
                        this.SupportedDevices.D5705 = false;
                        this.SupportedDevices.D5706 = false;
                        this.SupportedDevices.D5706A = false;
                        this.SupportedDevices.D5706B = false;
                        this.SupportedDevices.D5716 = false;
                        this.SupportedDevices.D5707 = false;
                        this.SupportedDevices.D5708 = false;
                        this.SupportedDevices.D5709 = false;
                        this.SupportedDevices.D5710 = false;
                        this.SupportedDevices.D5711 = false;
                        this.SupportedDevices.D5715 = true;
                        this.SupportedDevices.D5713 = false;
                        this.supportedDevices.D5717 = false;
                        this.SupportedDevices.D5727 = false;
                        this.CurrentDevice = Enums.DeviceType.TAS5721_18EVM;
                        // pwm_out is set after CurrentDevice, because that setter resets pwm_out
                        // to BD_PWM for this device.
                        this.pwm_out = Enums.PWMType.PWM_D1;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the live list itself, so a caller that adds or removes entries changes which
        /// links the recoloring methods visit.
        /// </summary>
        public ArrayList getLinks()
        {
            return this.links;
        }

        /// <summary>
        /// Gives each listed link one style by priority. Surround comes first, then BassBoost, then
        /// TwoBandDrc. A link tagged for an active feature gets width 5 and that tag's color; all
        /// others get width 2 in black.
        /// </summary>
        public void setLinkColorAndWidth()
        {
            foreach (JaltetroLink jaltetroLink in links)
            {
                // For example, with Surround on, a link whose Surround tag is None but whose
                // BassBoost tag is Pre_Filter stays black at width 2 unless BassBoost is also on.
                if (this.Surround == Enums.OnOffType.On && jaltetroLink.Surround != Enums.LinkColorType.None)
                {
                    jaltetroLink.LineWidth = 5.0f;
                    jaltetroLink.LineColor = this.getLinkColor(jaltetroLink.Surround);

                }
                else if (this.BassBoost == Enums.OnOffType.On && jaltetroLink.BassBoost != Enums.LinkColorType.None)
                {
                    jaltetroLink.LineWidth = 5.0f;
                    jaltetroLink.LineColor = this.getLinkColor(jaltetroLink.BassBoost);
                }
                else if (this.TwoBandDrc == Enums.OnOffType.On && jaltetroLink.TwoBandDrc != Enums.LinkColorType.None)
                {
                    jaltetroLink.LineWidth = 5.0f;
                    jaltetroLink.LineColor = this.getLinkColor(jaltetroLink.TwoBandDrc);
                }
                else
                {
                    jaltetroLink.LineWidth = 2.0f;
                    jaltetroLink.LineColor = Color.Black;
                }

            }
        }

        /// <summary>
        /// Post_Filter maps to red and Pre_Filter to blue; Normal and any other tag map to black.
        /// </summary>
        private Color getLinkColor(Enums.LinkColorType cType)
        {
            switch (cType)
            {
                case Enums.LinkColorType.Post_Filter: return Color.Red;
                case Enums.LinkColorType.Pre_Filter: return Color.Blue;
                case Enums.LinkColorType.Normal: return Color.Black;
                default: return Color.Black;
            }
        }


        /// <summary>
        /// Routes each top-level symbol, by InstanceId prefix, to the DRC update for mixers,
        /// biquads or DRC blocks. The suffix sent depends on TwoBandDrc.
        /// </summary>
        public void setTwoBandDrcValue()
        {
            bool runModeValue = (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol jaltetroSym = node as JaltetroSymbol;

                    // Prefixes select the symbols here, but the update methods compare exact ids.
                    // A symbol such as "BQ3a_1" is routed but receives no property.
                    if (jaltetroSym.InstanceId.StartsWith("Mix51") || jaltetroSym.InstanceId.StartsWith("Mix52"))
                    {
                        this.updateMixerDRCProperties(jaltetroSym, runModeValue);
                    }
                    else if (jaltetroSym.InstanceId.StartsWith("BQ1d") || jaltetroSym.InstanceId.StartsWith("BQ2d") || jaltetroSym.InstanceId.StartsWith("BQ3a") || jaltetroSym.InstanceId.StartsWith("BQ4a"))
                    {
                        this.updateDRCBQProperties(jaltetroSym, runModeValue);
                    }
                    else if (jaltetroSym.InstanceId.StartsWith("DRC1") || jaltetroSym.InstanceId.StartsWith("DRC2"))
                    {
                        this.updateDRCProperties(jaltetroSym, runModeValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the bass boost state to Mix51/Mix52 mixers and to BQ4a, choosing each symbol by
        /// InstanceId prefix.
        /// </summary>
        public void setBassBoostValue()
        {
            bool runModeValue = (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol jaltetroSym = node as JaltetroSymbol;

                    if (jaltetroSym.InstanceId.StartsWith("Mix51") || jaltetroSym.InstanceId.StartsWith("Mix52"))
                    {
                        this.updateMixerBBProperties(jaltetroSym, runModeValue);
                    }
                    else if (jaltetroSym.InstanceId.StartsWith("BQ4a"))
                    { 
                        this.updateBBBQProperties(jaltetroSym, runModeValue);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Sends the surround state to the Mix53 to Mix55 mixers and to the BQ1a, BQ1b, BQ2a, BQ2b
        /// and BQ3a biquads.
        /// </summary>
        public void setSurroundValue()
        {
            bool runModeValue = (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol jaltetroSym = node as JaltetroSymbol;

                    if (jaltetroSym.InstanceId.StartsWith("Mix53") || jaltetroSym.InstanceId.StartsWith("Mix54") || jaltetroSym.InstanceId.StartsWith("Mix55"))
                    {
                        this.updateMixer3DProperties(jaltetroSym, runModeValue);
                    }
                    else if (jaltetroSym.InstanceId.StartsWith("BQ1a") || jaltetroSym.InstanceId.StartsWith("BQ3a") || jaltetroSym.InstanceId.StartsWith("BQ1b") || jaltetroSym.InstanceId.StartsWith("BQ2a") || jaltetroSym.InstanceId.StartsWith("BQ2b"))
                    {
                        this.update3DBQProperties(jaltetroSym, runModeValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one property name per biquad parameter and coefficient, with _3D_ON or _3D_OFF
        /// appended according to Surround. Every call passes an empty value, so the suffixed name
        /// is the only thing that varies.
        /// </summary>
        private void update3DBQProperties( JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _3D_SUFFIX;

            if (this.Surround == Enums.OnOffType.On)
            {
                _3D_SUFFIX = "_3D_ON";
            }
            else
            {
                _3D_SUFFIX = "_3D_OFF";
            }


            // Five exact ids receive the first filter instance's seven settings and five
            // coefficients. For example, "Inst1_Gain_3D_ON" is sent when Surround is on.
            if (sym.InstanceId.Equals("BQ1a") || sym.InstanceId.Equals("BQ1b") || sym.InstanceId.Equals("BQ2a") || sym.InstanceId.Equals("BQ2b") || sym.InstanceId.Equals("BQ3a"))
            {
                mixerPropertyName = "Inst1_On" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterType" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterSubType" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_CornerFrequency" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Gain" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Bandwidth" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Q" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_B0" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B1" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B2" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_A1" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_A2" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                // BQ3a also receives the same twelve names for its second instance.
                if (sym.InstanceId.Equals("BQ3a"))
                {
                    mixerPropertyName = "Inst2_On" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_FilterType" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_FilterSubType" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_CornerFrequency" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_Gain" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_Bandwidth" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_Q" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                    mixerPropertyName = "Inst2_B0" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_B1" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_B2" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                    mixerPropertyName = "Inst2_A1" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                    mixerPropertyName = "Inst2_A2" + _3D_SUFFIX;
                    this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                }

            }


        }

        /// <summary>
        /// For BQ1d, BQ2d, BQ3a and BQ4a, sends both instances' settings and then both instances'
        /// coefficients, each with _DRC_ON or _DRC_OFF according to TwoBandDrc.
        /// </summary>
        private void updateDRCBQProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _DRC_SUFFIX;

            if (this.TwoBandDrc == Enums.OnOffType.On)
            {
                _DRC_SUFFIX = "_DRC_ON";
            }
            else
            {
                _DRC_SUFFIX = "_DRC_OFF";
            }


            if (sym.InstanceId.Equals("BQ1d") || sym.InstanceId.Equals("BQ2d") || sym.InstanceId.Equals("BQ3a") || sym.InstanceId.Equals("BQ4a"))
            {
                mixerPropertyName = "Inst1_On" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterType" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterSubType" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_CornerFrequency" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Gain" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Bandwidth" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Q" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_On" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_FilterType" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_FilterSubType" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_CornerFrequency" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Gain" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Bandwidth" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Q" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_B0" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B1" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B2" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_A1" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_A2" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_B0" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_B1" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_B2" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_A1" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_A2" + _DRC_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

            }
        }

        /// <summary>
        /// Only BQ4a is updated. It gets the same 24 names as the DRC biquads, suffixed _BB_ON or
        /// _BB_OFF according to BassBoost.
        /// </summary>
        private void updateBBBQProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _BB_SUFFIX;

            if (this.BassBoost == Enums.OnOffType.On)
            {
                _BB_SUFFIX = "_BB_ON";
            }
            else
            {
                _BB_SUFFIX = "_BB_OFF";
            }


            if (sym.InstanceId.Equals("BQ4a"))
            {
                mixerPropertyName = "Inst1_On" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterType" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_FilterSubType" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_CornerFrequency" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Gain" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Bandwidth" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_Q" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_On" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_FilterType" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_FilterSubType" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_CornerFrequency" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Gain" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Bandwidth" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_Q" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_B0" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B1" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_B2" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst1_A1" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst1_A2" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_B0" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_B1" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_B2" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Inst2_A1" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
                mixerPropertyName = "Inst2_A2" + _BB_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

            }
        }

        /// <summary>
        /// The digits in each mixer id list the inputs it receives. For example, Mix55_2_1_0 gets
        /// Mixer_2, Mixer_1 and Mixer_0 with the _3D suffix, and ids not listed here get nothing.
        /// </summary>
        private void updateMixer3DProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _3D_SUFFIX;

            if (this.Surround == Enums.OnOffType.On)
            {
                _3D_SUFFIX = "_3D_ON";
            }
            else
            {
                _3D_SUFFIX = "_3D_OFF";
            }

            if (sym.InstanceId.Equals("Mix53_3_2") || sym.InstanceId.Equals("Mix54_3_2"))
            {
                mixerPropertyName = "Mixer_3" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_2" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

            }
            else if (sym.InstanceId.Equals("Mix53_1_0") || sym.InstanceId.Equals("Mix54_1_0"))
            {
                mixerPropertyName = "Mixer_1" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_0" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

            }
            else if (sym.InstanceId.Equals("Mix55_2_1_0"))
            {
                mixerPropertyName = "Mixer_2" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_1" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_0" + _3D_SUFFIX;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);


            }
        }

        /// <summary>
        /// Chooses the DRC suffix from TwoBandDrc and shares the mixer routine with bass boost.
        /// </summary>
        private void updateMixerDRCProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _DRC_SUFFIX;

            if (this.TwoBandDrc == Enums.OnOffType.On)
            {
                _DRC_SUFFIX = "_DRC_ON";
            }
            else
            {
                _DRC_SUFFIX = "_DRC_OFF";
            }

            this.updateMixerBBDRCProperties(sym, runMode, _DRC_SUFFIX);
        }

        /// <summary>
        /// Chooses the DRC suffix from TwoBandDrc and sends DRCControl through
        /// updateDRCDRCProperties.
        /// </summary>
        private void updateDRCProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _DRC_SUFFIX;

            if (this.TwoBandDrc == Enums.OnOffType.On)
            {
                _DRC_SUFFIX = "_DRC_ON";
            }
            else
            {
                _DRC_SUFFIX = "_DRC_OFF";
            }

            this.updateDRCDRCProperties(sym, runMode, _DRC_SUFFIX);
        }

        /// <summary>
        /// Chooses the bass boost suffix from BassBoost and uses the same mixer routine as DRC, so
        /// both features write the same mixer inputs with different suffixes.
        /// </summary>
        private void updateMixerBBProperties(JaltetroSymbol sym, Boolean runMode)
        {
            String mixerPropertyName, _BB_SUFFIX;

            if (this.BassBoost == Enums.OnOffType.On)
            {
                _BB_SUFFIX = "_BB_ON";
            }
            else
            {
                _BB_SUFFIX = "_BB_OFF";
            }

            this.updateMixerBBDRCProperties(sym, runMode, _BB_SUFFIX);
        }

        /// <summary>
        /// Mix51_1_0 gets Mixer_1 and Mixer_0, and Mix52_2_1_0 gets Mixer_2, Mixer_1 and Mixer_0,
        /// each with the given suffix. For example, "Mixer_1_BB_ON" is sent when bass boost is on.
        /// </summary>
        private void updateMixerBBDRCProperties(JaltetroSymbol sym, Boolean runMode, string _drc_suffix)
        {
            String mixerPropertyName;

            if (sym.InstanceId.Equals("Mix51_1_0"))
            {
                mixerPropertyName = "Mixer_1" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_0" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
            }
            else if (sym.InstanceId.Equals("Mix52_2_1_0"))
            {
                mixerPropertyName = "Mixer_2" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_1" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);

                mixerPropertyName = "Mixer_0" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
            }
        }

        /// <summary>
        /// DRC1 and DRC2 each receive DRCControl with the suffix, for example "DRCControl_DRC_OFF".
        /// </summary>
        private void updateDRCDRCProperties(JaltetroSymbol sym, Boolean runMode, string _drc_suffix)
        {
            String mixerPropertyName;

            if (sym.InstanceId.Equals("DRC1"))
            {
                mixerPropertyName = "DRCControl" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
            }
            else if (sym.InstanceId.Equals("DRC2"))
            {
                mixerPropertyName = "DRCControl" + _drc_suffix;
                this.updatePropertyValue(sym, mixerPropertyName, "", runMode);
            }
        }

        /// <summary>
        /// Every feature update passes through here. A symbol without a controller is skipped, and
        /// a controller error is written to the output window without being rethrown, so the
        /// remaining properties in a batch are still sent.
        /// </summary>
        private void updatePropertyValue(JaltetroSymbol sym, String propertyName, String propertyValue, Boolean runMode)
        {
            IProcessFlowController pfc = PfcMgr.GetProcessFlowController(sym.Component, this);
            if (pfc != null)
            {

                try
                {
                    pfc.OnPropertyChanged(sym.InstanceId, propertyName, propertyValue, runMode);
                }
                catch (Exception ioe)
                {
                    Jaltetro.mainForm.PrintOutputWindowError(ioe.Message);
                    if (ioe.InnerException != null)
                    {
                        Jaltetro.mainForm.PrintOutputWindowError(ioe.InnerException.Message);
                    }
                }
            }
        }

        /// <summary>
        /// To update the default value of Modulation Scheme in State Manager
        /// and InMux component based on the device type.
        /// </summary>
        /// <param name="device">DeviceType </param>
        public void setModulationSchemeDefaultValue(Enums.DeviceType device)
        {
            //Select Model Run Mode or Configuration Mode property update on IDC
            bool runModeValue = (Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode ? true : false);
            // Only the first top-level symbol whose id starts with InMux is updated. TAS5707 and
            // TAS5709EVM get AD, TAS5711EVM gets BD, and other devices leave it unchanged.
            foreach (INode node in Nodes)
            {
                if (node is JaltetroSymbol)
                {
                    JaltetroSymbol jaltetroSym = node as JaltetroSymbol;
                    if (jaltetroSym.InstanceId.StartsWith("InMux"))
                    {
                        String modSchemePropName = "Modulation_Scheme";
                        if (device == Enums.DeviceType.TAS5707 || device == Enums.DeviceType.TAS5709EVM)
                        {
                            this.updatePropertyValue(jaltetroSym, modSchemePropName, "AD", runModeValue);
                        }
                        else if (device == Enums.DeviceType.TAS5711EVM)
                        {
                            this.updatePropertyValue(jaltetroSym, modSchemePropName, "BD", runModeValue);
                        }
                        // The loop stops at the first InMux symbol whether or not a value was
                        // sent.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes Mute on Master and ShutDown on TAS57xxEVM as 0x01 on every call.
        /// </summary>
        public void setShutDownAndMuteProperty( bool sd, bool m )
        {
            this.PropertyAccess.SetPropertyValue( "Master", "Mute", "0x01" );
            this.PropertyAccess.SetPropertyValue( "TAS57xxEVM", "ShutDown", "0x01" );
        }
        #endregion

        #region Data Members
        private PropertyAccess propertyAccess;
        private SampleRates sampleRates;
        private Enums.SamplingRate samplingRates;
        private Devices supportedDevices;
        private Enums.DeviceType currentDevice;
        /// <summary>
        /// Starts as GangingOff, and both constructors set it to GangingOff again.
        /// </summary>
        private Enums.LRBiquadGanging lrBiquadGanging = Enums.LRBiquadGanging.GangingOff;

        private Property.SampleRate currentRate;

        /// <summary>
        /// Backing text for ICD1 and ICD2. The defaults lie within the 1 to 254 range that the ICD
        /// setters enforce.
        /// </summary>
        private string reg08 = "0x77";
        private string reg09 = "0x7F";
        /// <summary>
        /// Backing text for ICD3 and ICD4, with the same range rule.
        /// </summary>
        private string icd3 = "0x77";
        private string icd4 = "0x7F";

        private Enums.ModeType mode = Enums.ModeType.Stereo;
        private Enums.PWMType pwm_out = Enums.PWMType.BD_PWM;
        private Enums.HPInitShutDown hp_init_shutdown = Enums.HPInitShutDown.Enable;
        /// <summary>
        /// Disabled by default, so a new model uses the 32, 48 and 96 kHz family.
        /// </summary>
        private Enums.EnableDisableType use441K = Enums.EnableDisableType.Disabled;
        private Enums.OnOffType int21Mode = Enums.OnOffType.Off;
        private Enums.OnOffType surround = Enums.OnOffType.Off;
        private Enums.OnOffType bassBoost = Enums.OnOffType.Off;
        private Enums.OnOffType twoBandDrc = Enums.OnOffType.Off;
        private Enums.OnOffType enhancedTwoBand = Enums.OnOffType.Off;
        /// <summary>
        /// Has no initializer; both constructors set it to NoBanking.
        /// </summary>
        private Enums.CoefBankingType coefBanking;

        private Enums.BankNumberType bank8Khz = Enums.BankNumberType.Bank2;
        private Enums.BankNumberType bank12Khz = Enums.BankNumberType.Bank2;
        private Enums.BankNumberType bank16Khz = Enums.BankNumberType.Bank2;
        private Enums.BankNumberType bank24Khz = Enums.BankNumberType.Bank2;
        private Enums.BankNumberType bank32Khz = Enums.BankNumberType.Bank0;
        private Enums.BankNumberType bank48Khz = Enums.BankNumberType.Bank1;

        /// <summary>
        /// Set only by the Device property. PWMMode and HP_Init_Shutdown read this field, while
        /// DRCBand and LRBiquadGanging read currentDevice.
        /// </summary>
        private Enums.DeviceType device;

        private bool codeGenerated;
        /// <summary>
        /// Starts as Normal, and CurrentDevice resets it to Normal without applying the DRCBand
        /// setter.
        /// </summary>
        private Enums.DRCBandType drcBand = Enums.DRCBandType.Normal;

        private JaltetroModelColor backgroundColors;
        private JaltetroModelHeader headerText;
        private JaltetroModelFooter footerText;
        private JaltetroModelSize layoutSize;
        private Hashtable singletons;
        private string processFlowDir = string.Empty;
        private ProcessFlowControllerManager pfcMgr;
        private Enums.TargetType tasTarget = Enums.TargetType.s0595_10108;
        /// <summary>
        /// Starts true, and each constructor sets it to false when it finishes.
        /// </summary>
        private bool initSampleRates = true;
        // true while loading pfw files.
        private bool loadingPfwFile;

        private JALTETROResourceManager resMgr;

        // Property for muteOnConnect
        private Enums.OnOffType muteOnConnect = Enums.OnOffType.On;
        private Enums.ConnectionStatusType connectionStatus = Enums.ConnectionStatusType.Disconnected;

        // List to maintain all the link added to the surround diagram
        private ArrayList links = new ArrayList();
        /// <summary>
        /// Default PWM mode. The default constructor assigns SlaveMode again through the setter so
        /// that the ICD rule can run.
        /// </summary>
        private Enums.PWMModeType pwmMode = Enums.PWMModeType.SlaveMode;

        /// <summary>
        /// Public and assigned only by the default constructor. Insertion, removal and Framework
        /// setup all reach address allocation through it.
        /// </summary>
        public I2CAllocation I2CAllocator;

        // list to maintain the default fillcolor of the components which are in the model.
        private Dictionary<String, string> componentFillColor = new Dictionary<string, string>();
        #endregion
    }
}
