using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// The .pfw file: the version of the program that wrote it ("MMM.mmm.RRR.BBB"), the model
    /// settings, and the symbols, links, pictures and text boxes of the diagram.
    /// </summary>
    [Serializable]
    [XmlRoot("process_flow")]
    public class ProcessFlowStructure
    {
        [XmlElement("version")] public string VersionNumber;
        [XmlElement("model")] public StructureModel Model = new StructureModel();
        [XmlArray("symbols")] [XmlArrayItem("node")] public List<StructureNode> SymbolNodes = new List<StructureNode>();
        [XmlArray("links")] [XmlArrayItem("link")] public List<StructureLink> LinkNodes = new List<StructureLink>();
        [XmlArray("images")] [XmlArrayItem("image")] public List<StructureImage> ImageNodes = new List<StructureImage>();
        [XmlArray("texts")] [XmlArrayItem("text")] public List<StructureRichText> TextNodes = new List<StructureRichText>();
    }

    /// <summary>
    /// A link between two symbols, by the full names of its symbols and ports. The Draw* ends
    /// keep the ends as drawn when the link is not connected; the colour types are
    /// LinkColorType names, left out when unset.
    /// </summary>
    [Serializable]
    public class StructureLink
    {
        [XmlElement("from_symbol")] public string FromSymbol;
        [XmlElement("from_port")] public string FromPort;
        [XmlElement("to_symbol")] public string ToSymbol;
        [XmlElement("to_port")] public string ToPort;
        [XmlElement("draw_start_symbol")] public string DrawStartSymbol;
        [XmlElement("draw_start_port")] public string DrawStartPort;
        [XmlElement("draw_end_symbol")] public string DrawEndSymbol;
        [XmlElement("draw_end_port")] public string DrawEndPort;
        [XmlArray("points")] [XmlArrayItem("point")] public PointF[] Points;
        [XmlElement("line_color")] public string LineColor;
        [XmlElement("line_width")] public float LineWidth;
        [XmlElement("surround")] public string Surround;
        [XmlElement("bass_boost")] public string BassBoost;
        [XmlElement("two_band_drc")] public string TwoBandDRC;
    }

    /// <summary>A picture on the diagram: BitmapImage is a byte[] (BMP) as XmlSerializer writes it.</summary>
    [Serializable]
    public class StructureImage
    {
        [XmlElement("bounds")] public RectangleF Bounds;
        [XmlElement("bitmap")] public string BitmapImage;
    }

    /// <summary>A rich-text box on the diagram.</summary>
    [Serializable]
    public class StructureRichText
    {
        [XmlElement("name")] public string Name;
        [XmlElement("background_color")] public string BackgroundColor;
        [XmlElement("border_color")] public string BorderColor;
        [XmlElement("border_width")] public int BorderWidth;
        [XmlElement("show_border")] public bool ShowBorder;
        [XmlElement("bounds")] public RectangleF Bounds;
        [XmlElement("text")] public string Text;
        [XmlElement("rtf")] public string Rtf;
    }
}
