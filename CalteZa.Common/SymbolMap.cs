/*
 * Maps symbol names to integer addresses, where each symbol has one address but several symbols
 * may share an address. Lookups by symbol go to the dictionary directly, while GetSymbols(address)
 * gathers every name with that address by scanning. The map serializes through IXmlSerializable as
 * mapping elements with symbol and address attributes. The nested fixture covers adds, misses,
 * shared addresses and a round trip.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using NUnit.Framework;

namespace CalteZa.Common {
	public class SymbolMap : IXmlSerializable {
		/// <summary>
		/// GetAddress returns this for an unknown symbol, so a symbol added with address -1 looks
		/// the same to callers.
		/// </summary>
		private const int NONE = -1;
		
		private IDictionary<string, int> dict;
		
		#region Constructor
		
		public SymbolMap() {
			dict = new Dictionary<string, int>();
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// A repeated symbol throws from Dictionary.Add, but a repeated address is allowed.
		/// </summary>
		public void Add(string symbol, int address) {
			dict.Add(symbol, address);
		}
		
		public int GetAddress(string symbol) {
			int retVal;
			if (dict.TryGetValue(symbol, out retVal)) {
				return retVal;
			} else {
				return NONE;
			}
		}
		
		/// <summary>
		/// Returns the dictionary's live, read-only key collection rather than a copy, so it
		/// reflects later Adds, and its Count gives the number of symbols.
		/// </summary>
		public ICollection<string> GetSymbols() {
			return dict.Keys;
		}
		
		/// <summary>
		/// The Values.Contains check returns an empty collection early when no symbol has the
		/// address; otherwise every key is tested. With one, three and four at 0x7B and two at
		/// 0x2C, asking for 0x7B yields three names.
		/// </summary>
		public ICollection<string> GetSymbols(int address) {
			Collection<string> col = new Collection<string>();
			if (!dict.Values.Contains(address)) {
				return col;
			}
			foreach (string key in dict.Keys) {
				if (dict[key] == address) {
					col.Add(key);
				}
			}
			return col;
		}

		#endregion
		
		#region IXmlSerializable Interface
		
		public XmlSchema GetSchema() {
			return null;
		}
		
		/// <summary>
		/// An empty element holds no mappings and has no end tag, so the method moves past it and
		/// returns before ReadStartElement.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			if (reader.IsEmptyElement) {
				reader.Read();
				return;
			}
		
			reader.ReadStartElement();  // move past start element
			reader.MoveToContent();
			while (reader.NodeType != XmlNodeType.EndElement) {
				if (reader.NodeType == XmlNodeType.Element) {
					string symbol = reader.GetAttribute("symbol");
					int addr;
					// A mapping whose address is not an integer is dropped. The indexer below lets
					// a symbol repeated in the XML keep its last address instead of throwing.
					if (int.TryParse(reader.GetAttribute("address"), out addr)) {
						dict[symbol] = addr;
					}
					// ReadElementString moves past the mapping and its end tag, so the loop goes
					// on at the next sibling or at the parent's end tag.
					reader.ReadElementString();
				}
				else {
					reader.Skip();
				}
				
				reader.MoveToContent();
			}
			
			reader.ReadEndElement();  // move past end element
		}

		
		/// <summary>
		/// Addresses are written in decimal, so 0x7B appears as 123 and int.TryParse reads it back.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			foreach (KeyValuePair<string, int> pair in dict) {
				writer.WriteStartElement("mapping");
				writer.WriteAttributeString("symbol", pair.Key);
				writer.WriteAttributeString("address", pair.Value.ToString());
				writer.WriteEndElement();
			}
		}
		
		#endregion
		
		#region Unit Tests
		
		[TestFixture]
		public class SymbolMapTestFixture {
			[Test]
			public void CreateTest() {
				SymbolMap t = new SymbolMap();
				Assert.IsNotNull(t);
			}
			
			[Test]
			public void AddTest() {
				SymbolMap t = new SymbolMap();
				t.Add("symbolName", 0x0000);
				Assert.AreEqual(0x0000, t.GetAddress("symbolName"));
			}
			
			[Test]
			public void FailGetTest() {
				SymbolMap t = new SymbolMap();
				// The nested fixture can read the private NONE because a nested type sees its
				// enclosing type's private members.
				Assert.AreEqual(NONE, t.GetAddress("won't find"));
			}
			
			[Test]
			public void GetSymbolsZeroTest() {
				SymbolMap t = new SymbolMap();
				Assert.AreEqual(0, t.GetSymbols().Count);
			}
			
			[Test]
			public void GetSymbolsMultiTest() {
				SymbolMap t = new SymbolMap();
				t.Add("one", 0x7B);
				t.Add("two", 0x2C);
				t.Add("three", 0x7B);
				t.Add("four", 0x7B);
				Assert.AreEqual(4, t.GetSymbols().Count);
				Assert.IsTrue(t.GetSymbols().Contains("one"));
				Assert.IsTrue(t.GetSymbols().Contains("two"));
				Assert.IsTrue(t.GetSymbols().Contains("three"));
				Assert.IsTrue(t.GetSymbols().Contains("four"));
			}
			
			[Test]
			public void GetSymbolsWithAddressNoneTest() {
				SymbolMap t = new SymbolMap();
				Assert.AreEqual(0, t.GetSymbols(0).Count);
			}
			
			[Test]
			public void GetSymbolsWithAddressTest() {
				SymbolMap t = new SymbolMap();
				t.Add("one", 0x7B);
				t.Add("two", 0x2C);
				t.Add("three", 0x7B);
				t.Add("four", 0x7B);
				Assert.AreEqual(3, t.GetSymbols(0x7B).Count);
				Assert.IsTrue(t.GetSymbols(0x7B).Contains("one"));
				Assert.IsFalse(t.GetSymbols(0x7B).Contains("two"));
				Assert.IsTrue(t.GetSymbols(0x7B).Contains("three"));
				Assert.IsTrue(t.GetSymbols(0x7B).Contains("four"));
				Assert.IsTrue(t.GetSymbols(0x2C).Contains("two"));
			}
		
			[Test]
			public void XmlSerializeTest() {
				SymbolMap st = new SymbolMap();
				st.Add("one", 0x7B);
				st.Add("two", 0x2C);
				st.Add("three", 0x7B);
				st.Add("four", 0x33);
		
				XmlSerializer slzr = new XmlSerializer(typeof(SymbolMap));
				string fileName = "symbolmap.xml";
				TextWriter wr = new StreamWriter(fileName);
				slzr.Serialize(wr, st);
				wr.Close();
				
				FileStream rs = new FileStream(fileName, FileMode.Open);
				SymbolMap newt = (SymbolMap)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(st.GetSymbols().Count, newt.GetSymbols().Count);
				Assert.AreEqual(st.GetAddress("one"), newt.GetAddress("one"));
			}
		}
		
		#endregion
	}
}
