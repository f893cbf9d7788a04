#region using
// using namespaces

using System;
using CalteZa.Common;
#endregion using

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Process Flow Controller
    /// </summary>
    public class PfcTAS570xPEQ : IProcessFlowController,
                                       IProcessFlowController2
    {
        #region Private attributes

        //Interface to callback Jaltetro's Property access
        private CalteZa.Jaltetro.IPropertyAccess pAccess = null;
        /// <summary>
        /// Created lazily on the first run-mode property change in OnPropertyChanged;
        /// writePEQEnabled and Write use it without a null check, so they rely on that step having
        /// run first.
        /// </summary>
        private I2C i2c = null;

        #endregion Private attributes

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public PfcTAS570xPEQ()
        {
        }

        #endregion Constructor

        #region IProcessFlowController members
        /// <summary>
        /// Register resource manager
        /// </summary>
        /// <param name="res">resource manager class</param>
        public void RegisterResourceManager(IResourceManager res)
        {
        }


        #endregion IProcessFlowController members

        #region IProcessFlowController2 members

        /// <summary>
        /// Register Property access callback to process plug-in
        /// </summary>
        /// <param name="prop"></param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            // Every path in OnPropertyChanged and writePEQValues reads properties through pAccess,
            // so this registration must happen before any property notification or UpdateComponent
            // call.
            pAccess = prop;
        }


        /// <summary>
        /// Event notification of property change
        /// </summary>
        /// <param name="component">component instance name</param>
        /// <param name="property">name of component's property that was changed</param>
        /// <param name="value">new value of component's property</param>
        /// <param name="runMode">notification that caused by IProcessFlowController</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            string myValue;
            // "ComponentName" acts as a full refresh: it re-reads PEQEnabled and the B0
            // coefficient of instances 1 to 9 and calls this method again for each, and those
            // calls fall into the else branch below. Re-sending only B0 is enough because
            // writePEQValues reads all five coefficients of an instance whenever any Inst property
            // arrives.
            if (property.Equals("ComponentName"))
            {
                myValue = pAccess.GetPropertyValue(component, "PEQEnabled");
                OnPropertyChanged(component, "PEQEnabled", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst1_B0");
                OnPropertyChanged(component, "Inst1_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst2_B0");
                OnPropertyChanged(component, "Inst2_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst3_B0");
                OnPropertyChanged(component, "Inst3_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst4_B0");
                OnPropertyChanged(component, "Inst4_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst5_B0");
                OnPropertyChanged(component, "Inst5_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst6_B0");
                OnPropertyChanged(component, "Inst6_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst7_B0");
                OnPropertyChanged(component, "Inst7_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst8_B0");
                OnPropertyChanged(component, "Inst8_B0", myValue, runMode);
                myValue = pAccess.GetPropertyValue(component, "Inst9_B0");
                OnPropertyChanged(component, "Inst9_B0", myValue, runMode);
            }
            else
            {
                // Outside run mode nothing reaches the device, and the I2C object is not created
                // either.
                if (runMode == false)
                {
                    return;
                }
                if (i2c == null)
                {
                    i2c = new I2C();
                }

                if (property.Equals("PEQEnabled"))
                {
                    // The parameter value is ignored here; the current value is read back from the
                    // property store. Only the exact string "1" enables the filter, and null or
                    // any other value disables it.
                    myValue = pAccess.GetPropertyValue(component, "PEQEnabled");
                    if (myValue != null && myValue.Equals("1"))
                    {
                        writePEQEnabled(component, property, true);
                    }
                    else
                    {
                        writePEQEnabled(component, property, false);
                    }
                }

                // Any property whose name starts with "Inst", for example "Inst3_A1", rewrites the
                // whole coefficient block of that instance.
                if (property.StartsWith("Inst"))
                {
                    writePEQValues(component, property);
                }
            }
        }

        private void writePEQValues(string component, string property)
        {
            try
            {
                // The filter count falls back to 7 only when the lookup throws. If the lookup
                // returns null, Convert.ToInt32 yields 0, so instances 8 and 9 are not skipped.
                int totalPEQCount = 7;
                string totalPEQ = "7";
                try
                {
                    totalPEQ = pAccess.GetPropertyValue(component, "NoOfBQFilter");
                }
                catch (Exception e)
                {
                }
                totalPEQCount = Convert.ToInt32(totalPEQ);

                // Only the single character after "Inst" is taken as the instance number, so
                // "Inst7_B0" gives 7 and "Inst10_B0" would give 1.
                string peqNo = property.Substring(4, 1);
                int instnumber = Int32.Parse(peqNo);
                // With a count of 7, updates to instances 8 and 9 are dropped. Any other count,
                // including 0 from a null lookup, writes them.
                if (totalPEQCount == 7)
                {
                    if (instnumber == 8 || instnumber == 9)
                        return;
                }
                string inststr = "Inst" + instnumber + "_";
                // Each coefficient string is converted by DapShortFixed into a 32-bit word. A
                // missing or malformed value throws out of this method.
                uint B0 = new DapShortFixed(pAccess.GetPropertyValue(component, inststr + "B0")).ToUInt();
                uint B1 = new DapShortFixed(pAccess.GetPropertyValue(component, inststr + "B1")).ToUInt();
                uint B2 = new DapShortFixed(pAccess.GetPropertyValue(component, inststr + "B2")).ToUInt();
                uint A1 = new DapShortFixed(pAccess.GetPropertyValue(component, inststr + "A1")).ToUInt();
                uint A2 = new DapShortFixed(pAccess.GetPropertyValue(component, inststr + "A2")).ToUInt();


                // Each instance has its own address and length properties, and int.Parse throws if
                // either is absent or not an integer. The address is cast to a byte at the write,
                // so only its low 8 bits are used.
                string address = "I2CAddress" + instnumber;
                int addr = int.Parse(pAccess.GetPropertyValue(component, address));
                string strlen = "I2CLength" + instnumber;
                int len = int.Parse(pAccess.GetPropertyValue(component, strlen));
                int length = 20; //always write 20 bytes at a time
                byte[] data = new byte[length];
                // The five words are packed big-endian in the order B0, B1, B2, A1, A2 at offsets
                // 0, 4, 8, 12 and 16. For example, B0 = 0x00800000 fills bytes 0 to 3 with 00 80
                // 00 00.
                data[0] = (byte)((B0 & 0xff000000) >> 24);
                data[1] = (byte)((B0 & 0x00ff0000) >> 16);
                data[2] = (byte)((B0 & 0x0000ff00) >> 8);
                data[3] = (byte)((B0 & 0x000000ff));

                data[4] = (byte)((B1 & 0xff000000) >> 24);
                data[5] = (byte)((B1 & 0x00ff0000) >> 16);
                data[6] = (byte)((B1 & 0x0000ff00) >> 8);
                data[7] = (byte)((B1 & 0x000000ff));

                data[8] = (byte)((B2 & 0xff000000) >> 24);
                data[9] = (byte)((B2 & 0x00ff0000) >> 16);
                data[10] = (byte)((B2 & 0x0000ff00) >> 8);
                data[11] = (byte)((B2 & 0x000000ff));


                data[12] = (byte)((A1 & 0xff000000) >> 24);
                data[13] = (byte)((A1 & 0x00ff0000) >> 16);
                data[14] = (byte)((A1 & 0x0000ff00) >> 8);
                data[15] = (byte)((A1 & 0x000000ff));


                data[16] = (byte)((A2 & 0xff000000) >> 24);
                data[17] = (byte)((A2 & 0x00ff0000) >> 16);
                data[18] = (byte)((A2 & 0x0000ff00) >> 8);
                data[19] = (byte)((A2 & 0x000000ff));
                Write(component, data, length, (byte)addr);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Writes one 4-byte word to the fixed address 0x50. The first three bytes are zero, and
        /// the last byte is 0x10 when p is true and 0x90 when it is false.
        /// </summary>
        private void writePEQEnabled(string component, string property, bool p)
        {
            byte[] data = new byte[4];
            byte address = 0x50;
            int len = 4;
            data[0] = 0;
            data[1] = 0;
            data[2] = 0;

            if (p == true)
            {
                data[3] = 0x10;
            }
            else
            {
                data[3] = 0x90;
            }

            i2c.Write(address, len, data);

        }

        /// <summary>
        /// Sends the buffer straight to the shared I2C object, with the address and length chosen
        /// by the caller.
        /// </summary>
        private void Write(string component, byte[] data, int length, byte address)
        {

            i2c.Write(address, length, data);
        }

        /// <summary>
        /// Update components
        /// </summary>
        /// <param name="component">component to be updated</param>
        /// <param name="runMode">runMode param</param>
        public void UpdateComponent(string component, bool runMode)
        {
            // Starts the full refresh through the "ComponentName" branch of OnPropertyChanged,
            // which writes every enabled instance and the enable flag when runMode is true.
            OnPropertyChanged(component, "ComponentName", component, runMode);
        }

        #endregion IProcessFlowController2 members

    }
}
