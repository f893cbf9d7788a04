using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Grid;
using CalteZa.Common;
using TargetType = CalteZa.Common.Enums.TargetType;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// This Class contains the methods that enforce the correct usage
    /// of the memory resource by the model
    /// </summary>
    public class DelaySupport
    {
        // Private Members
        private DataTable delayTbl;
        private bool resourcesExceeded;
        private static bool settingProps = false;
        private readonly Jaltetro jaltetro = null;

        // Resource structures
        private readonly List<DelayPtrUsage> delayUsage24bit = new List<DelayPtrUsage>();
        private readonly List<DelayPtrUsage> delayUsage48bit = new List<DelayPtrUsage>();
        private int totalDelayMemUsage = 0;

        /// <summary>
        /// Create a new DelaySupport object for the current Model
        /// We track delay resource assignment in this object
        /// </summary>
        public DelaySupport(Jaltetro jaltetro)
        {
            // Save the Jaltetro
            this.jaltetro = jaltetro;

            // Initialize the data
            for (int index = 0; index < 16; index++)
            {
                // Fixed 16 slots, indexed by pointer number, so a null entry marks a free pointer.
                delayUsage24bit.Insert(index, null);
            }
            for (int index = 0; index < 8; index++)
            {
                // Fixed 8 slots for pointers 16 to 23.
                delayUsage48bit.Insert(index, null);
            }
        }

        /// <summary>
        /// Return the delay memory size for the current model
        /// </summary>
        public int GetDelayMemorySize()
        {
            switch (jaltetro.ActiveDiagram.Model.TasTarget)
            {
                case TargetType.TAS5xxx:
                case TargetType.TAS6xxx:
                    return 5880;
                case TargetType.TAS7xxx:
                case TargetType.TAS79xx:
                    // 17408 words.
                    return 16 * 1024 + 1024;
                default:
                    throw new ArgumentException("Target not supported");
            }
        }

        /// <summary>
        /// Set and get the Delay Tabel that is used to pupulate the DelayWindow
        /// </summary>
        public DataTable DelayTbl
        {
            get
            {
                return delayTbl;
            }
            set
            {
                delayTbl = value;
            }
        }

        /// <summary>
        /// Determine if a symbol has a delay dependency
        /// </summary>
        public bool ContainsDelay(JaltetroSymbol sym)
        {
            // Find all symbol delay porperties
            PropertyDescriptorCollection props = sym.GetProperties();
            foreach (PropertyDescriptor pd in props)
            {
                // Get the Jaltetro Property
                JaltetroPropertyDescriptor prop = pd as JaltetroPropertyDescriptor;
                if (prop == null)
                    continue;
                JaltetroProperty jaltetroProp = prop.JaltetroProp;

                // Check if it is a delay type
                if (jaltetroProp.Type == Property.PropType.Tdelay)
                {
                    return true;
                }
            }

            // Return false if no delay property
            return false;
        }

        /// <summary>
        /// Reset the delay pointers so that allocation starts new
        /// </summary>
        public void ClearDelayPtrs()
        {
            // Entries are set to null rather than removed because the lists must keep their fixed
            // 16 and 8 entries for index lookups.
            for (int index = 0; index < 16; index++)
            {
                delayUsage24bit[index] = null;
            }
            for (int index = 0; index < 8; index++)
            {
                delayUsage48bit[index] = null;
            }
        }

        /// <summary>
        /// Find the next available 24 bit pointer
        /// </summary>
        public int FindNext24BitPointer()
        {
            for (int i = 0; i < 16; i++)
            {
                if (delayUsage24bit[i] == null) return i;
            }
            return -1;
        }

        /// <summary>
        /// Find the Next available 48bit pointer
        /// 48 bit pointers can be allocated freely
        /// </summary>
        public int FindNext48BitPointer()
        {
            for (int i = 0; i < 8; i++)
            {
                if (delayUsage48bit[i] == null) return i;
            }
            return -1;
        }

        /// <summary>
        /// Count the number of 24 bit pointers that are allocated
        /// </summary>
        public int Count24BitPointers()
        {
            int numInUse = 0;
            for (int index = 0; index < 16; index++)
            {
                if (delayUsage24bit[index] != null) numInUse++;
            }
            return numInUse;
        }

        /// <summary>
        /// Count the number of 48bit pointers
        /// </summary>
        public int Count48BitPointers()
        {
            int numInUse = 0;
            for (int index = 0; index < 8; index++)
            {
                if (delayUsage48bit[index] != null) numInUse++;
            }
            return numInUse;
        }

        /// <summary>
        /// Set the delay pointers to the default DAP value of -1
        /// </summary>
        public void ResetDelayPointers(JaltetroSymbol sym)
        {
            // Local Variables
            JaltetroModel model = jaltetro.ActiveDiagram.Model;

            // Find all symbol delay porperties
            PropertyDescriptorCollection props = sym.GetProperties();
            foreach (PropertyDescriptor pd in props)
            {
                // Get the Jaltetro Property
                JaltetroPropertyDescriptor prop = pd as JaltetroPropertyDescriptor;
                if (prop == null)
                    continue;
                JaltetroProperty jaltetroProp = prop.JaltetroProp;

                // Ignore if not a delay
                if (jaltetroProp.Type != Property.PropType.Tdelay) continue;

                // Build the pointer key
                string pointerKey = string.Format("{0}Ptr", jaltetroProp.Name);

                // See if prop is in Synapse
                if (!model.PropertyAccess.HasProperty(sym.InstanceId, pointerKey))
                {
                    continue;
                }

                // Set the Ptr value to the default value
                model.PropertyAccess.SetPropertyValue(sym.InstanceId, pointerKey, (-1).ToString());
            }
        }

        /// <summary>
        /// Compute the memory delay usage for the active model and display the information
        /// using the delay window
        /// </summary>
        public void UpdateDelayUsage()
        {
            try
            {
                // Validate 
                if (jaltetro.ActiveDiagram == null || jaltetro.ActiveDiagram.Model == null || settingProps)
                {
                    return;
                }

                // Return if the target if TAS7xxx only
                if (jaltetro.ActiveDiagram.Model.TasTarget == TargetType.TAS7xxxOnly)
                {
                    return;
                }

                // No resources are exceeded
                resourcesExceeded = false;

                // Local Variables
                JaltetroModel model = jaltetro.ActiveDiagram.Model;

                // Clear the usage lists
                ClearDelayPtrs();

                // Total Mem Usage
                totalDelayMemUsage = 0;

                // Search through the model for delay properies
                foreach (INode node in model.Nodes)
                {
                    // Get the symbol
                    JaltetroSymbol sym = node as JaltetroSymbol;
                    if (sym == null)
                        continue;

                    // Find all symbol delay porperties
                    PropertyDescriptorCollection props = sym.GetProperties();
                    foreach (PropertyDescriptor pd in props)
                    {
                        // Get the Jaltetro Property
                        JaltetroPropertyDescriptor prop = pd as JaltetroPropertyDescriptor;
                        if (prop == null)
                            continue;
                        JaltetroProperty jaltetroProp = prop.JaltetroProp;

                        // Ignore if not a delay
                        if (jaltetroProp.Type != Property.PropType.Tdelay) continue;

                        // Build the pointer key
                        string pointerKey = string.Format("{0}Ptr", jaltetroProp.Name);

                        // See if prop is in Synapse
                        if (!model.PropertyAccess.HasProperty(sym.InstanceId, pointerKey))
                        {
                            continue;
                        }


                        // Get the assigned pointer
                        int assignedPtr = int.Parse(model.PropertyAccess.GetPropertyValue(sym.InstanceId, pointerKey));

                        // Get the delay count
                        int delayCount = int.Parse(jaltetroProp.Value);
                        if (jaltetroProp.Prop.DelayWidth == Property.DelayWidthType.Width24bit)
                        {
                            // Reassign the pointer
                            int ptr;
                            // A stored pointer above 15 cannot name a 24-bit slot, so it is
                            // discarded and a free slot is searched for; a valid stored value
                            // keeps its slot unless an earlier delay already holds it, so
                            // pointers stay stable across recalculations.
                            if (assignedPtr > 15 || (assignedPtr >= 0 && delayUsage24bit[assignedPtr] != null))
                            {
                                ptr = -1;
                            }
                            else
                            {
                                ptr = assignedPtr;
                            }
                            if (ptr == -1)
                            {
                                // Slots are taken in order of visiting, so a symbol with no valid
                                // pointer gets the lowest free slot left after earlier symbols
                                // have claimed theirs.
                                ptr = FindNext24BitPointer();
                                assignedPtr = ptr;
                            }
                            // Reached only when all 16 slots are full; the delay is then left out
                            // of the memory total and the grid, and its stored pointer is not
                            // changed.
                            if (ptr == -1)
                            {
                                // Show the window and print the error
                                Jaltetro.mainForm.ShowOutputWindow(true);
                                Jaltetro.mainForm.PrintOutputWindowError(string.Format("Delay component {0} not assigned a delay pointer - all 24-bit pointers are in use\n", sym.LabelText));

                                // Set the error flag to true
                                resourcesExceeded = true;
                            }
                            else
                            {
                                // Update the tracking list
                                DelayPtrUsage usage = new DelayPtrUsage();
                                usage.Depth = delayCount;
                                usage.Width = 1;
                                usage.Component = sym.LabelText;
                                usage.Property = jaltetroProp.Name;
                                // A saved pointer whose slot is already taken was replaced by a
                                // free one above, so each slot holds one delay.
                                delayUsage24bit[ptr] = usage;

                                // Track total size
                                totalDelayMemUsage += delayCount;

                                // Save the assigned pointer
                                if (model.PropertyAccess.HasProperty(sym.InstanceId, pointerKey))
                                {
                                    // The flag makes UpdateDelayUsage return at once if writing
                                    // the pointer property triggers a nested recalculation.
                                    settingProps = true;
                                    model.PropertyAccess.SetPropertyValue(sym.InstanceId, pointerKey, assignedPtr.ToString());
                                    settingProps = false;
                                }
                            }
                        }
                        else
                        {
                            // Reassign the pointer
                            int ptr;
                            // Pointers 0 to 15 belong to the 24-bit bank, so a stored value below
                            // 16 cannot be a 48-bit slot and forces a new search, as does a slot
                            // an earlier delay already holds.
                            if (assignedPtr < 16 || delayUsage48bit[assignedPtr - 16] != null)
                            {
                                ptr = -1;
                            }
                            else
                            {
                                // 48-bit pointers are numbered 16 to 23; for example pointer 18
                                // maps to list slot 2.
                                ptr = assignedPtr - 16;
                            }
                            if (ptr == -1)
                            {
                                ptr = FindNext48BitPointer();
                                // When no slot is free this gives 15, but the check below still
                                // sees ptr as -1 and reports the error before assignedPtr is used.
                                assignedPtr = ptr + 16;
                            }
                            if (ptr == -1)
                            {
                                // Show the window and print the error
                                Jaltetro.mainForm.ShowOutputWindow(true);
                                Jaltetro.mainForm.PrintOutputWindowError(string.Format("Delay component {0} not assigned a delay pointer - all 48-bit pointers are in use\n", sym.LabelText));

                                // Set the error flag to true
                                resourcesExceeded = true;
                            }
                            else
                            {
                                // Update the tracking list
                                DelayPtrUsage usage = new DelayPtrUsage();
                                usage.Depth = delayCount;
                                usage.Width = 2;
                                usage.Component = sym.LabelText;
                                usage.Property = jaltetroProp.Name;
                                delayUsage48bit[ptr] = usage;

                                // Track total size
                                totalDelayMemUsage += delayCount * 2;

                                // Save the assigned pointer
                                if (model.PropertyAccess.HasProperty(sym.InstanceId, pointerKey))
                                {
                                    settingProps = true;
                                    model.PropertyAccess.SetPropertyValue(sym.InstanceId, pointerKey, assignedPtr.ToString());
                                    settingProps = false;
                                }
                            }
                        }
                    }
                }

                // Update the display
                UpdateDelayDisplay();

                // Update the Resource Manager
                model.ResMgr.PublishUsage("Delay Memory (words)", totalDelayMemUsage, GetDelayMemorySize());
                model.ResMgr.PublishUsage("24bit Delay Ptrs", Count24BitPointers(), 16);
                model.ResMgr.PublishUsage("48bit Delay Ptrs", Count48BitPointers(), 8);
            }
            catch (Exception e)
            {
                jaltetro.PrintOutputWindowError(string.Format("Exception raised while computing delay memory usage: {0}", e.Message));
            }
        }

        /// <summary>
        /// Sync the Delay Window with the information maintained in this Class
        /// </summary>
        public void UpdateDelayDisplay()
        {
            // Get the DelayViewWindow
            GridDataBoundGrid delayWindow = jaltetro.DelayWindow;

            // Create/populate the datatable
            DelayTbl = new DataTable("Delay Memory");
            DelayTbl.Columns.Add("Ptr", typeof(int));
            DelayTbl.Columns.Add("Component Name", typeof(String));
            DelayTbl.Columns.Add("Samples", typeof(int));
            DelayTbl.Columns.Add("Width", typeof(String));
            DelayTbl.Columns.Add("Memory", typeof(int));

			// Hides the first grid column.
			delayWindow.Model.Cols.Hidden.SetRange(0, 0, true);
            delayWindow.DataSource = DelayTbl;

            for (int i = 0; i < delayUsage24bit.Count; i++)
            {
                // If it is valid then add it to the grid
                DelayPtrUsage ptr = delayUsage24bit[i];
                if (ptr != null && !String.IsNullOrEmpty(ptr.Component))
                {
                    DataRow dataRow = DelayTbl.NewRow();
                    dataRow[0] = i;
                    dataRow[1] = String.Format("{0}({1})", ptr.Component, ptr.Property);
                    dataRow[2] = ptr.Depth;
                    dataRow[3] = (ptr.Width == 1) ? "24-bit" : "48-bit";
                    dataRow[4] = ptr.Depth * ptr.Width;
                    DelayTbl.Rows.Add(dataRow);
                }
            }

            for (int i = 0; i < delayUsage48bit.Count; i++)
            {
                // If it is valid then add it to the grid
                DelayPtrUsage ptr = delayUsage48bit[i];
                if (ptr != null && !String.IsNullOrEmpty(ptr.Component))
                {
                    DataRow dataRow = DelayTbl.NewRow();
                    // Shows the public pointer number, so 48-bit slot 0 appears as pointer 16.
                    dataRow[0] = i + 16;
                    dataRow[1] = String.Format("{0}({1})", ptr.Component, ptr.Property);
                    dataRow[2] = ptr.Depth;
                    dataRow[3] = (ptr.Width == 1) ? "24-bit" : "48-bit";
                    dataRow[4] = ptr.Depth * ptr.Width;
                    DelayTbl.Rows.Add(dataRow);
                }
            }

            // The total row is added only when at least one pointer is in use, so an empty model
            // shows an empty grid.
            if (DelayTbl.Rows.Count > 0)
            {
                DataRow totalRow = DelayTbl.NewRow();
                totalRow[1] = "Total Delay Mem";
                totalRow[4] = totalDelayMemUsage;
                DelayTbl.Rows.Add(totalRow);
            }

            // Resize the columns 
            delayWindow.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(0), GridResizeToFitOptions.NoShrinkSize);
            delayWindow.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(1), GridResizeToFitOptions.NoShrinkSize);
            delayWindow.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(2), GridResizeToFitOptions.NoShrinkSize);
            delayWindow.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(3), GridResizeToFitOptions.NoShrinkSize);
            delayWindow.Model.ColWidths.ResizeToFit(GridRangeInfo.Col(4), GridResizeToFitOptions.NoShrinkSize);
        }

        /// <summary>
        /// Write the Delay pointer usage to the SAA
        /// </summary>
        public void WriteDelayPointers()
        {
            try
            {
                // Local Variables
                byte[] delayAddressValues = new byte[13];
                byte[] pramArr = new byte[4];
                string result = string.Empty;

                // Validate 
                if (jaltetro.ActiveDiagram == null || jaltetro.ActiveDiagram.Model == null)
                {
                    return;
                }

                // Verify we are in Run mode
                if (jaltetro.runMode != Jaltetro.RunEditModeType.RunMode)
                {
                    return;
                }

                // Return if the target if TAS7xxx only
                if (jaltetro.ActiveDiagram.Model.TasTarget == TargetType.TAS7xxxOnly)
                {
                    return;
                }

                // Create the instance of the Jaltetro API class to allow low level i2c access
                PMBus_Transport PMBusTransport = new PMBus_Transport();
                if (PMBusTransport.register() != PMBus_Transport.Status.PMBUS_REGISTER_SUCCESS)
                {
                    throw new ArgumentException("SAA Card connection failed");
                }

                // Get the Framework symbol
                JaltetroModel model = jaltetro.ActiveDiagram.Model;
                JaltetroSymbol framework = model.GetFrameworkComponent();
                if (framework == null)
                {
                    return;
                }

                // Get the delay addresses
                SDS_Debug.Print("Getting values of I2CDelayAddressN\n");
                for (int i = 0; i < 13; i++)
                {
                    string propName = String.Format("I2CDelayAddress{0}", i + 1);
                    delayAddressValues[i] = byte.Parse(model.PropertyAccess.GetPropertyValue(framework.Name, propName));
                }

                // Write the Delay Pointers (Link in all Delay Elements into the Pipeline)
                SDS_Debug.Print("Writing Delay Pointers\n");
                // Pointers are written in pairs, one 4-byte write per pair, 12 writes for pointers
                // 0 to 23; pair n goes to address I2CDelayAddress(n+1).
                for (int ptrIndex = 0; ptrIndex < 24; ptrIndex += 2)
                {
                    // Get the 24 bit or 48 bit delay
                    DelayPtrUsage t1usage;
                    if (ptrIndex < 16)
                    {
                        t1usage = delayUsage24bit[ptrIndex];
                    }
                    else
                    {
                        t1usage = delayUsage48bit[ptrIndex - 16];
                    }

                    // Get the next usage
                    DelayPtrUsage t2usage;
                    if (ptrIndex + 1 < 16)
                    {
                        t2usage = delayUsage24bit[ptrIndex + 1];
                    }
                    else
                    {
                        t2usage = delayUsage48bit[ptrIndex + 1 - 16];
                    }

                    // Write a pointer only if it is used
                    if (t1usage == null && t2usage == null)
                    {
                        continue;
                    }

                    // If we my not be using both pointers that is ok
                    if (t2usage != null)
                    {
                        // Only the low 16 bits of the word count are sent; 70000 words would be
                        // sent as 4464.
                        pramArr[0] = (byte)(((t2usage.Depth * t2usage.Width) & 0xff00) >> 8);
                        pramArr[1] = (byte)((t2usage.Depth * t2usage.Width) & 0x00ff);
                    }
                    else
                    {
                        // Set to length of one and depth of zero
                        pramArr[0] = 0;
                        pramArr[1] = 1;
                    }

                    // Set the high bytes ptrs time usage (note. this should be the delay count times the width)
                    if (t1usage != null)
                    {
                        pramArr[2] = (byte)(((t1usage.Depth * t1usage.Width) & 0xff00) >> 8);
                        pramArr[3] = (byte)((t1usage.Depth * t1usage.Width) & 0x00ff);
                    }
                    else
                    {
                        // Set to length of one and depth of zero
                        pramArr[2] = 0;
                        pramArr[3] = 1;
                    }

                    // Write out the pointer
                    SDS_Debug.Print("Pointers {0},{1} : {2,4:X}{3,4:X}{4,4:X}{5,4:X}\n", ptrIndex + 1, ptrIndex, pramArr[0], pramArr[1], pramArr[2], pramArr[3]);
                    // Up to 8 attempts, creating a new transport and waiting 100 ms after each
                    // failure.
                    for (int index = 0; index < 8; index++)
                    {
                        result = PMBusTransport.WriteIICData(52, delayAddressValues[ptrIndex / 2], 4, pramArr);
                        if (result == "success")
                        {
                            break;
                        }
                        else
                        {
                            PMBusTransport = new PMBus_Transport();
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    // If not success throw an error
                    if (result != "success")
                    {
                        throw new ArgumentException(result + " (Delay) " + ptrIndex);
                    }
                }

                // Write the last one which is a write inhibit
                pramArr[0] = 0;
                pramArr[1] = 0;
                pramArr[2] = 0;
                pramArr[3] = 1;
                for (int index = 0; index < 8; index++)
                {
                    result = PMBusTransport.WriteIICData(52, delayAddressValues[12], 4, pramArr);
                    if (result == "success")
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(10);
                }
                // If not success throw an error
                if (result != "success")
                {
                    throw new ArgumentException(result + " (Delay Enable)");
                }
            }
            catch (Exception e)
            {
                jaltetro.PrintOutputWindowError(string.Format("Exception raised while writing delay pointers: {0}", e.Message));
            }
        }

        /// <summary>
        /// Check for resource being exceeded
        /// </summary>
        public bool ResourcesExceeded()
        {
            // Check for 100% 
            if (totalDelayMemUsage * 100.0f / (float)this.GetDelayMemorySize() > 100)
            {
                return true;
            }

            // Check the 24bit
            if (Count24BitPointers() > 16)
            {
                return true;
            }

            // Check the 48bit
            if (Count48BitPointers() > 8)
            {
                return true;
            }

            // Check the pointer indication
            if (resourcesExceeded)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return a string of all of the pointer usage
        /// </summary>
        public string DelayPtrListing()
        {
            SDS_Debug.Print("Generate the Delay Pointer listing");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("Delay Pointer Usage");
            sb.AppendLine("===================");
            sb.AppendLine("Pointer\tComponent\t Value");
            sb.AppendLine("=======\t=========\t =====");
            // Lists all 24 pointers, 24-bit ones first, then 48-bit ones numbered 16 to 23; unused
            // pointers show a value of 1.
            for (int i = 0; i < 24; i++)
            {
                // Handle appending the pointer
                DelayPtrUsage ptr;
                if (i < 16)
                {
                    ptr = delayUsage24bit[i];
                }
                else
                {
                    ptr = delayUsage48bit[i - 16];
                }
                // Pads single-digit numbers with a leading space so the columns line up.
                if (i < 10) sb.Append(string.Format(" {0}     \t", i)); else sb.Append(string.Format("{0}     \t", i));

                // Handle appending unused or used
                if (ptr == null)
                {
                    sb.AppendLine(string.Format("Unused   \t{0,6}", 1));
                }
                else
                {
                    sb.AppendLine(string.Format("{0}\t\t{1,6}", ptr.Component, ptr.Depth * ptr.Width));
                }
            }

            sb.AppendLine("");
            return sb.ToString();
        }
    }
}
