using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using NUnit.Framework;

using CalteZa.Common;



namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Allocates addresses between programmable symbols 
    /// </summary>
    public class I2CAllocation
    {
        /// <summary>
        /// Slot i lists every allocation name currently holding I2C address i. A slot with more
        /// than one name is a clash, and an empty slot is free.
        /// </summary>
        private List<List<string>> i2cAddressList;

        /// <summary>
        /// Slot i stands for coefficient address coefStartAddress + i. Several names in one slot
        /// mean overlapping blocks.
        /// </summary>
        private List<List<string>> coefAddressList;

        /// <summary>
        /// Slot i stands for data address dataStartAddress + i. It uses the same naming and clash
        /// rules as the coefficient list.
        /// </summary>
        private List<List<string>> dataAddressList;

        /// <summary>
        /// When set, the reset methods restore a symbol's stored default address instead of
        /// clearing it.
        /// </summary>
        private bool  redoI2CAssignment;

        private int coefStartAddress;

        private int coefEndAddress;

        private int dataStartAddress;

        private int dataEndAddress;


        public List<List<string>> CoefAddressList
        {
            get { return coefAddressList; }
            set { coefAddressList = value; }
        }

        public List<List<string>> DataAddressList
        {
            get { return dataAddressList; }
            set { dataAddressList = value; }
        }

        public bool RedoI2CAssignment
        {
            get { return redoI2CAssignment; }
            set { redoI2CAssignment = value; }
        }

        public List<List<string>> I2CAddressList
        {
            get { return i2cAddressList; }
            set { i2cAddressList = value; }
        }

	    /// <summary>
	    /// This is rebuilt from the active diagram on every read, so each access scans every node
	    /// of the model.
	    /// </summary>
	    public List<int> I2CAddressConflicts
	    {
	        get { return GetI2CAddressConflicts(); }
	    }

	    public List<int> CoefAddressConflicts
	    {
	        get { return GetCoefAddressConflicts(); }
	    }

	    public List<int> DataAddressConflicts
	    {
	        get { return GetDataAddressConflicts(); }
	    }
        /// <summary>
        /// Default Constructor. Initialize 256 lists of strings in the i2c address list.
        /// </summary>
        public I2CAllocation()
        {
            // There are 256 slots, so the list index is the I2C address itself and valid addresses
            // run from 0 to 255.
            i2cAddressList = new List<List<string>>(256);

            for (int i = 0; i < 256; i++)
            {
                i2cAddressList.Add(new List<string>());
            }

            coefAddressList = new List<List<string>>();
            dataAddressList = new List<List<string>>();
            // The coefficient and data lists start empty. They get their slots only from
            // InitializeCoefAddressList and InitializeDataAddressList, which need a symbol to read
            // the start address and target from.
            dataAddressList = new List<List<string>>();

            RedoI2CAssignment = false;
        }

        /// <summary>
        /// Returns the JaltetroProperty object which corresponds to a given symbol and property.
        /// </summary>
        /// <param name="symbol">The JaltetroSymbol object which we want to obtain the JaltetroProperty for.</param>
        /// <param name="property">The symbol property which we want to obtain the JaltetroProperty for.</param>
        /// <returns>Returns the JaltetroProperty object which corresponds to a given symbol and property.</returns>
        public JaltetroProperty GetI2CProperty(JaltetroSymbol symbol, string property)
        {
            // get the JaltetroProperty object which corresponds to the input property, from the input symbol.
            foreach (JaltetroProperty dProperty in symbol.I2CProperties)
            {
                // Names are compared exactly and the first match wins. Returns null when the
                // symbol has no such property, so callers that dereference the result rely on the
                // property existing.
                if (dProperty.Name == property)
                {
                    return dProperty;
                }
            }

            // if the input property does not exist in the input symbol return null.
            return null;
        }

        /// <summary>
        /// Gets value for the input symbol and property.
        /// </summary>
        /// <param name="symbol">The symbol for which we obtain the value.</param>
        /// <param name="property">The symbol property for which we want to obtain the value.</param>
        /// <param name="val">The value for the input symbol and property.</param>
        public bool GetI2CPropertyVal(JaltetroSymbol symbol, string property, out string val)
        {
            // for each property in the symbol i2cProperty list get the value only if we find it in the symbol i2cproperty list.
            foreach (JaltetroProperty dProperty in symbol.I2CProperties)
            {
                if (dProperty.Name == property)
                {
                    // Returns true only when the property exists. Otherwise val is "-1", the same
                    // text used elsewhere to mark an unassigned I2C address.
                    val = dProperty.Value;
                    return true;
                }
            }

            // if the input property does not exist in the symbol i2cProperty list assign -1.
            val = (-1).ToString();
            return false;
        }

        /// <summary>
        /// Set the I2CInUse property to a given value.
        /// </summary>
        /// <param name="symbol">The symbol for which we update the property.</param>
        /// <param name="property">The symbol property we want to update.</param>
        /// <param name="val">The value we want to assign.</param>
        public void SetI2CInUse(JaltetroSymbol symbol, string property, bool val)
        {
            // get the JaltetroProperty.
            JaltetroProperty dProperty = GetI2CProperty(symbol, property);

            // if the property exists set the I2CInUse property to the given value.
            if (dProperty != null)
            {
                // A missing property is silently ignored, so this never fails for an unknown name.
                dProperty.I2CInUse = val;
            }
        }

        /// <summary>
        /// Get a list of duplicate occurence of I2C addresses in use in the Properties Window.
        /// </summary>
        /// <returns>
        /// List of duplicate I2C addresses with length 0 to N, where N is 256 and 
        /// indices are the addresses.
        /// </returns>
        private static List<int> GetI2CAddressConflicts()
        {
            // foundList holds each address the first time it is seen. Any later sighting goes into
            // conflictList, so an address used by three symbols appears twice there.
            List<int> foundList = new List<int>();
            List<int> conflictList = new List<int>();

            JaltetroModel model = Jaltetro.mainForm.ActiveDiagram.Model;
            PropertyAccess pa = new PropertyAccess(model);

            foreach (INode node in model.Nodes)
            {
                // Nodes that are not JaltetroSymbol, such as connectors, cannot own addresses.
                JaltetroSymbol jaltetroNode = node as JaltetroSymbol;
                if (jaltetroNode == null) 
                    continue;

                // Indexes start at 1, so the property names checked are I2CAddress1, I2CAddress2
                // and so on. Scanning stops at the first missing index, so a gap hides every later
                // address of that symbol.
                for (int idx = 1; idx <= 256; ++idx)
                {
                    string i2cStr = "I2CAddress" + ((idx == 0) ? "" : idx.ToString());
                    bool hasI2C = pa.HasProperty(jaltetroNode.InstanceId, i2cStr);
                    if (!hasI2C) 
                    {
                        break;
                    }

                    else if (string.Equals(jaltetroNode.AliasOf, "None") ||
                             string.Equals(jaltetroNode.AliasOf, string.Empty))
                    {
                        string addrStr = pa.GetPropertyValue(jaltetroNode.InstanceId, i2cStr);
                        // Convert.ToInt32 throws FormatException on non-numeric text. An
                        // unassigned "-1" is counted like any other value, so two unassigned
                        // entries show up as a clash on -1.
                        int addrInt = Convert.ToInt32(addrStr);
                        if (foundList.Contains(addrInt))
                        {
                            conflictList.Add(addrInt);
                        }
                        else
                        {
                            foundList.Add(addrInt);
                        }
                    }
                }
            }

            return conflictList;
        }

        /// <summary>
        /// Get a list of duplicate occurence of COEF addresses in use from all symbols in the Properties Window.
        /// </summary>
        /// <returns>
        /// List of duplicate COEF addresses with length 0 to N, where N is 1023 and 
        /// indices are the addresses.
        /// </returns>
        private static List<int> GetCoefAddressConflicts()
        {
            List<int> foundList = new List<int>();
            List<int> conflictList = new List<int>();

			JaltetroModel model = Jaltetro.mainForm.ActiveDiagram.Model;
            PropertyAccess pa = new PropertyAccess(model);

            foreach (INode node in model.Nodes)
            {
                JaltetroSymbol jaltetroNode = node as JaltetroSymbol;
                if (jaltetroNode == null) 
                    continue;

                // Unlike the I2C scan, a missing block start only skips this index and scanning
                // continues up to 256.
                for (int idx = 1; idx <= 256; ++idx)
                {
                    string blockStartStr = "DSPCoefBlockStart" + ((idx == 0) ? "" : idx.ToString());
                    string blockLenStr = "DSPCoefBlockLength" + ((idx == 0) ? "" : idx.ToString());

                    bool blockStart = pa.HasProperty(jaltetroNode.InstanceId, blockStartStr);
                    if (!blockStart)
                    {
                        continue;
                    }

                    bool blockLen = pa.HasProperty(jaltetroNode.InstanceId, blockLenStr);
                    // A missing length counts as 0, and blocks of length 0 or less are skipped
                    // together with aliases.
                    int len = 0;
                    if (blockLen)
                    {
                        string lenStr = pa.GetPropertyValue(jaltetroNode.InstanceId, blockLenStr);
                        len = Convert.ToInt32(lenStr);
                    }

                    if ( (len <= 0)          ||
                         (!string.Equals(jaltetroNode.AliasOf, "None") &&
                          !string.Equals(jaltetroNode.AliasOf, string.Empty)))
                    {
                        continue;
                    }

                    string addrStr = pa.GetPropertyValue(jaltetroNode.InstanceId, blockStartStr);
                    int addrInt = Convert.ToInt32(addrStr);
                    // Every address the block covers is checked, not just its start. For example,
                    // a block at 100 with length 4 claims 100 to 103, so another block starting at
                    // 102 reports 102 and 103.
                    for (int j = addrInt; j < addrInt + len; j++)
                    {
                        if (foundList.Contains(j))
                        {
                            conflictList.Add(j);
                        }
                        else
                        {
                            foundList.Add(j);
                        }
                    }
                }
            }

            return conflictList;
        }

        /// <summary>
        /// Get a list of duplicate occurence of DATA addresses in use from all symbols in the Properties Window.
        /// </summary>
        /// <returns>
        /// List of duplicate DATA addresses with length 0 to N, where N is 1023 and 
        /// indices are the addresses.
        /// </returns>
        private static List<int> GetDataAddressConflicts()
        {
            List<int> foundList = new List<int>();
            List<int> conflictList = new List<int>();

			JaltetroModel model = Jaltetro.mainForm.ActiveDiagram.Model;
            PropertyAccess pa = new PropertyAccess(model);

            foreach (INode node in model.Nodes)
            {
                JaltetroSymbol jaltetroNode = node as JaltetroSymbol;
                if (jaltetroNode == null) 
                    continue;

                for (int idx = 1; idx <= 256; ++idx)
                {
                    string blockStartStr = "DSPDataBlockStart" + ((idx == 0) ? "" : idx.ToString());
                    string blockLenStr = "DSPDataBlockLength" + ((idx == 0) ? "" : idx.ToString());

                    bool blockStart = pa.HasProperty(jaltetroNode.InstanceId, blockStartStr);
                    if (!blockStart)
                    {
                        continue;
                    }

                    bool blockLen = pa.HasProperty(jaltetroNode.InstanceId, blockLenStr);
                    int len = 0;
                    if (blockLen)
                    {
                        string lenStr = pa.GetPropertyValue(jaltetroNode.InstanceId, blockLenStr);
                        len = Convert.ToInt32(lenStr);
                    }

					// Here a length of 0 or less, or a missing length, ends the scan for this
					// symbol, while a missing start only skips the index.
					if (len > 0)
                    {
                        if (string.Equals(jaltetroNode.AliasOf, "None") ||
                            string.Equals(jaltetroNode.AliasOf, string.Empty))
                        {
                            string addrStr = pa.GetPropertyValue(jaltetroNode.InstanceId, blockStartStr);
                            int addrInt = Convert.ToInt32(addrStr);
                            string lenStr = pa.GetPropertyValue(jaltetroNode.InstanceId, blockLenStr);
                            int lenInt = Convert.ToInt32(lenStr);
                            for (int j = addrInt; j < addrInt + lenInt; j++)
                            {
                                if (foundList.Contains(j))
                                {
                                    conflictList.Add(j);
                                }
                                else
                                {
                                    foundList.Add(j);
                                }
                            }
                        }
                    }
                    else
                        break;
                }
            }

            return conflictList;
        }

        /// <summary>
        /// Assigns the first free I2C address to the given name.
        /// </summary>
        /// <param name="addr">Returns an i2c address to be used </param>
        /// <param name="name">The name to store at the assigned I2C address.</param>
        private void GetI2CAddress(out int addr, string name)
        {
            // Takes the lowest-numbered empty slot (first fit). If all 256 slots are occupied,
            // addr is -1 and nothing is recorded.
            for (int freeIndex = 0; freeIndex < i2cAddressList.Count; freeIndex++)
            {
                if ((i2cAddressList[freeIndex]).Count == 0)
                {
                    if (!i2cAddressList[freeIndex].Contains(name))
                        i2cAddressList[freeIndex].Add(name);
                    addr = freeIndex; return;
                }
            }

            // NOTE: Returns an invalid address so that it will not work.
            addr = -1;
        }


        /// <summary>
        /// Verify whether the address exist in the address list, add a new addrerss 
        /// if it doesn't otherwise add a new address. 
        /// </summary>
        /// <param name="symbol">The symbol of the address we want to check.</param>
        /// <param name="addrin">I2C address of the structure gdesymbol</param>
        /// <param name="addr"> The focused I2C address that is being checked</param>
        /// <param name="name">The name of the focused I2C address.</param>
        public void GetI2CAddress(JaltetroSymbol symbol, int addrin, out int addr, string name)
        {
            // if the address is out of range get a free address.
            if (addrin < 0 || addrin > 255)
            {
                // An address outside 0 to 255, including the -1 that marks unassigned, is swapped
                // for the first free address before being recorded.
                GetI2CAddress(out addrin, name);
            }

            // The given address is recorded even if other names already occupy it. Clashes are
            // only reported later through I2CAddressConflicts.
            addr = addrin;

            // NOTE: Make sure to verify the validity of the address. 
            if (addr != -1 && !i2cAddressList[addr].Contains(name))
                i2cAddressList[addr].Add(name);
        }
          

        /// <summary>
        /// Remove the I2C address from address list.
        /// </summary>
        /// <param name="addr">Address to remove</param>
        /// <param name="name">Value to remove from list</param>
        public void RemoveI2CAddress(int addr, string name)
        {
            // NOTE: Boundary checking
            if (addr < 0 || addr > 255)
            {
            }
            else if (i2cAddressList[addr].Contains(name))
            {
                // Only this name is removed. Other names sharing the slot keep it occupied.
                i2cAddressList[addr].Remove(name);
            }
        }

        /// <summary>
        /// Removes the I2C Addresses 
        /// </summary>
        /// <param name="symbol">Symbol object where the properties are stored</param>
        /// <param name="startIdx">Start level of the symbols</param>
        /// <param name="endIdx">End level of the symbols</param>
        public void RemoveI2CAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            int addrOut;

            // A level of 0 means the unsuffixed property name. Levels from 1 upward use the
            // numbered names.
            for (int level = startIdx; level <= endIdx; level++)
            {
                string levelStr = "I2CAddress" + ((level == 0) ? "" : level.ToString());
                string value;
                bool hasI2C = GetI2CPropertyVal(symbol, levelStr, out value);
                if (!hasI2C)
                {
                    // Stops at the first level the symbol lacks, so levels after a gap are never
                    // cleared.
                    break;
                }

                JaltetroProperty i2cProp = GetI2CProperty(symbol, levelStr);
                // Only entries flagged I2CInUse were recorded in the list, which keeps a second
                // call from clearing anything twice.
                if (!i2cProp.I2CInUse)
                    continue;

                if (SDS_NumUtils.TryParseInt(value, out addrOut))
                {
                    // The name must match the "InstanceId#PropertyName" key used when the address
                    // was recorded, or nothing is removed from the slot.
                    RemoveI2CAddress(addrOut, string.Format("{0}#{1}", symbol.InstanceId, levelStr));
                    // The property is set back to "-1" so the next allocation treats it as
                    // unassigned.
                    i2cProp.Value = (-1).ToString();
                    i2cProp.I2CInUse = false;
                }
            }
        }

        /// <summary>
        /// Retrieve the symbol properties for addresses details that have properties saved and 
        /// that are not in use. 
        /// </summary>
        /// <param name="symbol">Symbol that retrieved temporarily </param>
        /// <param name="startIdx">Start level of symbol porperties checked.</param>
        /// <param name="endIdx">End level of symbol properties check.</param>
        public void GetI2CAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);

            for (int level = startIdx; level <= endIdx; level++)
            {
                string i2cStr = "I2CAddress" + ((level == 0) ? "" : level.ToString());
                bool hasI2C = pa.HasProperty(symbol.InstanceId, i2cStr);
                if (!hasI2C)
                {
                    break;
                }

                JaltetroProperty i2cProp = GetI2CProperty(symbol, i2cStr);
                // Entries already in use are skipped, so calling this again for the same symbol
                // does not record its addresses twice.
                if (i2cProp.I2CInUse)
                    continue;

                // int.Parse throws on an empty or non-numeric value, so every I2CAddress property
                // must hold an integer, with -1 for unassigned.
                int addrIn = int.Parse(pa.GetPropertyValue(symbol.InstanceId, i2cStr));
                // While a file loads, the stored address is kept when it is in range, so a saved
                // design reopens with the same addresses even when they clash.
                if (symbol.Model.LoadingPfwFile)
                {
                    GetI2CAddress(symbol, addrIn, out addrIn, 
                        string.Format("{0}#{1}", symbol.InstanceId, i2cStr));
                }

                else if (addrIn == -1 || symbol.CreationType == JaltetroSymbol.SymbolCreationType.CopyPaste)
                {
                    GetI2CAddress(out addrIn, string.Format("{0}#{1}", symbol.InstanceId, i2cStr));
                }
 
                else
                {
                    // Otherwise the user-entered address is kept and recorded, and it is swapped
                    // only when out of range.
                    GetI2CAddress(symbol, addrIn, out addrIn, 
                        string.Format("{0}#{1}", symbol.InstanceId, i2cStr));
                }


                // -1 here means all 256 slots were full. The property is left unchanged and not
                // flagged, so a later call tries again.
                if (addrIn != -1)
                {
                    pa.SetPropertyValue(symbol.InstanceId, i2cStr, addrIn.ToString());
                    i2cProp.I2CInUse = true;
                }
                else
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(
                        string.Format("({0}:{1}): No I2C address available for automatic assignment.\n",
                        symbol.InstanceId, i2cStr));
                }
            }
        }

        /// <summary>
        /// Set i2c address to -1 (invalid) for all programmable device symbols.
        /// </summary>
        /// <param name="symbol">Symbol object that has all the properties</param>
        public void ResetI2CAddresses(JaltetroSymbol symbol)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);

            // This covers levels 1 to 256 and does not depend on I2CInUse. It only rewrites
            // properties and never touches i2cAddressList.
            for (int level = 1; level <= 256; level++)
            {
                string i2cStr = "I2CAddress" + ((level == 0) ? "" : level.ToString());
                bool hasI2C = pa.HasProperty(symbol.InstanceId, i2cStr);
                if (!hasI2C)
                {
                    break;
                }

                JaltetroProperty i2cProp = GetI2CProperty(symbol, i2cStr);
                // A stored default of "-1" counts as having no default and falls through to
                // clearing. The default branch leaves I2CInUse as it was.
                if (RedoI2CAssignment && symbol.I2CDefaultAddresses.Contains(i2cStr) && (string)symbol.I2CDefaultAddresses[i2cStr] != (-1).ToString())
                {
                    pa.SetPropertyValue(symbol.InstanceId, i2cStr, symbol.I2CDefaultAddresses[i2cStr].ToString());
                }
                else
                {
                    int i2cValue = int.Parse(pa.GetPropertyValue(symbol.InstanceId, i2cStr));
                    // Values already at -1 are left alone, and their I2CInUse flag is not touched.
                    if (i2cValue == -1)
                    {
                        continue;
                    }

                    pa.SetPropertyValue(symbol.InstanceId, i2cStr, (-1).ToString());
                    i2cProp.I2CInUse = false;
                }
            }
        }

        /// <summary>
        /// Change an I2C address for one symbol. 
        /// </summary>
        /// <param name="symbol">Symbol containing property to update</param>
        /// <param name="oldAddr">old I2C address to replace</param>
        /// <param name="newAddr">new I2C address value</param>
        /// <param name="i2cIdx">index of I2C address to check</param>
        public void ChangeI2CAddress(JaltetroSymbol symbol, int oldAddr, int newAddr, int i2cIdx)
        {
            // NOTE: Boundary checking
            if (newAddr < 0 || newAddr > 255)
            {
                // The range check comes before any list change, so a rejected new address leaves
                // the old allocation in place.
                throw new OutOfBoundsException(string.Format("{0}#{1}: Value not within the accepted range {2} to {3}",
                    "I2CAddress", i2cIdx, 0, 255));
            }
            // This key joins "I2CAddress" and the index, which matches the
            // "InstanceId#I2CAddressN" key built elsewhere for index 1 and up.
            RemoveI2CAddress(oldAddr, string.Format("{0}#{1}{2}", symbol.InstanceId, "I2CAddress", i2cIdx));
            // The old address is released before the new one is claimed, so moving to the same
            // address leaves a single entry.
            SetI2CInUse(symbol, "I2CAddress" + i2cIdx, false);

            GetI2CAddress(symbol, newAddr, out newAddr, 
                string.Format("{0}#{1}{2}", symbol.InstanceId, "I2CAddress", i2cIdx));
            SetI2CInUse(symbol, "I2CAddress" + i2cIdx, true);
        }

        /// <summary>
        /// Obtain a free coefs block start address (i.e. all locations in the block are unassigned).
        /// </summary>
        /// <param name="len">The length of the requested block. </param>
        /// <param name="addr">Returns the start address of the free region, or -1. </param>
        private void GetCoefBlockStartAddress(int len, out int addr, string name)
        {
            // Stays -1 when no run of len free slots is found, and in that case nothing is
            // recorded.
            addr = -1;

            int i = 0;
            bool done = false;
            // The window slides one slot at a time whenever any slot in it is occupied. For
            // example, with len 4 and slot 2 taken, tries begin at 0, 1, 2 and then 3, where slots
            // 3 to 6 are checked.
            while ((i + len < coefAddressList.Count - 1) && !done)
            {
                done = true;
                for (int j = i; j < i + len; j++)
                {
                    if (coefAddressList[j].Count != 0) // If not empty.
                    {
                        done = false;
                        i++;
                        break;
                    }
                }
            }

            // Check if a free region of the given size was found.
            if (done)
            {
                // The slot index is turned back into an address. For example, with
                // coefStartAddress 64 and a free run at slot 10, the block starts at 74.
                addr = i + coefStartAddress;
                for (int j = 0; j < len; j++)
                {
                    // Set the first allocated address to the symbol name.
                    if (!coefAddressList[j + i].Contains(name))
                        coefAddressList[j + i].Add(name);
                }
            }
        }

        /// <summary>
        /// Determine whether the address exist in the address list, add a new address. 
        /// </summary>
        /// <param name="symbol">The symbol of the address we want to check.</param>
        /// <param name="len">The len of the block start</param>
        /// <param name="addrin">Address of the coef block start address as known by symbol</param>
        /// <param name="addrout"> The focused I2C address that is being checked</param>
        /// <param name="name">The name of the focused I2C address.</param>
        private bool GetCoefBlockStartAddress(JaltetroSymbol symbol, int len, int addrin, out int addrout, string name)
        {
            // While a file loads, an out-of-range start is returned unchanged and not recorded, so
            // the saved value survives loading but never shows up as occupied.
            if ((addrin < coefStartAddress || addrin > coefEndAddress) && symbol.Model.LoadingPfwFile)
            {
                addrout = addrin;
                return true;
            }
            // If address is not valid
            if (addrin < coefStartAddress || addrin > coefEndAddress)
            {
                // get a new address.
                GetCoefBlockStartAddress(len, out addrin, name);
                addrout = addrin;
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowMessage(
                    string.Format("({0}): Coef address is invalid. A new address was assigned.\n",
                    name));
                return true;
            }

            // Check for boundary error.
            if ((addrin - coefStartAddress + len) > (coefAddressList.Count))
            {
                // get a new address.
                GetCoefBlockStartAddress(len, out addrin, name);
                addrout = addrin;
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowMessage(
                    string.Format("({0}): Coef address is invalid. A new address was assigned.\n",
                    name));
                return true;
            }
            else
            {
                // update the list with the current address.
                bool success = true;
                int temp_addr = addrin - coefStartAddress;
                // Every slot the block covers gets the name, even if other names are already
                // there. Overlaps are reported only through CoefAddressConflicts.
                for (int j = temp_addr; j < temp_addr + len; j++)
                {
                    if (!coefAddressList[j].Contains(name))
                        coefAddressList[j].Add(name);
                }
                addrout = addrin;
                return success;
            }
        }

        /// <summary>
        /// Acquires coefficient block start addresses from all address lists and places them into the correspondent symbol properties.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="startIdx">What number is the property identified as</param>
        /// <param name="endIdx"></param>
        public void GetCoefBlockStartAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);
            int addr;

            for (int level = startIdx; level <= endIdx; level++)
            {
                // Level 0 means the unsuffixed names. The start and length properties of one level
                // are always paired by the same suffix.
                string blockStartStr = "DSPCoefBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPCoefBlockLength" + ((level == 0) ? "" : level.ToString());

                bool blockStart = pa.HasProperty(symbol.InstanceId, blockStartStr);
                bool blockLen = pa.HasProperty(symbol.InstanceId, blockLenStr);
                if (!blockStart)
                {
                    // Stops at the first level without a start property, so later levels are not
                    // allocated.
                    break;
                }
                JaltetroProperty blockProp = GetI2CProperty(symbol, blockStartStr);

                // A start already flagged in use was recorded before, and it is skipped so the
                // list does not get a second entry.
                if (blockProp.I2CInUse) continue;

                // Without a length the block size is unknown, so the start is reported and left
                // unflagged. A later call will try again.
                if (!blockLen)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(
                        string.Format("({0}): Missing coeffecient length property : {1}.\n", 
                        symbol.InstanceId, blockLenStr));
                    continue;
                }

                //Loop through the coef block sizes to find a free coef block of the appropriate size 
                if (symbol.Model.LoadingPfwFile)
                {
                    string val = pa.GetPropertyValue(symbol.InstanceId, blockLenStr);
                    int blockLen_int;
                    // A length of 0 or less, or text that does not parse, leaves the block
                    // unallocated and unflagged.
                    if (SDS_NumUtils.TryParseInt(val, out blockLen_int) && (blockLen_int > 0))
                    {
                        string valStart = pa.GetPropertyValue(symbol.InstanceId, blockStartStr);
                        int valStart_int;

                        // A negative or unparsable stored start skips recording in the list, but
                        // the property is still written and flagged below.
                        if (SDS_NumUtils.TryParseInt(valStart, out valStart_int) && (valStart_int >= 0))
                        {
                            if (!GetCoefBlockStartAddress(symbol, blockLen_int, valStart_int, out valStart_int, 
                                string.Format("{0}#{1}", symbol.InstanceId, blockStartStr)))
                            {
                                Jaltetro.mainForm.ShowOutputWindow(true);
                                Jaltetro.mainForm.PrintOutputWindowMessage(
                                    string.Format("({0}): Coeffecient address already is use. : {1}.\n",
                                    symbol.InstanceId, blockStartStr));
                            }
                        }

                        // The property is rewritten because a start found invalid outside loading
                        // may have been replaced by a new address.
                        pa.SetPropertyValue(symbol.InstanceId, blockStartStr, valStart_int.ToString());
                        blockProp.I2CInUse = true;
                    }
                }
                else
                {
                    string val = pa.GetPropertyValue(symbol.InstanceId, blockLenStr);
                    int blockLen_int;
                    if (SDS_NumUtils.TryParseInt(val, out blockLen_int) && (blockLen_int > 0))
                    {
                        // Outside file loading the stored start is ignored and the block always
                        // gets the first free run of the needed length. If none fits, the property
                        // becomes "-1" and is still flagged in use.
                        GetCoefBlockStartAddress(blockLen_int, out addr, 
                            string.Format("{0}#{1}", symbol.InstanceId, blockStartStr));
                        pa.SetPropertyValue(symbol.InstanceId, blockStartStr, addr.ToString());
                        blockProp.I2CInUse = true;
                    }
                }
            }
        }

        /// <summary>
        /// Remove a block of addresses from the address list.
        /// </summary>
        /// <param name="addr">The coef block start address. </param>
        /// <param name="len">The length of the coef block. </param>
        /// <param name="name">The coef block start address name. </param>
        private void RemoveCoefBlockStartAddress(int addr, int len, string name)
        {
            // A block that does not fit the current range is ignored without error, mirroring the
            // fit check used when it was recorded.
            if (addr < coefStartAddress || addr > coefEndAddress || 
                (addr - coefStartAddress + len) > (coefAddressList.Count))
            {
            }
            else
            {
                int temp_addr = addr - coefStartAddress;
                for (int j = temp_addr; j < temp_addr + len; j++)
                {
                    // Only this name is removed from each covered slot, and slots shared with
                    // other blocks stay occupied.
                    if (coefAddressList[j].Contains(name))
                        coefAddressList[j].Remove(name);
                }
            }
        }

        /// <summary>
        /// Removes the CoefBlock Addresses
        /// </summary>
        /// <param name="symbol">Symbol object where the properties are stored</param>
        /// <param name="startIdx">Start level of the symbols</param>
        /// <param name="endIdx">End level of the symbols</param>
        public void RemoveCoefBlockStartAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            for (int level = startIdx; level <= endIdx; level++)
            {
                string blockStartStr = "DSPCoefBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPCoefBlockLength" + ((level == 0) ? "" : level.ToString());
                string start;
                bool blockStart = GetI2CPropertyVal(symbol, blockStartStr, out start);
                string len;
                bool blockLen = GetI2CPropertyVal(symbol, blockLenStr, out len);
                if (!blockStart)
                {
                    break;
                }
                // A block without a length cannot tell how many slots to release, so it stays
                // recorded.
                if (!blockLen)
                {
                    // If there is no length skip this block.
                    continue;
                }

                JaltetroProperty i2cProp = GetI2CProperty(symbol, blockStartStr);
                // Only flagged blocks were recorded, so unflagged ones are skipped to avoid
                // removing them twice.
                if (!i2cProp.I2CInUse)
                    continue;
                // Convert.ToInt32 throws FormatException on non-numeric text, so the length and
                // start must be integers here.
                if (Convert.ToInt32(len) <= 0)
                    continue;
                if (Convert.ToInt32(start) < 0)
                    continue;
                // The length goes through Convert.ToInt16, which throws OverflowException above
                // 32767.
                RemoveCoefBlockStartAddress(Convert.ToInt32(start), Convert.ToInt16(len), 
                    string.Format("{0}#{1}", symbol.InstanceId, blockStartStr));
                i2cProp.I2CInUse = false;
            }
        }

        /// <summary>
        /// Reset all Coef address properties for all sybols to 0 (signifying unassigned).
        /// </summary>
        /// <param name="symbol">The symbol that will be checked if it has I2C addresses if yes we reset them. </param>
        public void ResetCoefBlockStartAddresses(JaltetroSymbol symbol)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);

            // Coefficient starts are reset to 0, not -1. A stored default of "0" counts as no
            // default.
            for (int level = 1; level <= 256; level++)
            {
                string blockStartStr = "DSPCoefBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPCoefBlockLength" + ((level == 0) ? "" : level.ToString());
                bool blockStart = pa.HasProperty(symbol.InstanceId, blockStartStr);
                bool blockLen = pa.HasProperty(symbol.InstanceId, blockLenStr);
                if (!blockStart)
                {
                    break;
                }
                
                if (RedoI2CAssignment && symbol.I2CDefaultAddresses.Contains(blockStartStr) && (string)symbol.I2CDefaultAddresses[blockStartStr] != 0.ToString())
                {
                    pa.SetPropertyValue(symbol.InstanceId, blockStartStr, symbol.I2CDefaultAddresses[blockStartStr].ToString());
                }
                else
                {

                    JaltetroProperty i2cProp = GetI2CProperty(symbol, blockStartStr);

                    // This rewrites the property and clears its flag but leaves coefAddressList as
                    // it was. ClearAddresses is what releases the slots.
                    pa.SetPropertyValue(symbol.InstanceId, blockStartStr, (0).ToString());
                    i2cProp.I2CInUse = false;
                }
            }
        }

        /// <summary>
        /// Change an I2C address block start address for one instruction within a symbol instruction block. 
        /// </summary>
        /// <param name="symbol">Symbol containing address to update</param>
        /// <param name="oldAddr">old I2C address to replace</param>
        /// <param name="newAddr">new I2C address value</param>
        /// <param name="len">length of coef block start address</param>
        /// <param name="i2cIdx">index of I2C address to check</param>
        public void ChangeCoefBlockStartAddress(JaltetroSymbol symbol, int oldAddr, int newAddr, int len, int i2cIdx)
        {
            // NOTE: Boundary checking
            if (newAddr < coefStartAddress || newAddr > coefEndAddress || 
                (newAddr - coefStartAddress + len) > (coefAddressList.Count))
            {
                // The new block must start inside the range and fit entirely in the list, and the
                // check runs before the old block is released.
                throw new OutOfBoundsException(string.Format("{0}#{1}{2}: Value not within the accepted range {3} to {4}",
                    symbol.InstanceId, "DSPCoefBlockStart", i2cIdx, coefStartAddress, coefEndAddress));
            }
            // The old block is released with the new length, so the change assumes the length has
            // not changed.
            RemoveCoefBlockStartAddress(oldAddr, len, string.Format("{0}#{1}{2}", symbol.InstanceId, "DSPCoefBlockStart", i2cIdx));
            SetI2CInUse(symbol, "DSPCoefBlockStart" + i2cIdx, false);

            // The new start has already passed the range and fit checks, so this records it at the
            // given address even if other names already hold those slots.
            GetCoefBlockStartAddress(symbol, len, newAddr, out newAddr, string.Format("{0}#{1}{2}", symbol.InstanceId, "DSPCoefBlockStart", i2cIdx));
            SetI2CInUse(symbol, "DSPCoefBlockStart" + i2cIdx, true);
        }

        /// <summary>
        /// Obtain a free block start address (i.e. all locations in the block are unassigned).
        /// </summary>
        /// <param name="len">The length of the requested block. </param>
        /// <param name="addr">Returns the start address of the free region, or -1. </param>
        public void GetDataBlockStartAddress(int len, out int addr, string name)
        {
            addr = -1;

            int i = 0;
            bool done = false;
            // This is the same first-fit slide as the coefficient search, applied to the data
            // list.
            while (i + len < dataAddressList.Count - 1 && !done)
            {
                done = true;

                for (int j = i; j < i + len; j++)
                {
                    if (dataAddressList[j].Count != 0)
                    {
                        done = false;
                        i++;
                        break;
                    }
                }
            }

            // Check if a free region of the given size was found.
            if (done)
            {
                // The slot index is turned back into an address. For example, with
                // dataStartAddress 128 and a free run at slot 5, the block starts at 133.
                addr = i + dataStartAddress;
                for (int j = 0; j < len; j++)
                {
                    // Set the first allocated address to the symbol name.
                    if (!dataAddressList[j + i].Contains(name))
                        dataAddressList[j + i].Add(name);
                }
            }
        }

        /// <summary>
        /// Verify whether the address exist in the address list, add a new addrerss 
        /// if it doesn't otherwise add a new address. 
        /// </summary>
        /// <param name="symbol">The symbol of the address we want to check.</param>
        /// <param name="len">The len of the block start</param>
        /// <param name="addrin">Address of the coef block start address as known by symbol</param>
        /// <param name="addrout"> The focused I2C address that is being checked</param>
        /// <param name="name">The name of the focused I2C address.</param>
        private bool GetDataBlockStartAddress(JaltetroSymbol symbol, int len, int addrin, out int addrout, string name)
        {
            // While a file loads, an out-of-range start is kept as is and not recorded in
            // dataAddressList.
            if ((addrin < dataStartAddress || addrin > dataEndAddress) && symbol.Model.LoadingPfwFile)
            {
                addrout = addrin;
                return true;
            }

            if (addrin < dataStartAddress || addrin > dataEndAddress)
            {
                // get a new address.
                GetDataBlockStartAddress(len, out addrin, name);
                addrout = addrin;
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowMessage(
                    string.Format("({0}): Data address is invalid. A new address was assigned.\n", 
                    name));
                return true;
            }
            // Check for boundary error.
            else if ((addrin - dataStartAddress + len) > (dataAddressList.Count))
            {
                // get a new address.
                GetDataBlockStartAddress(len, out addrin, name);
                addrout = addrin;
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowMessage(
                    string.Format("({0}): Data address is invalid. A new address was assigned.\n", 
                    name));
                return true;
            }
            else
            {
                // update the list with the current address.
                bool success = true;
                int temp_addr = addrin - dataStartAddress;
                // Every covered slot gets the name. Overlaps with other blocks are reported only
                // through DataAddressConflicts.
                for (int j = temp_addr; j < temp_addr + len; j++)
                {
                    if (!dataAddressList[j].Contains(name))
                        dataAddressList[j].Add(name);
                }
                addrout = addrin;
                return success; 
            }
        }

        /// <summary>
        /// Based on the input property name, increments through the symbol properties seeing if they are already assigned an address.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="startIdx">Where to start checking properties from plus one</param>
        /// <param name="endIdx">Where to stop checking properties</param>
        public void GetDataBlockStartAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);
            int addr;

            for (int level = startIdx; level <= endIdx; level++)
            {
                string blockStartStr = "DSPDataBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPDataBlockLength" + ((level == 0) ? "" : level.ToString());

                bool blockStart = pa.HasProperty(symbol.InstanceId, blockStartStr);
                bool blockLen = pa.HasProperty(symbol.InstanceId, blockLenStr);
                //Check to see if this symbol has I2C addresses.
                if (!blockStart)
                {
                    break;
                }
                JaltetroProperty blockProp = GetI2CProperty(symbol, blockStartStr);

                // Skipping flagged blocks keeps repeated calls from recording the same block
                // twice.
                if (blockProp.I2CInUse)
                {
                    continue;
                }
                //Check to see if this symbol has I2C address length.
                if (!blockLen)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(
                        string.Format("({0}): Missing data length property : {1}.\n",
                        symbol.InstanceId, blockLenStr));
                    continue;
                }

                //Loop through the Data block sizes to find a free data block of the appropriate size 
                if (symbol.Model.LoadingPfwFile)
                {
                    string val = pa.GetPropertyValue(symbol.InstanceId, blockLenStr);
                    int blockLen_int;
                    if (SDS_NumUtils.TryParseInt(val, out blockLen_int) && (blockLen_int > 0))
                    {
                        string valStart = pa.GetPropertyValue(symbol.InstanceId, blockStartStr);
                        int valStart_int;

                        if (SDS_NumUtils.TryParseInt(valStart, out valStart_int) && (valStart_int >= 0))
                        {
                            if (!GetDataBlockStartAddress(symbol, blockLen_int, valStart_int, out valStart_int, 
                                 string.Format("{0}#{1}", symbol.InstanceId, blockStartStr)))
                            {
                                Jaltetro.mainForm.ShowOutputWindow(true);
                                Jaltetro.mainForm.PrintOutputWindowMessage(
                                    string.Format("({0}): Data address already is use : {1}.\n",
                                    symbol.InstanceId, blockStartStr));
                            }
                        }

                        // As with the coefficient case, the start is written and flagged even when
                        // it could not be parsed.
                        pa.SetPropertyValue(symbol.InstanceId, blockStartStr, valStart_int.ToString());
                        blockProp.I2CInUse = true;
                    }
                }
                else
                {
                    string val = pa.GetPropertyValue(symbol.InstanceId, blockLenStr);
                    int blockLen_int;
                    if (SDS_NumUtils.TryParseInt(val, out blockLen_int) && (blockLen_int > 0))
                    {
                        // Outside file loading the data block always gets the first free run. If
                        // none fits, the property becomes "-1" and is still flagged.
                        GetDataBlockStartAddress(blockLen_int, out addr, 
                            string.Format("{0}#{1}", symbol.InstanceId, blockStartStr));
                        pa.SetPropertyValue(symbol.InstanceId, blockStartStr, addr.ToString());
                        blockProp.I2CInUse = true;
                    }
                }
            }
        }

        /// <summary>
        /// Remove the block of addresses from the address list.
        /// </summary>
        /// <param name="addr">The block start address. </param>
        /// <param name="len">The length of the block. </param>
        /// <param name="name">The Block start address name. </param>
        private void RemoveDataBlockStartAddress(int addr, int len, string name)
        {
            // A block that does not fit is ignored without error.
            if (addr < dataStartAddress || addr > dataEndAddress || 
                (addr - dataStartAddress + len) > dataAddressList.Count)
            {
            }
            else
            {
                int temp_addr = addr - dataStartAddress;
                for (int j = temp_addr; j < temp_addr + len; j++)
                {
                    if (dataAddressList[j].Contains(name))
                        dataAddressList[j].Remove(name);
                }
            }
        }

        /// <summary>
        /// Removes the DataBlock Addresses
        /// </summary>
        /// <param name="symbol">Symbol object where the properties are stored</param>
        /// <param name="startIdx">Start level of the symbols</param>
        /// <param name="endIdx">End level of the symbols</param>
        public void RemoveDataBlockStartAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            for (int level = startIdx; level <= endIdx; level++)
            {
                string blockStartStr = "DSPDataBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPDataBlockLength" + ((level == 0) ? "" : level.ToString());
                string start;
                bool blockStart = GetI2CPropertyVal(symbol, blockStartStr, out start);
                string len;
                bool blockLen = GetI2CPropertyVal(symbol, blockLenStr, out len);
                if (!blockStart)
                {
                    break;
                }
                if (!blockLen)
                {
                    // If there is no length skip this block.
                    continue;
                }

                JaltetroProperty i2cProp = GetI2CProperty(symbol, blockStartStr);
                if (!i2cProp.I2CInUse)
                    continue;
                if (Convert.ToInt32(len) <= 0)
                    continue;
                if (Convert.ToInt32(start) < 0)
                    continue;
                // Convert.ToInt16 throws OverflowException for lengths above 32767.
                RemoveDataBlockStartAddress(Convert.ToInt32(start), Convert.ToInt16(len), 
                    string.Format("{0}#{1}", symbol.InstanceId, blockStartStr));
                i2cProp.I2CInUse = false;
            }
        }

        /// <summary>
        /// Reset all Data address properties for all sybols to 0 (signifying unassigned).
        /// </summary>
        /// <param name="symbol">The symbol that will be checked if it has I2C addresses if yes we reset them. </param>
        public void ResetDataBlockStartAddresses(JaltetroSymbol symbol)
        {
            PropertyAccess pa = new PropertyAccess(symbol.Model);

            for (int level = 1; level <= 256; level++)
            {
                string blockStartStr = "DSPDataBlockStart" + ((level == 0) ? "" : level.ToString());
                string blockLenStr = "DSPDataBlockLength" + ((level == 0) ? "" : level.ToString());
                bool blockStart = pa.HasProperty(symbol.InstanceId, blockStartStr);
                bool blockLen = pa.HasProperty(symbol.InstanceId, blockLenStr);
                if (!blockStart)
                {
                    break;
                }

                // Data starts are reset to 0 as well, and a stored default of "0" counts as no
                // default.
                if (RedoI2CAssignment && symbol.I2CDefaultAddresses.Contains(blockStartStr) && (string)symbol.I2CDefaultAddresses[blockStartStr] != 0.ToString())
                {
                    pa.SetPropertyValue(symbol.InstanceId, blockStartStr, symbol.I2CDefaultAddresses[blockStartStr].ToString());
                }
                else
                {

                    JaltetroProperty i2cProp = GetI2CProperty(symbol, blockStartStr);

                    // Only the property and its flag change. dataAddressList keeps its entries
                    // until ClearAddresses releases them.
                    pa.SetPropertyValue(symbol.InstanceId, blockStartStr, (0).ToString());
                    i2cProp.I2CInUse = false;
                }
            }
        }

        /// <summary>
        /// Change an I2C address block start address for one instruction within a symbol instruction block. 
        /// </summary>
        /// <param name="symbol">Symbol containing address to update</param>
        /// <param name="oldAddr">old I2C address to replace</param>
        /// <param name="newAddr">new I2C address value</param>
        /// <param name="len">length of coef block start address</param>
        /// <param name="i2cIdx">index of I2C address to check</param>
        public void ChangeDataBlockStartAddress(JaltetroSymbol symbol, int oldAddr, int newAddr, int len, int i2cIdx)
        {
            // NOTE: Boundary checking
            if (newAddr < dataStartAddress || newAddr > dataEndAddress || 
                (newAddr - dataStartAddress + len) > (dataAddressList.Count))
            {
                // The check runs before the old block is released, so a rejected change keeps the
                // old allocation intact.
                throw new OutOfBoundsException(string.Format("{0}#{1}{2}: Value not within the accepted range {3} to {4}",
                    symbol.InstanceId, "DSPDataBlockStart", i2cIdx, dataStartAddress, dataEndAddress));
            }
            // The old block is released with the new length, so the change assumes the length has
            // not changed.
            RemoveDataBlockStartAddress(oldAddr, len, string.Format("{0}#{1}{2}", symbol.InstanceId, "DSPDataBlockStart", i2cIdx));
            SetI2CInUse(symbol, "DSPDataBlockStart" + i2cIdx, false);

            GetDataBlockStartAddress(symbol, len, newAddr, out newAddr, string.Format("{0}#{1}{2}", symbol.InstanceId, "DSPDataBlockStart", i2cIdx));
            SetI2CInUse(symbol, "DSPDataBlockStart" + i2cIdx, true);
        }

        /// <summary>
        /// Allocates Address for symbol(i2c and coef and data)
        /// </summary>
        /// <param name="symbol">Symbol object</param>
        /// <param name="startIdx">Start level</param>
        /// <param name="endIdx">End level</param>
        public void AllocateAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            // ignore BQ2 
            if (symbol.Name == "BQ2") return;

            // I2C addresses come first, then coefficient blocks, then data blocks. Each step
            // checks only its own in-use flags.
            GetI2CAddresses(symbol, startIdx, endIdx);
            GetCoefBlockStartAddresses(symbol, startIdx, endIdx);
            GetDataBlockStartAddresses(symbol, startIdx, endIdx);
        }

        /// <summary>
        /// Clears Addresses
        /// </summary>
        /// <param name="symbol">Symbol object</param>
        /// <param name="startIdx">Start level</param>
        /// <param name="endIdx">End level</param>
        public void ClearAddresses(JaltetroSymbol symbol, int startIdx, int endIdx)
        {
            // These are the same three pools in the same order. Only entries flagged in use are
            // released.
            RemoveI2CAddresses(symbol, startIdx, endIdx);
            RemoveCoefBlockStartAddresses(symbol, startIdx, endIdx);
            RemoveDataBlockStartAddresses(symbol, startIdx, endIdx);
        }

        /// <summary>
        /// Reset Addresses
        /// </summary>
        /// <param name="symbol">Symbol object</param>
        public void ResetAddresses(JaltetroSymbol symbol)
        {
            // set the BQ2 default addresses.
            if (symbol.Name == "BQ2")
            {
                // BQ2 gets fixed addresses. They are written to the properties only and never
                // recorded in i2cAddressList, so other symbols may be assigned them too.
                PropertyAccess pa = new PropertyAccess(symbol.Model);
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress1", "48");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress2", "49");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress3", "50");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress4", "51");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress5", "52");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress6", "53");
                pa.SetPropertyValue(symbol.InstanceId, "I2CAddress7", "54");
            }
            else
            {
                ResetI2CAddresses(symbol);
                ResetCoefBlockStartAddresses(symbol);
                ResetDataBlockStartAddresses(symbol);
            }
        }

        /// <summary>
        /// Reset Addresses
        /// </summary>
        /// <param name="symbol">Symbol object</param>
        public void ResetAddresses(JaltetroSymbol symbol, CalteZa.Common.Enums.DeviceType device)
        {
            // set the BQ2 default addresses.
            if (symbol.Name == "BQ2")
            {
                PropertyAccess pa = new PropertyAccess(symbol.Model);
                // On AM335X only five addresses are set, plus InitOrder. The other devices get
                // seven addresses.
                if (device == CalteZa.Common.Enums.DeviceType.AM335X)
                {
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress1", "50");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress2", "51");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress3", "52");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress4", "53");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress5", "54");
                    pa.SetPropertyValue(symbol.InstanceId, "InitOrder", "38");
                }
                else // conventional devices
                {
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress1", "48");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress2", "49");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress3", "50");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress4", "51");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress5", "52");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress6", "53");
                    pa.SetPropertyValue(symbol.InstanceId, "I2CAddress7", "54");

                }
                
            }
            else
            {
                ResetI2CAddresses(symbol);
                ResetCoefBlockStartAddresses(symbol);
                ResetDataBlockStartAddresses(symbol);
            }
        }

        /// <summary>
        /// Initialize the coef address list.
        /// </summary>
        /// <param name="symbol">Symbol that will be used to obtain the I2C addresses properties.</param>
        public void InitializeCoefAddressList(JaltetroSymbol symbol)
        {
            // Clearing forgets every recorded coefficient block, so this must come before symbols
            // are allocated, not after.
            coefAddressList.Clear();

            PropertyAccess pa = new PropertyAccess(symbol.Model);

            // Without an I2CStartingCoefBlock property, coefStartAddress keeps whatever value it
            // had, while the data start is reset to 0 first.
            if (pa.HasProperty(symbol.InstanceId, "I2CStartingCoefBlock")) 
            { 
                string val = pa.GetPropertyValue(symbol.InstanceId, "I2CStartingCoefBlock");
                if (!SDS_NumUtils.TryParseInt(val, out coefStartAddress))
                    coefStartAddress = 0;
            }

            coefEndAddress = 1023;
            // Every target shown uses the same 1023 end as the default.
            switch (symbol.Model.TasTarget)
            {
                case CalteZa.Common.Enums.TargetType.TAS3108:
                case CalteZa.Common.Enums.TargetType.TAS3202:
                case CalteZa.Common.Enums.TargetType.TAS3204:
                case CalteZa.Common.Enums.TargetType.TAS3208:
                    coefEndAddress = 1023;
                    break;
            }
           
            // The list holds coefEndAddress - coefStartAddress slots. For example, with start 0
            // and end 1023 there are 1023 slots, indexed 0 to 1022.
            coefAddressList = new List<List<string>>(coefEndAddress - coefStartAddress + 1);

            for (int i = 0; i < coefEndAddress - coefStartAddress; i++)
            {
                coefAddressList.Add(new List<string>());
            }
        }

        /// <summary>
        /// Initialize the data address list.
        /// </summary>
        /// <param name="symbol">Symbol that will be used to obtain the I2C addresses properties.</param>
        public void InitializeDataAddressList(JaltetroSymbol symbol)
        {
            // Clearing forgets every recorded data block, so this must come before symbols are
            // allocated.
            dataAddressList.Clear();

            PropertyAccess pa = new PropertyAccess(symbol.Model);

            dataStartAddress = 0;

            if (pa.HasProperty(symbol.InstanceId, "I2CStartingDataBlock"))
            {
                string val = pa.GetPropertyValue(symbol.InstanceId, "I2CStartingDataBlock");
                if (!SDS_NumUtils.TryParseInt(val, out dataStartAddress))
                    dataStartAddress = 0;
            }

            dataEndAddress = 1023;
            // Some targets get a smaller data range. For example, with start 0 and end 767 there
            // are 767 slots, while other targets get 1023.
            switch (symbol.Model.TasTarget)
            {
                case CalteZa.Common.Enums.TargetType.TAS3108:
                    dataEndAddress = 1023;
                    break;
                case CalteZa.Common.Enums.TargetType.TAS3202:
                case CalteZa.Common.Enums.TargetType.TAS3204:
                case CalteZa.Common.Enums.TargetType.TAS3208:
                    dataEndAddress = 767;
                    break;
            }
                                   
            // The slot count is dataEndAddress - dataStartAddress. For example, with start 100 and
            // end 1023 there are 923 slots.
            dataAddressList = new List<List<string>>(dataEndAddress - dataStartAddress + 1);

            for (int i = 0; i < dataEndAddress - dataStartAddress; i++)
            {
                dataAddressList.Add(new List<string>());
            }
        }


        // NUnit tests for the address lists of the class.
        [TestFixture]
        public class I2CAllocationTestFixture
        {
            /// <summary>
            /// One allocator is shared by all tests. Each test rebuilds the list it uses, so the
            /// order in which tests run does not matter.
            /// </summary>
            private I2CAllocation I2CAllocator;

            [TestFixtureSetUp]
            public void Init()
            {
                // The setup replaces the I2C list with an empty one, so every I2C test must add
                // its 256 slots before indexing.
                I2CAllocator = new I2CAllocation();
                // I2CAddressList
                I2CAllocator.I2CAddressList = new List<List<string>>(256);

                // CoefAddressList
                I2CAllocator.CoefAddressList = new List<List<string>>(895); 

                for (int i = 0; i < 894; i++)
                {
                    I2CAllocator.CoefAddressList.Add(new List<string>());
                }

                // DataAddressList
                I2CAllocator.DataAddressList = new List<List<string>>();

                for (int i = 0; i < 894; i++)
                {
                    I2CAllocator.DataAddressList.Add(new List<string>());
                }
            }

            [Test]
            public void I2CAddressList1()
            {
                I2CAllocator.I2CAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.I2CAddressList.Add(new List<string>());
                }

                I2CAllocator.I2CAddressList[2].Add("I2CAddress1");
                I2CAllocator.I2CAddressList[3].Add("I2CAddress2");

                Assert.AreEqual(I2CAllocator.I2CAddressList.Count, 256);
                Assert.AreEqual(I2CAllocator.I2CAddressList[2].Contains("I2CAddress1"), true);
                Assert.AreEqual(I2CAllocator.I2CAddressList[3].Contains("I2CAddress2"), true);
                Assert.AreEqual(I2CAllocator.I2CAddressList[4].Count, 0);
                Assert.AreEqual(I2CAllocator.I2CAddressList[5].Contains("I2CAddress1"), false);
            }

            [Test]
            public void I2CAddressList2()
            {
                I2CAllocator.I2CAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.I2CAddressList.Add(new List<string>());
                }

                I2CAllocator.I2CAddressList[0].Add("I2CAddress1");
                I2CAllocator.I2CAddressList[0].Add("I2CAddress2");

                Assert.AreEqual(I2CAllocator.I2CAddressList[0].Contains("I2CAddress1"), true);
                Assert.AreEqual(I2CAllocator.I2CAddressList[0].Contains("I2CAddress2"), true);
            }

            [Test]
            public void CoefAddressList1()
            {
                I2CAllocator.CoefAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.CoefAddressList.Add(new List<string>());
                }

                I2CAllocator.CoefAddressList[2].Add("DSPCoefBlockStart1");
                I2CAllocator.CoefAddressList[3].Add("DSPCoefBlockStart2");

                Assert.AreEqual(I2CAllocator.CoefAddressList.Count, 256);
                Assert.AreEqual(I2CAllocator.CoefAddressList[2].Contains("DSPCoefBlockStart1"), true);
                Assert.AreEqual(I2CAllocator.CoefAddressList[3].Contains("DSPCoefBlockStart2"), true);
                Assert.AreEqual(I2CAllocator.CoefAddressList[4].Count, 0);
                Assert.AreEqual(I2CAllocator.CoefAddressList[5].Contains("DSPCoefBlockStart1"), false);
            }
            
            [Test]
            public void CoefAddressList2()
            {
                I2CAllocator.CoefAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.CoefAddressList.Add(new List<string>());
                }

                I2CAllocator.CoefAddressList[0].Add("DSPCoefBlockStart1");
                I2CAllocator.CoefAddressList[0].Add("DSPCoefBlockStart2");

                Assert.AreEqual(I2CAllocator.CoefAddressList[0].Contains("DSPCoefBlockStart1"), true);
                Assert.AreEqual(I2CAllocator.CoefAddressList[0].Contains("DSPCoefBlockStart2"), true);
            }

            [Test]
            public void DataAddressList1()
            {
                I2CAllocator.DataAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.DataAddressList.Add(new List<string>());
                }

                I2CAllocator.DataAddressList[2].Add("DSPDataBlockStart1");
                I2CAllocator.DataAddressList[3].Add("DSPDataBlockStart2");

                Assert.AreEqual(I2CAllocator.DataAddressList.Count, 256);
                Assert.AreEqual(I2CAllocator.DataAddressList[2].Contains("DSPDataBlockStart1"), true);
                Assert.AreEqual(I2CAllocator.DataAddressList[3].Contains("DSPDataBlockStart2"), true);
                Assert.AreEqual(I2CAllocator.DataAddressList[4].Count, 0);
                Assert.AreEqual(I2CAllocator.DataAddressList[5].Contains("DSPDataBlockStart1"), false);

            }

            [Test]
            public void DataAddressList2()
            {
                I2CAllocator.DataAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.DataAddressList.Add(new List<string>());
                }

                I2CAllocator.DataAddressList[0].Add("DSPDataBlockStart1");
                I2CAllocator.DataAddressList[0].Add("DSPDataBlockStart2");

                Assert.AreEqual(I2CAllocator.DataAddressList[0].Contains("DSPDataBlockStart1"), true);
                Assert.AreEqual(I2CAllocator.DataAddressList[0].Contains("DSPDataBlockStart2"), true);
            }

            [Test]
            public void GetI2CAddress()
            {
                I2CAllocator.I2CAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.I2CAddressList.Add(new List<string>());
                }

                // Slots 0 to 2 are taken, so first fit must return 3.
                I2CAllocator.I2CAddressList[0].Add("I2CAddress1");
                I2CAllocator.I2CAddressList[1].Add("I2CAddress2");
                I2CAllocator.I2CAddressList[2].Add("I2CAddress3");

                int addr;
                // The nested fixture can call the private overload because nested types can reach
                // private members of the containing class.
                I2CAllocator.GetI2CAddress(out addr, "I2CAddress4");
                Assert.AreEqual(addr, 3);
                Assert.AreEqual(I2CAllocator.I2CAddressList[3].Contains("I2CAddress4"), true);
            }

            [Test]
            public void RemoveI2CAddress()
            {
                I2CAllocator.I2CAddressList.Clear();
                for (int i = 0; i < 256; i++)
                {
                    I2CAllocator.I2CAddressList.Add(new List<string>());
                }

                I2CAllocator.I2CAddressList[0].Add("I2CAddress1");
                I2CAllocator.I2CAddressList[1].Add("I2CAddress2");
                I2CAllocator.I2CAddressList[2].Add("I2CAddress3");

                // This edits the list directly rather than calling RemoveI2CAddress, so it checks
                // only list behaviour.
                I2CAllocator.I2CAddressList[1].Remove("I2CAddress2");

                Assert.AreEqual(I2CAllocator.I2CAddressList[1].Contains("I2CAddress2"), false);
            }
        }
    }
}
