using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A port of a component (the "pin" elements of the component XML). The name's first digit
    /// gives the port slot; the direction tells inputs from outputs.
    /// </summary>
    public class Connector
    {
        public enum ConnectorDirection { In, eOutput }

        [XmlElement("name")] public string Name;
        [XmlElement("direction")] public ConnectorDirection Direction;
    }

    /// <summary>
    /// A control embedded in a palette symbol, bound to the component property PropName.
    /// X, Y, Width and Height are laid out by the palette code.
    /// </summary>
    public class ControlItem
    {
        public enum ControlType { VSlider, NumericUpDown, CheckBox, TextBox, Button, Label, CheckBoxTest, CheckBoxWrite }

        [XmlElement("type")] public ControlType CtrlType;
        [XmlElement("property")] public string PropName;
        [XmlElement("label")] public string LabelName;
        [XmlElement("new_row")] public bool NewRow;
        [XmlElement("x")] public int X;
        [XmlElement("y")] public int Y;
        [XmlElement("width")] public int Width;
        [XmlElement("height")] public int Height;
    }

    /// <summary>
    /// One code-generation step: "TemplateInstantiator.exe" runs the internal template engine,
    /// any other instantiator is started as a process; the text produced is collected under Output.
    /// </summary>
    public class InstantiationRecipe
    {
        [XmlElement("instantiator")] public string Instantiator;
        [XmlElement("arguments")] public string Arguments;
        [XmlElement("output")] public string Output;
    }
}
