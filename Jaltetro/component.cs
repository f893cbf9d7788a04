/*
 * Describes a component type as read from or written to XML under <component>. It holds an id, a
 * graphic, the design, runtime and I2C property lists, pins, flags, palette and display details,
 * control items and instantiation recipes. Accessors and public fields alike are plain storage
 * with no checks. ComponentSerialize writes instances of this class and then prunes the property
 * XML, while PrintListing here produces only a header for the component.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace CalteZa.Jaltetro
{
    [ XmlRoot("component") ]
    public class Component
    {
        #region Class attributes

        /// <summary>
        /// The component id is also what PrintListing prints as the component name.
        /// </summary>
        private string componentId;
        private string graphicFile;
        private int status;
        private bool primarySelected;
        private string uniqueInstanceId;
        private List<Property> designProperties;
        private List<Property> runtimeProperties;
        private List<Property> i2cProperties;
        private List<Connector> pins;
        private uint pinCounter;
        private bool audio;
        private bool control;

        #endregion
        #region Constructors
        /// <summary>
        /// Creates the four lists so a new component never has them null; XmlSerializer also relies
        /// on this public parameterless constructor.
        /// </summary>
        public Component()
        {
            designProperties = new List<Property>();
            runtimeProperties = new List<Property>();
            i2cProperties = new List<Property>();
            pins = new List<Connector>();
        }
        #endregion
        #region XmlSerializer accessors

        [XmlElement(ElementName="component_id")]
        public string ComponentId
        {
            get { return componentId; }
            set { componentId = value; }
        }

        [XmlElement(ElementName="graphic")]
        public string GraphicFile
        {
            get { return graphicFile; }
            set { graphicFile = value; }
        }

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

        /// <summary>
        /// Serialized as &lt;pins&gt; with one &lt;pin&gt; element per Connector, although the
        /// property is named Connectors.
        /// </summary>
        [XmlArray("pins")]
        [XmlArrayItem("pin", typeof(Connector))]
        public List<Connector> Connectors
        {
            get { return pins; }
            set { pins = value;  }
        }

        [XmlElement("primary_selected")]
        public bool PrimarySelected
        {
            get { return primarySelected; }
            set { primarySelected = value; }
        }

        [XmlElement("unique_instance_id")]
        public string UniqueInstanceId
        {
            get { return uniqueInstanceId; }
            set { uniqueInstanceId = value; }
        }

        [XmlElement("audio")]
        public bool Audio
        {
            get { return audio; }
            set { audio = value; }
        }

        [XmlElement("control")]
        public bool Control
        {
            get { return control; }
            set { control = value; }
        }

        /// <summary>The graphic file under the name the palette code uses.</summary>
        [XmlIgnore]
        public string Graphic
        {
            // Reads and writes the same field as GraphicFile; XmlIgnore keeps the graphic element
            // from being written twice.
            get { return graphicFile; }
            set { graphicFile = value; }
        }

        /// <summary>
        /// Public fields are serialized in the same way as the properties, under the element names
        /// given; ints and bools stay at 0 and false when their element is absent.
        /// </summary>
        [XmlElement("component_name")] public string ComponentName;
        [XmlElement("display_name")] public string DisplayName;
        [XmlElement("description")] public string ComponentDescription;
        [XmlElement("version")] public string Version;
        [XmlElement("revision")] public int Revision;
        /// <summary>Name of the singleton this component fills (e.g. "Framework"); null when it is none.</summary>
        [XmlElement("singleton")] public string Singleton;
        /// <summary>
        /// Initialized inline, so the list is empty rather than null on a new instance.
        /// </summary>
        [XmlArray("target_types")]
        [XmlArrayItem("target_type")]
        public List<string> TargetTypes = new List<string>();
        [XmlElement("symmetric")] public bool Symmetric;
        [XmlElement("palette")] public string Palette;
        [XmlElement("custom")] public bool Custom;
        [XmlElement("obsolete")] public bool Obsolete;
        [XmlElement("resizable")] public bool Resizable;
        [XmlElement("fill_color")] public string FillColor;
        [XmlElement("width")] public int Width;
        [XmlElement("height")] public int Height;
        [XmlElement("large_icon")] public string LargeIcon;
        /// <summary>
        /// The controls array with control_item entries is a separate element from the control
        /// boolean above, so the two names do not collide.
        /// </summary>
        [XmlArray("controls")]
        [XmlArrayItem("control_item")]
        public List<ControlItem> ControlList = new List<ControlItem>();
        [XmlElement("pfc_dll")] public string PfcDll;
        [XmlElement("popup_dll")] public string PopupDll;
        [XmlElement("popup_text")] public string PopupText;
        [XmlElement("help_file")] public string HelpFile;
        [XmlArray("recipes")]
        [XmlArrayItem("recipe")]
        public List<InstantiationRecipe> Recipes = new List<InstantiationRecipe>();
        #endregion

        /// <summary>
        /// Using Component.PrintListing, will return a property listing in a nice display form.
        /// </summary>
        /// <returns>String output for the property listing.</returns>
        public string PrintListing()
        {
            // Only the component id header is listed; none of the property lists are included.
            StringBuilder output = new StringBuilder();
            output.AppendLine(String.Format("Component name: {0}", this.ComponentId));
            // The extra newline inside the string plus AppendLine's own line end leave a blank
            // line after the rule.
            output.AppendLine("================================================================================\n");

            return output.ToString();
        }
    }
}
