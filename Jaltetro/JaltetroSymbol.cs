/*
 * Represents one processing component as a diagram symbol. It holds the component's design,
 * runtime and I2C property lists, its port tables and its channel counts, and shows them in the
 * property grid through ICustomTypeDescriptor. InitializeSymbol fills the lists from a Component
 * built by ComponentFactory. GetProperties wraps the lists as descriptors, filters them by channel
 * count, instance count and the model's enabled sample rates, and caches the result for the grid.
 * Each descriptor sends value changes to OnPropertyChanged, which updates channel counts, ports,
 * I2C address allocation, aliasing symbols, bound host controls and the process flow controller.
 * The AliasOf setter validates a new alias through IsValidAliasOf, which also copies the aliased
 * symbol's property values.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Diagram;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using Utils = Microsoft.Win32;

using CalteZa.Common;



#endregion

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// JaltetroSymbol is a graphic component to be displayed on the Graphic Development Environment.
    /// </summary>
    [Serializable]

    public class JaltetroSymbol : Symbol, ICustomTypeDescriptor
    {
        #region Fields (13)

        /// <summary>
        /// Identifies the component type. InitializeI2CProperties passes it to ComponentFactory to
        /// rebuild the component for default I2C values, and IsValidAliasOf requires it to match
        /// between a symbol and its alias target.
        /// </summary>
        private string componentID;
        /// <summary>
        /// Per-symbol design properties built from Component.DesignProperties in InitializeSymbol.
        /// GetProperties wraps them as descriptors, and the channel and instance filters apply to
        /// them.
        /// </summary>
        private JaltetroPropertyList designProperties;
        /// <summary>
        /// Runtime properties. A property with no rate-independent value gets one entry per
        /// supported sample rate, and GetProperties shows only the entries whose rate the model
        /// enables.
        /// </summary>
        private JaltetroPropertyList runtimeProperties;
        /// <summary>
        /// Holds the component's raw I2C properties, followed by the grouped "I²C Interface n"
        /// entries appended by InitializeI2CProperties.
        /// </summary>
        private JaltetroPropertyList i2cProperties;
        /// <summary>
        /// Maps each I2C property name to its value in a freshly built component. It is filled only
        /// when the model is not loading a file.
        /// </summary>
        private Hashtable i2cDefaultAddresses;
        private Component component;
        /// <summary>
        /// Written and read by serialization. Both constructors start it as a new empty table.
        /// </summary>
        private Hashtable portsUsed;
        /// <summary>
        /// Maps connector name to connector direction. InitializeSymbol fills it and keeps the
        /// first direction seen for a repeated name.
        /// </summary>
        private Hashtable portTypes;
        private string componentName;
        private string componentDescription;
        /// <summary>
        /// The input and output counts decide which channel-numbered properties GetProperties shows
        /// and which numbered ports HideShowPorts enables. The resize height is also computed from
        /// the larger of the two.
        /// </summary>
        private int numInputChannels;
        private int numOutputChannels;
        /// <summary>
        /// Set from the "InitOrder" design property, both at initialization and when that property
        /// changes. GetObjectData does not write it.
        /// </summary>
        private int initOrder;

        //cache to optimize property browser redraw
        public PropertyDescriptorCollection propDescriptorCache;

        /// <summary>
        /// Default for a new symbol and CopyPaste for one made by the copy constructor. It is
        /// serialized and restored with the symbol.
        /// </summary>
        private SymbolCreationType creationType;

        /// <summary>
        /// Filled from Component.ComponentId in InitializeSymbol and shown read-only in development
        /// mode.
        /// </summary>
        private string componentVersion;
        /// <summary>
        /// Cleared while aliasing symbols or renamed alias references are being updated, and set
        /// back to true afterwards.
        /// </summary>
        private bool searchAlias;
        /// <summary>
        /// Copied from Component.Revision in InitializeSymbol. It is not written by GetObjectData,
        /// so a deserialized symbol keeps this initial 0.
        /// </summary>
        private int componentRevision = 0;
        /// <summary>
        /// "None" marks a symbol that aliases nothing. Every check in this class also treats an
        /// empty string as no alias.
        /// </summary>
        private string aliasOf = "None";

        #endregion Fields

        #region Constructor (2)

        /// <summary>
        /// Instantiates and initializes a JaltetroSymbol Object.
        /// </summary> 
        public JaltetroSymbol()
        {
            // Empty tables and lists here are filled later by InitializeSymbol. Until then
            // GetProperties yields only the fixed descriptors.
            this.portsUsed = new Hashtable();
            this.portTypes = new Hashtable();

            this.designProperties = new JaltetroPropertyList();
            this.runtimeProperties = new JaltetroPropertyList();
            this.i2cProperties = new JaltetroPropertyList();

            // GetProperties passes the current PropertyChanged delegate to each descriptor's
            // AddValueChanged. This subscription must therefore exist before the first
            // GetProperties call, or grid edits will not reach OnPropertyChanged.
            this.PropertyChanged += new EventHandler(OnPropertyChanged);
            this.propDescriptorCache = null;
            this.creationType = SymbolCreationType.Default;

            this.i2cDefaultAddresses = new Hashtable();
        }

        /// <summary>
        /// Instantiates and initializes a JaltetroSymbol Object with a provided JaltetroSymbol Object.
        /// </summary>
        /// <param name="src">The JaltetroSymbol Object to copy from to instantiate a new JaltetroSymbol Object.</param>
        public JaltetroSymbol(JaltetroSymbol src)
            : base(src)
        {

            // Only the component, its ID and the two channel counts are taken from the source.
            // Property lists, port tables and I2C defaults are created empty below.
            this.component = src.Component;
            this.componentID = src.ComponentID;

            this.numInputChannels = src.numInputChannels;
            this.numOutputChannels = src.numOutputChannels;

            this.portsUsed = new Hashtable();
            this.portTypes = new Hashtable();

            designProperties = new JaltetroPropertyList();
            runtimeProperties = new JaltetroPropertyList();
            i2cProperties = new JaltetroPropertyList();

            // Subscribes again so that descriptors created for the copy also route value changes
            // to OnPropertyChanged.
            this.PropertyChanged += new EventHandler(this.OnPropertyChanged);
            this.propDescriptorCache = null;

            // Marks the copy as CopyPaste, unlike the Default type set by the parameterless
            // constructor.
            this.CreationType = SymbolCreationType.CopyPaste;
            this.i2cDefaultAddresses = new Hashtable();
        }

        /// <summary>
        /// Instantiates a new JaltetroSymbol Object with the provided Serialization.
        /// </summary>
        /// <param name="info">The SerializationInfo of the JaltetroSymbol.</param>
        /// <param name="context">The StreamingContext Object.</param>
        protected JaltetroSymbol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Each key here must match the key GetObjectData writes. A renamed or missing key
            // makes SerializationInfo throw when the symbol is loaded.
            this.ComponentID = (string)info.GetString("ComponentID");
            this.ComponentName = (string)info.GetString("ComponentName");

            this.DesignProperties = info.GetValue("DesignProperties", typeof(JaltetroPropertyList)) as JaltetroPropertyList;
            this.RuntimeProperties = info.GetValue("RuntimeProperties", typeof(JaltetroPropertyList)) as JaltetroPropertyList;
            this.I2CProperties = info.GetValue("I2CProperties", typeof(JaltetroPropertyList)) as JaltetroPropertyList;
            this.Component = info.GetValue("Component", typeof(Component)) as Component;
            this.PortsUsed = info.GetValue("PortsUsed", typeof(Hashtable)) as Hashtable;
            this.PortTypes = info.GetValue("PortTypes", typeof(Hashtable)) as Hashtable;
            // Restores the serialized PropertyChanged delegate instead of subscribing
            // OnPropertyChanged directly, so the restored subscription is whatever GetObjectData
            // stored.
            this.PropertyChanged = info.GetValue("PropertyChangedEvent", typeof(EventHandler)) as EventHandler;
            this.NumInputChannels = info.GetInt32("NumInputChannels");
            this.NumOutputChannels = info.GetInt32("NumOutputChannels");
            this.CreationType = (SymbolCreationType)(info.GetValue("CreationType", typeof(SymbolCreationType)));
            // Assigning through the AliasOf property runs its setter. A stored name other than
            // empty or "None" is checked by IsValidAliasOf against the active diagram, and a
            // rejected name leaves the field at "None".
            this.AliasOf = info.GetString("AliasOf");
            this.I2CDefaultAddresses = info.GetValue("I2CDefault", typeof(Hashtable)) as Hashtable;
        }

        #endregion Constructors


        #region Properties (48)

        /// <summary>
        /// Gets or sets the list of JaltetroProperty Objects of Design Properties.
        /// </summary>
        [Category("Design Properties")]
        public JaltetroPropertyList DesignProperties
        {
            get { return this.designProperties; }
            set { this.designProperties = value; }
        }

        /// <summary>
        /// Gets or sets the list of I2C Properties.
        /// </summary>
        [Category("I2C Properties")]
        public JaltetroPropertyList I2CProperties
        {
            get { return this.i2cProperties; }
            set { this.i2cProperties = value; }
        }

        /// <summary>
        /// Gets or sets the Component of the JaltetroSymbol.
        /// </summary>
        [Browsable(false)]
        public Component Component
        {
            get { return component; }
            set { this.component = value; }
        }

        /// <summary>
        /// Gets or sets the ID of the Component of the JaltetroSymbol.
        /// </summary>
        [Browsable(false)]
        public string ComponentID
        {
            get { return componentID; }
            set { this.componentID = value; }
        }

        /// <summary>
        /// Gets or sets the Hashtable containing the ports used in the JaltetroSymbol.
        /// </summary>
        [Browsable(false)]
        public Hashtable PortsUsed
        {
            get { return portsUsed; }
            set { this.portsUsed = value; }
        }

        /// <summary>
        /// Gets or sets the Hashtable containing the PortTypes.
        /// </summary>
        [Browsable(false)]
        public Hashtable PortTypes
        {
            get { return portTypes; }
            set { this.portTypes = value; }
        }


        /// <summary>
        /// Gets or sets the fill color of the JaltetroSymbol.
        /// </summary>
        [Category("Appearance"),
        Description("Color to use for filled regions.")]
        public Color FillColor
        {
            // Forwards to the base symbol's FillStyle, so editing this value in the grid changes
            // the drawn fill directly.
            get { return this.FillStyle.Color; }
            set { this.FillStyle.Color = value; }
        }

        /// <summary>
        /// Gets or sets the name the JaltetroSymbol.
        /// </summary>
        [ReadOnly(true)]
        [Category("General")]
        public string ComponentName
        {
            get { return componentName; }
            set { this.componentName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the alias.
        /// </summary>
        [Description("The InstanceId of a component that this component should alias.")]
        [Category("Design Properties")]
        [Browsable(false),
        TypeConverter(typeof(AliasPropertyConverter))]
        public string AliasOf
        {
            get
            {
                return aliasOf;
            }
            set
            {
                // The previous value is kept so the address reset below runs only when the alias
                // actually changes to none.
                string prevValue = aliasOf;

                // Null, empty and "None" all normalise to "None". Any other name is stored only if
                // IsValidAliasOf accepts it; a rejected name leaves the previous alias in place.
                if ((value == null) || (value == string.Empty) || value == "None")
                    aliasOf = "None";
                else if (IsValidAliasOf(value))
                    aliasOf = value;

                // Example: changing from "BQ1" to null sets the field to "None", which differs
                // from "BQ1", so addresses are reset and interfaces 1 through 256 are allocated.
                // Setting "None" again changes nothing and reallocates nothing.
                if ((this.Model != null) && ((aliasOf == string.Empty || aliasOf == "None")) && aliasOf != prevValue)
                {
                    // Reset and realloc addresses since aliasing was either set to None or null or previous aliasing was removed
                    this.Model.I2CAllocator.ResetAddresses(this, this.Model.Device);
                    this.Model.I2CAllocator.AllocateAddresses(this, 1, 256);    // reset all addresses up to max has we do not know how many will be added from this point forward
                }
            }
        }

        /// <summary>
        /// Gets the current rate of the model.
        /// </summary>
        [Category("General")]
        
        [Browsable(false),
        ReadOnly(true)]
        public Property.SampleRate CurrentRate
        {
            // Reads straight from Model, which is null when the symbol is not in a JaltetroModel.
            // This getter then throws.
            get { return this.Model.CurrentRate; }
        }

        /// <summary>
        /// Gets the current sample rate. Returns as int.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public int SampleRate
        {
            get
            {
                // Converts the model's rate enum to a rate in hertz. For example, Rate88 gives
                // 88200 and Rate176 gives 176400, and any value not listed falls back to 44100.
                switch (this.Model.CurrentRate)
                {
                    case Property.SampleRate.Rate8:
                        return 8000;
                    case Property.SampleRate.Rate12:
                        return 12000;
                    case Property.SampleRate.Rate16:
                        return 16000;
                    case Property.SampleRate.Rate24:
                        return 24000;
                    case Property.SampleRate.Rate32:
                        return 32000;
                    case Property.SampleRate.Rate44:
                        return 44100;
                    case Property.SampleRate.Rate48:
                        return 48000;
                    case Property.SampleRate.Rate88:
                        return 88200;
                    case Property.SampleRate.Rate96:
                        return 96000;
                    case Property.SampleRate.Rate176:
                        return 176400;
                    case Property.SampleRate.Rate192:
                        return 192000;
                    default:
                        return 44100;
                }
            }
        }

        /// <summary>
        /// Gets the rate status of the 8kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate8
        {
            // These read-only flags mirror the model's enabled rates. GetProperties uses the same
            // flags to decide which rate-specific runtime properties appear.
            get { return this.Model.SampleRates.Sample8; }
        }

        /// <summary>
        /// Gets the rate status of the 12kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate12
        {
            get { return this.Model.SampleRates.Sample12; }
        }


        /// <summary>
        /// Gets the rate status of the 16kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate16
        {
            get { return this.Model.SampleRates.Sample16; }
        }

        /// <summary>
        /// Gets the rate status of the 24kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate24
        {
            get { return this.Model.SampleRates.Sample24; }
        }

        /// <summary>
        /// Gets the rate status of the 32kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate32
        {
            get { return this.Model.SampleRates.Sample32; }
        }
        /// <summary>
        /// Gets the rate status of the 44kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate44
        {
            get { return this.Model.SampleRates.Sample44; }
        }

        /// <summary>
        /// Gets the rate status of the 48kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate48
        {
            get { return this.Model.SampleRates.Sample48; }
        }

        /// <summary>
        /// Gets the rate status of the 88kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate88
        {
            get { return this.Model.SampleRates.Sample88; }
        }

        /// <summary>
        /// Gets the rate status of the 96kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate96
        {
            get { return this.Model.SampleRates.Sample96; }
        }

        /// <summary>
        /// Gets the rate status of the 176kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate176
        {
            get { return this.Model.SampleRates.Sample176; }
        }

        /// <summary>
        /// Gets the rate status of the 192kHz rate.
        /// </summary>
        [Category("General")]
        [Browsable(false),
        ReadOnly(true)]
        public bool Rate192
        {
            get { return this.Model.SampleRates.Sample192; }
        }



        /// <summary>
        /// Gets or sets the description of the JaltetroSymbol.
        /// </summary>
        [Browsable(false)]
        public string ComponentDescription
        {
            get { return componentDescription; }
            set { this.componentDescription = value; }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        [Browsable(false)]
        public JaltetroModel Model
        {
            // The cast gives null when the base model is missing or is another model type. Many
            // members here dereference it without checking.
            get { return base.Model as JaltetroModel; }
        }

        /// <summary>
        /// Gets or sets the instance id.
        /// </summary>
        [Category("General"), ReadOnly(true),
        Description("Name of this instance.")]
        public string InstanceId
        {
            set
            {
                // The old name is captured before renaming so that symbols referring to it can be
                // found afterwards.
                string prevName = this.Name;
                this.Name = value;

                if (this.Model != null)
                {
                    // Every symbol whose alias equals the old name gets the new name. The field is
                    // written directly, bypassing the AliasOf setter, so the rename triggers no
                    // validation and no address reset.
                    SearchAlias = false;
                    foreach (INode node in this.Model.Nodes)
                    {
                        JaltetroSymbol sym = node as JaltetroSymbol;

                        if ((sym != null) && (sym.aliasOf == prevName))
                            sym.aliasOf = value;
                    }

                    SearchAlias = true;
                }
            }
            get { return Name; }
        }

        /// <summary>
        /// Gets or sets the label text.
        /// </summary>
        [Category("Design Properties")]
        public string LabelText
        {
            set
            {
                // Assumes the symbol has at least one label. The text passes through the model's
                // validation first, and a Modify label event is then raised so
                // OnLabelsChangeComplete applies its layout rules.
                Labels[0].Text = this.Model.ValidateLabelTextValue(this, value);
                LabelCollectionEventArgs e = new LabelCollectionEventArgs(CollectionExChangeType.Modify, Labels[0]);
                OnLabelsChangeComplete(e);
            }
            get { return Labels[0].Text; }
        }

        /// <summary>
        /// Gets or sets the number of input channels.
        /// </summary>
        [Browsable(false)]
        public int NumInputChannels
        {
            // Plain storage: setting a count here neither hides ports nor clears the descriptor
            // cache. OnPropertyChanged does both after updating the counts.
            get { return this.numInputChannels; }
            set { this.numInputChannels = value; }
        }

        /// <summary>
        /// Gets or sets the number of output channels.
        /// </summary>
        [Browsable(false)]
        public int NumOutputChannels
        {
            get { return this.numOutputChannels; }
            set { this.numOutputChannels = value; }
        }

        /// <summary>
        /// Gets or sets the initialization order.
        /// </summary>
        [Browsable(false)]
        public int InitOrder
        {
            get { return this.initOrder; }
            set { this.initOrder = value; }
        }

        /// <summary>
        /// Gets or sets the RuntimeProperties of the JaltetroSymbol.
        /// </summary>
        public JaltetroPropertyList RuntimeProperties
        {
            get { return this.runtimeProperties; }
            set { this.runtimeProperties = value; }
        }

        /// <summary>
        /// Gets or sets the SymbolCreationType of the JaltetroSymbol (i.e. Removed, DragDrop, CopyPaste, Default, Complete).
        /// </summary>
        [Browsable(false)]
        public SymbolCreationType CreationType
        {
            get { return creationType; }
            set { this.creationType = value; }
        }

        /// <summary>
        /// The component version.
        /// </summary>
        [Category("General"),
        ReadOnly(true),
        Description("The component version.")]
        public string ComponentVersion
        {
            get { return componentVersion; }
            set { this.componentVersion = value; }
        }

        /// <summary>
        /// Gets or sets the search alias.
        /// </summary>
        [Browsable(false)]
        public bool SearchAlias
        {
            get { return this.searchAlias; }
            set { this.searchAlias = value; }
        }

        /// <summary>
        /// Stores the default Hastable containing the Address:Value pair for the I2C properties.
        /// </summary>
        [Browsable(false)]
        public Hashtable I2CDefaultAddresses
        {
            // Filled by InitializeI2CProperties from a newly built component and stored under the
            // "I2CDefault" serialization key.
            get { return i2cDefaultAddresses; }
            set { i2cDefaultAddresses = value; }
        }

        /// <summary>
        /// Current Target
        /// </summary>
        [Browsable(false)]
        public CalteZa.Common.Enums.TargetType CurrentTarget
        {
            // Read-only view of the model's target type. Like the rate members, it needs a
            // non-null Model.
            get { return this.Model.TasTarget; }
        }

        /// <summary>
        /// The component revision.
        /// </summary>
        [Category("General"),
        ReadOnly(true),
        Description("The component revision.")]
        public int ComponentRevision
        {
            get { return this.componentRevision; }
            set { this.componentRevision = value; }
        }
        #endregion Properties

        #region Overrides (5)

        /// <summary>
        /// Occurs on the OnPropertyChanged event.
        /// </summary>
        public event EventHandler PropertyChanged;
        /// <summary>
        /// Called through every property descriptor's value-changed hook. It reads the new value as
        /// a string, marks the model changed, and then acts by property name. Channel and instance
        /// changes rebuild descriptors, ports, aliasing symbols and I2C allocations. After that it
        /// updates the first bound host control, notifies the process flow controller and refreshes
        /// delay pointers.
        /// </summary>
        public void OnPropertyChanged(object o, EventArgs e)
        {
            JaltetroSymbol sym;
            string propertyName;
            string newValue;
            JaltetroSymbol s = o as JaltetroSymbol;
            PropertyAccess pa;
            PropertyDescriptorCollection s_props;
            ControlNode cnode;
            string pname;
            SliderControl slide;
            SpinControl spin;
            CheckBoxControl check;
            TextBoxControl text;
            ButtonControl btn;
            LabelControl lbl;
            CheckBoxControlTest checkTest;
            CheckBoxControlWrite checkWrite;
            IProcessFlowController pfc;

            // The args are cast to PropertyChangedEventArgs and the sender to JaltetroSymbol without a
            // null check. This handler expects only those, as raised by its own property
            // descriptors.
            PropertyChangedEventArgs pce = e as PropertyChangedEventArgs;
            propertyName = pce.PropertyName;

            // All later conversions parse this string, which is looked up by symbol name and
            // property name. A non-numeric value makes the Convert calls below throw.
            pa = new PropertyAccess(s.Model);
            newValue = pa.GetPropertyValue(s.Name, propertyName);
            string name = s.InstanceId;

            SDS_Debug.Print("OnPropertyChanged - component: {0}, property: {1}, value: {2}", name, propertyName, newValue);

            // Marks the model as changed with its generated code out of date, so code must be
            // generated again before it is current.
            s.Model.Modified = true;
            s.Model.CodeGenerated = false;
            
            // Grid refreshes are skipped while a higher-level batch update is in progress, which
            // avoids one refresh per property.
            if ( !Jaltetro.propertyUpdatesInProgress )
            {
                Jaltetro.mainForm.PropertyEditor.PropertyGrid.Refresh();
            }

            // Update Init Order value
            if (propertyName == "InitOrder")
            {
                this.InitOrder = Convert.ToInt32(newValue);
            }

            //Clear the cache and refresh the GUI when the number of channels change.
            if (propertyName == "InputChannels")
            {
                s.propDescriptorCache = null;
                // Convert.ToUInt16 throws OverflowException for values below 0 or above 65535.
                NumInputChannels = Convert.ToUInt16(newValue);

                // For Symmetic components - set Output Channels
                if (s.Component.Symmetric)
                {
                    if (pa.HasProperty(s.Name, "OutputChannels"))
                    {
                        pa.SetPropertyValue(s.Name, "OutputChannels", newValue);
                    }
                    NumOutputChannels = NumInputChannels;
                }

                // HideShowPorts compares port numbers with the stored counts, so both counts must
                // be updated before this call.
                s.HideShowPorts(Convert.ToUInt16(newValue));

                // Aliasing symbols follow the aliased one. Each symbol whose AliasOf equals this
                // name gets its cache cleared, the same count, new port visibility and the same
                // property value, with SearchAlias cleared during the update.
                foreach (INode n in s.Model.Nodes)
                {
                    if (n is JaltetroSymbol)
                    {
                        sym = n as JaltetroSymbol;

                        if (sym.AliasOf == s.Name)
                        {
                            sym.propDescriptorCache = null;
                            pa = new PropertyAccess(sym.Model);

                            sym.SearchAlias = false;

                            sym.NumInputChannels = NumInputChannels;
                            sym.HideShowPorts(Convert.ToUInt16(newValue));
                            pa.SetPropertyValue(sym.Name, propertyName, newValue);

                            sym.SearchAlias = true;
                        }
                    }
                }

                // Alloc addresses
                s_props = s.GetProperties();
                // Descriptors are rebuilt from the cleared cache. For a symbol that is not itself
                // an alias, the first I2C address or DSP coefficient-start descriptor with an
                // input channel number other than -1 triggers reallocation. For example, with 2
                // channels, interfaces 1 and 2 are allocated and 3 through 256 are cleared.
                foreach (PropertyDescriptor prop in s_props)
                {
                    if ((prop.DisplayName.StartsWith("I2CAddress") || prop.DisplayName.StartsWith("DSPCoefBlockStart")))
                    {
                        if (s.IsChannelProperty(prop, ChannelType.Input) != -1 &&
                            (s.aliasOf == string.Empty || s.aliasOf == "None"))
                        {
                            s.Model.I2CAllocator.AllocateAddresses(s, 1, (int)(this.NumInputChannels));
                            s.Model.I2CAllocator.ClearAddresses(s, NumInputChannels + 1, 256); // clear all since we do not know how many that will be added from this point forward
                            break;
                        }
                    }
                }
                // Redraws the model's views after ports and addresses have changed.
                s.Model.UpdateViews();
            }

            // Same steps as for InputChannels, except that there is no symmetric mirroring and the
            // output channel number is used for the allocation check.
            if (propertyName == "OutputChannels")
            {
                s.propDescriptorCache = null;
                NumOutputChannels = Convert.ToUInt16(newValue);

                s.HideShowPorts(Convert.ToUInt16(newValue));

                foreach (INode n in s.Model.Nodes)
                {
                    if (n is JaltetroSymbol)
                    {
                        sym = n as JaltetroSymbol;

                        if (sym.AliasOf == s.Name)
                        {
                            sym.propDescriptorCache = null;
                            pa = new PropertyAccess(sym.Model);

                            sym.SearchAlias = false;

                            sym.NumOutputChannels = NumOutputChannels;
                            sym.HideShowPorts(Convert.ToUInt16(newValue));
                            pa.SetPropertyValue(sym.Name, propertyName, newValue);

                            sym.SearchAlias = true;
                        }
                    }
                }

                // Alloc addresses
                s_props = s.GetProperties();
                foreach (PropertyDescriptor prop in s_props)
                {
                    if ((prop.DisplayName.StartsWith("I2CAddress") || prop.DisplayName.StartsWith("DSPCoefBlockStart")))
                    {
                        if (s.IsChannelProperty(prop, ChannelType.Output) != -1 &&
                            (s.aliasOf == string.Empty || s.aliasOf == "None"))
                        {
                            // Example: with 4 output channels, interfaces 1 to 4 are allocated and
                            // 5 through 256 are cleared. Then the scan stops at the first matching
                            // descriptor.
                            s.Model.I2CAllocator.AllocateAddresses(s, 1, (int)(this.NumOutputChannels));
                            s.Model.I2CAllocator.ClearAddresses(s, NumOutputChannels + 1, 256); // clear all since we do not know how many that will be added from this point forward
                            break;
                        }
                    }
                }
                s.Model.UpdateViews();
            }

            if (propertyName == "Instances")
            {
                // The instance count is parsed as an unsigned 16-bit value, so negative or very
                // large values throw.
                int numInstances = Convert.ToUInt16(newValue);

                // because i2c properties depend on this value (instances)
                s.propDescriptorCache = null;

                // Alloc addresses
                s_props = s.GetProperties();
                // The same allocation pattern keyed on instance number. For example, 3 instances
                // allocate interfaces 1 to 3 and clear 4 through 256. Alias symbols skip it,
                // because the alias check rejects them.
                foreach (PropertyDescriptor prop in s_props)
                {
                    if ((prop.DisplayName.StartsWith("I2CAddress") || prop.DisplayName.StartsWith("DSPCoefBlockStart")))
                    {
                        if (s.IsInstanceProperty(prop) != -1 &&
                            (s.aliasOf == string.Empty || s.aliasOf == "None"))
                        {
                            s.Model.I2CAllocator.AllocateAddresses(s, 1, (int)(numInstances));
                            s.Model.I2CAllocator.ClearAddresses(s, numInstances + 1, 256); // clear all since we do not know how many that will be added from this point forward
                            break;
                        }
                    }
                }
            }

            // Update the host controls (ButtonControl, TextBoxControl, etc.) bound to the changed property
            foreach (INode node in s.Nodes)
            {
                // Only child ControlNodes whose "PropertyName" setting equals the changed property
                // are updated, and the loop stops after the first match.
                cnode = node as ControlNode;
                if (cnode != null)
                {
                    pname = Convert.ToString(cnode.GetPropertyValue("PropertyName"));

                    if (propertyName == pname)
                    {
                        // The control is activated before its value is set, whatever its type.
                        cnode.ActivateControl();

                        // Type tests run in this order, so a control that matches an earlier test
                        // never reaches a later branch. The text box, button and label branches
                        // only cast and change nothing.
                        if (cnode.Control is SliderControl)
                        {
                            slide = cnode.Control as SliderControl;
                            slide.SliderLevel = Convert.ToDecimal(newValue);
                            // Converts the level into a zero-based slider position. For example,
                            // SliderMin -20, level 5 and step 0.5 give (20 + 5) / 0.5 = 50.
                            // Decimal.ToInt16 throws if the result leaves the Int16 range.
                            slide.Value = (int)Decimal.ToInt16((Math.Abs(slide.SliderMin) + slide.SliderLevel) / slide.SliderStep);
                        }
                        else if (cnode.Control is SpinControl)
                        {
                            spin = cnode.Control as SpinControl;
                            spin.Value = Convert.ToDecimal(newValue);
                        }
                        else if (cnode.Control is CheckBoxControl)
                        {
                            check = cnode.Control as CheckBoxControl;
                            // The value is parsed as an integer, and any nonzero value checks the
                            // box. "1" checks it, "0" clears it, and text such as "true" throws
                            // FormatException.
                            check.Checked = Convert.ToBoolean(Convert.ToInt16(newValue));
                        }
                        else if (cnode.Control is TextBoxControl)
                        {
                            text = cnode.Control as TextBoxControl;
                        }
                        else if (cnode.Control is ButtonControl)
                        {
                            btn = cnode.Control as ButtonControl;
                        }
                        else if (cnode.Control is LabelControl)
                        {
                            lbl = cnode.Control as LabelControl;
                        }
                            // Put this in a specific control node because the switch control should only inherit from CheckBoxControl
                        else if (cnode.Control is CheckBoxControlTest)
                        {
                            checkTest = cnode.Control as CheckBoxControlTest;
                            checkTest.Text = "ON/OFF PWM Meter";
                        }
                        else if (cnode.Control is CheckBoxControlWrite)
                        {
                            checkWrite = cnode.Control as CheckBoxControlWrite;
                            checkWrite.Text = "Write";
                        }

                        // Control 'found'
                        break;
                    }
                }
            }

            // The ProcessFlowController must know what property has changed.
            // It is not notified while higher-level property updates are in progress.
            if (!Jaltetro.propertyUpdatesInProgress)
            {
                // There may be no controller for this component and model, in which case nothing
                // is notified.
                pfc = s.Model.PfcMgr.GetProcessFlowController(s.Component, s.Model);
                if (pfc != null)
                {
                    try
                    {
                        // The last argument tells the controller whether the main form is in run
                        // mode rather than edit mode.
                        pfc.OnPropertyChanged(name, propertyName, newValue, Jaltetro.mainForm.runMode == Jaltetro.RunEditModeType.RunMode);
                    }
                    catch (Exception ex)
                    {
                        // Controller failures are printed to the output window, with at most one
                        // inner exception, and are not rethrown. The delay update below still
                        // runs.
                        Jaltetro.mainForm.PrintOutputWindowError(ex.Message);
                        if (ex.InnerException != null)
                        {
                            Jaltetro.mainForm.PrintOutputWindowError(ex.InnerException.Message);
                        }
                    }
                }
            }

            // Delay bookkeeping runs after any property change, but only for symbols the delay
            // support tracks.
            if (Jaltetro.mainForm.DelaySupport.ContainsDelay(s))
            {
                Jaltetro.mainForm.DelaySupport.UpdateDelayUsage();

                Jaltetro.mainForm.DelaySupport.WriteDelayPointers();
            }
        }

        /// <summary>
        /// Serializes the JaltetroSymbol Object.
        /// </summary>
        /// <param name="info">The SerializationInfo Object.</param>
        /// <param name="context">The StreamingContext Object.</param>
        [System.Security.Permissions.SecurityPermissionAttribute(
             System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base symbol data is written first, then this class's fields. The keys must match
            // the deserialization constructor's reads.
            base.GetObjectData(info, context);

            info.AddValue("ComponentID", (object)this.ComponentID);
            info.AddValue("ComponentName", (object)this.ComponentName);
            info.AddValue("DesignProperties", (object)this.DesignProperties);
            info.AddValue("RuntimeProperties", (object)this.RuntimeProperties);
            info.AddValue("I2CProperties", (object)this.I2CProperties);
            info.AddValue("Component", (object)this.Component);
            info.AddValue("PortsUsed", (object)this.PortsUsed);
            info.AddValue("PortTypes", (object)this.PortTypes);
            // Stores the PropertyChanged delegate so the deserialization constructor can restore
            // the subscription as it was.
            info.AddValue("PropertyChangedEvent", (object)this.PropertyChanged);
            info.AddValue("NumInputChannels", (int)this.NumInputChannels);
            info.AddValue("NumOutputChannels", (int)this.NumOutputChannels);
            info.AddValue("CreationType", (object)this.CreationType);
            info.AddValue("AliasOf", (object)this.AliasOf);
            // Stored under "I2CDefault", not under the property name, and read back under that
            // same key.
            info.AddValue("I2CDefault", (object)this.I2CDefaultAddresses);
        }

        /// <summary>
        /// Clones the JaltetroSymbol Object.
        /// </summary>
        /// <returns>A cloned JaltetroSymbol object.</returns>
        public override object Clone()
        {
            // The clone comes from the copy constructor, so it has the CopyPaste creation type and
            // empty property lists.
            return new JaltetroSymbol(this);
        }

        /// <summary>
        /// Enables easy adjustment of the "BottomLabel".
        /// </summary>
        /// <param name="evtArgs">The event arguments.</param>
        protected override void OnLabelsChangeComplete(LabelCollectionEventArgs evtArgs)
        {
            // Only added or modified labels named "BottomLabel" get this layout. Every label
            // change still reaches the base handler at the end.
            if (evtArgs.ChangeType == CollectionExChangeType.Add ||
                evtArgs.ChangeType == CollectionExChangeType.Modify)
            {
                SymbolLabel label = (SymbolLabel)evtArgs.Label;

                if (label.Name == "BottomLabel")
                {
                    JaltetroSymbol sym = label.Parent as JaltetroSymbol;

                    // Width is twice the symbol width, at least 100. For example, a symbol 40 wide
                    // gives 80, raised to 100, and one 70 wide gives 140.
                    if (sym.Width * 2 > 100)
                        label.Width = sym.Width * 2;
                    else
                        label.Width = 100;

                    label.Height = 0;
                    label.HorizontalAlignment = StringAlignment.Center;
                    label.OffsetY = 5;
                    label.FontStyle.PointSize = 8;
                    label.FontStyle.Family = "Tahoma";
                }
            }
            base.OnLabelsChangeComplete(evtArgs);
        }

        /// <summary>
        /// Handles the mouse hover event.
        /// </summary>
        /// <param name="evtArgs">The event arguments.</param>
        protected override void OnMouseEnter(NodeMouseEventArgs evtArgs)
        {
            // The status hint appears only when the component defines both a popup library and
            // popup text.
            if ( this.Component.PopupDll != null
                && this.Component.PopupText != null)
                Jaltetro.mainForm.DisplayStatusMessage("Popup GUI is available. Right click to activate.");

            base.OnMouseEnter(evtArgs);
        }

        /// <summary>
        /// Clears the status message when the mouse has left the JaltetroSymbol.
        /// </summary>
        /// <param name="evtArgs">The event arguments.</param>
        protected override void OnMouseLeave(NodeMouseEventArgs evtArgs)
        {
            // Clears whatever status message is showing, not only the popup hint from
            // OnMouseEnter.
            Jaltetro.mainForm.ClearStatusMessage();

            base.OnMouseLeave(evtArgs);
        }

        #endregion Overrides

        /// <summary>
        /// Builds the component for the ID from the component cache directory and replaces this
        /// symbol's Component. An empty target type list becomes "Any".
        /// </summary>
        public void GetComponent(string compId)
        {
            ComponentFactory cf = new ComponentFactory(Jaltetro.componentCacheDir);

            cf.Build(compId);

            this.Component = cf.Component;

            if (this.Component.TargetTypes.Count == 0)
                this.Component.TargetTypes.Add("Any");
        }

        /// <summary>
        /// Builds a separate Component for the caller and leaves this symbol's Component and its
        /// target types untouched. InitializeI2CProperties uses it to read default I2C values.
        /// </summary>
        public void GetComponent(string compId, out Component component)
        {
            ComponentFactory cf = new ComponentFactory(Jaltetro.componentCacheDir);

            cf.Build(compId);

            component = cf.Component;
        }

        /// <summary>
        /// Copies descriptive data from Component, which must already be set, and fills the
        /// property lists, I2C groups and port types. Properties already present in a list are
        /// skipped, so a second call does not duplicate them.
        /// </summary>
        public void InitializeSymbol()
        {
            this.ComponentName = this.Component.ComponentName;

            // A component without a display name uses its component name instead.
            if (this.Component.DisplayName == null)
                this.Component.DisplayName = this.Component.ComponentName;

            this.ComponentDescription = this.Component.ComponentDescription;

            this.CenterPort.Enabled = false;

            this.ComponentVersion = this.Component.ComponentId;

            this.componentRevision = this.Component.Revision;

            Property p;

            //Set the number of input and output channels with the current channels value.
            foreach (Property x in this.Component.DesignProperties)
            {
                // Both channel counts are set in a first pass because the HideShowPorts calls in
                // the next loop compare against them. Calling it before both counts were known
                // would hide ports wrongly.
                p = x;
                if (p.Name == "InputChannels")
                {
                    this.NumInputChannels = Convert.ToInt32(p.Value);
                }
                else if (p.Name == "OutputChannels")
                {
                    this.NumOutputChannels = Convert.ToInt32(p.Value);
                }
            }

            //Hides/Unhide the AudioOutput ports based on the number of output channels.
            foreach (Property x in this.Component.DesignProperties)
            {
                p = x;
                // Properties the list already holds are skipped before HideShowPorts and Add, so
                // skipped ones change neither ports nor InitOrder.
                if (DesignProperties.Contains(p))
                {
                    continue;
                }

                if (p.Name == "InputChannels")
                {
                    this.HideShowPorts(Convert.ToUInt16(p.Value));
                }
                else if (p.Name == "OutputChannels")
                {
                    this.HideShowPorts(Convert.ToUInt16(p.Value));
                }

                DesignProperties.Add(new JaltetroProperty(p, Property.SampleRate.None, true, this));

                // update InitOrder value
                if (p.Name == "InitOrder")
                {
                    this.InitOrder = Convert.ToInt32(p.Value);
                }
            }
                
            JaltetroProperty prop;
            foreach (Property x in this.Component.RuntimeProperties)
            {
                p = x;
                if (this.RuntimeProperties.Contains(p))
                {
                    continue;
                }

                // With no target specific code if the final value is null it means the runtime property is rate specific
                if (p.GetValue(Property.SampleRate.None) != null)
                {
                    RuntimeProperties.Add(new JaltetroProperty(p, Property.SampleRate.None, this));
                }
                else
                {

                    // Create runtime properties foreach supported rates of the runtime property
                    foreach (Property.SampleRate sampleRate in p.SupportedRates)
                    {
                        RuntimeProperties.Add(new JaltetroProperty(p, sampleRate, this));
                    }

                }
            }

            foreach (Property x in this.Component.I2CProperties)
            {
                p = x;
                if (I2CProperties.Contains(p))
                {
                    continue;
                }

                // Raw I2C properties are stored like design properties, but with the boolean
                // argument false.
                prop = new JaltetroProperty(p, Property.SampleRate.None, false, this);

                I2CProperties.Add(prop);
            }

            // Groups the raw I2C properties into numbered interface entries. This must follow the
            // loop above, which fills the list that the lookups search.
            InitializeI2CProperties(this.I2CProperties);

            foreach (Connector c in this.Component.Connectors)
            {
                // Keeps the first direction for each connector name, so a repeated name does not
                // make Hashtable.Add throw.
                if (!this.PortTypes.Contains(c.Name))
                    this.PortTypes.Add(c.Name, c.Direction);
            }
        }

        /// <summary>
        /// Looks up I2CAddress1, I2CAddress2 and so on up to 256, and stops at the first index
        /// without an address. For example, addresses 1, 2 and 4 give only two interface groups.
        /// </summary>
        private void InitializeI2CProperties(JaltetroPropertyList list)
        {
            for (int i = 1; i <= 256; i++)
            {
                JaltetroProperty i2cAddress = list.Find("I2CAddress" + i.ToString());

                if (i2cAddress == null)
                    break;

                // The companion properties for the same index are looked up by name and may be
                // null when the component does not define them.
                JaltetroProperty i2cLength = list.Find("I2CLength" + i.ToString());
                JaltetroProperty i2cCoefBlockStart = list.Find("DSPCoefBlockStart" + i.ToString());
                JaltetroProperty i2cCoefBlockLength = list.Find("DSPCoefBlockLength" + i.ToString());
                JaltetroProperty i2cDataBlockStart = list.Find("DSPDataBlockStart" + i.ToString());
                JaltetroProperty i2cDataBlockLength = list.Find("DSPDataBlockLength" + i.ToString());
                JaltetroProperty i2cHandlerFunction = list.Find("HandlerFunction" + i.ToString());

                // The group property copies description, instance number and channel number from
                // its address property, so GetProperties' channel and instance filters treat the
                // group like its address.
                Property np = new Property(Property.PropType.Other, "I²C Interface " + i.ToString(), string.Empty);
                np.Description = i2cAddress.Description;
                np.InstanceNumber = i2cAddress.Prop.InstanceNumber;
                np.ChannelNumber = i2cAddress.Prop.ChannelNumber;
                JaltetroProperty prop = new JaltetroProperty(np, Property.SampleRate.None, this, i2cAddress, i2cLength, i2cCoefBlockStart,
                    i2cCoefBlockLength, i2cDataBlockStart, i2cDataBlockLength, i2cHandlerFunction);

                prop.ExpandableI2CProperty = true;
                prop.I2CInterfaceNumber = i;

                // Groups are appended to this symbol's I2CProperties after the raw entries.
                I2CProperties.Add(prop);
            }


            // Collect Default Addresses for I2C properties
            if (!this.Model.LoadingPfwFile)
            {
                // When not loading a file, the component is rebuilt from ComponentID and each I2C
                // property's name and value is recorded. The table must not already hold these
                // names, because Hashtable.Add throws ArgumentException on a duplicate key.
                Component c;

                this.GetComponent(this.ComponentID, out c);

                foreach (Property p in c.I2CProperties)
                {
                    this.I2CDefaultAddresses.Add(p.Name, p.Value);
                }
            }
        }

        /// <summary>
        /// Hides or shows ports based on a given integer value.
        /// </summary>
        /// <param name="numPorts">The number of ports to show.</param>
        public void HideShowPorts(int numPorts)
        {
            // Port numbers are found by the first digit in a port's name.
            string nums = "0123456789";
            bool resized = false;
            int y_pos = 0;

            // Resizing happens only for symbols whose second label is named "Resizable". Other
            // symbols only get their port visibility and connections updated.
            if (this.Labels.Count > 1 && this.Labels[1].Name == "Resizable")
            {
                // Resizing is enabled only for this block and turned off again below, so the
                // commands and the height assignment can change the size.
                this.EditStyle.AllowResize = true;


                y_pos = Convert.ToInt16(Y);
                // Target height is 12 plus 12 per channel of the larger count, and resize is the
                // change needed. For example, 2 inputs and 4 outputs at height 36 give a target of
                // 60 and a resize of 24.
                int resize = 12 + (Math.Max(NumInputChannels, NumOutputChannels) * 12) - Convert.ToInt16(Height);

                // A symbol closer to the top than half the growth is resized from the top-left
                // corner. One closer to the model's bottom edge is resized from the bottom-left,
                // and otherwise Height is set directly.
                if (Convert.ToInt16(Y) < (resize / 2))
                {
                    ResizeCmd rcmd = new ResizeCmd(0, 12 + (Math.Max(NumInputChannels, NumOutputChannels) * 12) - Convert.ToInt16(Height), BoxPosition.TopLeft);
                    rcmd.Nodes.Add(this);
                    Jaltetro.mainForm.ActiveDiagramForm.Diagram.Controller.ExecuteCommand(rcmd);
                }
                else if ((Model.Height - (Y + Height)) < (resize / 2))
                {
                    ResizeCmd rcmd = new ResizeCmd(0, 12 + (Math.Max(NumInputChannels, NumOutputChannels) * 12) - Convert.ToInt16(Height), BoxPosition.BottomLeft);
                    rcmd.Nodes.Add(this);
                    Jaltetro.mainForm.ActiveDiagramForm.Diagram.Controller.ExecuteCommand(rcmd);
                }
                else
                {
                    Height = 12 + (Math.Max(NumInputChannels, NumOutputChannels) * 12);
                }

                this.EditStyle.AllowResize = false;

                // With no active diagram form, the method returns here and skips port updates,
                // connection pruning, the move and the grid refresh.
                if (Jaltetro.mainForm.ActiveDiagramForm == null)
                    return;

                resized = true;
            }

            foreach (Port port in Ports)
            {
                //gets the current port number from port name
                int letterPos = port.Name.IndexOfAny(nums.ToCharArray());

                // A port whose name has no digit is hidden but keeps its enabled state.
                if (letterPos == -1)
                {
                    port.Visible = false;
                    continue;
                }

                // Only one digit is read. For example, "Audio3_In" gives 3, and a name containing
                // "12" gives 1. Ports ending in neither "_In" nor "_Out" stay enabled and visible.
                int num = Convert.ToInt16(port.Name.Substring(letterPos, 1));

                // Disables and hides ports that are greater than the numPorts provided.
                if ((port.Name.EndsWith("_In") && num > NumInputChannels) ||
                    (port.Name.EndsWith("_Out") && num > NumOutputChannels))
                {
                    port.Enabled = false;
                    port.Visible = false;
                }
                else
                {
                    port.Enabled = true;
                    port.Visible = true;

                    // Moves the port along the edges of the resized symbol
                    if (resized)
                    {
                        // Ports are placed 12 units apart: inputs on the left edge, outputs on the
                        // right edge and controls along the bottom edge. For example, input 2 of a
                        // symbol at Y 100 goes to Y 124.
                        float portX = this.X;
                        float portY = this.Y;

                        if (port.Name.EndsWith("_In"))
                        {
                            portX = this.X;
                            portY = this.Y + num * 12;
                        }
                        else if (port.Name.EndsWith("_Out"))
                        {
                            portX = this.X + this.Width;
                            portY = this.Y + num * 12;
                        }
                        else if (port.Name.EndsWith("_Control"))
                        {
                            portX = this.X + num * 12;
                            portY = this.Y + this.Height;
                        }

                        // The world position is mapped into symbol-local coordinates through the
                        // inverted world transform, because port locations are local.
                        PointF[] points = new PointF[] { new PointF(portX, portY) };
                        Matrix transform = this.WorldTransform;
                        transform.Invert();
                        transform.TransformPoints(points);

                        CirclePort circlePort = new CirclePort(points[0]);
                        // Moving is allowed only while the location and transform are set, then
                        // blocked again.
                        port.EditStyle.AllowMove = true;
                        port.Location = points[0];
                        port.LocalTransform = circlePort.LocalTransform;
                        port.EditStyle.AllowMove = false;
                    }
                }
            }

            JaltetroLink link = null;
            Port sPort = null;

            // Grabbing all connections
            // Cloning connections as list gets modified within iteration loop
            ConnectionCollection connColl = Connections.Clone() as ConnectionCollection;
            foreach (Connection c in connColl)
            {
                //gets the link from the label name of the link
                if (c.SourcePort is LinkPort)
                    link = c.SourcePort.Container as JaltetroLink;

                else if (c.TargetPort is LinkPort)
                    link = c.TargetPort.Container as JaltetroLink;

                if (link == null)
                    continue;

                // Each connection belonging to a link first has the link's docking updated.
                link.DoDockConnections();

                //finds the channel port
                if (c.SourcePort is CirclePort)
                    sPort = c.SourcePort;

                else if (c.TargetPort is CirclePort)
                    sPort = c.TargetPort;

                if (sPort == null)
                    continue;

                // Uses the same first-digit rule as above. A port without a digit gets -1 and is
                // never removed.
                int letterPos = sPort.Name.IndexOfAny(nums.ToCharArray());

                //gets the port number from port name
                int num;
                if (letterPos != -1)
                    num = Convert.ToInt16(sPort.Name.Substring(letterPos, 1));
                else
                    num = -1;

                // Removes a connection whose circle port number exceeds the current channel count
                // for that direction. The connection leaves this symbol's Connections and the link
                // command is undone.
                if ((sPort.Name.EndsWith("_In") && num > NumInputChannels) ||
                    (sPort.Name.EndsWith("_Out") && num > NumOutputChannels))
                {
                    //Delete the connection (removing it here caused an error
                    LinkCmd lcmd = new LinkCmd();
                    lcmd.Link = link;
                    this.Connections.Remove(c);
                    lcmd.Undo();
                }
            }

            if (resized)
            {
                // After a resize, the symbol is moved back by the original Y minus the current Y.
                // Both branches give that value; for example, an original 100 and a current 88
                // give a move of 12.
                MoveCmd mcmd = new MoveCmd(0, 1);

                if (y_pos > Y)
                    mcmd.Y = y_pos - Y;
                else
                    mcmd.Y = (Y - y_pos) * -1;

                mcmd.Nodes.Add(this);
                Jaltetro.mainForm.ActiveDiagramForm.Diagram.Controller.ExecuteCommand(mcmd);

                JaltetroController controller = Jaltetro.mainForm.ActiveDiagram.Controller as JaltetroController;

                // The undo stack is popped once after the move, and only when the active
                // controller is a JaltetroController.
                if (controller != null)
                    controller.PopUndoStack();

                SnapToGrid(Jaltetro.mainForm.ActiveDiagramForm.Diagram.View);
            }

            // Refreshes the property grid in every case that reaches this point, whether or not
            // the symbol was resized.
            Jaltetro.mainForm.PropertyEditor.PropertyGrid.Refresh();
        }

        /// <summary>
        /// Locates the JALTETRO Control for a JALTETRO ControlNode Object.
        /// </summary>
        /// <param name="controlNode">The ControlNode Object to search for.</param>
        /// <returns>A Control Object.</returns>
        public Control GetControl(ControlNode controlNode)
        {
            // Finds the node among the direct children by reference and returns its Control. It
            // returns null when the node is not a child.
            foreach (INode n in children)
            {
                if (n == controlNode)
                {
                    ControlNode cn = n as ControlNode;
                    return cn.Control;
                }
            }
            return null;
        }

        /// <summary>
        /// Snaps the respective JaltetroSymbol to the closest gridpoint.
        /// </summary>
        /// <param name="activeView">The active view.</param>
        public void SnapToGrid(Syncfusion.Windows.Forms.Diagram.View activeView)
        {
            // Without a view nothing is snapped.
            if (activeView == null)
                return;

            PointF tl = new PointF(this.X, this.Y);
            Point tempPoint = activeView.ViewToDevice(tl);
            Point dist = new Point();

            // Each coordinate is divided by the grid spacing, 0.5 is added and the result is
            // truncated, which rounds to the nearest grid multiple when the division keeps its
            // fraction. The result is in device units and is assigned to X and Y unconverted.
            dist.X = (int)((tempPoint.X / activeView.Grid.HorizontalSpacing + 0.5f)) * (int)activeView.Grid.HorizontalSpacing;
            dist.Y = (int)((tempPoint.Y / activeView.Grid.VerticalSpacing + 0.5f)) * (int)activeView.Grid.VerticalSpacing;

            this.X = dist.X;
            this.Y = dist.Y;

            activeView.Refresh();
        }

        /// <summary>
        /// Looks up the named symbol in the active diagram and applies checks in order: it must
        /// exist, must not be this symbol, must share the component ID and channel counts, must not
        /// itself alias, and must match Instances and Taps. No other symbol may already alias this
        /// one. A failing check prints a message and returns false. On success, the target's values
        /// are copied into this symbol.
        /// </summary>
        private bool IsValidAliasOf(string symName)
        {
            INode node = Jaltetro.mainForm.ActiveDiagramForm.Diagram.Model.Nodes.GetNodeByName(symName);

            if (node != null && node is JaltetroSymbol)
            {
                JaltetroSymbol sym = node as JaltetroSymbol;
                if (sym == this)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(
                        string.Format("{0}: Component can not be an alias of itself.\n", symName));
                    return false;
                }
                else if (sym.ComponentID != this.ComponentID)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage("Aliased components must be of the same type.\n");
                    return false;
                }

                else if (sym.NumInputChannels != this.NumInputChannels || sym.NumOutputChannels != this.numOutputChannels)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(
                        "Aliased components must have the same number of channels.\n");

                    return false;

                }
                else if (sym.AliasOf != string.Empty && sym.AliasOf != "None")
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage("Aliased components can not be chained.\n");
                    return false;
                }
                else
                {
                    PropertyAccess pa = new PropertyAccess(Model);
                    String val1, val2;

                    // Instances and Taps are compared only when this symbol has them, and their
                    // values are parsed as integers.
                    if (pa.HasProperty(this.InstanceId, "Instances"))
                    {
                        val1 = pa.GetPropertyValue(this.InstanceId, "Instances");
                        val2 = pa.GetPropertyValue(sym.InstanceId, "Instances");

                        if (Convert.ToInt32(val1) != Convert.ToInt32(val2))
                        {
                            Jaltetro.mainForm.PrintOutputWindowMessage("Aliased components must have the same number of Instances.\n");
                            return false;
                        }
                    }

                    if (pa.HasProperty(this.InstanceId, "Taps"))
                    {
                        val1 = pa.GetPropertyValue(this.InstanceId, "Taps");
                        val2 = pa.GetPropertyValue(sym.InstanceId, "Taps");

                        if (Convert.ToInt32(val1) != Convert.ToInt32(val2))
                        {
                            Jaltetro.mainForm.PrintOutputWindowMessage("Aliased components must have the same number of Taps.\n");
                            return false;
                        }
                    }


                    //check for circular aliasing

                    foreach (INode n in Jaltetro.mainForm.ActiveDiagramForm.Diagram.Model.Nodes)
                    {
                        // A symbol that others alias cannot become an alias itself. This keeps
                        // every alias one level deep.
                        if (n is JaltetroSymbol)
                        {
                            JaltetroSymbol existing = n as JaltetroSymbol;

                            if (existing.AliasOf == this.InstanceId)
                            {
                                Jaltetro.mainForm.ShowOutputWindow(true);
                                Jaltetro.mainForm.PrintOutputWindowMessage("Aliased components can not be chained.\n");
                                return false;
                            }
                        }

                    }

                    //use aliased component properties
                    aliasOf = "None";

                    // From here the alias is accepted. The field was set to "None" just above
                    // while values are copied, and the setter stores the new name after this
                    // method returns true.
                    pa = new PropertyAccess(Model);

                    // The Instances value is copied first and the scan stops at the first match.
                    // I2C addresses 1 through 256 are then cleared, except while a file is
                    // loading.
                    PropertyDescriptorCollection props = sym.GetProperties();

                    foreach (PropertyDescriptor prop in props)
                    {
                        if (prop.Name == "Instances" || prop.Name == "Instances:RateAll")
                        {
                            string val = pa.GetPropertyValue(sym.Name, prop.Name);
                            pa.SetPropertyValue(Name, prop.Name, val);
                            break;
                        }
                    }

                    if(!Model.LoadingPfwFile)
                        Model.I2CAllocator.ClearAddresses(this, 1, 256);

                    foreach (PropertyDescriptor prop in props)
                    {
                        if (prop.IsReadOnly)
                            continue;

                        // Every writable descriptor is copied from the target except these names.
                        // They keep this symbol's own appearance, label, alias, channel counts,
                        // instance count and init order.
                        switch (prop.Name)
                        {
                            case "FillColor":
                            case "LabelText":
                            case "AliasOf":
                            case "InputChannels":
                            case "InputChannels:RateAll":
                            case "OutputChannels":
                            case "OutputChannels:RateAll":
                            case "Instances":
                            case "Instances:RateAll":
                            case "InitOrder":
                                break;

                            default:
                                string val = pa.GetPropertyValue(sym.Name, prop.Name);
                                pa.SetPropertyValue(Name, prop.Name, val);
                                break;
                        }
                    }

                    // Reset original state
                    searchAlias = true;

                    // Returning true lets the AliasOf setter store the name.
                    return true;
                }


            }
            else
            {
                // Reached when no node has the name or the node found is not a JaltetroSymbol.
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowMessage(
                    string.Format("{0}: Not a valid component alias.\n", symName));
                return false;
            }
        }

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Locates the name of the class.
        /// </summary>
        /// <returns>The name of the class.</returns>
        public string GetClassName()
        {
            // These members pass true to TypeDescriptor so it ignores this class's custom
            // descriptor and returns the plain reflected information, instead of calling back into
            // these methods.
            return TypeDescriptor.GetClassName(this, true);
        }

        /// <summary>
        /// Locates the Attributes for the ICustomTypeDescriptor.
        /// </summary>
        /// <returns>An AttributeCollection Object.</returns>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// Locates the name for the component.
        /// </summary>
        /// <returns>The component name.</returns>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Locates the TypeConverter.
        /// </summary>
        /// <returns>A TypeConverter Object.</returns>
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        /// <summary>
        /// Locates the default event.
        /// </summary>
        /// <returns>An EventDescriptor Object.</returns>
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        /// <summary>
        /// Locates the default Property.
        /// </summary>
        /// <returns>A PropertyDescriptor Object.</returns>
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        /// <summary>
        /// Locates a Type Editor.
        /// </summary>
        /// <param name="editorBaseType">The type of the editor.</param>
        /// <returns>An Object for containing the type editor.</returns>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// Locates an EventDescriptorCollection.
        /// </summary>
        /// <param name="attributes">The Attribute Array.</param>
        /// <returns>An EventDescriptorCollection Object.</returns>
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        /// <summary>
        /// Locates an EventDescriptorCollection.
        /// </summary>
        /// <returns>An EventDescriptorCollection Object.</returns>
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Locates an Property owner.
        /// </summary>
        /// <param name="pd">The PropertyDescriptor.</param>
        /// <returns>An Property Owner.</returns>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // This symbol is reported as the owner of every descriptor, including the descriptors
            // built from its property lists.
            return this;
        }

        /// <summary>
        /// Returns the wrapped property's input or output channel number, or -1 for a descriptor
        /// not built from a JaltetroProperty. ChannelType.Control also returns -1.
        /// </summary>
        private int IsChannelProperty(PropertyDescriptor pd, ChannelType chType)
        {
            JaltetroPropertyDescriptor gpd = pd as JaltetroPropertyDescriptor;

            if (gpd == null)
                return -1;

            else if (chType == ChannelType.Input)
                return gpd.JaltetroProp.Prop.InputChannelNumber;
            else if (chType == ChannelType.Output)
                return gpd.JaltetroProp.Prop.OutputChannelNumber;

            return -1;
        }

        /// <summary>
        /// Supplies the instance number used by the Instances address reallocation and by the
        /// instance filter at the end of GetProperties.
        /// </summary>
        private int IsInstanceProperty(PropertyDescriptor pd)
        {
            JaltetroPropertyDescriptor gpd = pd as JaltetroPropertyDescriptor;

            if (gpd == null)
                return -1;

            // Returns the instance number the property belongs to, or -1 for a descriptor that is
            // not a JALTETRO property.
            return gpd.JaltetroProp.Prop.InstanceNumber;
        }

        /// <summary>
        /// Locates a PropertyDescriptorCollection.
        /// </summary>
        /// <param name="attributes">An Attribute Array.</param>
        /// <returns>A PropertyDescriptorCollection Object.</returns>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The cache serves only calls without attributes. Calls with attributes always rebuild
            // and do not replace the cache.
            if (this.propDescriptorCache != null && attributes == null)
            {
                return this.propDescriptorCache;
            }

            // -1 means no Instances or Taps property was seen, and the instance filter below is
            // then skipped.
            int instanceCount = -1;

            PropertyDescriptorCollection pdcl = new PropertyDescriptorCollection(null);


            Attribute[] attrs;

            if (attributes != null)
            {
                attrs = new Attribute[attributes.GetLength(0) + 1];  // size(+1) is to be able to append browsable

                for (int j = 0; j < attributes.GetLength(0); j++)
                {
                    attrs[j] = attributes[j];
                }
            }

            int inputChannel;
            int outputChannel;


            // Starts from this class's reflected properties and handles each one by display name.
            // The list properties expand into one descriptor per entry, and names not listed are
            // dropped.
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, attributes, true))
            {

                switch (pd.DisplayName)
                {
                    case "DesignProperties":

                        JaltetroPropertyList designList = pd.GetValue(this) as JaltetroPropertyList;

                        if (designList == null)
                            break;

                        foreach (JaltetroProperty jaltetroProp in designList)
                        {
                            JaltetroPropertyDescriptor gpd = new JaltetroPropertyDescriptor(jaltetroProp, pd);
                            // Each descriptor receives the PropertyChanged delegate as it is now,
                            // so edits through it reach OnPropertyChanged.
                            gpd.AddValueChanged(this, PropertyChanged);


                            switch (gpd.DisplayName)
                            {
                                // Instances or Taps sets instanceCount, and if both are present
                                // the later one wins. They are shown only in development mode, and
                                // Int32.Parse throws on non-numeric text.
                                case "Instances":
                                case "Taps":
                                    {
                                        string nString = gpd.GetValue(Component).ToString();
                                        instanceCount = Int32.Parse(nString);

                                        //remove instances and taps from property grid
                                        if (Jaltetro.DevlopmentMode)
                                        {
                                            pdcl.Add(gpd);
                                        }

                                        continue;
                                    }
                            }

                            inputChannel = IsChannelProperty(gpd, ChannelType.Input);
                            outputChannel = IsChannelProperty(gpd, ChannelType.Output);

                            // A property with a channel number is kept only within the current
                            // count, while -1 means no channel. For example, with 2 inputs, input
                            // channel 3 is dropped and channel 1 is kept.
                            if ((inputChannel < 0 || inputChannel <= this.NumInputChannels) &&
                                (outputChannel < 0 || outputChannel <= this.NumOutputChannels))
                            {
                                // Design properties passing the channel filter are added in
                                // development mode, or when the descriptor reports itself not
                                // browsable.
                                if (Jaltetro.DevlopmentMode || !gpd.IsBrowsable)
                                    pdcl.Add(gpd);
                            }

                        }

                        break;

                    case "I2CProperties":

                        JaltetroPropertyList i2cList = pd.GetValue(this) as JaltetroPropertyList;

                        if (i2cList == null)
                            break;

                        foreach (JaltetroProperty jaltetroProp in i2cList)
                        {
                            JaltetroPropertyDescriptor gpd = new JaltetroPropertyDescriptor(jaltetroProp, pd);
                            inputChannel = IsChannelProperty(gpd, ChannelType.Input);
                            outputChannel = IsChannelProperty(gpd, ChannelType.Output);

                            gpd.AddValueChanged(this, PropertyChanged);

                            // I2C entries use the channel filter alone, with no development-mode
                            // condition.
                            if ((inputChannel < 0 || inputChannel <= this.NumInputChannels) &&
                                (outputChannel < 0 || outputChannel <= this.NumOutputChannels))
                                pdcl.Add(gpd);
                        }

                        break;

                    case "RuntimeProperties":

                        JaltetroPropertyList arrayList = pd.GetValue(this) as JaltetroPropertyList;

                        if (arrayList == null)
                            break;

                        // Check for current rate related runtime properties
                        foreach (JaltetroProperty jaltetroProp in arrayList)
                        {
                            bool addProp = false;
                            // Entries with no rate are always shown. A rate-specific entry is
                            // shown only while the model enables that rate, and rates without a
                            // case stay hidden.
                            switch (jaltetroProp.Rate)
                            {
                                case Property.SampleRate.None:  // no sample rate is specified use always add
                                    addProp = true;
                                    break;

                                case Property.SampleRate.Rate8:
                                    addProp = this.Model.SampleRates.Sample8;
                                    break;

                                case Property.SampleRate.Rate12:
                                    addProp = this.Model.SampleRates.Sample12;
                                    break;

                                case Property.SampleRate.Rate16:
                                    addProp = this.Model.SampleRates.Sample16;
                                    break;

                                case Property.SampleRate.Rate24:
                                    addProp = this.Model.SampleRates.Sample24;
                                    break;

                                case Property.SampleRate.Rate32:
                                    addProp = this.Model.SampleRates.Sample32;
                                    break;

                                case Property.SampleRate.Rate44:
                                    addProp = this.Model.SampleRates.Sample44;
                                    break;

                                case Property.SampleRate.Rate48:
                                    addProp = this.Model.SampleRates.Sample48;
                                    break;

                                case Property.SampleRate.Rate88:
                                    addProp = this.Model.SampleRates.Sample88;
                                    break;

                                case Property.SampleRate.Rate96:
                                    addProp = this.Model.SampleRates.Sample96;
                                    break;

                                case Property.SampleRate.Rate176:
                                    addProp = this.Model.SampleRates.Sample176;
                                    break;

                                case Property.SampleRate.Rate192:
                                    addProp = this.Model.SampleRates.Sample192;
                                    break;
                                
                            }

                            if (addProp)
                            {

                                JaltetroPropertyDescriptor gpd = new JaltetroPropertyDescriptor(jaltetroProp, pd);
                                gpd.AddValueChanged(this, PropertyChanged);

                                inputChannel = IsChannelProperty(gpd, ChannelType.Input);
                                outputChannel = IsChannelProperty(gpd, ChannelType.Output);

                                // Runtime entries that pass the rate check still go through the
                                // same channel filter as design properties.
                                if ((inputChannel < 0 || inputChannel <= this.NumInputChannels) &&
                                    (outputChannel < 0 || outputChannel <= this.NumOutputChannels))
                                {
                                    pdcl.Add(gpd);
                                }
                            }
                        }

                        break;

                    case "ComponentName":

                        // In development mode only, the component name appears with the component
                        // description attached as its description.
                        if (Jaltetro.DevlopmentMode)
                        {
                            Attribute[] attrs2 = new Attribute[1];
                            attrs2[0] = new DescriptionAttribute(this.ComponentDescription);

                            PropertyDescriptor propDesc =
                                TypeDescriptor.CreateProperty(typeof(JaltetroSymbol), pd, attrs2);

                            pdcl.Add(propDesc);
                        }

                        break;

                    case "FillColor":
                        // Fill color and label text are wrapped in JaltetroModelDescriptor and
                        // appear only in development mode.
                        if (Jaltetro.DevlopmentMode)
                            pdcl.Add(new JaltetroModelDescriptor(pd, this));
                        break;

                    case "LabelText":

                        if (Jaltetro.DevlopmentMode)
                            pdcl.Add(new JaltetroModelDescriptor(pd, this));

                        break;

                    case "InstanceId":
                        // The instance name is always shown.
                        pdcl.Add(pd);
                        break;

                    case "ComponentVersion":
                    case "ComponentRevision":
                        if (Jaltetro.DevlopmentMode)
                            pdcl.Add(pd);

                        break;

                    case "AliasOf":

                        JaltetroModelDescriptor aliasOf =
                            new JaltetroModelDescriptor(pd, this);

                        // The alias descriptor is added only when this symbol's Name equals "BQ2".
                        // For all other symbols the alias cannot be edited in the grid.
                        if (this.Name == "BQ2")
                            pdcl.Add(aliasOf);

                        break;

                    case "CurrentRate":
                        // The rate, sample rate, per-rate flags and target descriptors are always
                        // added unchanged, and are read-only.
                        pdcl.Add(pd);
                        break;

                    case "SampleRate":
                        pdcl.Add(pd);
                        break;
					
                    case "Rate8":
                        pdcl.Add(pd);
                        break;
                    case "Rate12":
                        pdcl.Add(pd);
                        break;
                    case "Rate16":
                        pdcl.Add(pd);
                        break;
                    case "Rate24":
                        pdcl.Add(pd);
                        break;
                    case "Rate32":
                        pdcl.Add(pd);
                        break;
                    case "Rate44":
                        pdcl.Add(pd);
                        break;
                    case "Rate48":
                        pdcl.Add(pd);
                        break;
                    case "Rate88":
                        pdcl.Add(pd);
                        break;
                    case "Rate96":
                        pdcl.Add(pd);
                        break;
                    case "Rate176":
                        pdcl.Add(pd);
                        break;
                    case "Rate192":
                        pdcl.Add(pd);
                        break;


                    case "CurrentTarget":
                        pdcl.Add(pd);
                        break;

                    case "X":
                    case "Y":
                        // X and Y appear only while the main form reports NUnit testing, as
                        // read-only browsable Appearance properties.
                        if (Jaltetro.mainForm.NunitTesting == true)
                        {
                            attrs = new Attribute[] { new BrowsableAttribute(true),
												  new ReadOnlyAttribute(true),
                                                  new CategoryAttribute("Appearance") };

                            PropertyDescriptor propDesc = TypeDescriptor.CreateProperty(typeof(JaltetroSymbol), pd, attrs);

                            pdcl.Add(propDesc);

                        }
                        break;


                    default:
                        continue;
                }
            }


            // The loop below removes items from pdcl, so it runs over this copy to keep its
            // enumeration intact.
            PropertyDescriptorCollection tempPdcl = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor pd2 in pdcl)
            {
                tempPdcl.Add(pd2);
            }


            foreach (PropertyDescriptor pd in tempPdcl)
            {

                Attribute browsableAttr;
                browsableAttr = new BrowsableAttribute(true);
                // With explicit attributes, descriptors whose attributes contain a Browsable(true)
                // match but report not browsable are removed.
                if (attributes != null && pd.Attributes.Contains(browsableAttr) && !pd.IsBrowsable)
                {
                    pdcl.Remove(pd);
                }

                // Instance-numbered descriptors above the instance count are removed, while
                // numbers 0 and below are kept. For example, with 2 instances, instance 3's
                // properties disappear.
                if (instanceCount != -1)
                {
                    int instNum = IsInstanceProperty(pd);

                    if (instNum > 0 && instNum > instanceCount)
                    {
                        pdcl.Remove(pd);
                    }
                }
            }


            // Cache the pdcl
            if (attributes == null)
                this.propDescriptorCache = pdcl;

            return pdcl;
        }


        /// <summary>
        /// Locates a PropertyDescriptorCollection.
        /// </summary>
        /// <returns>A PropertyDescriptorCollection Object.</returns>
        public PropertyDescriptorCollection GetProperties()
        {
            // Passing null uses the cache when it is set, and stores the rebuilt collection when
            // it is not.
            return GetProperties(null);
        }

        #endregion

        /// <summary>
        /// The SymbolCreationType Enumeration.
        /// Used to specify the creation type of a JaltetroSymbol:
        /// <see cref="Default"/>, <see cref="DragDrop"/>, <see cref="CopyPaste"/>,
        /// <see cref="Removed"/>, <see cref="Complete"/>.
        /// </summary>
        public enum SymbolCreationType
        {
            /// <summary>
            /// The parameterless constructor sets Default and the copy constructor sets CopyPaste.
            /// This class sets none of the other values.
            /// </summary>
            Default,
            DragDrop,
            CopyPaste,
            Removed,
            Complete
        }

        // Enumerate ChannelType
        public enum ChannelType
        {
            /// <summary>
            /// Selects which channel number IsChannelProperty reads. Control has no case there and
            /// yields -1.
            /// </summary>
            Input = 0,
            Output,
            Control
        }

    }
}
