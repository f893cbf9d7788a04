/*
 * Maps source positions to code addresses in both directions, using two dictionaries that Add
 * keeps in step and a key of the form file|line. GetAddress and GetSrcLine look up either side and
 * return -1 on a miss, with GetSrcLine also giving a null file name. WriteXml stores only the
 * address-keyed dictionary as mapping elements, and ReadXml rebuilds both dictionaries from them.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using NUnit.Framework;

namespace CalteZa.Common {
	public class SrcLineMap : IXmlSerializable {
		private Dictionary<int, string> dictByAddress = 
			new Dictionary<int, string>();
		private Dictionary <string, int> dictBySrcLine =
			new Dictionary<string, int>();

		public void Add(string filename, int line, int address) {
			// For Add("foo.txt", 1, 291) the key is "foo.txt|1", which is stored against 291 in
			// both dictionaries.
			string key = String.Format("{0}|{1}", filename, line);

			// A duplicate address or source line is reported and skipped instead of thrown. If
			// only the second Add fails, the address entry is removed again.
			try {
				dictByAddress.Add(address, key);
				try {
					dictBySrcLine.Add(key, address);
				}
				catch {
					dictByAddress.Remove(address);
					throw;
				}
			}
			catch (Exception ex) {
				SDS_Debug.Print("Exception adding src {0} at address {1}: {2}", key, address, ex.Message);
			}
		}
		
		public int GetAddress(string filename, int line) {
			string key = String.Format("{0}|{1}", filename, line);
			
			if (dictBySrcLine.ContainsKey(key)) {
				return dictBySrcLine[key];
			}
			else {
				return -1;
			}
		}

		public void GetSrcLine(int address, out string filename, out int line) {
			if (dictByAddress.ContainsKey(address)) {
				string srckey = dictByAddress[address];
				filename = srckey.Substring(0, srckey.IndexOf("|"));
				line = int.Parse(srckey.Substring(srckey.IndexOf("|") + 1)); 
			}
			else {
				filename = null;
				line = -1;
			}
		}
		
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
				if (reader.NodeType == XmlNodeType.Element) {
					string srcLine = reader.GetAttribute("src");
					string address = reader.GetAttribute("address");
					int addr;
					// A mapping whose address is not an integer is skipped. The src text is stored
					// as the key without being checked.
					if (int.TryParse(address, out addr)) {
						// These calls go around Add's catch, so a duplicate address or src in the
						// XML throws out of ReadXml.
						dictByAddress.Add(addr, srcLine);
						dictBySrcLine.Add(srcLine, addr);
					}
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
			// Writing one dictionary is enough because Add keeps both filled with the same pairs.
			// The address is written in decimal, which int.TryParse reads back.
			foreach (KeyValuePair<int, string> pair in dictByAddress) {
				writer.WriteStartElement("mapping");
				writer.WriteAttributeString("src", pair.Value);
				writer.WriteAttributeString("address", pair.Key.ToString());
				writer.WriteEndElement();
			}
		}
		
		#region Unit Tests
		
		[TestFixture]
		public class SrcLineMapTestFixture {
			private SrcLineMap map;
			
			/// <summary>
			/// SetUp runs before each test, so every test starts from an empty map.
			/// </summary>
			[SetUp]
			public void Init() {
				map = new SrcLineMap();
				Assert.IsNotNull(map);
			}
			
			[Test]
			public void Test1() {
				map.Add("foo.txt", 1, 291);
				map.Add("foo.txt", 2, 1110);
				
				Assert.AreEqual(291, map.GetAddress("foo.txt", 1));
				Assert.AreEqual(1110, map.GetAddress("foo.txt", 2));
			}
			
			[Test]
			public void Test2() {
				map.Add("foo.txt", 1, 291);
				map.Add("foo.txt", 2, 1110);
				string file;
				int line;
				
				map.GetSrcLine(291, out file, out line);
				Assert.AreEqual("foo.txt", file);
				Assert.AreEqual(1, line);
				
				map.GetSrcLine(1110, out file, out line);
				Assert.AreEqual("foo.txt", file);
				Assert.AreEqual(2, line);
			}
			
			[Test]
			public void Test3() {
				map.Add("foo.txt", 1, 291);
				map.Add("foo.txt", 2, 1110);
				string file;
				int line;
				
				map.GetSrcLine(3, out file, out line);
				Assert.AreEqual(null, file);
				Assert.AreEqual(-1, line);
			}
			
			[Test]
			public void Test4() {
				map.Add("foo.txt", 1, 291);
				map.Add("foo.txt", 2, 1110);
				
				Assert.AreEqual(-1, map.GetAddress("bar.txt", 1));
			}
		}
		#endregion
	}
}
