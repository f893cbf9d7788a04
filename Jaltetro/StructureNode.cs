/*
 * Represents one component instance as a graph node that can be saved to XML under <node>. It
 * holds the instance and component ids, the design, runtime and I2C property lists, the canvas
 * position, label and color, an alias, a target, the current rate and one supported flag per
 * sample rate. Predecessor and successor links, the visit lock and the code status are marked
 * XmlIgnore, so they exist only in memory and must be rebuilt after loading. IsSupportedRate maps
 * a SampleRate to its flag, and PrintListing uses it to build a text report of the node's
 * properties. A small NUnit fixture at the end serializes an empty node to a file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    /// <summary>Structure Node</summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("node")]
    public class StructureNode
    {
        #region Class attributes

        /// <summary>
        /// Identifies this instance; nothing here checks that it is unique or non-null.
        /// </summary>
        private string instanceId;
        private string componentId;
        /// <summary>
        /// The three property lists and the two link lists are created empty in the constructor, so
        /// a new node never has them null unless a setter later assigns null.
        /// </summary>
        private List<Property> designProperties;
        private List<Property> runtimeProperties;
        private List<Property> i2cProperties;
        /// <summary>
        /// Only getters exist for the links, so callers add and remove entries in place; because
        /// they are not serialized, a deserialized node starts with both lists empty.
        /// </summary>
        private List<StructureNode> predecessors;
        private List<StructureNode> successors;
        /// <summary>
        /// Owned by callers: nothing in this class reads it, and it is not saved to XML.
        /// </summary>
        private bool visitLock;
        /// <summary>
        /// CycleChecked has no XmlIgnore, so XmlSerializer saves it under an element named
        /// CycleChecked, unlike the link and lock fields.
        /// </summary>
        private bool cycleChecked;
        private Property.SampleRate currentRate;
        /// <summary>
        /// Inside CalteZa.Jaltetro, Common here resolves to CalteZa.Common, not to the root Common
        /// namespace that PrintListing reaches with global::.
        /// </summary>
        private Common.Enums.TargetType currentTarget;
        private string symbolModel;
        private float x_coordinate;
        private float y_coordinate;
        private string fillColor;
        private string labelText;
        private string instanceName;
        private string aliasOf;
        /// <summary>
        /// Eleven supported-rate flags, all false on a new node, so IsSupportedRate returns false
        /// for every concrete rate until some flags are set.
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
        /// The initializer matters: Generated is the enum's zero value, so without it a new node
        /// would start as Generated. Because Status is XmlIgnore, every loaded node also starts as
        /// NotGenerated.
        /// </summary>
        private CodeStatus status = CodeStatus.NotGenerated;
        #endregion
        #region Enumerations
        /// <summary>
        /// Each property will have a code status, indicating if it is marked as generated
        /// or not. If not marked as generated when we go to generate the code, then we will
        /// pop-up the dialog box asking to generate code. If marked as generated, we can then
        /// check for a dirty flag, and ask to generate the code.
        /// </summary>
        public enum CodeStatus
        {
            /// <summary>Code is generated for property.</summary>
            Generated,

            /// <summary>Code is not generated for property.</summary>
            NotGenerated,

            /// <summary>The names code generation uses: READY to generate, DONE generated.</summary>
            READY = NotGenerated,
            /// <summary>
            /// READY and DONE share the underlying values of NotGenerated (1) and Generated (0), so
            /// comparing against either name gives identical results.
            /// </summary>
            DONE = Generated,
        }
        #endregion
        #region Constructor
        /// <summary>Structure Node</summary>
        public StructureNode()
        {
            designProperties = new List<Property>();
            runtimeProperties = new List<Property>();
            i2cProperties    = new List<Property>();
            predecessors = new List<StructureNode>();
            successors = new List<StructureNode>();
        }
        #endregion
        #region Class properties

        [System.Xml.Serialization.XmlElement("instance_id")]
        public string InstanceId
        {
            get { return instanceId; }
            set { instanceId = value; }
        }

        [System.Xml.Serialization.XmlElement("component_id")]
        public string ComponentId
        {
            get { return componentId; }
            set { componentId = value; }
        }

        [XmlIgnore]
        public CodeStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        [XmlIgnore]
        public List<StructureNode> Predecessors
        {
            get { return predecessors; }
        }

        [XmlIgnore]
        public List<StructureNode> Successors
        {
            get { return successors; }
        }

        [XmlIgnore]
        public bool VisitLock
        {
            get { return visitLock; }
            set { visitLock = value; }
        }

        /// <summary>
        /// Setters accept any list, null included, while PrintListing iterates the design and
        /// runtime lists directly and expects them to be non-null.
        /// </summary>
        [XmlArray("design_properties")]
        [XmlArrayItem("design_property", typeof(Property))]
        public List<Property> DesignProperties
        {
            get { return designProperties; }
            set { designProperties = value; }
        }

        [XmlArray("runtime_properties")]
        [XmlArrayItem("runtime_property", typeof(Property))]
        public List<Property> RuntimeProperties
        {
            get { return runtimeProperties; }
            set { runtimeProperties = value; }
        }

        [XmlArray("i2c_properties")]
        [XmlArrayItem("i2c_property", typeof(Property))]
        public List<Property> I2CProperties
        {
            get { return i2cProperties; }
            set { i2cProperties = value; }
        }

        [System.Xml.Serialization.XmlElement("current_rate")]
        public Property.SampleRate CurrentRate
        {
            get { return currentRate; }
            set { currentRate = value; }
        }

        [System.Xml.Serialization.XmlElement("symbol_model")]
        public string SymbolModel
        {
            get { return symbolModel; }
            set { symbolModel = value; }
        }

        [System.Xml.Serialization.XmlElement("fill_color")]
        public string FillColor
        {
            get { return fillColor; }
            set { fillColor = value; }
        }
        
        [System.Xml.Serialization.XmlElement("label_text")]
        public string LabelText
        {
            get { return labelText; }
            set { labelText = value; }
        }

        [System.Xml.Serialization.XmlElement("instance_name")]
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        /// <summary>
        /// Plain floats for the position; no range is enforced.
        /// </summary>
        [System.Xml.Serialization.XmlElement("x_coordinate")]
        public float X_coordinate
        {
            get { return x_coordinate; }
            set { x_coordinate = value; }
        }

        [System.Xml.Serialization.XmlElement("y_coordinate")]
        public float Y_coordinate
        {
            get { return y_coordinate; }
            set { y_coordinate = value; }
        }

        /// <summary>
        /// Rate32 to Rate192 are declared here and Rate8 to Rate24 in the region below; together
        /// they back every flag IsSupportedRate reads.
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
        /// Gets or sets the alias name.
        /// </summary>
        /// <value>Alias name of component or module.</value>
        [System.Xml.Serialization.XmlElement("alias_of")]
        public string AliasOf
        {
            get { return aliasOf; }
            set { aliasOf = value; }
        }

        [System.Xml.Serialization.XmlElement("current_target")]
        public Common.Enums.TargetType CurrentTarget
        {
            get { return currentTarget; }
            set { currentTarget = value; }
        }

        /// <summary>
        /// Checks whether the component instance was selected for cycle check.
        /// </summary>
        /// <value>true if selected.</value>
        public bool CycleChecked
        {
            get { return cycleChecked; }
            set { cycleChecked = value; }
        }

        #region Supported rates selected from supported rates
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
        #endregion
        #endregion
        #region Rate based functions
        /// <summary>
        /// Determines wehther the component supports the provided rate.
        /// </summary>
        /// <param name="rate">Rate that needs to be tested.</param>
        /// <returns>True if component supports the rate, otherwise false.</returns>
        public bool IsSupportedRate(Property.SampleRate rate)
        {
            // Each concrete rate returns its own flag, and RateAll returns true even when all
            // flags are false. Example: Rate44 with rate44 false returns false.
            switch (rate)
            {
                    case Property.SampleRate.RateAll:
                    return true;
                    case Property.SampleRate.Rate8:
                    return rate8;
                    case Property.SampleRate.Rate12:
                    return rate12;
                    case Property.SampleRate.Rate16:
                    return rate16;
                    case Property.SampleRate.Rate24:
                    return rate24;
                    case Property.SampleRate.Rate32:
                    return rate32;
                    case Property.SampleRate.Rate44:
                    return rate44;
                    case Property.SampleRate.Rate48:
                    return rate48;
                    case Property.SampleRate.Rate88:
                    return rate88;
                    case Property.SampleRate.Rate96:
                    return rate96;
                    case Property.SampleRate.Rate176:
                    return rate176;
                    case Property.SampleRate.Rate192:
                    return rate192;
            }
            // Reached only for SampleRate values that the switch does not name.
            return false;
        }
        #endregion
        #region Listing

        /// <summary>
        /// Builds a plain-text report with a header of label text, component id and optional alias,
        /// followed by a design section and a runtime section. Runtime properties that carry
        /// several pairs are expanded into one entry per supported rate.
        /// </summary>
        public string PrintListing()
        {
            StringBuilder output = new StringBuilder();
            output.AppendLine(String.Format("Component name: {0}", this.labelText));
            output.AppendLine("================================================================================");
            output.AppendLine(String.Format("ComponentVersion: {0}", this.componentId));
            // The AliasOf line is written only for a non-null, non-empty alias.
            if (!String.IsNullOrEmpty(aliasOf))
            {
                output.AppendLine(String.Format("AliasOf: {0}", this.aliasOf));
            }
            output.AppendLine();
            output.AppendLine("[Design properties]");
            // Design properties marked Hidden are left out; an empty design list prints just its
            // heading.
            foreach (Property property in designProperties)
            {
                if (!(property.Hidden))
                {
                    output.AppendLine(String.Format("{0}: {1}", property.Name, property.Value));
                }
            }

            output.AppendLine();
            output.AppendLine("[Runtime properties]");
            // An empty runtime list prints (none), so this section is never blank.
            if (runtimeProperties.Count == 0)
            {
                output.AppendLine("(none)");
            }
            else
            {
                foreach (Property property in runtimeProperties)
                {
                    // Fewer than two pairs means a single value, printed as Name: Value in the
                    // same form as a design property; two or more pairs are treated as per-rate
                    // values.
                    if (property.Pairs.Length < 2)
                    {
                        if ((!(property.Hidden)))
                        {
                            output.AppendLine(String.Format("{0}: {1}", property.Name, property.Value));
                        }
                    }
                    else
                    {
                        StringBuilder prop = new StringBuilder();
                        // Walks the pairs from last to first, so the output is in reverse storage
                        // order. Example: pairs Rate8=1 and Rate16=2 with both flags set give "2
                        // (d16), 1 (d8)", where dN is that rate's description.
                        for (int index = (int)(property.Pairs.Length - 1); index >= 0; index--)
                        {
                            Property.Pair pair = property.Pairs[index];
                            // Each pair key must be a SampleRate member name or a numeric value
                            // that Enum.Parse accepts; anything else throws ArgumentException and
                            // aborts the whole listing.
                            Property.SampleRate rate = (Property.SampleRate)Enum.Parse(typeof(Property.SampleRate), pair.Key);
                            // Pairs for rates this node does not support are skipped, so a
                            // property whose rates are all unsupported prints as "Name: " with
                            // nothing after it.
                            if (IsSupportedRate(rate))
                            {
                                // global:: is required because inside CalteZa.Jaltetro a bare
                                // Common would bind to CalteZa.Common rather than to the root
                                // Common namespace that holds SDS_TypeUtils.
                                prop.Append(String.Format("{0} ({1}), ", pair.Value, global::Common.SDS_TypeUtils.GetEnumDescription(rate)));
                            }
                        }
                        string temp = prop.ToString();
                        if (temp.Length > 0)
                        {
                            // Removes the trailing ", " left after the last appended entry.
                            temp = temp.TrimEnd(new char[] { ',', ' ' });
                        }
                        output.AppendLine(String.Format("{0}: {1}", property.Name, temp));
                    }
                }
            }
            return output.ToString();
        }
        #endregion
    }
    #region The Test Fixture
    /// <summary> Test fixture containing unit tests for program.</summary>
    [TestFixture]
    public class StructureNodeTestFixture
    {
        #region Test Setup
        /// <summary>
        /// NUnit runs Init before each test, so every test gets a fresh, empty node.
        /// </summary>
        private StructureNode node;

        [SetUp]
        public void Init()
        {
            this.node = new StructureNode();
        }
        #endregion
        #region Test Routines
        /// <summary>
        /// Has no assertion, so it passes as long as XmlSerializer can build a serializer for
        /// StructureNode and write an empty node; the file is created relative to the current
        /// working directory.
        /// </summary>
        [Test]
        public void SerializeTest1()
        {
            StreamWriter So1 = new StreamWriter("SerializeText1.xml");
            XmlSerializer Sr1 = new XmlSerializer(typeof(StructureNode));
            Sr1.Serialize(So1, this.node);
        }
        #endregion
    }
    #endregion
}
