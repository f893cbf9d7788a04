/*
 * Round-trips a list of enum items to and from XML by implementing IXmlSerializable, so
 * XmlSerializer writes the root element and this class handles only the children. WriteXml emits
 * one pfc_enum_item element per entry, carrying the name, type and value attributes. ReadXml
 * rebuilds entries from those attributes and appends them to the existing list. A nested NUnit
 * fixture serializes three items to a file, reads them back and compares the results.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    [XmlRoot("pfc_enum_item_list")]
    public class PfcI2CEnumItemList : IXmlSerializable
    {
        /// <summary>
        /// Matches the XmlRoot name. The private constants are the element and attribute names used
        /// by both ReadXml and WriteXml, so both must change together.
        /// </summary>
        public const string XMLEnumItemList = "pfc_enum_item_list";
        private const string XMLEnumItem = "pfc_enum_item";
        private const string XMLEnumItemName = "name";
        private const string XMLEnumItemType = "type";
        private const string XMLEnumItemValue = "value";

        /// <summary>
        /// The List setter stores the caller's reference, so later changes made through either side
        /// are shared.
        /// </summary>
        private List<PfcI2CEnumItem> list;

        public PfcI2CEnumItemList()
        {
            list = new List<PfcI2CEnumItem>();
        }

        public List<PfcI2CEnumItem> List
        {
            get { return list; }
            set { list = value; }
        }

        #region IXmlSerializable Members
        /// <summary>
        /// IXmlSerializable permits a null schema here.
        /// </summary>
        public XmlSchema GetSchema() { return null; }
        /// <summary>
        /// Deserializes an XML document into the item list.
        /// </summary>
        /// <param name="reader">Input reader xml reader.</param>

        public void ReadXml(XmlReader reader)
        {
            // A self-closing list element has no end tag, so it is consumed in one call and the
            // list is left unchanged. The general path would wait for an EndElement that never
            // comes.
            if (reader.IsEmptyElement) reader.ReadElementString();
            else
            {
                reader.ReadStartElement();
                reader.MoveToContent();

                // Stops at the list's own end tag, so each branch below must advance the reader or
                // the loop would never end.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Any child element is read as an item; its name is not compared with
                    // pfc_enum_item.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        PfcI2CEnumItem item;
                        item = new PfcI2CEnumItem();
                        // GetAttribute returns null for a missing attribute, so absent attributes
                        // become null properties.
                        item.Name = reader.GetAttribute(XMLEnumItemName);
                        item.EnumType = reader.GetAttribute(XMLEnumItemType);
                        item.Value = reader.GetAttribute(XMLEnumItemValue);
                        // Items are appended, so reading into a list that already has entries
                        // keeps those entries.
                        List.Add(item);
                        // Consumes the whole item element and moves past it to the next node.
                        reader.ReadElementString();
                    }
                    else
                        reader.Skip();
                    // Skips whitespace and comments between items so the loop tests the next
                    // element or the end tag.
                    reader.MoveToContent();
                }
                // Consumes the closing tag so the caller resumes after the list.
                reader.ReadEndElement();
            }
        }
        /// <summary>
        /// Serializes the items in this class into XML.
        /// </summary>
        /// <param name="writer">Writer to serialize the XML to.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Writes only the children; for an empty list the root element is empty.
            foreach (PfcI2CEnumItem item in list)
            {
                writer.WriteStartElement(XMLEnumItem);
                writer.WriteAttributeString(XMLEnumItemName, item.Name);
                writer.WriteAttributeString(XMLEnumItemType, item.EnumType);
                writer.WriteAttributeString(XMLEnumItemValue, item.Value);
                writer.WriteEndElement();
            }
        }
        #endregion

        #region Unit Tests
        //This class is meant to be for unit testing only.
        [TestFixture]
        public class I2CEnumItemListTestFixture
        {
            private PfcI2CEnumItemList PfcEnumItemList;

            [Test]
            public void CreateTest()
            {
                PfcEnumItemList = new PfcI2CEnumItemList();
                Assert.IsNotNull(PfcEnumItemList);
            }

            [Test]
            public void SerializeTest()
            {
                PfcEnumItemList = new PfcI2CEnumItemList();
                PfcEnumItemList.List.Add(new PfcI2CEnumItem("little", "DapShort", "0.75"));
                PfcEnumItemList.List.Add(new PfcI2CEnumItem("medium", "DapShort", "0.50"));
                PfcEnumItemList.List.Add(new PfcI2CEnumItem("big", "DapShort", "0.25"));

                XmlSerializer serializer = new XmlSerializer(typeof(PfcI2CEnumItemList));
                // Writes to the working directory and overwrites the file on each run.
                TextWriter fs = new StreamWriter("i2c_enum_list.xml");
                serializer.Serialize(fs, PfcEnumItemList);
                fs.Close();

                FileStream fsR = new FileStream("i2c_enum_list.xml", FileMode.Open, FileAccess.Read);
                PfcI2CEnumItemList newEnumItemList = (PfcI2CEnumItemList)serializer.Deserialize(fsR);
                fsR.Close();

                //Check the item count and the first item
                Assert.AreEqual(PfcEnumItemList.list.Count, newEnumItemList.List.Count);
                // Only the first item is compared, so "little", "DapShort" and "0.75" must all
                // come back unchanged.
                Assert.AreEqual(PfcEnumItemList.List[0].Name, newEnumItemList.List[0].Name);
                Assert.AreEqual(PfcEnumItemList.List[0].Value, newEnumItemList.List[0].Value);
                Assert.AreEqual(PfcEnumItemList.List[0].EnumType, newEnumItemList.List[0].EnumType);
            }
        }
        #endregion
    }
}
