/*
 * Pushes process-flow property values to a device over I2C. For most devices OnPropertyChanged
 * loads a pfc_i2c_map.xml layout once. Then, for each address block in it, it reads every mapped
 * property through the registered IPropertyAccess, converts the value to an integer by its
 * declared type, packs the bytes big-endian into a buffer and writes the block to that block's
 * address. Some Model values, and a Scale component with an empty Model, go instead to
 * OnPropertyChangedScale, which writes two fixed-point words to two addresses. PfcI2CMap,
 * PfcI2CItemList and PfcI2CEnumItem are the layout types, read and written through
 * IXmlSerializable and round-tripped through files by NUnit fixtures. RegisterPropertyAccess must
 * run before any change is handled.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CalteZa.Common;


namespace CalteZa.Jaltetro
{
	/// <summary>
	/// NorvoVia writes process flow property values to the device over I2C, using an XML map.
	/// </summary>
	public class NorvoVia : IProcessFlowController 
	{
		/// <summary>
		/// Layout loaded on the first run-mode change that does not take the Scale path, then
		/// reused for the object's lifetime.
		/// </summary>
		private PfcI2CMap map;
		/// <summary>
		/// Used without a null check by every handler, so it must be registered first.
		/// </summary>
		private IPropertyAccess pAccess = null;
		/// <summary>
		/// One connection shared by all three handlers. Whichever handler runs first creates it,
		/// and only OnPropertyChanged sets RetryCount when it does.
		/// </summary>
		private I2C i2c = null;

		public NorvoVia() : base()
		{
			map = null;
		}

		/// <summary>
		/// Registers the property access. Keeps a reference of the global items entity.
		/// </summary>
		/// <param name="prop">The property.</param>
		public void RegisterPropertyAccess(IPropertyAccess prop)
		{
			this.pAccess = prop;
		}

		/// <summary>
		/// The resource manager is not kept; the body is empty.
		/// </summary>
		public void RegisterResourceManager(IResourceManager res)
		{
		}

		#region ProcessFlow Property Implementations
		/// <summary>
		/// Reads the pfc I2C map.
		/// </summary>
		private void ReadPfcI2CMap(string component)
		{
			// The map file lives beside this assembly, at <assembly
			// folder>/ComponentCache/<component>/pfc_i2c_map.xml.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(NorvoVia));
			// CodeBase is a URI string, so it is turned into a local file path before the folder
			// name is taken.
			string xmlFolder = System.IO.Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);

			XmlSerializer s = new XmlSerializer(typeof(PfcI2CMap));
			String compCacheDir = System.IO.Path.Combine(xmlFolder,"ComponentCache");
			String coefMapDir = System.IO.Path.Combine(compCacheDir,component);
			FileStream mapStream = new FileStream(System.IO.Path.Combine(coefMapDir,"pfc_i2c_map.xml"), FileMode.Open, FileAccess.Read);
			// If deserialization throws, map is never assigned, so the next change tries the load
			// again.
			map = (PfcI2CMap)s.Deserialize(mapStream);
			mapStream.Close();
		}

		/// <summary>
		/// Called when the property has been changed.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <param name="value">The value.</param>
		/// <param name="runMode">True if the program is in run mode.</param>
		public void OnPropertyChanged(string component, string property, string value, bool runMode)
		{
			// Outside run mode nothing is read, loaded or written.
			if( !runMode ) return;
			
			// Check if the device is audio codec and LOAD_INHIBIT altogether.
            string model = pAccess.GetPropertyValue("Model", "Device");
            // && binds tighter than ||, so this is (Model is empty and component is Scale) or
            // Model is one of the three listed values. Those three models take the Scale path for
            // every component.
            if (model.Equals("") == true && component.Equals("Scale") == true || model.Equals("TAS5721") || model.Equals("TAS5731") || model.Equals("TAS5711"))
            {
                OnPropertyChangedScale(component,property,value,runMode);
                return;
            }

			// The map is read once, always from the "MidaRia" folder whatever the component, and
			// kept for all later calls. A missing file surfaces as FileNotFoundException from the
			// FileStream.
			if( map == null ) 
			{
				string componentName = "MidaRia";
				this.ReadPfcI2CMap(componentName);
			}
			
			// If I2C connection has not been established set up.
			if( i2c == null )
			{
				// An I2C connection has not been initialized. Set one up.
				i2c = new I2C();
				// Only a connection created here gets this retry count.
				i2c.RetryCount = 10;
			}

			// Loop through each I2C map block, so each block is written using one I2C address.
			foreach( PfcI2CItemList list in map.Map )
			{
				// Set when any item of this block is bound to the changed property, or when the
				// change is to ComponentName. A block with no such item is not written at all.
				bool noOtherPropertyUpdated = false;

				// Keeps track of I2C write index.
				int bufIdx = 0;
							
				// Buffer to store I2C data to be sent to device.
				byte[] buf = new byte[20];

				// Get the I2C address of the device.
				byte I2CAddress = byte.Parse( pAccess.GetPropertyValue(component, list.I2CAddress) );

				// Loop through each item of the block.
				foreach( PfcI2CItem item in list.List )
				{
					// StartByte + NumBytes must not exceed 20, the size of buf, or the byte loop
					// below throws IndexOutOfRangeException.
					int startByte = item.StartByte;
					int numBytes  = item.NumBytes;
					string assocProperty = item.AssocProperty;
					string type = item.Type;
					PfcI2CEnumItemList enumList = item.EnumList;

					// If this property changed, set the noOtherPropertyUpdated to true.
					if( assocProperty == property || "ComponentName" == property )
					{
						noOtherPropertyUpdated = true;
					}

					string val;
					
					// If the property lookup throws ArgumentException, the item is encoded as the
					// integer 0 instead of aborting the block.
					try
					{
						val = pAccess.GetPropertyValue(component, assocProperty);
					}
					catch(ArgumentException )
					{
						val = "0";
						type = "Int";
					}

					// To have both the enum type and int type entries in the XML map, the enum 
					// value is replaced by its real property type and value, so that it 
					// behaves as the original integer values.
					if( type == "Enum")
					{
						// It is an enum type, we look into the list to find the corresponding value	
						foreach(PfcI2CEnumItem val2 in enumList.List)
						{
							if(val2.Name == val)
							{
								val = val2.Value;
								type = val2.EnumType;
								break;
							}
						}
					}

					// type is still "Enum" only when no entry matched, since a matched entry
					// carries its own EnumType.
					if( type == "Enum" )
					{
						string msg = string.Format("{0}: No corresponding enum value found for: {1}\n", assocProperty, val);
						throw new ArgumentException(msg);
					}

					long longVal;
					
					// Type names are matched case-sensitively. Only DapShort, Int16, Int8, Int and
					// DapLong are accepted, and anything else throws.
					switch( type )
					{
						case "DapShort":
							DapShortFixed dapShort = new DapShortFixed(val);
							longVal = dapShort.ToUInt();
							break;
						
						case "Int16": 
							Int16 int16 = 0;
                            if (SDS_NumUtils.TryParseIntOrHex(val, ref int16) == false)
                            {
                                string msg = string.Format("{0}: Invalid Int16 value: {1}\n", assocProperty, val);
                                throw new ArgumentException(msg);
                            }	
							// The signed value widens to long with its sign, so Int16 -2 becomes
							// 0xFFFF...FE and fills all NumBytes bytes with the sign. In a 4-byte
							// slot that is FF FF FF FE.
							longVal = int16;						
							break;
						
						case "Int8": 
							SByte int8 = 0;
							if( SDS_NumUtils.TryParseIntOrHex(val, ref int8) == false )
							{
								string msg = string.Format("{0} : Invalid Int8 value: {1}\n", assocProperty, val);
								throw new ArgumentException(msg);					
							}
							longVal = int8;						
							break;
						
						case "Int":
                            int intVal = 0;
                            if (SDS_NumUtils.TryParseIntOrHex(val, ref intVal) == false)
                            {
                                string msg = string.Format("{0}: Invalid Int value: {1}\n", assocProperty, val);
                                throw new ArgumentException(msg);
                            }
							longVal = intVal;
							break;
						
						case "DapLong":
							DapLongFixed dapLong = new DapLongFixed(val);
							longVal = dapLong.ToLong();
							break;

						default:
							string msg1 = string.Format("{0}: Unsupported property type: {1}\n", assocProperty, type);
							throw new ArgumentException(msg1);
					}
					
					// Format the hex string
					for( int i=numBytes-1; i>=0; i--)
					{
						byte by = (byte) (longVal & 0xFF);
						buf[startByte+i] = by;
						longVal >>= 8;
					}

					// The write length is the sum of the items' NumBytes, and bytes go out from
					// buf[0]. Four 4-byte items at 0, 4, 8 and 12 give a 16-byte write covering
					// all of them.
					bufIdx += numBytes;
				}

                if (!noOtherPropertyUpdated)
                {
                    continue;
                }

				// Write out to I2C
				I2C.Status ret = i2c.Write(I2CAddress, bufIdx, buf);
                if (ret != I2C.Status.SUCCESS )
                    throw new Exception(string.Format("I2C write failed to address {0}, length{1}", I2CAddress, bufIdx));
            }
		}

		/// <summary>
		/// Encodes PostScale through DapShortFixed and PreScale as a 9.17 fixed-point number. Each
		/// becomes a 4-byte big-endian word sent to its own address, read from the component's
		/// I2CAddress1 and I2CAddress2. The property and value arguments are not used.
		/// </summary>
		public void OnPropertyChangedScale(string component, string property, string value, bool runMode)
		{
			// As in OnPropertyChanged, nothing happens outside run mode.
			if(!runMode) return;

			// If I2C connection has not been established set up.
			if( i2c == null )
			{
				// An I2C connection has not been initialized. Set one up.
				i2c = new I2C();
			}

			byte[] buf0 = new byte[4];
			byte[] buf1 = new byte[4];
			int numBytes = 4;

			// get i2C Address
			byte I2CAddress0 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
			byte I2CAddress1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));

			// Prepare the PostScale
			string PostScaleString = pAccess.GetPropertyValue(component,"PostScale");

			// Prepare the PreScale
			string PreScaleString  = pAccess.GetPropertyValue(component,"PreScale"); 

			// Conversion and write failures reach the caller as ArgumentException with the
			// original message, whatever their first type.
			try
			{
				DapShortFixed dapShort = new DapShortFixed(PostScaleString);
				uint val0 = dapShort.ToUInt();
				
				// To917Hex returns decimal digits, which Convert.ToUInt32 parses. PreScale "0.5"
				// gives "65536", so val1 is 0x00010000 and buf1 is 00 01 00 00. A negative
				// PreScale gives a negative string, which makes Convert.ToUInt32 throw.
				uint val1 = Convert.ToUInt32(To917Hex(Convert.ToDouble(PreScaleString)));


				// Big-endian split: val0 0x12345678 gives buf0 = 12 34 56 78.
				buf0[0] = (byte)((val0 & 0xff000000) >> 24 );
				buf0[1] = (byte)((val0 & 0x00ff0000) >> 16 );
				buf0[2] = (byte)((val0 & 0x0000ff00) >> 8  );
				buf0[3] = (byte)((val0 & 0x000000ff)       );

				buf1[0] = (byte)((val1 & 0xff000000) >> 24 );
				buf1[1] = (byte)((val1 & 0x00ff0000) >> 16 );
				buf1[2] = (byte)((val1 & 0x0000ff00) >> 8  );
				buf1[3] = (byte)((val1 & 0x000000ff)       );

				// The PostScale word goes to the first address before the PreScale word goes to
				// the second.
				i2c.Write(I2CAddress0, numBytes, buf0);

				i2c.Write(I2CAddress1, numBytes, buf1);

			}
			catch(Exception e)
			{
				throw new ArgumentException(e.Message);        
			}			
		}

        /// <summary>
        /// Writes one fixed 4-byte word to the component's I2CAddress1, only for the PWMSplit
        /// component in run mode.
        /// </summary>
        public void OnPropertyChangedStereoSplit(string component, string property, string value, bool runMode)
        {
            // The component check comes before the run-mode check, so other components return
            // immediately either way.
            if (!component.Equals("PWMSplit")) return;

            byte[] buf0 = new byte[4];
            int numBytes = 4;

            // If I2C connection has not been established set up.
            if (!runMode) return;
            if (i2c == null)
            {
                // An I2C connection has not been initialized. Set one up.
                i2c = new I2C();
            }


            // get i2C Address
            byte I2CAddress0 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            // The mode setting is read through the same property access as the address.
            string modScheme = pAccess.GetPropertyValue("Model", "ModScheme");
            if (modScheme.Equals("AD"))
            {
                buf0[0] = 0x01;
                buf0[1] = 0x01;
                buf0[2] = 0x32;
                buf0[3] = 0x45;
            }
            else
            {
                buf0[0] = 0x01;
                buf0[1] = 0x01;
                buf0[2] = 0x32;
                buf0[3] = 0x45;
            }

            // The write status is returned by Write but not examined here.
            i2c.Write(I2CAddress0, numBytes, buf0);
        }


		/// <summary>
		/// Return the number represented as a 9.17 as a unsigned integer whose value is num
		/// </summary>
		/// <param name="num"></param>
		/// <returns></returns>
		public string To917Hex(double num)
		{
			// 1 << 17 = 131072, the scale for 17 fractional bits.
			int divider = 1 << 17;

			double d = num*divider;
			double result = 0;

			// Truncates toward zero. 1.00001 gives 131073.31, so 131073. -0.3 gives -39321.6, so
			// -39321.
			if(d > 0) result =  System.Math.Floor(d);
			else result =  System.Math.Ceiling(d);

			// Convert.ToInt32 throws OverflowException when the scaled value leaves the Int32
			// range, that is for magnitudes from about 16384 upward.
			return Convert.ToInt32(result).ToString();
		}

		#endregion
	}
        
    
	
		/// <summary>
		/// PfcI2CItemList represents a group of PfcI2CItems that are all accessed via the same I2C device address.
		/// </summary>
		[System.Xml.Serialization.XmlRootAttribute("pfc_i2c_item_list")]
		public class PfcI2CItemList : System.Xml.Serialization.IXmlSerializable 
		{
			/// <summary>
			/// Element and attribute names shared by ReadXml and WriteXml. Changing one side alone
			/// stops files written by the other from reading back.
			/// </summary>
			public const string XMLI2CCoefItemList = "pfc_i2c_item_list";
			private const string XMLI2CCoefItem = "pfc_i2c_item";

			private const string XMLI2CAddress = "i2c_address";

			private const string XMLStartByte = "start_byte";
			private const string XMLNumBytes = "num_bytes";
			private const string XMLAssocProperty = "assoc_property";
			private const string XMLType = "type";
			
			
			/// <summary>
			/// Holds a property name whose value is the device address, not the address itself;
			/// OnPropertyChanged resolves it per component.
			/// </summary>
			private string i2CAddress;
			private List<PfcI2CItem> list;
			
			

			/// <summary>
			/// 5 is only the starting capacity; any number of items can be added.
			/// </summary>
			public PfcI2CItemList():base()
			{
				List = new List<PfcI2CItem>(5);
			}

			public List<PfcI2CItem>List
			{
				get { return list; }
				set { list = value; }
			}

			public string I2CAddress
			{
				get { return i2CAddress; }
				set { i2CAddress = value; }
			}
			
			#region IXmlSerializable Members

			/// <summary>
			/// Returning null is what IXmlSerializable expects when no schema is supplied.
			/// </summary>
			public System.Xml.Schema.XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Entered with the reader on this list's start element. On return the reader is past
			/// its end tag, which lets PfcI2CMap.ReadXml continue with the next sibling.
			/// </summary>
			public void ReadXml(System.Xml.XmlReader reader)
			{
				// An empty element still carries its address attribute, giving a block with no
				// items.
				if(reader.IsEmptyElement) { I2CAddress = reader.GetAttribute(XMLI2CAddress); reader.Read(); return; }

				I2CAddress = reader.GetAttribute(XMLI2CAddress);
				reader.ReadStartElement();
				reader.MoveToContent();

				while (reader.NodeType != XmlNodeType.EndElement)
				{	
					
					// Any child element is read as an item, whatever its name. Non-element nodes
					// such as comments are skipped.
					if(reader.NodeType == XmlNodeType.Element)
					{                        
						PfcI2CItem item= new PfcI2CItem();
                        int i1, i2;

						// A missing or non-numeric start_byte or num_bytes leaves that property as
						// the new item already had it.
						if( Int32.TryParse(reader.GetAttribute(XMLStartByte), out i1) ) item.StartByte = i1;
						if( Int32.TryParse(reader.GetAttribute(XMLNumBytes), out i2) ) item.NumBytes = i2;
					
						item.AssocProperty = reader.GetAttribute(XMLAssocProperty);
						item.Type = reader.GetAttribute(XMLType);
							
						if(item.Type == "Enum")
						{
							// An Enum item holds a nested pfc_enum_item_list element, which
							// EnumList parses. ReadEndElement then consumes the item's own end
							// tag.
							reader.ReadToDescendant("pfc_enum_item_list");
							item.EnumList.ReadXml(reader);
							reader.ReadEndElement();
						}
						else
						{
							// A non-enum item is consumed whole. ReadElementString throws
							// XmlException if the element has child elements.
							reader.ReadElementString();
						}

						List.Add(item);
					}
					else
					{
						reader.Skip();
					}

					reader.MoveToContent();                    
				}
				// Consumes this list's end tag.
				reader.ReadEndElement();
			}    
	
			/// <summary>
			/// The enclosing pfc_i2c_item_list element is opened by the caller: XmlSerializer for a
			/// standalone list, PfcI2CMap.WriteXml inside a map.
			/// </summary>
			public void WriteXml(System.Xml.XmlWriter writer)
			{						
				// The address attribute must come before any child element, since attributes can
				// only be written while the element is still open.
				writer.WriteAttributeString(XMLI2CAddress, I2CAddress);
	
				foreach( PfcI2CItem item in list )
				{
					writer.WriteStartElement(XMLI2CCoefItem);
					
					writer.WriteAttributeString(XMLStartByte, item.StartByte.ToString());
					writer.WriteAttributeString(XMLNumBytes, item.NumBytes.ToString());
					writer.WriteAttributeString(XMLAssocProperty, item.AssocProperty);
					writer.WriteAttributeString(XMLType, item.Type);
	
					// The enum list is wrapped in pfc_enum_item_list here because ReadXml looks
					// for that element by name.
					if(item.Type == "Enum")
					{
						writer.WriteStartElement("pfc_enum_item_list");
						item.EnumList.WriteXml(writer);
						writer.WriteEndElement();
					}
	
					writer.WriteEndElement();
				}
	
            }

			#endregion

			#region Test Fixture

			/// <summary>
			/// Nested so the tests can reach the private list field directly. Both serialize tests
			/// write and overwrite i2c_coef_list.xml in the working directory.
			/// </summary>
			[TestFixture()]
			public class I2CCoefItemListTestFixture
			{
				private PfcI2CItemList PFCI2Clist;

				[Test()]
				public void CreateTest()
				{
					PFCI2Clist = new PfcI2CItemList();			
					Assert.IsNotNull(PFCI2Clist);
				}

				[Test()]
				public void SerializeTest()
				{
                    // Create the enum list
					PfcI2CEnumItemList enumList = new PfcI2CEnumItemList();

					PFCI2Clist = new PfcI2CItemList();
					PFCI2Clist.I2CAddress = "I2CAddress1";

					enumList.List.Add(new PfcI2CEnumItem("little", "DapShort", "0.75"));
					enumList.List.Add(new PfcI2CEnumItem("medium", "DapShort", "0.50"));
					enumList.List.Add(new PfcI2CEnumItem("big", "DapShort", "0.25"));

					// Only the first item is an Enum item; the others check that plain items
					// survive the round trip alongside it.
					PFCI2Clist.list.Add(new PfcI2CItem(0, 4, "Property1", "Enum", enumList));
					PFCI2Clist.list.Add(new PfcI2CItem(4, 4, "Property2", "DapShort"));
					PFCI2Clist.list.Add(new PfcI2CItem(8, 4, "Property3", "DapShort"));
					PFCI2Clist.list.Add(new PfcI2CItem(16, 4, "Property4", "DapShort"));


					XmlSerializer s = new XmlSerializer(typeof(PfcI2CItemList));
					TextWriter w = new StreamWriter("i2c_coef_list.xml");
					s.Serialize(w, this.PFCI2Clist);
					w.Close();
					
					
					FileStream fs = new FileStream("i2c_coef_list.xml", FileMode.Open, FileAccess.Read );               
					PfcI2CItemList p2 = (PfcI2CItemList)s.Deserialize(fs);
					fs.Close();

					Assert.AreEqual( this.PFCI2Clist.list.Count, p2.List.Count );
					Assert.AreEqual( this.PFCI2Clist.I2CAddress, p2.I2CAddress );

					// Check the items
					Assert.AreEqual( this.PFCI2Clist.List[0].StartByte, p2.List[0].StartByte );
					Assert.AreEqual( this.PFCI2Clist.List[0].NumBytes, p2.List[0].NumBytes );
					Assert.AreEqual( this.PFCI2Clist.List[0].AssocProperty, p2.List[0].AssocProperty );
					Assert.AreEqual( this.PFCI2Clist.List[0].Type, p2.List[0].Type );

                    Assert.AreEqual(this.PFCI2Clist.List[0].EnumList.List.Count, p2.list[0].EnumList.List.Count);
					Assert.AreEqual(this.PFCI2Clist.List[0].EnumList.List[0].Name, p2.List[0].EnumList.List[0].Name); 
					Assert.AreEqual(this.PFCI2Clist.List[0].EnumList.List[0].EnumType, p2.List[0].EnumList.List[0].EnumType); 
					Assert.AreEqual(this.PFCI2Clist.List[0].EnumList.List[0].Value, p2.List[0].EnumList.List[0].Value); 

                    // These non-enum items must come back with a non-null EnumList of matching
                    // count, or the property access throws.
                    Assert.AreEqual( this.PFCI2Clist.List[1].EnumList.List.Count, p2.list[1].EnumList.List.Count );
					Assert.AreEqual( this.PFCI2Clist.List[2].EnumList.List.Count, p2.list[2].EnumList.List.Count );
					Assert.AreEqual( this.PFCI2Clist.List[3].EnumList.List.Count, p2.list[3].EnumList.List.Count );
				}

				[Test()]
				public void SerializeTest2()
				{
					// Same round trip without any Enum item, covering the ReadElementString path
					// only.
					PFCI2Clist = new PfcI2CItemList();
					PFCI2Clist.I2CAddress = "I2CAddress1";

					PFCI2Clist.list.Add(new PfcI2CItem(0, 4, "Property1", "DapShort"));
					PFCI2Clist.list.Add(new PfcI2CItem(4, 4, "Property2", "DapShort"));
					PFCI2Clist.list.Add(new PfcI2CItem(8, 4, "Property3", "DapShort"));
					PFCI2Clist.list.Add(new PfcI2CItem(16, 4, "Property4", "DapShort"));


					XmlSerializer s = new XmlSerializer(typeof(PfcI2CItemList));
					TextWriter w = new StreamWriter("i2c_coef_list.xml");
					s.Serialize(w, this.PFCI2Clist);
					w.Close();
					
					
					FileStream fs = new FileStream("i2c_coef_list.xml", FileMode.Open, FileAccess.Read );               
					PfcI2CItemList p2 = (PfcI2CItemList)s.Deserialize(fs);
					fs.Close();

					Assert.AreEqual( this.PFCI2Clist.list.Count, p2.List.Count );
					Assert.AreEqual( this.PFCI2Clist.I2CAddress, p2.I2CAddress );

					// Check the items
					Assert.AreEqual( this.PFCI2Clist.List[0].StartByte, p2.List[0].StartByte );
					Assert.AreEqual( this.PFCI2Clist.List[0].NumBytes, p2.List[0].NumBytes );
					Assert.AreEqual( this.PFCI2Clist.List[0].AssocProperty, p2.List[0].AssocProperty );
					Assert.AreEqual( this.PFCI2Clist.List[0].Type, p2.List[0].Type );

                    Assert.AreEqual( this.PFCI2Clist.List[1].EnumList.List.Count, p2.list[1].EnumList.List.Count );
					Assert.AreEqual( this.PFCI2Clist.List[2].EnumList.List.Count, p2.list[2].EnumList.List.Count );
					Assert.AreEqual( this.PFCI2Clist.List[3].EnumList.List.Count, p2.list[3].EnumList.List.Count );
				}
			}

			#endregion
		} // PfcI2CItemList
    
    
	
		#region PFC I2C Enumeration Item
		/// <summary>
		/// One choice of an Enum item: the displayed Name is matched against the property value,
		/// and EnumType and Value are what get encoded.
		/// </summary>
		public class PfcI2CEnumItem
		{
			/// <summary>
			/// The name of the enumeration item that can be displayed in the Process Flow GUI.
			/// </summary>
			private string name;
			
			/// <summary>
			/// The type of the enumeration item -- like, DapShort, or Int.
			/// </summary>
			private string enumType;
			/// <summary>
			/// The value associated with the enumeration item.
			/// </summary>
			private string value;
													
			#region Properties
			/// <summary>
			/// Gets or sets the enumeration item name. It is the one that can be displayed in 
			/// the Process Flow GUI.
			/// </summary>
			/// <value>The PFC I2C enumeration display name.</value>
			public string Name
			{ 
				get { return name; }
				set { name = value; } 
			}
			
			/// <summary>
			/// Gets or sets the enumeration value type -- DapShort, or Int.
			/// </summary>
			/// <value>The type of the PFC I2C enumeration dispaly value.</value>
			public string EnumType
			{ 
				get { return enumType; }
				set { enumType = value; } 
			}
			
			/// <summary>
			/// Gets or sets the PFC I2C enumeration display value.
			/// </summary>
			/// <value>The PFC I2C enumeration display value.</value>
			public string Value
			{ 
				get { return this.value; }
				set { this.value = value; } 
			}
			#endregion
			
			#region Constructors
			/// <summary>
			/// Leaves Name, EnumType and Value null, to be filled through the properties.
			/// </summary>
			public PfcI2CEnumItem()
			{}
			
			public PfcI2CEnumItem(string name, string type, string value) 
			{	
				this.name  = name; 
				this.enumType = type;
				this.value = value;
			}
			#endregion
		}
		#endregion

		#region PfcI2CMap
		/// <summary>
		/// PfcI2CMap represents a set of items to access via I2C. 
		/// </summary>
		[System.Xml.Serialization.XmlRootAttribute("pfc_i2c_map")]
		public class PfcI2CMap : System.Xml.Serialization.IXmlSerializable
		{
			/// <summary>
			/// Checked against the root element name in ReadXml.
			/// </summary>
			private const string XMLI2CCoefMap = "pfc_i2c_map";
			
			/// <summary>
			/// Blocks in file order, which is also the order OnPropertyChanged writes them.
			/// </summary>
			private List<PfcI2CItemList> map;
			
			public List<PfcI2CItemList> Map
			{
				get { return map; }
				set { map = value; }
			}

			public PfcI2CMap():base()
			{
				map = new List<PfcI2CItemList>(5);
			}

			#region IXmlSerializable Members

			public System.Xml.Schema.XmlSchema GetSchema()
			{
				return null;
			}
		
			/// <summary>
			/// An empty root gives an empty map. A root with another name throws SystemException
			/// before anything is read.
			/// </summary>
			public void ReadXml(System.Xml.XmlReader reader)
			{
				if(reader.IsEmptyElement) return;

				if( reader.Name != XMLI2CCoefMap )
				{
					string message = string.Format("Expected XML tag {0}, found {1}", XMLI2CCoefMap, reader.Name);
					throw new SystemException(message);
				}
				
				reader.ReadStartElement();
				reader.MoveToContent();

				while (reader.NodeType != XmlNodeType.EndElement)
				{
					// Only children named pfc_i2c_item_list become blocks; every other node is
					// skipped.
					if( reader.NodeType == System.Xml.XmlNodeType.Element && 
						reader.Name == "pfc_i2c_item_list" )
					{  
						PfcI2CItemList itemList = new PfcI2CItemList();
						// Each item list reads through its own end tag, leaving the reader on the
						// next sibling for MoveToContent.
						itemList.ReadXml(reader);
						this.Map.Add(itemList);
					}
					else
					{
						reader.Skip();
					}

					reader.MoveToContent();                    
				}
				reader.ReadEndElement();
			}    
	
			/// <summary>
			/// The pfc_i2c_map root is written by XmlSerializer; this writes only one wrapper
			/// element per block, which ReadXml expects by name.
			/// </summary>
			public void WriteXml(System.Xml.XmlWriter writer)
			{						
				foreach( PfcI2CItemList list in Map )
				{
					writer.WriteStartElement("pfc_i2c_item_list");
					list.WriteXml(writer);
					writer.WriteEndElement();
				}
            }

			#endregion

			#region Test Fixture
			/// <summary>
			/// The tests write i2c_coef_map.xml and i2c_enum_map.xml in the working directory.
			/// </summary>
			[TestFixture()]
			public class I2CCoefMapTestFixture
			{
				private PfcI2CMap PFCI2CMap;

				[Test()]
				public void CreateTest()
				{
					PFCI2CMap = new PfcI2CMap();		
					Assert.IsNotNull(PFCI2CMap);
				}

				[Test()]
				public void SerializeTest()
				{
					PFCI2CMap = new PfcI2CMap();
					PFCI2CMap.Map.Add(new PfcI2CItemList());
					PFCI2CMap.Map[0].I2CAddress = "I2CAddress1"; 
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(0, 4, "Property1", "DapShort"));
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(4, 4, "Property2", "DapShort"));
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(8, 4, "Property3", "DapShort"));
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(12, 4, "Property4", "DapShort"));

					PFCI2CMap.Map.Add(new PfcI2CItemList());
					PFCI2CMap.Map[1].I2CAddress = "I2CAddress2"; 
					PFCI2CMap.Map[1].List.Add(new PfcI2CItem(0, 4, "Property5", "DapShort"));
					PFCI2CMap.Map[1].List.Add(new PfcI2CItem(4, 4, "Property6", "DapShort"));
					PFCI2CMap.Map[1].List.Add(new PfcI2CItem(8, 4, "Property7", "DapShort"));
					PFCI2CMap.Map[1].List.Add(new PfcI2CItem(12, 4, "Property8", "DapShort"));

					XmlSerializer s = new XmlSerializer(typeof(PfcI2CMap));
					TextWriter w = new StreamWriter("i2c_coef_map.xml");
					s.Serialize(w, this.PFCI2CMap);
					w.Close();
					
					
					FileStream fs = new FileStream("i2c_coef_map.xml", FileMode.Open, FileAccess.Read );               
					PfcI2CMap p2 = (PfcI2CMap)s.Deserialize(fs);
					fs.Close();

					// Only the number of blocks is compared after this round trip.
					Assert.AreEqual( this.PFCI2CMap.Map.Count, p2.Map.Count );

					
				}

				/// <summary>
				/// Mixes an Enum item with Int8, Int16 and Int items in one block, then checks
				/// every enum Value after reading back.
				/// </summary>
				[Test()]
				public void SerializeTestEnum()
				{
					PFCI2CMap = new PfcI2CMap();
					
					PFCI2CMap.Map.Add(new PfcI2CItemList());
					PFCI2CMap.Map[0].I2CAddress = "I2CAddress1"; 
					
					PfcI2CEnumItemList enumList = new PfcI2CEnumItemList();
					enumList.List.Add(new PfcI2CEnumItem("Ch1", "Int", "1"));
					enumList.List.Add(new PfcI2CEnumItem("Ch2", "Int", "2"));
					enumList.List.Add(new PfcI2CEnumItem("Ch3", "Int", "3"));
					enumList.List.Add(new PfcI2CEnumItem("Ch4", "Int", "4"));
					enumList.List.Add(new PfcI2CEnumItem("Ch5", "Int", "5"));
					enumList.List.Add(new PfcI2CEnumItem("Ch6", "Int", "6"));
					enumList.List.Add(new PfcI2CEnumItem("Ch7", "Int", "7"));
					enumList.List.Add(new PfcI2CEnumItem("Ch8", "Int", "8"));

					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(0, 4, "MuxSelect", "Enum", enumList));
					
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(4, 4, "Int8", "Int8"));
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(8, 4, "Int16", "Int16"));
					PFCI2CMap.Map[0].List.Add(new PfcI2CItem(12, 4, "Int", "Int"));

					XmlSerializer s = new XmlSerializer(typeof(PfcI2CMap));
					TextWriter w = new StreamWriter("i2c_enum_map.xml");
					s.Serialize(w, this.PFCI2CMap);
					w.Close();
					
					
					FileStream fs = new FileStream("i2c_enum_map.xml", FileMode.Open, FileAccess.Read );               
					PfcI2CMap p2 = (PfcI2CMap)s.Deserialize(fs);
					fs.Close();

					Assert.AreEqual( this.PFCI2CMap.Map.Count, p2.Map.Count );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List.Count, p2.Map[0].List[0].EnumList.List.Count );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[0].Value, p2.Map[0].List[0].EnumList.List[0].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[1].Value, p2.Map[0].List[0].EnumList.List[1].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[2].Value, p2.Map[0].List[0].EnumList.List[2].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[3].Value, p2.Map[0].List[0].EnumList.List[3].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[4].Value, p2.Map[0].List[0].EnumList.List[4].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[5].Value, p2.Map[0].List[0].EnumList.List[5].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[6].Value, p2.Map[0].List[0].EnumList.List[6].Value );
					Assert.AreEqual( this.PFCI2CMap.Map[0].List[0].EnumList.List[7].Value, p2.Map[0].List[0].EnumList.List[7].Value );
				}
			}
			#endregion
		} //PfcI2CMap
		#endregion
}
