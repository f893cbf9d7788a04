/*
 * Converts a diagram to and from a ProcessFlowStructure that XmlSerializer writes to or reads from
 * a stream. GeneratePfsXml copies the model settings and every symbol, link, bitmap and rich-text
 * node into the structure, then serializes it. LoadPfsXml takes a structure that has already been
 * deserialized. It first rewrites component IDs, labels and properties according to the saved
 * version string, then rebuilds the model settings, symbols, links, images and text, in that
 * order. Symbols are appended before links because each link finds its endpoints by looking
 * symbols up by full name in the diagram. The allocateDataStartAddressList field carries symbols
 * from FixI2CProperties, which runs once per symbol, to a later pass that reassigns their data
 * block start once every symbol has its addresses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Syncfusion.Windows.Forms.Diagram;

using CalteZa.Common;
using System.Diagnostics;

namespace CalteZa.Jaltetro
{
    // Container class for reading and writing a .pfs Xml file.
    public class ProcessFlow
    {
        // Additional constructs needed to deserialize a ProcessFlow instance.
        private struct nodeInfo
        {
            /// <summary>
            /// Holds what LoadPfsXml needs from a saved node after the symbol loop ends. That is
            /// the created symbol, the cleaned label (stored in both labelText and instName), and
            /// the saved alias. The alias decides whether addresses are allocated and is written
            /// back onto the symbol afterwards.
            /// </summary>
            public JaltetroSymbol symbol;
            public string labelText;
            public string instName;
            public string aliasOf;
        }

        /// <summary>
        /// Filled by FixI2CProperties while symbols are being created and read once all symbols
        /// have been appended and given addresses. The reallocation pass therefore sees the
        /// allocator with every symbol's addresses in place.
        /// </summary>
        System.Collections.Generic.List<JaltetroSymbol> allocateDataStartAddressList;

        public ProcessFlow()
        {
            allocateDataStartAddressList = new System.Collections.Generic.List<JaltetroSymbol>();
        }

        /// the nodes and link nodes represent the network of symbols
        public void GeneratePfsXml(string fileName, FileStream oStream, DiagramForm formToSave)
        {
            DiagramForm form = formToSave;
            // The "as" cast gives null when the model's node collection is not a Syncfusion
            // NodeCollection; in that case no nodes are written, but the model settings still are.
            Syncfusion.Windows.Forms.Diagram.NodeCollection nodes = form.Diagram.Model.Nodes as Syncfusion.Windows.Forms.Diagram.NodeCollection;
            JaltetroModel model = form.Diagram.Model;

            ProcessFlowStructure pfs = new ProcessFlowStructure();
            pfs.VersionNumber = string.Format("{0,3}.{1,3}.{2,3}.{3,3}", 
                typeof(About).Assembly.GetName().Version.Major.ToString("D3"),
                typeof(About).Assembly.GetName().Version.Minor.ToString("D3"),
                typeof(About).Assembly.GetName().Version.Build.ToString("D3"),
                typeof(About).Assembly.GetName().Version.Revision.ToString("D3"));
            // Only the form's FileName is changed here; the XML itself goes to oStream, and
            // fileName is used again only in the debug print at the end.
            form.FileName = fileName;

            // Copy JALTETRO Model properties.
            //Bounds and Headers/Footers
            pfs.Model.Bounds = model.Bounds;
            pfs.Model.HeaderLeft = model.HeaderText.Left;
            pfs.Model.HeaderCenter = model.HeaderText.Center;
            pfs.Model.HeaderRight = model.HeaderText.Right;
            pfs.Model.FooterLeft = model.FooterText.Left;
            pfs.Model.FooterCenter = model.FooterText.Center;
            pfs.Model.FooterRight = model.FooterText.Right;

            //Design and Run Mode background colors
            pfs.Model.EditColor = model.BackgroundColors.EditMode.Name;
            pfs.Model.RunColor = model.BackgroundColors.RunMode.Name;

            //Sample Rate settings
            pfs.Model.CurrentRate = model.CurrentRate;
            pfs.Model.Rate8 = model.SampleRates.Sample8;
            pfs.Model.Rate12 = model.SampleRates.Sample12;
            pfs.Model.Rate16 = model.SampleRates.Sample16;
            pfs.Model.Rate24 = model.SampleRates.Sample24;
            pfs.Model.Rate32 = model.SampleRates.Sample32;
            pfs.Model.Rate44 = model.SampleRates.Sample44;
            pfs.Model.Rate48 = model.SampleRates.Sample48;
            pfs.Model.Rate88 = model.SampleRates.Sample88;
            pfs.Model.Rate96 = model.SampleRates.Sample96;
            pfs.Model.Rate176 = model.SampleRates.Sample176;
            pfs.Model.Rate192 = model.SampleRates.Sample192;

            // The bank flags and the four enable settings are copied one to one, and LoadPfsXml
            // restores them in the same way.
            pfs.Model.Bank8Khz = model.Bank8Khz;
            pfs.Model.Bank12Khz = model.Bank12Khz;
            pfs.Model.Bank16Khz = model.Bank16Khz;
            pfs.Model.Bank24Khz = model.Bank24Khz;
            pfs.Model.Bank32Khz = model.Bank32Khz;
            pfs.Model.Bank48Khz = model.Bank48Khz;

            pfs.Model.Surround        = model.Surround;
            pfs.Model.BassBoost       = model.BassBoost;
            pfs.Model.TwoBandDRC      = model.TwoBandDrc;
            pfs.Model.EnhancedTwoBand = model.EnhancedTwoBand;

            // Copy nodes into Xml format.
            if (nodes != null)
            {
                // The digit set finds the first digit in a port name, and that digit is read as
                // the port's channel number.
                string intDigits = "0123456789";
                for (int i = 0; i < nodes.Count; i++)
                {
                    // Each node is saved by type: symbols, links, bitmaps and rich text each get
                    // their own structure list, and any other node type is not written.
                    if (nodes[i] is JaltetroSymbol)
                    {
                        JaltetroSymbol symbol = nodes[i] as JaltetroSymbol;
                        if(symbol == null)
                        {
                            throw new System.ArgumentException("Invalid .pfw file: symbol node is null.\n");
                        }

                        #region Check number of ports match number of channels in InputChannels and OutputChannels properties
                        // This check only reports unconnected ports to the output window; the
                        // symbol is still saved whatever it finds.
                        foreach (Port p in symbol.Ports)
                        {
                            // A port with no entry in PortsUsed counts as unconnected.
                            if (symbol.PortsUsed[p.Name] == null)
                            {
                                // Identify and check missing port: remove missing ports listed.
                                int index = p.Name.IndexOfAny(intDigits.ToCharArray());
                                // Only the single character at the first digit is converted. For
                                // example, "Left2_In" gives whichPort 2, and in a name like
                                // "Ch12_In" only the 1 is read.
                                if (index != -1)
                                {
                                    short whichPort = Convert.ToInt16(p.Name.Substring(index, 1));
                                    // A port is reported only when its number is within the
                                    // symbol's channel count. Whether it is printed as a message,
                                    // as an error or not at all depends on the main form's
                                    // InputPortMsg or OutputPortMsg setting.
                                    if (p.Name.EndsWith("_In") && whichPort <= symbol.NumInputChannels)
                                    {
                                        Jaltetro.mainForm.ShowOutputWindow(true);
                                        if (Jaltetro.mainForm.InputPortMsg == Jaltetro.PortMessageType.Warning)
                                        {
                                            Jaltetro.mainForm.PrintOutputWindowMessage(string.Format("{0} does not have an input connection.\n", symbol.Name));
                                        }
                                        else if (Jaltetro.mainForm.InputPortMsg == Jaltetro.PortMessageType.Error)
                                        {
                                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("{0} does not have an input connection.\n", symbol.Name));
                                        }
                                    }
                                    else if (p.Name.EndsWith("_Out") && whichPort <= symbol.NumOutputChannels)
                                    {
                                        if (Jaltetro.mainForm.OutputPortMsg == Jaltetro.PortMessageType.Warning)
                                        {
                                            Jaltetro.mainForm.PrintOutputWindowMessage(string.Format("{0} does not have an output connection.\n", symbol.Name));
                                        }
                                        else if (Jaltetro.mainForm.OutputPortMsg == Jaltetro.PortMessageType.Error)
                                        {
                                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("{0} does not have an output connection.\n", symbol.Name));
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        // The StructureNode keeps the component ID that LoadPfsXml uses to
                        // recreate the symbol, along with its position, colour, label, alias,
                        // per-rate flags and three property lists.
                        StructureNode newNode = new StructureNode();
                        newNode.SymbolModel = symbol.Component.ComponentName;
                        newNode.InstanceName = symbol.Name;
                        newNode.InstanceId = symbol.FullName;
                        newNode.ComponentId = symbol.ComponentID;
                        newNode.X_coordinate = symbol.X;
                        newNode.Y_coordinate = symbol.Y;
                        newNode.FillColor = symbol.FillColor.Name;
                        newNode.LabelText = symbol.LabelText;
                        newNode.AliasOf = symbol.AliasOf;
                        newNode.Rate8 = symbol.Rate8;
                        newNode.Rate12 = symbol.Rate12;
                        newNode.Rate16 = symbol.Rate16;
                        newNode.Rate24 = symbol.Rate24;
                        newNode.Rate32 = symbol.Rate32;
                        newNode.Rate44 = symbol.Rate44;
                        newNode.Rate48 = symbol.Rate48;
                        newNode.Rate88 = symbol.Rate88;
                        newNode.Rate96 = symbol.Rate96;
                        newNode.Rate176 = symbol.Rate176;
                        newNode.Rate192 = symbol.Rate192;
                        newNode.CurrentRate = symbol.CurrentRate;
                        //CurrentTarget is a good name for database to querry target types per symbol.
                        newNode.CurrentTarget = symbol.Model.TasTarget;
                        // Design properties already in the node are skipped, and so is any
                        // property named InstanceId. As a result, the single InstanceId entry
                        // added right after this loop is the only one written.
                        foreach (JaltetroProperty design in symbol.DesignProperties)
                        {
                            if (newNode.DesignProperties.Contains(design.Prop))
                            {
                                Debug.Assert(true, "I was wrong!");
                            }
                            else
                            {
                                if (design.Name == "InstanceId")
                                {
                                    continue;
                                }
                                newNode.DesignProperties.Add(design.Prop);
                            }
                        }
                        // The InstanceId is saved as a new string property holding the symbol's
                        // current InstanceId instead of the stored property object. LoadPfsXml's
                        // SetPropertyValue ignores this name on reading.
                        Property p2 = new Property(Property.PropType.String);
                        p2.Name = "InstanceId";
                        p2.Value = symbol.InstanceId;
                        newNode.DesignProperties.Add(p2);
                        // Runtime properties are copied as they are, without duplicates.
                        foreach (JaltetroProperty run in symbol.RuntimeProperties)
                        {
                            if (newNode.RuntimeProperties.Contains(run.Prop))
                            {
                                continue;
                            }
                            newNode.RuntimeProperties.Add(run.Prop);
                        }
                        // Properties flagged ExpandableI2CProperty are left out, so only the other
                        // I2C properties are saved.
                        foreach (JaltetroProperty i2c in symbol.I2CProperties) // Only add ExpandableI2CProperty or Address properties
                        {
                            if (newNode.I2CProperties.Contains(i2c.Prop))
                            {
                                continue;
                            }
                            else if (!i2c.ExpandableI2CProperty)
                            {
                                newNode.I2CProperties.Add(i2c.Prop);
                            }
                        }
                        newNode.CurrentRate = symbol.CurrentRate;
                        pfs.SymbolNodes.Add(newNode);
                    }
                    else if (nodes[i] is JaltetroLink)
                    {
                        // Each link is saved with symbol and port full names for its hardware ends
                        // and, where set, its drawing ends, plus its points, line colour, width
                        // and three colour types.
                        StructureLink newNode = new StructureLink();
                        JaltetroLink link = nodes[i] as JaltetroLink;
                        if(link == null)
                        {
                            throw new System.ArgumentException("Invalid .pfw file: link node is null.\n");
                        }
                        // Create link endpoints using 'From' and 'To' naming convention
                        // for hardware connections and 'DrawStart' and 'DrawEnd' for just
                        // drawing purposes.
                        foreach (Syncfusion.Windows.Forms.Diagram.Connection conn in link.Connections)
                        {
                            // GetForeignPort gives the port on the other side of this connection
                            // from the link, which is the symbol port the link is attached to.
                            Syncfusion.Windows.Forms.Diagram.Port p = conn.GetForeignPort(link);
                            // Tail and head are handled the same way. An end attached to a port
                            // that the symbol's PortTypes marks as eOutput is stored in
                            // ToSymbol/ToPort, and any other end is stored in FromSymbol/FromPort.
                            if ((link.TailPort == conn.SourcePort) ||
                                (link.TailPort == conn.TargetPort))
                            {
                                if (p != null)
                                {
                                    JaltetroSymbol symbol = p.Container as JaltetroSymbol;
                                    if(symbol == null)
                                    {
                                        throw new System.ArgumentException("Invalid .pfw file: symbol node is null.\n");
                                    }
                                    // PortTypes is indexed by port name and cast to
                                    // ConnectorDirection, so a port name missing from that table
                                    // fails at this cast.
                                    if ((Connector.ConnectorDirection)symbol.PortTypes[p.Name] == Connector.ConnectorDirection.eOutput)
                                    {
                                        newNode.ToSymbol = symbol.FullName;
                                        newNode.ToPort = p.FullName;
                                    }
                                    else
                                    {
                                        newNode.FromSymbol = symbol.FullName;
                                        newNode.FromPort = p.FullName;
                                    }
                                }
                            }
                            if ((link.HeadPort == conn.SourcePort) ||
                                (link.HeadPort == conn.TargetPort))
                            {
                                if (p != null)
                                {
                                    JaltetroSymbol symbol = p.Container as JaltetroSymbol;
                                    if(symbol == null)
                                    {
                                        throw new System.ArgumentException("Invalid .pfw file: symbol node is null.\n");
                                    }
                                    if ((Connector.ConnectorDirection)symbol.PortTypes[p.Name] == Connector.ConnectorDirection.eOutput)
                                    {
                                        newNode.ToSymbol = symbol.FullName;
                                        newNode.ToPort = p.FullName;
                                    }
                                    else
                                    {
                                        newNode.FromSymbol = symbol.FullName;
                                        newNode.FromPort = p.FullName;
                                    }
                                }
                            }
                        }
                        // The points are saved so the link's segment path can be rebuilt exactly
                        // as drawn when it is loaded.
                        newNode.Points = link.Points.GetPoints();
                        newNode.LineColor = link.LineColor.Name;
                        newNode.LineWidth = link.LineWidth;

                        // NumLinkColorTypes serves as the "not set" value. For that value the
                        // string field stays null, and LoadPfsXml's IsNullOrEmpty checks then
                        // leave the new link's default unchanged.
                        if (link.Surround != CalteZa.Common.Enums.LinkColorType.NumLinkColorTypes)
                        {
                            newNode.Surround = link.convertLinkColorType2String(link.Surround);
                        }
                        if (link.BassBoost != CalteZa.Common.Enums.LinkColorType.NumLinkColorTypes)
                        {                                                                                
                            newNode.BassBoost = link.convertLinkColorType2String(link.BassBoost);        
                        }                                                                                
                        if (link.TwoBandDrc != CalteZa.Common.Enums.LinkColorType.NumLinkColorTypes)
                        {
                            newNode.TwoBandDRC = link.convertLinkColorType2String(link.TwoBandDrc);
                        }
                        // The drawing endpoints are written only when set. On load, a non-null
                        // DrawStartPort makes the link use the Draw fields instead of To/From.
                        if (link.DrawStartPort != null)
                        {
                            newNode.DrawStartPort = link.DrawStartPort.FullName;
                        }
                        if (link.DrawEndPort != null)
                        {
                            newNode.DrawEndPort = link.DrawEndPort.FullName;
                        }
                        if (link.DrawStartSymbol != null)
                        {
                            newNode.DrawStartSymbol = link.DrawStartSymbol.FullName;
                        }
                        if (link.DrawEndSymbol != null)
                        {
                            newNode.DrawEndSymbol = link.DrawEndSymbol.FullName;
                        }
                        // A link is dropped when ToPort equals FromPort. That covers a link whose
                        // ends were both stored on the same side (one end left null) only if the
                        // other is also null, and a link with no resolved ends at all, where both
                        // are null.
                        if (newNode.ToPort != newNode.FromPort)
                        {
                            pfs.LinkNodes.Add(newNode);
                        }
                    }
                    else if (nodes[i] is BitmapNode)
                    {
                        // Bitmaps are saved as image data encoded as text in the XML node.
                        BitmapNode p = nodes[i] as BitmapNode;
                        if(p == null)
                        {
                            throw new System.ArgumentException("Invalid .pfw file: image node is null.\n");
                        }
                        StructureImage newNode = new StructureImage();
                        newNode.Bounds = p.Bounds;
                        MemoryStream memoryStream = new MemoryStream();
                        // The image is first written in BMP format into memory. The resulting byte
                        // array is then serialized by XmlSerializer, which writes it as a base64
                        // element, into a string stored in BitmapImage. The load loop reverses
                        // these steps.
                        p.Image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
                        StringBuilder xmlBitmapString = new StringBuilder();
                        StringWriter stringWriter = new StringWriter(xmlBitmapString);
                        XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
                        XmlSerializer xmlSerializer = new XmlSerializer(memoryStream.GetBuffer().GetType());
                        xmlSerializer.Serialize(xmlWriter, memoryStream.GetBuffer());
                        xmlWriter.Close();
                        newNode.BitmapImage = xmlBitmapString.ToString();
                        pfs.ImageNodes.Add(newNode);
                    }
                    else if (nodes[i] is Syncfusion.Windows.Forms.Diagram.RichTextNode)
                    {
                        Syncfusion.Windows.Forms.Diagram.RichTextNode p = nodes[i] as Syncfusion.Windows.Forms.Diagram.RichTextNode;
                        if(p == null)
                        {
                            throw new System.ArgumentException("Invalid .pfw file: text node is null.\n");
                        }

                        // Rich-text nodes keep both the plain Text and the Rtf markup; on load,
                        // the node is built from the Rtf and Text is assigned afterwards.
                        StructureRichText newNode = new StructureRichText();
                        newNode.Name = p.Name;
                        newNode.BackgroundColor = p.BackgroundColor.Name;
                        newNode.BorderColor = p.BorderStyle.BorderColor.Name;
                        newNode.BorderWidth = p.BorderStyle.BorderWidth;
                        newNode.ShowBorder = p.BorderStyle.ShowBorder;
                        newNode.Bounds = p.Bounds;
                        newNode.Text = p.Text;
                        newNode.Rtf = p.RichText;
                        pfs.TextNodes.Add(newNode);
                    }
                }
            }

            // Serialize program to Xml.
            string filePath = form.FileName;
            // dirPath is used only to build the debug message.
            string dirPath = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath));
            SDS_Debug.Print("Writing XML File: {0}", string.Format("{0}\\{1}", dirPath, form.FileName));
            XmlSerializer formatter = new XmlSerializer(typeof(ProcessFlowStructure));
            // The whole structure is written to oStream in one call. This method does not close
            // the stream, so closing it is up to the caller.
            formatter.Serialize(oStream, pfs);
        }

        /// <summary>
        /// Copies Pairs, DelayWidth and Hidden from a saved property onto the first property in the
        /// list with the same name, and returns false when there is none. InstanceId is accepted
        /// without being copied, so the load loop never reports it as obsolete.
        /// </summary>
        static private bool SetPropertyValue(List<Property> properties, Property prop)
        {
            if (prop.Name == "InstanceId")
            {
                return true;
            }
            foreach (Property p in properties)
            {
                if (p.Name == prop.Name)
                {
                    p.Pairs = prop.Pairs;
                    p.DelayWidth = prop.DelayWidth;
                    p.Hidden = prop.Hidden;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the string Value of the first property with the given name; it returns false and
        /// changes nothing when no name matches.
        /// </summary>
        static private bool SetPropertyValue(List<Property> properties, string propName, string propValue)
        {
            foreach (Property p in properties)
            {
                if (p.Name == propName)
                {
                    p.Value = propValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear search by name; returns the first match or null.
        /// </summary>
        static private Property GetProperty(List<Property> properties, string propName)
        {
            foreach (Property p in properties)
            {
                if (p.Name == propName)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by name only, so a saved property counts as present even if its type or value
        /// range has changed.
        /// </summary>
        static private bool HasProperty(List<Property> properties, Property prop)
        {
            foreach (Property p in properties)
            {
                if (p.Name == prop.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The match is on FullName. A node with that name that is not a JaltetroSymbol gives null.
        /// </summary>
        static private JaltetroSymbol FindSymbol(JaltetroDiagram diagram, string component)
        {
            // This is a linear scan that returns at the first name match. Only nodes already
            // appended to the model can be found, so the symbol loop must finish before links are
            // resolved.
            Syncfusion.Windows.Forms.Diagram.NodeCollection nodes = diagram.Model.Nodes as Syncfusion.Windows.Forms.Diagram.NodeCollection;
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i].FullName == component)
                    {
                        JaltetroSymbol jaltetroSymbol = nodes[i] as JaltetroSymbol;
                        return jaltetroSymbol;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Port FullName values look like "Model.Symbol.Port", the same form GeneratePfsXml saves.
        /// The result is null when the symbol has no such port.
        /// </summary>
        static private Syncfusion.Windows.Forms.Diagram.Port FindPort(JaltetroSymbol symbol, string portName)
        {
            foreach (Port p in symbol.Ports)
            {
                if (p.FullName == portName)
                {
                    return p;
                }
            }
            return null;
        }

        /// Deserialize the information from a Xml format to initialize the Symbols and Links within diagram.

        public void LoadPfsXml(JaltetroDiagram diagram, ProcessFlowStructure pfs)
        {
            try
            {
                // The per-target rewrite runs on every file before the version check, because it
                // depends on the saved application symbol and not on the version.
                FixOldPfwComponentsPerFramework(pfs);

                // If second build value is single digits, convert component IDs to
                // match new naming conventions.
                int difference = pfs.VersionNumber.CompareTo("001.045.000.000");
                if (difference <= 0)
                {
                    FixOldPfwComponents(pfs);
                }

                // The flag stays true until the end of the try block. If an exception occurs, it
                // is not reset.
                diagram.Model.LoadingPfwFile = true;

                // Set Bounds and Header & Footer text.
                diagram.Model.Bounds = pfs.Model.Bounds;
                diagram.Model.HeaderText.Left = pfs.Model.HeaderLeft;
                diagram.Model.HeaderText.Center = pfs.Model.HeaderCenter;
                diagram.Model.HeaderText.Right = pfs.Model.HeaderRight;
                diagram.Model.FooterText.Left = pfs.Model.FooterLeft;
                diagram.Model.FooterText.Center = pfs.Model.FooterCenter;
                diagram.Model.FooterText.Right = pfs.Model.FooterRight;

                // Set Design and Run Mode background colors.
                diagram.Model.BackgroundColors.EditMode = Color.FromName(pfs.Model.EditColor);
                diagram.Model.BackgroundColors.RunMode = Color.FromName(pfs.Model.RunColor);

                // Set sample rates.
                diagram.Model.InitSampleRates = true;
                diagram.Model.CurrentRate = pfs.Model.CurrentRate;
                diagram.Model.SampleRates.Sample8 = pfs.Model.Rate8;
                diagram.Model.SampleRates.Sample12 = pfs.Model.Rate12;
                diagram.Model.SampleRates.Sample16 = pfs.Model.Rate16;
                diagram.Model.SampleRates.Sample24 = pfs.Model.Rate24;
                diagram.Model.SampleRates.Sample32 = pfs.Model.Rate32;
                diagram.Model.SampleRates.Sample44 = pfs.Model.Rate44;
                diagram.Model.SampleRates.Sample48 = pfs.Model.Rate48;
                diagram.Model.SampleRates.Sample88 = pfs.Model.Rate88;
                diagram.Model.SampleRates.Sample96 = pfs.Model.Rate96;
                diagram.Model.SampleRates.Sample176 = pfs.Model.Rate176;
                diagram.Model.SampleRates.Sample192 = pfs.Model.Rate192;

                // Set banking options.
                diagram.Model.Bank8Khz = pfs.Model.Bank8Khz;
                diagram.Model.Bank12Khz = pfs.Model.Bank12Khz;
                diagram.Model.Bank16Khz = pfs.Model.Bank16Khz;
                diagram.Model.Bank24Khz = pfs.Model.Bank24Khz;
                diagram.Model.Bank32Khz = pfs.Model.Bank32Khz;
                diagram.Model.Bank48Khz = pfs.Model.Bank48Khz;
                // Set BEQ & DRC & Enhanced 2-band DRC Enables
                diagram.Model.Surround        = pfs.Model.Surround;
                diagram.Model.BassBoost       = pfs.Model.BassBoost;
                diagram.Model.TwoBandDrc      = pfs.Model.TwoBandDRC;
                diagram.Model.EnhancedTwoBand = pfs.Model.EnhancedTwoBand;

                FixModelProperties(diagram.Model, pfs);
                diagram.Model.InitSampleRates = false;

                // Create a list of nodes to be processed prior to links, else, 
                // they'll be null due to the different node types.
                ArrayList nodes = new ArrayList();

                // Process the nodes in the Xml file to create the symbols.
                foreach (StructureNode sNode in pfs.SymbolNodes)
                {
                    // A component ID that the symbol model table does not know is dropped with an
                    // error message. Any saved link that refers to it then fails its FindSymbol
                    // lookup and is dropped as well.
                    if(!Jaltetro.mainForm.SymbolModelTable.ContainsKey(sNode.ComponentId))
                    {
                        Jaltetro.mainForm.ShowOutputWindow(true);
                        Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid component: {0}\n", sNode.ComponentId));
                        continue;
                    }
                    
                    // A key that exists but maps to null stops the whole load. Modified is cleared
                    // first, and the exception is printed and rethrown by the outer catch.
                    SymbolModel model = Jaltetro.mainForm.SymbolModelTable[sNode.ComponentId];
                    if (model == null)
                    {
                        diagram.Model.Modified = false;
                        throw new System.ArgumentException(string.Format("{0} :Invalid .pfw file: symbol model is null.\n", sNode.ComponentId));
                    }
                    
                    // CreateSymbol gives an empty symbol; GetComponent inside the try fills it
                    // from the component ID, and any exception there drops just this node with a
                    // message.
                    JaltetroSymbol symbol = (JaltetroSymbol)model.CreateSymbol(); // create blank stub symbol

                    try
                    {
                        // Now fill in stub symbol with component information
                        symbol.GetComponent(sNode.ComponentId);
                    }
                    catch (Exception )
                    {
                        //remove invalid entries
                        Jaltetro.mainForm.ShowOutputWindow(true);
                        Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid component: {0}\n", sNode.ComponentId));
                        continue;
                    }
                    symbol.GetComponent(sNode.ComponentId); //But component is not fully populated yet
                    // The colour is stored by name, so Color.FromName restores named colours. A
                    // name it doesn't recognise yields a colour with all zero components.
                    symbol.X = sNode.X_coordinate;
                    symbol.Y = sNode.Y_coordinate;
                    symbol.FillColor = Color.FromName(sNode.FillColor);

                    // Fix for Sigma 40 component upgrade
                    FixChannelProperties(pfs, symbol, sNode.DesignProperties);

                    // Set new restored values before restoring Property values
                    FixSymbolProperties(sNode, pfs.VersionNumber);

                    // Since ComponentId no longer contains version information me must compensate
                    foreach (Property p in sNode.DesignProperties)
                    {
                        // Fixup used for Sigma 40 component upgrade
                        if (!SetPropertyValue(symbol.Component.DesignProperties, p))
                        {
                            // A saved design property that the component no longer has is reported
                            // and skipped. For files older than the channel-property cutoff, this
                            // includes the old Channels entry, because FixChannelProperties has
                            // already removed it from the component.
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowMessage(string.Format("Removing obsolete property: {0} from {1}\n", p.Name, sNode.LabelText));
                        }
                    }
                    // Runtime properties follow the same rule. Any values FixSymbolProperties
                    // changed in the node a step earlier are the ones copied here.
                    foreach (Property p in sNode.RuntimeProperties)
                    {
                        // Fixup used for Sigma 40 component upgrade
                        if (!SetPropertyValue(symbol.Component.RuntimeProperties, p))
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowMessage(string.Format("Removing obsolete property: {0} from {1}\n", p.Name, sNode.LabelText));
                        }
                    }
                    // Save any updated design properties to temp collection before restore
                    foreach (Property p in symbol.Component.I2CProperties)
                    {
                        // Records the component's own I2C values before the saved ones overwrite
                        // them, keyed by property name.
                        symbol.I2CDefaultAddresses.Add(p.Name, p.Value);
                    }
                    // A saved I2C property is applied only when the component still has it and the
                    // saved copy is not marked ReadOnly; read-only ones keep the component's
                    // value.
                    foreach (Property p in sNode.I2CProperties)
                    {
                        if(!HasProperty(symbol.Component.I2CProperties,p))
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowMessage(string.Format("Removing obsolete property: {0} from {1}\n", p.Name, sNode.LabelText));
                        }
                        else if(!p.ReadOnly)
                        {
                            SetPropertyValue(symbol.Component.I2CProperties,p);
                        }
                    }
                    // FixI2CProperties reads I2C address values stored among the saved design
                    // properties. It also swaps the node's design list for one without them, which
                    // affects only later readers of sNode, since the design properties have
                    // already been applied above.
                    FixI2CProperties(symbol, sNode);

                    // Fix LabelText and InstanceName to handle invalid containt markup symbols.
                    sNode.LabelText = FixLabelText(sNode.LabelText);
                    // When cleaning the label changed it, every link that names the old instance
                    // is updated to the new label. Port names get the same change in their middle
                    // segment. For example, "Model.3 Vol.Left1_In" becomes
                    // "Model._3_Vol.Left1_In".
                    if (sNode.InstanceName != sNode.LabelText)
                    {
                        foreach (StructureLink link in pfs.LinkNodes)
                        {
                            // Substring(6) drops the six-character "Model." prefix that FindSymbol
                            // names carry. It assumes every stored symbol name has at least that
                            // length.
                            if(link.DrawEndSymbol != null && link.DrawEndSymbol.Substring(6) == sNode.InstanceName)
                            {
                                link.DrawEndSymbol = "Model." + sNode.LabelText;
                            }
                            if(link.DrawStartSymbol != null && link.DrawStartSymbol.Substring(6) == sNode.InstanceName)
                            {
                                link.DrawStartSymbol = "Model." + sNode.LabelText;
                            }
                            if (link.ToSymbol != null && link.ToSymbol.Substring(6) == sNode.InstanceName)
                            {
                                link.ToSymbol = "Model." + sNode.LabelText;
                            }
                            if (link.FromSymbol != null && link.FromSymbol.Substring(6) == sNode.InstanceName)
                            {
                                link.FromSymbol = "Model." + sNode.LabelText;
                            }
                            if (link.DrawStartPort != null)
                            {
                                // Port names are split on '.', and the middle part is taken as the
                                // symbol name; a name with fewer than two dots fails here.
                                String[] strings = link.DrawStartPort.Split('.');
                                if (strings[1] == sNode.InstanceName)
                                {
                                    link.DrawStartPort = string.Format("{0}.{1}.{2}", strings[0], sNode.LabelText, strings[2]);
                                }
                            }
                            if (link.DrawEndPort != null)
                            {
                                String[] strings = link.DrawEndPort.Split('.');
                                if (strings[1] == sNode.InstanceName)
                                {
                                    link.DrawEndPort = string.Format("{0}.{1}.{2}", strings[0], sNode.LabelText, strings[2]);
                                }
                            }
                            if (link.ToPort != null)
                            {
                                String[] strings = link.ToPort.Split('.');
                                if (strings[1] == sNode.InstanceName)
                                {
                                    link.ToPort = string.Format("{0}.{1}.{2}", strings[0], sNode.LabelText, strings[2]);
                                }
                            }
                            if (link.FromPort != null)
                            {
                                String[] strings = link.FromPort.Split('.');
                                if (strings[1] == sNode.InstanceName)
                                {
                                    link.FromPort = string.Format("{0}.{1}.{2}", strings[0], sNode.LabelText, strings[2]);
                                }
                            }
                        }
                    }

                    // DAP #9594
                    // Movement of symbols in the diagram during export, import and reallocate I2C addresses
                    // Prevents this issue when the symbols are loaded
                    symbol.EditStyle.AllowMove = false;

                    // Use struct to create list.
                    nodeInfo ni;
                    // Both labelText and instName hold the cleaned label. The name check in the
                    // append loop therefore compares the symbol's current name against this label.
                    ni.symbol = symbol;
                    ni.labelText = sNode.LabelText;
                    ni.instName = sNode.LabelText;//Bug fix: Since the componenent LabelText is set after AllocateAddress, it reset the addresses.
                    ni.aliasOf = sNode.AliasOf;
                    nodes.Add(ni);
                }

                // Insure that all framework components are moved to the beginning of the node list.
                int index = -1;
                // Only the first node whose component has the "Framework" Singleton is moved, and
                // only if it is not already first. An index of -1 (none found) or 0 leaves the
                // list as it is.
                nodeInfo framework = new nodeInfo();
                foreach (nodeInfo n in nodes)
                {
                    if (n.symbol.Component.Singleton == "Framework")
                    {
                        index = nodes.IndexOf(n);
                        framework = n;
                        break;
                    }
                }
                if (index > 0)
                {
                    nodes.RemoveAt(index);
                    nodes.Insert(0, framework);
                }

                // Add all symbols to the new diagram and allocate I2C addresses.
                foreach (nodeInfo n in nodes)
                {
                    // A symbol whose name differs from its saved label is renamed before it is
                    // appended.
                    if(n.symbol.Name != n.instName)
                    {
                        n.symbol.Name = n.labelText; // Name change must be done before appending the symbols to the node, or else connection line positions will be incorrect.
                    }
                    diagram.Model.AppendChild(n.symbol);
                    //M is always 1 since MaxI2CAddressIndex=1 and is legacy code buut not removed because this also sets the StaticAddresses to used to prevent
                    //other address from using this slot. It would necessary to add a "SetUsed" method in StaticAddressAllocator.
                    // This section allocates and reallocates the addresses used by the symbols and sets them to read only.
                    if (n.aliasOf == "None" || n.aliasOf=="")
                    {
                        // Addresses are allocated only for symbols whose saved alias is "None" or
                        // empty; aliased symbols and a null alias get none.
                        n.symbol.Model.I2CAllocator.AllocateAddresses(n.symbol, 1/*M*/, 256/*QTY*/);
                    }
                }

                // This section reallocates the dynamic addresses with the newly read information.
                foreach (JaltetroSymbol jaltetroSymbol in allocateDataStartAddressList)
                {
                    // For each queued symbol, the allocator is asked for a data block start under
                    // the key "InstanceId#DSPDataBlockStart1", and the result is written back
                    // through PropertyAccess. This can only run after all symbols have their
                    // addresses.
                    int dataStart;
                    // This code id for reading the values of a pfs file
                    jaltetroSymbol.Model.I2CAllocator.GetDataBlockStartAddress(2, out dataStart, string.Format("{0}#{1}", jaltetroSymbol.InstanceId, "DSPDataBlockStart1"));
                    PropertyAccess pa = new PropertyAccess(jaltetroSymbol.Model);
                    pa.SetPropertyValue(jaltetroSymbol.InstanceId, "DSPDataBlockStart1", dataStart.ToString());
                }

                // On change name and AliasOf contain the same name for all nodes add a new Alias to know which one is
                // the Master node.  Change (empty) dynamic address of aux addresses to match matser ones.
                foreach (nodeInfo n in nodes)
                {
                    //Special case for node2delay component which has alias names from older pfw files.
                    if (n.instName.Contains("Delay"))
                    {
                        // Any node whose cleaned label contains "Delay" has its alias reset to
                        // "None" whatever was saved; the rest get the saved alias back.
                        n.symbol.AliasOf = "None";
                    }
                    else
                    {
                        n.symbol.AliasOf = n.aliasOf;
                    }
                }

                // Read in links and create them in Gui.
                foreach (StructureLink sLink in pfs.LinkNodes)
                {
                    // Each saved link becomes a multi-segment JaltetroLink rebuilt from its saved
                    // points and connected through a LinkCmd.
                    LinkCmd oCmd = new LinkCmd();
                    JaltetroLink newLink = new JaltetroLink(Syncfusion.Windows.Forms.Diagram.Link.Shapes.MultipleSegmentLine,
                                                  sLink.Points);
                    // Set disconnected endpoint used for drawing purposes.
                    if (sLink.DrawStartPort != null)
                    {
                        // Saved drawing endpoints take priority over the To/From names. Both
                        // symbols must be found, otherwise the link is dropped with a message that
                        // names whichever end was found.
                        JaltetroSymbol drawToSymbol = FindSymbol(diagram, sLink.DrawEndSymbol);
                        JaltetroSymbol drawFromSymbol = FindSymbol(diagram, sLink.DrawStartSymbol);
                        if (drawToSymbol == null && drawFromSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link\n"));
                            continue;
                        }
                        else if (drawToSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link from {0}\n", drawFromSymbol.InstanceId));
                            continue;
                        }
                        else if (drawFromSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link to {0}\n", drawToSymbol.InstanceId));
                            continue;
                        }
                        // FindPort can return null when the port name no longer exists on the
                        // symbol; the null is passed to the command unchanged.
                        oCmd.SourcePort = FindPort(drawFromSymbol, sLink.DrawStartPort);
                        oCmd.TargetPort = FindPort(drawToSymbol, sLink.DrawEndPort);
                    }
                    else
                    {
                        // Without drawing endpoints, the link's source is its saved From end and
                        // its target its saved To end.
                        JaltetroSymbol toSymbol = FindSymbol(diagram, sLink.ToSymbol);
                        JaltetroSymbol fromSymbol = FindSymbol(diagram, sLink.FromSymbol);
                        if (toSymbol == null && fromSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link\n"));
                            continue;
                        }
                        else if (toSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link from {0}\n", fromSymbol.InstanceId));
                            continue;
                        }
                        else if (fromSymbol == null)
                        {
                            Jaltetro.mainForm.ShowOutputWindow(true);
                            Jaltetro.mainForm.PrintOutputWindowError(string.Format("Removing invalid link to {0}\n", toSymbol.InstanceId));
                            continue;
                        }
                        oCmd.SourcePort = FindPort(fromSymbol, sLink.FromPort);
                        oCmd.TargetPort = FindPort(toSymbol, sLink.ToPort);
                    }

                    // Set link colors and width.
                    if (!string.IsNullOrEmpty(sLink.Surround))
                    {
                        // Colour types saved as null or empty leave the new link's defaults in
                        // place.
                        newLink.Surround = newLink.convertString2LinkColorType(sLink.Surround);
                    }
                    
                    if (!string.IsNullOrEmpty(sLink.BassBoost))
                    {
                        newLink.BassBoost = newLink.convertString2LinkColorType(sLink.BassBoost);
                    }
                    if (!string.IsNullOrEmpty(sLink.TwoBandDRC))
                    {
                        newLink.TwoBandDrc = newLink.convertString2LinkColorType(sLink.TwoBandDRC);
                    }
                    // As with symbols, the line colour is restored through Color.FromName.
                    newLink.LineColor = Color.FromName(sLink.LineColor);
                    newLink.LineWidth = sLink.LineWidth;

                    // Need to cast from 'link' class to 'connection' before appending to the
                    // diagram model because the new drop behaviors define 'appendchild' in several.
                    oCmd.Link = newLink;
                    diagram.Model.getLinks().Add(newLink);
                    diagram.Controller.ExecuteCommand(oCmd);
                }

                // Create remaining non-link nodes now that their parent nodes have all been created.
                foreach (StructureImage sImage in pfs.ImageNodes)
                {
                    // Create bitmap stream.
                    XmlSerializer slRead = new XmlSerializer(typeof(byte[]));
                    // XmlResolver is set to null so the reader resolves no external resources
                    // while reading the stored bitmap text.
                    XmlTextReader xtrRead = new XmlTextReader(new StringReader(sImage.BitmapImage));
                    xtrRead.XmlResolver = null;
                    // The text is deserialized back into the BMP byte array and decoded. The node
                    // then receives a new Bitmap copied from that image.
                    System.Drawing.Image image = new Bitmap(new MemoryStream((byte[])slRead.Deserialize(xtrRead)));
                    BitmapNode newNode = new BitmapNode(new Bitmap(image), sImage.Bounds);
                    diagram.Model.AppendChild(newNode);
                    xtrRead.Close();
                }
                foreach (StructureRichText sText in pfs.TextNodes)
                {
                    // The node is built from the saved RTF, and name, text, bounds and background
                    // are set before it is appended. The border settings are applied after the
                    // append.
                    RichTextNode newNode = new RichTextNode(sText.Rtf);
                    newNode.Name = sText.Name;
                    newNode.Text = sText.Text;
                    newNode.Bounds = sText.Bounds;
                    newNode.BackgroundColor = Color.FromName(sText.BackgroundColor);
                    diagram.Model.AppendChild(newNode);
                    newNode.BorderStyle.BorderColor = Color.FromName(sText.BorderColor);
                    newNode.BorderStyle.BorderWidth = sText.BorderWidth;
                    newNode.BorderStyle.ShowBorder = sText.ShowBorder;
                }

                // Link colours and widths are recalculated once, after every link exists, so this
                // runs only after the link loop.
                diagram.Model.setLinkColorAndWidth();

                // Modified is cleared last, after every append and command of the load, and then
                // the loading flag is reset.
                diagram.Model.Modified = false;
                diagram.Model.LoadingPfwFile = false;
            }
            catch (Exception e)
            {
                // The message is shown to the user, and throw; rethrows the same exception with
                // its stack trace to the caller.
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowError(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the target of the first symbol node whose SymbolModel is one of the four listed
        /// application models; when none matches, the result is Unknown.
        /// </summary>
        private static CalteZa.Common.Enums.TargetType GetTargetType(ProcessFlowStructure pfs)
        {
            foreach (StructureNode node in pfs.SymbolNodes)
            {
                switch (node.SymbolModel)
                {
                    case "AudioApp":
                        return CalteZa.Common.Enums.TargetType.TAS3108;
                    case "TAS3204AudioApp":
                        return CalteZa.Common.Enums.TargetType.TAS3204;
                    case "TAS3208AudioApp":
                        return CalteZa.Common.Enums.TargetType.TAS3208;
                    case "TAS3308AudioApp":
                        return CalteZa.Common.Enums.TargetType.TAS3308;
                    default:
                        break;
                }
            }
            return CalteZa.Common.Enums.TargetType.Unknown;
        }

        /// <summary>
        /// Only files whose application symbol maps to one of the two listed targets are changed;
        /// for any other target, this method does nothing.
        /// </summary>
        static private void FixOldPfwComponentsPerFramework(ProcessFlowStructure pfs)
        {
            CalteZa.Common.Enums.TargetType targetTypePfs = GetTargetType(pfs);

            switch (targetTypePfs)
            {
                case CalteZa.Common.Enums.TargetType.TAS3208:
                case CalteZa.Common.Enums.TargetType.TAS3308:
                    // For PFW file saved with TAS3308 JALTETRO version 1.72.4b6 (or before),
                    // update old delay components 2DelayIn and 2DelayOut to have the same renaming scheme as the
                    // newer PFW file.
                    foreach (StructureNode node in pfs.SymbolNodes)
                    {
                        switch (node.ComponentId)
                        {
                            // The old delay component ID is switched to the new symbol model and
                            // ID. A label starting with "Delay" in any case, compared with the
                            // current culture because the culture argument is null, gets the new
                            // prefix; any other label is kept.
                            case "Delay_TI_v1":
                                node.SymbolModel = "TAS2Delay";
                                node.ComponentId = "TAS2Delay_TI_v1";
                                if (node.LabelText.StartsWith("Delay", true, null))
                                {
                                    node.LabelText = "TAS2" + node.LabelText;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        static private void FixOldPfwComponents(ProcessFlowStructure pfs)
        {
            // The digit match is computed for every node but only consulted in the first case.
            String pattern = @"\d";
            Regex re = new Regex(pattern);

            foreach (StructureNode node in pfs.SymbolNodes)
            {
                // LabelText.ToString() throws on a null label, so every saved node must have one.
                Match m = re.Match(node.LabelText.ToString());

                // Fix SymbolName/ComponentID/LabelText. Begin with proper pattern matching.
                switch (node.ComponentId)
                {
                    
                    // Each old ID gets the new component ID and symbol model. A label starting
                    // with the old four-character prefix has those characters replaced, and the
                    // rest of the label is kept.
                    case "3204ADCIn_TI_v1":
                        node.ComponentId = "TAS3204ADCIn_TI_v1";
                        node.SymbolModel = "TAS3204ADCIn";
                        if (m.Success)
                        {
                            if (node.LabelText.StartsWith("3204"))
                            {
                                node.LabelText = "TAS3204" + node.LabelText.Substring(4);
                            }
                        }
                        break;
                    case "3204AudioApp_TI_v1":
                        node.ComponentId = "TAS3204AudioApp_TI_v1";
                        node.SymbolModel = "TAS3204AudioApp";
                        if (node.LabelText.StartsWith("3204"))
                        {
                            node.LabelText = "TAS3204" + node.LabelText.Substring(4);
                        }
                        break;
                    case "3204DACOut_TI_v1":
                        node.ComponentId = "TAS3204DACOut_TI_v1";
                        node.SymbolModel = "TAS3204DACOut";
                        if (node.LabelText.StartsWith("3204"))
                        {
                            node.LabelText = "TAS3204" + node.LabelText.Substring(4);
                        }
                        break;
                    case "3204DigIn_TI_v1":
                        node.ComponentId = "TAS3204DigIn_TI_v1";
                        node.SymbolModel = "TAS3204DigIn";
                        if (node.LabelText.StartsWith("3204"))
                        {
                            node.LabelText = "TAS3204" + node.LabelText.Substring(4);
                        }
                        break;
                    case "3204DigOut_TI_v2":
                        node.ComponentId = "TAS3204DigOut_TI_v2";
                        node.SymbolModel = "TAS3204DigOut";
                        if (node.LabelText.StartsWith("3204"))
                        {
                            node.LabelText = "TAS3204" + node.LabelText.Substring(4);
                        }
                        break;
                    // Two cases map a saved ID to a lower-numbered ID; these files are loaded as
                    // that component version.
                    case "TAS3208Volume_TI_v4":
                        node.ComponentId = "Volume_TI_v3";
                        node.SymbolModel = "Volume";
                        if (node.LabelText.StartsWith("3208"))
                        {
                            node.LabelText = "TAS3208" + node.LabelText.Substring(4);
                        }
                        break;
                    case "TAS3208AudioApp_TI_v6":
                        node.ComponentId = "TAS3208AudioApp_TI_v5";
                        node.SymbolModel = "TAS3208AudioApp";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Any character outside letters, digits and underscore becomes '_', and a leading digit
        /// gets a '_' prefix. For example, "3 Band-EQ" becomes "_3_Band_EQ". An empty label makes
        /// label[0] throw.
        /// </summary>
        static private string FixLabelText(string label)
        {
            label = Regex.Replace(label, "[^0-9a-zA-Z_]", "_");
            string pattern = @"\d";
            Regex re = new Regex(pattern);
            Match m = re.Match(label[0].ToString());

            if (m.Success)
            {
                label = "_" + label;
            }
            return label;
        }

        static private void FixModelProperties(JaltetroModel m, ProcessFlowStructure pfs)
        {
        }

        /// <summary>
        /// The first pattern matches indexed address names such as "I2CAddress1" or
        /// "DSPCoefBlockStart12"; the second matches the same names with no index. Both are
        /// anchored to the whole name.
        /// </summary>
        static Regex i2cRegEx = new Regex(@"^I2CAddress\d+$|^DSPCoefBlockStart\d+$|^DSPDataBlockStart\d+$",
                                          RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        static Regex i2cRegExFixup = new Regex(@"^I2CAddress$|^DSPCoefBlockStart$|^DSPDataBlockStart$",
                                               RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Moves any I2C address values that were stored among the saved design properties onto the
        /// symbol's I2C properties, and leaves the node with only its remaining design properties.
        /// It also queues a symbol of the tone component whose data block start is zero.
        /// </summary>
        private void FixI2CProperties(JaltetroSymbol sym, StructureNode node)
        {
            // First Fixup
            // Legacy files will only have properties without indexed address pattern in DesignProperties
            // New deployed jaltetro files will have properties with indexed patterns in the logical place
            // All new files should process only the indexed patterns assuming the DAP structure is correct

            // Must remove properties in DesignProperties if they are indexed infavor of I2CProperties
            List<Property> ro_data_properties = new List<Property>();
            // Indexed names are copied to the I2C property of the same name. Unindexed names go to
            // index 1, so "I2CAddress" fills "I2CAddress1". All other properties are kept.
            foreach (Property design in node.DesignProperties)
            {
                if (i2cRegEx.Match(design.Name).Success)
                {
                    // Restore the I2C Emulation Property from the saved value
                    foreach (Property p in sym.Component.I2CProperties)
                    {
                        if (design.Name == p.Name) p.Value = design.Value;
                    }
                }
                // Fixup for pre 013.pfw files
                else if (i2cRegExFixup.Match(design.Name).Success)
                {
                    foreach (Property p in sym.Component.I2CProperties)
                    {
                        if (p.Name == design.Name + "1") p.Value = design.Value;
                    }
                }
                else
                {
                    ro_data_properties.Add(design);
                }
            }
            // Replacing the list removes every address-style entry from the node's design
            // properties.
            node.DesignProperties = ro_data_properties;

            // Second Fixup
            // The pre-013 working DSPDataBlockStart1 software value 0 may carry through to a newer 013.pfw file.  
            // If this issue is == 0 we need to fixup use the Design Time defined address
            if (node.ComponentId == "Tone_TI_v3")
            {
                // Only the first-index data and coefficient block properties are checked.
                Property dataProp = null;
                Property coefProp = null;
                foreach (Property p in sym.Component.I2CProperties)
                {
                    if (p.Name == "DSPDataBlockStart1") dataProp = p;
                    else if (p.Name == "DSPCoefBlockStart1") coefProp = p;
                }
                // A data block start saved as "0" clears the coefficient start to "0" too, and
                // queues the symbol so LoadPfsXml assigns a new data start after normal
                // allocation.
                if (dataProp != null && dataProp.Value == 0.ToString())
                {
                    if(coefProp != null) coefProp.Value = 0.ToString();
                    allocateDataStartAddressList.Add(sym);
                }
            }

        }

        /// <summary>
        /// Fixes the symbol properties.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="version">The version.</param>
        static private void FixSymbolProperties(StructureNode node, string version)
        {
            // Note: Get old properties before initializing the symbols
            // Note: Set Runtime Properties since they are always valid/required at symbol creation
            // Note: Initializer properties are not valid after creation time
            if (node != null)
            {

                switch (node.ComponentId)
                {

                    case "Tone_TI_v3":
                        // Only tone nodes from files at or below this version string are changed;
                        // string order matches version order because of the zero padding.
                        if (version.CompareTo("001.069.001.003") <= 0)
                        {
                            // Bass is divided by 2.0 using DapLongFixed arithmetic and turned back
                            // into a DapLongFixed through its string form. Its delta becomes 0.5,
                            // and the matching design step is set to Convert.ToString(0.5). Treble
                            // below is treated the same way.
                            Property bass = GetProperty(node.RuntimeProperties, "Bass");
                            long bassVal = new DapLongFixed(bass.Value) / new DapLongFixed("2.0");
                            DapLongFixed rNew = new DapLongFixed(bassVal.ToString());

                            Property treble = GetProperty(node.RuntimeProperties, "Treble");
                            long trebleVal = new DapLongFixed(treble.Value) / new DapLongFixed("2.0");
                            DapLongFixed lNew = new DapLongFixed(trebleVal.ToString());

                            SetPropertyValue(node.RuntimeProperties, "Bass", rNew.ToString());
                            if (bass!=null)
                            {
                                bass.DapLongDelta = new DapLongFixed("0.5");
                            }
                            SetPropertyValue(node.RuntimeProperties, "Bass", rNew.ToString());
                            // The step properties are written as strings into the node's design
                            // list, so they reach the symbol through the usual restore loop.
                            SetPropertyValue(node.DesignProperties, "BassStep", Convert.ToString(0.5));

                            SetPropertyValue(node.RuntimeProperties, "Treble", lNew.ToString());
                            if (treble != null)
                            {
                                treble.DapLongDelta = new DapLongFixed("0.5");
                            }
                            SetPropertyValue(node.RuntimeProperties, "Treble", lNew.ToString());
                            SetPropertyValue(node.DesignProperties, "TrebleStep", Convert.ToString(0.5));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void FixChannelProperties(ProcessFlowStructure pfs, JaltetroSymbol sym, List<Property> designProps)
        {
            //Sigma40 and later component versions have input and output channel properties versus the legacy single channel property
            if (pfs.VersionNumber.CompareTo("001.074.002.001") < 0)
            {
                // Supported components have their special input and output channel list
                ComponentChannels chanlists = new ComponentChannels();

                // Grab restored properties from symbol stub
                Property InputChannels = null;
                Property OutputChannels = null;
                Property Channels = null;

                // The loop has no break, so if a name appears more than once, the last matching
                // property wins.
                for (int i = 0; i < sym.Component.DesignProperties.Count; i++)
                {
                    if (sym.Component.DesignProperties[i].Name == "InputChannels")
                    {
                        InputChannels = sym.Component.DesignProperties[i];
                    }
                    else if (sym.Component.DesignProperties[i].Name == "OutputChannels")
                    {
                        OutputChannels = sym.Component.DesignProperties[i];
                    }
                }


                // The saved Channels property is copied, not referenced, so the later removal from
                // the component doesn't affect it.
                foreach (Property p in designProps) //from the old *.pfw file
                {
                    if (p.Name == "Channels")
                    {
                        Channels = new Property();
                        Channels.CopyValues(p);
                    }
                }
                
                // Restore logic
                if (InputChannels != null)
                {
                    // Supported components have their special input and output channel list
                    if (chanlists.InputChannelList.Contains(sym.Component.ComponentId))
                    // This Component ID is in the input list so use this channel configuration
                    {
                        // Must ensure that enums match the data source otherwise invalid string crash could occure
                        if (Channels != null
                            && InputChannels.EnumNames.Contains(Channels.Value)
                           )
                        {
                            // The saved value is used only for components in the input channel
                            // list, and only when it is one of InputChannels' enum names, so an
                            // unknown value keeps the component's default.
                            InputChannels.Value = Channels.Value;
                        }
                    }
                }

                // Note: OutputChannels must be copied from InputChannels if a true symmetic component
                // Extension to symmetric component type.
                // Some true symmetic components have an independent restore behavior link
                //  PEQ_n_EQParamFast_VM_TI_v1,EQParamFast_TI_v2
                // Some true symmetic components still use the OutputChannels property
                // HP_n_CrossoverParamFast_VM_TI_v1,CrossoverParamFast_TI_v1
                if (OutputChannels != null)
                {
                    // A symmetric component copies the output count from the input value just set;
                    // only non-symmetric components in the output list take the saved Channels
                    // value.
                    if (sym.Component.Symmetric && InputChannels!=null)
                    {
                        // Symmetric components do not need version support via the CondProperty.
                        if (InputChannels != null)
                        {
                            OutputChannels.Value = InputChannels.Value;
                        }
                    }
                    else
                    {

                        if (chanlists.OutputChannelList.Contains(sym.Component.ComponentId))
                        // This Component ID is in the output list so use this channel configuration
                        {
                            // Must ensure taht enums match the data source otherwise invalid string crash could occure
                            if (Channels != null
                                && OutputChannels.EnumNames.Contains(Channels.Value)
                               )
                            {
                                OutputChannels.Value = Channels.Value;
                            }
                        }
                    }

                }

                //  Legacy input and output properties were not valid in some cases like some Audio App (CrossoverParamFast_VM_TI_v1)
                if (InputChannels == null)
                {
                    // A component with no InputChannels gets a new enum property with the value
                    // "1", reported as an error, and added to the component's design properties.
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError(string.Format("{0}: InputChannels property not found. Setting InputChannels to default values. ", sym.InstanceId));

                    //Note borrowed stock Channels Definition
                    InputChannels = new Property(Property.PropType.Enum);
                    InputChannels.Name = "InputChannels";
                    InputChannels.ReadOnly = false;
                    // Enum items 0 through 8 are added, which makes nine choices.
                    for (int i = 0; i <= 8; i++) InputChannels.AddEnumItem(i.ToString(), i);
                    // Default out channels to one, since the C Model only supports mono anyway
                    InputChannels.Value = 1.ToString();
                    // Add to builder component definition
                    sym.Component.DesignProperties.Add(InputChannels);
                }

                if (OutputChannels == null)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError(string.Format("{0}: OutputChannels property not found. Setting OutputChannels to default values. ", sym.InstanceId));

                    //Note borrowed stock Channels Definition
                    OutputChannels = new Property(Property.PropType.Enum);
                    OutputChannels.Name = "OutputChannels";
                    OutputChannels.ReadOnly = false;
                    for (int i = 0; i <= 8; i++) OutputChannels.AddEnumItem(i.ToString(), i);
                    // Default out channels to one, since the C Model only supports mono anyway
                    OutputChannels.Value = 1.ToString();
                    // Add to builder component definition
                    sym.Component.DesignProperties.Add(OutputChannels);
                }

                // We must remove the old Channels design property from the symbol if it exists since it is no longer valid.
                // Note this cleans up ComponentProperty Access calls as well
                Property chan = null;
                // The last Channels property found on the component is removed, so the restore
                // loop then reports the file's Channels entry as obsolete.
                foreach (Property p in sym.Component.DesignProperties)
                {
                    if (p.Name == "Channels")
                    {
                        chan = p;
                    }
                }
                if (chan != null)
                {
                    sym.Component.DesignProperties.Remove(chan);
                }

                // A saved Channels value on a component that is in neither channel list was not
                // applied anywhere, so the user is asked to check both new properties.
                if (Channels != null
                    &&!chanlists.InputChannelList.Contains(sym.Component.ComponentId)
                    && !chanlists.OutputChannelList.Contains(sym.Component.ComponentId) 
                   )
                {
                    // Always notify the user if the instance has an obsolete Channels property (support added 21/01/11)
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError(string.Format("{0}: Instance has obsolete Channels property. Verify the new InputChannel and OutputChannel property values.\n", sym.InstanceId));
                }
            }
        }
    }

}
