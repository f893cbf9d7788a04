/*
 * Keeps a lookup from port names to symbol names in a dictionary keyed by port, and reads and
 * writes it as mapping elements with port and symbol attributes. Lookup by port goes straight to
 * the dictionary, while lookup by symbol scans every entry. Both lookups return null when nothing
 * matches, and the fixture checks this along with an XmlSerializer round trip.
 */
using System.Xml.Serialization;
using NUnit.Framework;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Collections.Generic;

namespace CalteZa.Common {
	[XmlRoot("port_map")]
	public class PortMap : IXmlSerializable {
		private IDictionary<string, string> dict;
		
		#region Constructor
		
		public PortMap() {
			dict = new Dictionary<string, string>();
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// The dictionary is keyed by port, so Add("sam", "paul") stores paul -&gt; sam. A second
		/// Add with the same port throws from Dictionary.Add, while two ports may share one symbol.
		/// </summary>
		public void Add(string symbol, string port) {
			dict.Add(port, symbol);
		}
		
		public string GetSymbol(string port) {
			string portResult;
			if (dict.TryGetValue(port, out portResult)) {
				return portResult;
			} else {
				return null;
			}
		}
		
		/// <summary>
		/// This is a linear scan of the values. If several ports map to the same symbol, the one
		/// returned depends on the dictionary's enumeration order.
		/// </summary>
		public string GetPort(string symbol) {
			foreach (string port in dict.Keys) {
				if (dict[port] == symbol) {
					return port;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the keys, which Add fills with port names, into a new list, so changing the list
		/// leaves the map unchanged.
		/// </summary>
		public IList<string> GetSymbols() {
			IList<string> portMapKeyCopyResult = new List<string>();
			foreach (string portMapKeyCopy in dict.Keys) {
				portMapKeyCopyResult.Add(portMapKeyCopy);
			}
			return portMapKeyCopyResult;
		}
		
		#endregion
		
		#region IXmlSerializable Interface
		
		public XmlSchema GetSchema() {
			return null;
		}
		
		public void ReadXml(XmlReader reader) {
			if (reader.IsEmptyElement) {
				reader.Read();
				return;
			}
		
			reader.ReadStartElement();  // move past start element
		
			reader.MoveToContent();
			while (reader.NodeType != XmlNodeType.EndElement) {
				// Any child element is taken as a mapping, whatever its name, and
				// ReadElementString then consumes it through its end tag.
				if (reader.NodeType == XmlNodeType.Element) {
					string port = reader.GetAttribute("port");
					string symbol = reader.GetAttribute("symbol");
					// The indexer is used here, so a port repeated in the XML keeps its last
					// symbol instead of throwing as Add would.
					dict[port] = symbol;
					reader.ReadElementString();
				}
				else {
					reader.Skip();
				}
				
				reader.MoveToContent();
			}
			
			reader.ReadEndElement();  // move past end element
		}
		
		public void WriteXml(XmlWriter writer) {
			// Only the child mappings are written, because XmlSerializer writes the enclosing
			// element itself.
			foreach (KeyValuePair<string, string> pair in dict) {
				writer.WriteStartElement("mapping");
				writer.WriteAttributeString("port", pair.Key);
				writer.WriteAttributeString("symbol", pair.Value);
				writer.WriteEndElement();
			}
		}
		
		#endregion
		
		#region Unit Tests
		
		[TestFixture]
		public class PortMapTestFixture {
			[Test]
			public void AddAndGetTest() {
				PortMap map = new PortMap();
				string symbolName = "Symbol";
				string portName = "Port";
				
				map.Add(symbolName, portName);
				
				Assert.AreEqual(symbolName, map.GetSymbol(portName));
				Assert.AreEqual(portName, map.GetPort(symbolName));
			}
			
			[Test]
			public void FailGetSymbolTest() {
				PortMap map = new PortMap();
				string symbolName = "Symbol";
				string portName = "Port";
				
				map.Add(symbolName, portName);
				
				Assert.IsNull(map.GetSymbol("not"));
			}
			
			[Test]
			public void FailGetPortTest() {
				PortMap map = new PortMap();
				string symbolName = "Symbol";
				string portName = "Port";
				
				map.Add(symbolName, portName);
				
				Assert.IsNull(map.GetPort("not"));
			}
			
			[Test]
			public void XmlSerializeTest() {
				PortMap map = new PortMap();
				map.Add("sally", "peter");
				map.Add("sam", "paul");
		
				XmlSerializer slzr = new XmlSerializer(typeof(PortMap));
				string fileName = "portmap.xml";
				TextWriter wr = new StreamWriter(fileName);
				slzr.Serialize(wr, map);
				wr.Close();
				
				FileStream rs = new FileStream(fileName, FileMode.Open);
				PortMap newMap = (PortMap)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(map.GetPort("not"), newMap.GetPort("not"));
				Assert.AreEqual(map.GetPort("sally"), newMap.GetPort("sally"));
				Assert.AreEqual(map.GetSymbol("paul"), newMap.GetSymbol("paul"));
			}
		}
		
		#endregion
	}
}
