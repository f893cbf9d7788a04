/*
 * Groups six maps that a debugger can use under one "debug" XML root: a port map, four symbol maps
 * and a source-line map. The constructor fills every field with an empty map, so each property
 * returns a usable object until a setter replaces it. XmlSerializer writes each property as its
 * named element and hands that element's body to the map's own IXmlSerializable code. It then
 * stores the map it has read through the setter. The nested NUnit fixture round-trips instances
 * through files in the working directory.
 */
using System;
using System.Xml.Serialization;
using NUnit.Framework;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace CalteZa.Common {
	[XmlRoot("debug")]
	public class DebugDirectives {
		private PortMap portMap;
		private SymbolMap dataSymbolMap;
		private SymbolMap coefSymbolMap;
		private SymbolMap hiDataSymbolMap;
		private SymbolMap hiCoefSymbolMap;
		private SrcLineMap programSourceMap;
		
		#region Constructor
		
		/// <summary>
		/// Each map starts empty rather than null, so callers such as the tests can call Add
		/// straight after construction. An empty map is written as a self-closed element, which
		/// each map's ReadXml handles in its IsEmptyElement branch.
		/// </summary>
		public DebugDirectives() {
			portMap = new PortMap();
			dataSymbolMap = new SymbolMap();
			coefSymbolMap = new SymbolMap();
			hiDataSymbolMap = new SymbolMap();
			hiCoefSymbolMap = new SymbolMap();
			programSourceMap = new SrcLineMap();
		}
		
		#endregion
		
		#region Properties
		
		[XmlElement("port_map")]
		public PortMap PortMap {
			get { 
				return portMap;
			}
			set { 
				portMap = value;
			}
		}
		
		[XmlElement("data_symbol_map")]
		public SymbolMap DataSymbolMap {
			get { 
				return dataSymbolMap;
			}
			set { 
				dataSymbolMap = value;
			}
		}
		
		[XmlElement("hidata_symbol_map")]
		public SymbolMap HiDataSymbolMap {
			get { 
				return hiDataSymbolMap;
			}
			set { 
				hiDataSymbolMap = value;
			}
		}

		[XmlElement("program_source_map")]
		public SrcLineMap ProgramSourceMap {
			get { 
				return programSourceMap;
			}
			set { 
				programSourceMap = value;
			}
		}
		
		[XmlElement("coef_symbol_map")]
		public SymbolMap CoefSymbolMap {
			get { 
				return coefSymbolMap;
			}
			set { 
				coefSymbolMap = value;
			}
		}
		
		[XmlElement("hicoef_symbol_map")]
		public SymbolMap HiCoefSymbolMap {
			get { 
				return hiCoefSymbolMap;
			}
			set { 
				hiCoefSymbolMap = value;
			}
		}
		
		#endregion
		
		#region Unit Tests
		
		[TestFixture]
		public class DebugDirectivesTestFixture {
			[Test]
			public void CreateTest() {
				DebugDirectives dd = new DebugDirectives();
				Assert.IsNotNull(dd);
			}
			
			/// <summary>
			/// Round-trips one port, one symbol and two source lines, then checks that a file/line
			/// pair and an address still find each other after dd.xml is read back.
			/// </summary>
			[Test]
			public void XmlSerializeTest() {
				DebugDirectives dd = new DebugDirectives();
				dd.PortMap.Add("symport", "portname");
				dd.DataSymbolMap.Add("symaddr", 0);
				dd.ProgramSourceMap.Add("file.asm", 1, 0x100);
				dd.ProgramSourceMap.Add("file.asm", 2, 0x101);
		
				XmlSerializer slzr = new XmlSerializer(typeof(DebugDirectives));
				TextWriter wr = new StreamWriter("dd.xml");
				slzr.Serialize(wr, dd);
				wr.Close();
				
				// The writer must be closed first so that the file is flushed and free before it
				// is opened again for reading.
				FileStream rs = new FileStream("dd.xml", FileMode.Open);
				DebugDirectives newdd = (DebugDirectives)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(dd.DataSymbolMap.GetSymbols().Count, newdd.DataSymbolMap.GetSymbols().Count);
				
				Assert.AreEqual(0x100, newdd.ProgramSourceMap.GetAddress("file.asm", 1));
				
				string filename;
				int line;
				newdd.ProgramSourceMap.GetSrcLine(0x101, out filename, out line);
				Assert.AreEqual("file.asm", filename);
				Assert.AreEqual(2, line);
			}
			
			/// <summary>
			/// Each serialize test uses its own file name, so the tests do not share dd.xml.
			/// </summary>
			[Test]
			public void XmlSerializeTest2() {
				DebugDirectives dd = new DebugDirectives();
				dd.DataSymbolMap.Add("symaddr", 0);
		
				XmlSerializer slzr = new XmlSerializer(typeof(DebugDirectives));
				TextWriter wr = new StreamWriter("dd2.xml");
				slzr.Serialize(wr, dd);
				wr.Close();
				
				FileStream rs = new FileStream("dd2.xml", FileMode.Open);
				DebugDirectives newdd = (DebugDirectives)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(dd.DataSymbolMap.GetSymbols().Count, newdd.DataSymbolMap.GetSymbols().Count);
			}

			[Test]
			public void XmlSerializeTest3() {
				DebugDirectives dd = new DebugDirectives();
				dd.HiDataSymbolMap.Add("symaddr", 0);
		
				XmlSerializer slzr = new XmlSerializer(typeof(DebugDirectives));
				TextWriter wr = new StreamWriter("dd3.xml");
				slzr.Serialize(wr, dd);
				wr.Close();
				
				FileStream rs = new FileStream("dd3.xml", FileMode.Open);
				DebugDirectives newdd = (DebugDirectives)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(dd.HiDataSymbolMap.GetSymbols().Count, newdd.HiDataSymbolMap.GetSymbols().Count);
			}

			[Test]
			public void XmlSerializeTest4() {
				DebugDirectives dd = new DebugDirectives();
				dd.HiDataSymbolMap.Add("symaddr", 0);
		
				XmlSerializer slzr = new XmlSerializer(typeof(DebugDirectives));
				TextWriter wr = new StreamWriter("dd4.xml");
				slzr.Serialize(wr, dd);
				wr.Close();
				
				FileStream rs = new FileStream("dd4.xml", FileMode.Open);
				DebugDirectives newdd = (DebugDirectives)slzr.Deserialize(rs);
				rs.Close();
				
				Assert.AreEqual(dd.HiCoefSymbolMap.GetSymbols().Count, newdd.HiCoefSymbolMap.GetSymbols().Count);
			}
		}
		
		#endregion
	}
}
