/*
 * Keeps a property store consistent when a block's properties are edited and, in run mode, writes
 * the resulting biquad coefficients and control values to the device over I2C. OnPropertyChanged
 * is the entry point. updatePropertyValue first mirrors each edit into per-mode copies (the _3D,
 * _DRC and _BB names, chosen by the Model Surround, TwoBandDrc and BassBoost flags).
 * OnPropertyChanged then keeps the BQ1/BQ2 bypass controls equal and drops edits for aliased
 * blocks. Last, it packs five coefficients per instance into 20-byte blocks that writeI2C sends
 * once per coefficient bank. UpdateComponent rewrites a whole block by replaying a ComponentName
 * edit. RegisterPropertyAccess must be called before any property event, and the two static flags
 * are shared by every instance in the process.
 */
using System;
using CalteZa.Common;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;
namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Implements both controller interfaces. The registered property accessor is its only link to
    /// the design data, and the I2C object is created later, on demand.
    /// </summary>
    public class TelraRia : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess. The property-handling methods dereference it with no
        /// null check, so it must be registered before OnPropertyChanged or UpdateComponent is
        /// called.
        /// </summary>
        private IPropertyAccess pAccess = null;
        /// <summary>
        /// Created on demand by OnPropertyChanged, after its early exits, and by UpdateComponent in
        /// run mode. Until one of those reaches its creation step, no device object exists.
        /// </summary>
        private CalteZa.Common.I2C i2c = null;
        /// <summary>
        /// Static, so one flag serves every instance. It is set while the BiquadControl value is
        /// copied to both BQ1 and BQ2. Any OnPropertyChanged call that arrives while it is set
        /// returns right after the mode-copy step, before the mirroring or any device write.
        /// </summary>
        static private bool settingProp = false;
        /// <summary>
        /// Static and shared across instances. During a ComponentName replay it is true for every
        /// instance but the last, so the register split at the end of each replayed write runs only
        /// for the final instance.
        /// </summary>
        static private bool blockSetting = false;

        /// <summary>
        /// Nothing to initialise; state arrives later through RegisterPropertyAccess and the
        /// on-demand I2C creation.
        /// </summary>
        public TelraRia()
        {
        }

        #region IProcessFlowController Members

        /// <summary>
        /// Stores the accessor used for every later property read and write. Calling this again
        /// replaces the accessor for all later events.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
            return;
        }

        /// <summary>
        /// Accepts the resource manager and keeps no reference to it.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
            
            return;
        }

        #endregion

        /// <summary>
        /// Finds the instance number in property names such as Inst2_B1:Rate48, where num is "2".
        /// The pattern is unanchored, so the first Inst&lt;digits&gt;_ anywhere in the name counts.
        /// IgnorePatternWhitespace lets the pattern carry its # notes. Being static and compiled,
        /// it is built once per process and shared by all instances.
        /// </summary>
        static private Regex re = new Regex(
                                 @"
                                 Inst                        # All Instance properties begin with Inst
                                 (?<num>\d+)                 # A decimal integer
                                 _                           # followed by an underscore
                                 ",
                                RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        # region IProcessFlowController2 Members

        //  This routine is executed when a property change is made in the GUI.
        //  "component" is the name of the block with the property change
        //  "property"  is the name of the property that changed
        //  "value"     is the new value of the property
        //  "runMode"   is true if we are in run mode (the GUI can be used to
        //              control the device), and false if we are in design mode
        //              (properties can be adjusted but no values are being
        //              sent to the actual device).
        //
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Mode specific properties are handled completely by updatePropertyValue
            if (updatePropertyValue(component, property, value))
            {
                // updatePropertyValue returns true only when the edited name is itself a mode
                // copy, such as Inst1_B0_3D_ON on a mode-aware block. Those edits change only the
                // store, so nothing reaches the device.
                return;
            }

            // A nested call raised while the mirroring below is in progress stops here instead of
            // mirroring again.
            if(settingProp)
            {
                return;
            }
            // Bypass both bands of the BQ
            if((component == "BQ1" || component == "BQ2") && (property == "BiquadControl"))
            {
                // Whichever of BQ1 or BQ2 changed, its BiquadControl value is read back and
                // written to both, keeping the two bypass controls equal. This happens in design
                // mode too, because it comes before the runMode check.
                try
                {
                    string biquadControl = pAccess.GetPropertyValue(component, "BiquadControl");
                    settingProp = true;
                    pAccess.SetPropertyValue("BQ1", "BiquadControl", biquadControl);
                    pAccess.SetPropertyValue("BQ2", "BiquadControl", biquadControl);
                    settingProp = false;
                }
                catch(Exception) //eat this.
                {
                    // A failed read or write is swallowed. Clearing the flag here matters because
                    // the flag is static: left set, it would make every later event return at the
                    // check above.
                    settingProp = false;
                }
            }
            // Design mode stops here. The store has been updated, but no device traffic happens.
            if (runMode == false)
            {
                return;
            }

            // Determine device
            string device;
            // The device name picks the banking layout, the commit bits and the mono-biquad extra
            // write further down.
            device = pAccess.GetPropertyValue("Model", "Device");

            // Aliasing
            if (component == "BQ2")
            {
            string aliasOption;

            // A BQ2 aliased to another block, meaning its AliasOf is anything but "None", sends
            // nothing of its own.
            aliasOption = pAccess.GetPropertyValue(component, "AliasOf");
            if (aliasOption != "None")
            {
                return;
            }
            }

            string aliasOption2;
            bool monoBQs = false; 
            // BQ2's alias setting decides mono mode for every component, not just BQ2. When it is
            // set, BQ2a is skipped outright, and BQ2b is skipped too when Model LRBiquadGanging is
            // "On". The flag later adds a second write at address + 7 for BQ1/BQ2 and adds 16 to
            // the commit value.
            aliasOption2 = pAccess.GetPropertyValue("BQ2", "AliasOf");
            if (aliasOption2 != "None")
            {
            monoBQs = true;
            bool ganged = (pAccess.GetPropertyValue("Model", "LRBiquadGanging") == "On");
            if ((component == "BQ2a") || ((component == "BQ2b") && ganged))
            {
                return;
            }
            }
            // if we are a single instance BiQuad and change the ComponentName, then update the hidden Properties
            if (property == "ComponentName") 
            {
                // A ComponentName edit means "rewrite the whole block". Each instance's B0
                // property is replayed through this method, and each replay takes the coefficient
                // path below, writing all five coefficients of that instance for every bank.
                // Example with Instances = 3: the replays are Inst1_B0, Inst2_B0 and Inst3_B0.
                // blockSetting is true for the first two and false for the third.
                blockSetting = true;
                int numInstances;
                // Int32.Parse throws if Instances is missing or is not a decimal number. With 0
                // the loop does nothing, and blockSetting is cleared just after it.
                numInstances = Int32.Parse(pAccess.GetPropertyValue(component, "Instances"));
                for (int i_inst = 1; i_inst <= numInstances; i_inst++)
                {
                    if (i_inst == numInstances)
                    {
                        blockSetting = false;
                    }
                    string tmpProperty;
                    string tmpValue;
                    tmpProperty = string.Format("Inst{0}_B0", i_inst);
                    tmpValue = pAccess.GetPropertyValue(component, tmpProperty);
                    // The replayed name is not ComponentName, so the nested call cannot come back
                    // to this block. For Inst1 and Inst2 on the mode-aware blocks, the nested call
                    // also passes through updatePropertyValue, which first copies the active
                    // coefficients into the current mode's store.
                    OnPropertyChanged(component, tmpProperty, tmpValue, runMode);
                }
                // Cleared again for the case where the loop did not run at all.
                blockSetting = false;
                if (component == "BQ1" || component == "BQ2")
                {
                    string tmpValue;
                    tmpValue = pAccess.GetPropertyValue(component, "BiquadControl");
                    // BQ1 and BQ2 also replay their bypass state. Both blocks are brought back
                    // into step, and the bypass pokes are sent again.
                    OnPropertyChanged(component, "BiquadControl", tmpValue, runMode);
                }

                if (component.Equals("Ldness"))
                {
                    // Ldness was already replayed by the loop above. Here its current-rate
                    // coefficients are written once more and the call returns, so the generic path
                    // never runs for it.
                    processLdnessCoeffs(component);
                    string volComp = pAccess.GetPropertyValue(component, "VolumeCompensation");
                    // Gain scaling is rewritten only when VolumeCompensation is exactly "Enabled";
                    // the compensation register is written either way.
                    bool volCompEnabled = !string.IsNullOrEmpty(volComp) && volComp.Equals("Enabled");
                    if (volCompEnabled)
                    {
                        string gain = pAccess.GetPropertyValue(component, "Gain");
                        processGainScale(component, "Gain", gain);
                    }

                    processVolumeCompensation(component, "VolumeCompensation", volComp);
                    return;
                }
            }
            if (i2c == null)
            {
                i2c = new CalteZa.Common.I2C();
            }



            //if the property we are changing is also the one we use to generate the coeficients
            //then we will generate the RAW values
            if (component.Equals("Ldness"))
            {
                // An Ldness edit never reaches the generic coefficient path. Only Gain, the exact
                // name Inst1_B0 and VolumeCompensation cause device writes for it.
                if (property.Equals("Gain") )
                {
                    processGainScale(component, "Gain", value);
                }
                // The name has no rate suffix, so an edit to a suffixed name such as
                // Inst1_B0:Rate48 does not trigger this rewrite.
                string inst0Prop = String.Format("Inst{0}_B0", 1);
                if (property.Equals(inst0Prop) )
                {
                    processLdnessCoeffs(component);
                }
                if (property.Equals("VolumeCompensation")) 
                {          
                    // Enabling compensation re-sends the coefficients and gain scaling before
                    // writing the compensation register. Any other value writes only the register.
                    bool volCompEnabled = !string.IsNullOrEmpty(value) && value.Equals("Enabled");
                    if (volCompEnabled)
                    {
                        processLdnessCoeffs(component);
                        string gain = pAccess.GetPropertyValue(component, "Gain");
                        processGainScale(component, "Gain", gain);
                    }
                    processVolumeCompensation(component, property, value);   
                }
            }
            // If they hit bypass, write out EQ
            else if ((component == "BQ1" || component == "BQ2") && (property == "BiquadControl"))
            {

                string biquadControl;
                // The bypass state is read back from the store rather than taken from value, so it
                // includes the mirroring done above.
                biquadControl = pAccess.GetPropertyValue(component, "BiquadControl");
                Peeker io = new Peeker();
                // Peek/poke access is unlocked before the two writes. "Enabled" puts the block
                // containing 128 at 0xAB and zeros at 0xAC. Any other value, empty included, swaps
                // the two.
                io.UnlockPeekPoke();
                    if (biquadControl == "Enabled") 
                    {
                        io.Poke(0xAB, new byte[] { 0, 0, 0, 0, 0, 128, 0, 0 }, 1);
                        io.Poke(0xAC, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 }, 1);
                    }
                    else
                    {
                        io.Poke(0xAB, new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 }, 1);
                        io.Poke(0xAC, new byte[] { 0, 0, 0, 0, 0, 128, 0, 0 }, 1);
                    }
            }
            else
            {  
                // Every other edit takes the generic path. The outer call of a ComponentName edit
                // also ends up here: its name has no Inst<n>_, so the loop returns on its first
                // pass without writing anything.
                Match m = re.Match(property);
                // commitForACoefs and clock1_register build the commit value used after the loop.
                // timeRateDelay holds the rate suffix read on each bank pass.
                bool commitForACoefs = false;
                uint clock1_register = 0;
                string[] timeRateDelay;
                // With banking on, each pass of the loop below targets one coefficient bank. With
                // it off there is one pass, and its suffix is empty.
                if (pAccess.GetPropertyValue("Model", "CoefBanking") == "Enabled")
                {
                    commitForACoefs = true;
                    // For the five listed devices, the Model BankNKhz settings decide each bank's
                    // suffix. Every rate assigned to a bank also ORs a fixed bit into
                    // clock1_register. If several rates share a bank, the last match in the order
                    // 8, 12, 16, 24, 32, 48 kHz sets the suffix, while every match still adds its
                    // bit.
                    if ((device == "TAS5707") || (device == "TAS5708") || (device == "TAS5709") || (device == "TAS5710") || (device == "TAS5711") )
                    {
                        // Have coeffiecent banking
                        timeRateDelay = new string[3];

                        #region DSP Algorithm Bank Setting
                        // perpare the EQ coefficient commit bitmask.
                        // Also set the appropriate bank selection bits for the rate switch code below.
                        if (pAccess.GetPropertyValue("Model", "Bank8Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate8";
                            // The Bank1 bits for 8, 12, 16, 24, 32 and 48 kHz are 512, 256, 2048,
                            // 1024, 32768 and 4096. Bank2 and Bank3 use the same bits shifted left
                            // by 8 and 16 places.
                            clock1_register |= 512;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank12Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate12";
                            clock1_register |= 256;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank16Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate16";
                            clock1_register |= 2048;
                        }
                        if (pAccess.GetPropertyValue("Model", "Bank24Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate24";
                            clock1_register |= 1024;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank32Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate32";
                            clock1_register |= 32768;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank48Khz") == "Bank1")
                        {
                            timeRateDelay[0] = ":Rate48";
                            clock1_register |= 4096;
                        }


                        if (pAccess.GetPropertyValue("Model", "Bank8Khz") == "Bank2")
                        {
                            // Example: Bank8Khz = Bank1, Bank48Khz = Bank2 and Bank32Khz = Bank3
                            // give the suffixes {":Rate8", ":Rate48", ":Rate32"} and
                            // clock1_register = 512 | 1048576 | 2147483648 = 2148532736.
                            timeRateDelay[1] = ":Rate8";
                            clock1_register |= 131072;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank12Khz") == "Bank2")
                        {
                            timeRateDelay[1] = ":Rate12";
                            clock1_register |= 65536;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank16Khz") == "Bank2")
                        {
                            timeRateDelay[1] = ":Rate16";
                            clock1_register |= 524288;
                        }
                        if (pAccess.GetPropertyValue("Model", "Bank24Khz") == "Bank2")
                        {
                            timeRateDelay[1] = ":Rate24";
                            clock1_register |= 262144;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank32Khz") == "Bank2")
                        {
                            timeRateDelay[1] = ":Rate32";
                            clock1_register |= 8388608;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank48Khz") == "Bank2")
                        {
                            timeRateDelay[1] = ":Rate48";
                            clock1_register |= 1048576;
                        }


                        if (pAccess.GetPropertyValue("Model", "Bank8Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate8";
                            clock1_register |= 33554432;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank12Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate12";
                            clock1_register |= 16777216;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank16Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate16";
                            clock1_register |= 134217728;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank24Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate24";
                            clock1_register |= 67108864;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank32Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate32";
                            // 2147483648 is bit 31, which fits because clock1_register is a uint.
                            clock1_register |= 2147483648;
                        }

                        if (pAccess.GetPropertyValue("Model", "Bank48Khz") == "Bank3")
                        {
                            timeRateDelay[2] = ":Rate48";
                            clock1_register |= 268435456;
                        }


                        #endregion
                    }
                    else
                    {
                        // No Coeffiecent banking
                        timeRateDelay = new string[3] { ":Rate32", ":Rate48", ":Rate96" };
                    }
                }
                else
                {
                    // Banking-capable devices outside the five names get three fixed suffixes,
                    // :Rate32, :Rate48 and :Rate96, and no bank bits. With banking off there is
                    // one pass with an empty suffix, so names such as Inst1_B0 are read as they
                    // are.
                    timeRateDelay = new string[1] { string.Empty };
                }

                // One pass per bank. A bank with no rate assigned keeps a null entry, and
                // concatenating null adds nothing, so that pass reads the unsuffixed coefficient
                // names.
                for (int i_cntr = 0; i_cntr < timeRateDelay.Length; i_cntr++)
                {
                    string g_Rate = timeRateDelay[i_cntr];
                    byte[] data = new byte[20];
                    // Extract the instance number and look up the I2C address for that instance.
                    if (m.Success)
                    {
                        // Example: Inst2_B1:Rate48 gives instance 2, so the address comes from the
                        // same component's I2CAddress2 property.
                        int instNum = Int32.Parse(m.Groups["num"].ToString());
                        string i2cAddPropName = "I2CAddress" + instNum.ToString();
                        if (!pAccess.HasProperty(component, i2cAddPropName))     // The property name holding i2c address
                        {
                            // A missing address property ends the whole call, skipping any later
                            // banks and the commit step.
                            return;		// No match, return.
                        }
                        // The address is stored as decimal text; a stored 41 is the address 0x29.
                        int I2CAddress = Int32.Parse(pAccess.GetPropertyValue(component, i2cAddPropName));

                        // Enhanced devices skip the writes to these addresses
                        if (isEnhDevice() && (I2CAddress == 0x58 || I2CAddress == 0x5C))
                        {
                            // The address is the same on every pass, so continue skips every bank
                            // for this instance. The commit step after the loop still runs.
                            continue;
                        }

                        string i2cLengthPropName = "I2CLength" + instNum.ToString();
                        // The per-instance I2CLength<n> is used when present, the shared I2CLength
                        // is the fallback, and with neither the call ends.
                        if (!pAccess.HasProperty(component, i2cLengthPropName))     // The property name holding i2c length
                        {
                            i2cLengthPropName = "I2CLength";
                            if (!pAccess.HasProperty(component, i2cLengthPropName))     // The property name holding i2c length
                            {
                                return;		// No match, return.
                            }
                        }

                        int I2CLength = Int32.Parse(pAccess.GetPropertyValue(component, i2cLengthPropName));

                        string b0_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B0" + g_Rate);
                        // Each coefficient name is Inst<n>_<coef> plus the pass suffix, for
                        // example Inst1_A2:Rate16. DapShortFixed turns the stored text into the
                        // 32-bit word that is sent.
                        uint B0 = (uint)(new DapShortFixed(b0_Val).ToUInt());

                        string b1_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B1" + g_Rate);
                        uint B1 = (uint)(new DapShortFixed(b1_Val).ToUInt());

                        string b2_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B2" + g_Rate);
                        uint B2 = (uint)(new DapShortFixed(b2_Val).ToUInt());

                        string a1_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_A1" + g_Rate);
                        uint A1 = (uint)(new DapShortFixed(a1_Val).ToUInt());

                        string a2_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_A2" + g_Rate);
                        uint A2 = (uint)(new DapShortFixed(a2_Val).ToUInt());
                        // Merge the output.
                        data[0] = (byte)((B0 & 0xff000000) >> 24);
                        // The five words go out most significant byte first, in the order B0, B1,
                        // B2, A1, A2, four bytes each. For example, B0 = 0x00123456 fills
                        // data[0..3] with 00 12 34 56.
                        data[1] = (byte)((B0 & 0x00ff0000) >> 16);
                        data[2] = (byte)((B0 & 0x0000ff00) >> 8);
                        data[3] = (byte)((B0 & 0x000000ff) >> 0);
                        data[4] = (byte)((B1 & 0xff000000) >> 24);
                        data[5] = (byte)((B1 & 0x00ff0000) >> 16);
                        data[6] = (byte)((B1 & 0x0000ff00) >> 8);
                        data[7] = (byte)((B1 & 0x000000ff) >> 0);
                        data[8] = (byte)((B2 & 0xff000000) >> 24);
                        data[9] = (byte)((B2 & 0x00ff0000) >> 16);
                        data[10] = (byte)((B2 & 0x0000ff00) >> 8);
                        data[11] = (byte)((B2 & 0x000000ff) >> 0);
                        data[12] = (byte)((A1 & 0xff000000) >> 24);
                        data[13] = (byte)((A1 & 0x00ff0000) >> 16);
                        data[14] = (byte)((A1 & 0x0000ff00) >> 8);
                        data[15] = (byte)((A1 & 0x000000ff) >> 0);
                        data[16] = (byte)((A2 & 0xff000000) >> 24);
                        data[17] = (byte)((A2 & 0x00ff0000) >> 16);
                        data[18] = (byte)((A2 & 0x0000ff00) >> 8);
                        data[19] = (byte)((A2 & 0x000000ff) >> 0);

                        // With banking on, passes 0, 1 and 2 map to 1, 2 and 3; with banking off
                        // it is 0.
                        int coefSelectBits = 0;
                        if (commitForACoefs)
                        {
                            switch (i_cntr)
                            {
                                case 0:
                                    coefSelectBits = 1;
                                    break;
                                case 1:
                                    coefSelectBits = 2;
                                    break;
                                case 2:
                                    coefSelectBits = 3;
                                    break;
                                default:
                                    coefSelectBits = 0;
                                    break;
                            }
                        }
                        else
                        {
                            coefSelectBits = 0;
                        }
                        // I2CFile and IsWritingConfig are reached through the I2C type, so config
                        // capture is shared with any other code that uses them.
                        StringWriter I2Cfile = I2C.I2CFile;
                        
                        if (commitForACoefs)
                        {

                            string parsed_I2CLine = "";
                            // While a config is being captured, each coefficient write is
                            // bracketed by a "biquad<label>" line and "end". The label depends
                            // only on the pass index: biquad32, biquad48, biquad96, whatever rate
                            // suffix that pass read.
                            if ((true == I2C.IsWritingConfig)) 
                            {
                                switch (i_cntr + 1)     // Parsing only supports the Rate switch
                                {
                                case 1:
                                    parsed_I2CLine = "32";
                                    break;
                                case 2:
                                    parsed_I2CLine = "48";
                                    break;
                                case 3:
                                    parsed_I2CLine = "96";
                                    break;
                                }
                                I2Cfile.WriteLine("biquad{0}", parsed_I2CLine);
                            }
                            writeI2C(data, I2CAddress, I2CLength);
                            if ((null != I2Cfile) && true == I2C.IsWritingConfig)
                            {
                                I2Cfile.WriteLine("end");
                            }   
                        }
                        else // no rate
                        {
                            // With banking off, the header is always biquad32.
                            if (true == I2C.IsWritingConfig)
                            {
                                I2Cfile.WriteLine("biquad32");
                            }
                            writeI2C(data, I2CAddress, I2CLength);
                            if (true == I2C.IsWritingConfig)
                            {
                                I2Cfile.WriteLine("end");
                            }
                        }

                        // With mono biquads on BQ1/BQ2 and the device class checked here, the
                        // packed data also goes to I2CAddress + 7; for example 0x29 + 7 = 0x30.
                        // This write bypasses writeI2C's substitutions. A non-success status
                        // throws ArgumentException naming the component and the status.
                        if (monoBQs && (component == "BQ1" || component == "BQ2") && CalteZa.Common.DevicesHelper.ClassTAS5705(device))
                        {
                            I2C.Status status;
                            status = i2c.Write((byte)(I2CAddress + 7), I2CLength, data);
                            if (I2C.Status.SUCCESS != status)
                            {
                                throw new System.ArgumentException(string.Format("({0}): {1}", component, status));
                            }
                        }
                    }
                    else
                    {
                        // A property with no Inst<n>_ part writes nothing and skips the commit
                        // step.
                        return;
                    }
                }

                if (true == commitForACoefs)
                {
                    // After all passes, the commit value gets 4, plus 32 for the five listed
                    // devices and 16 more when the biquads are mono. Example: the banking example
                    // above with stereo biquads ends at 2148532736 | 4 | 32 = 2148532772.
                    clock1_register |= 4;

                    if (device == "TAS5707" || device == "TAS5708" || device =="TAS5709" || device =="TAS5710" || device =="TAS5711")
                    {
                        clock1_register |= 32;
                        if (true == monoBQs)
                        {
                        clock1_register |= 16;
                        }
                    }

                    if (true != blockSetting)
                    {
                        // During a ComponentName replay this split runs only on the last instance.
                        // It breaks the value into four bytes, most significant first.
                        byte b0 = (byte)((clock1_register & 0xff000000UL) >> 24);
                        byte b1 = (byte)((clock1_register & 0x00ff0000UL) >> 16);
                        byte b2 = (byte)((clock1_register & 0x0000ff00UL) >> 8);
                        byte b3 = (byte)((clock1_register & 0x000000ffUL) >> 0);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one coefficient block, but for some addresses sends a fixed block instead, chosen
        /// by the Model flags. Reassigning data changes only this method's reference, so the
        /// caller's array keeps its contents. The write status is not passed back.
        /// </summary>
        private void writeI2C(byte[] data, int I2CAddress, int I2CLength)
        {         
            switch (I2CAddress)
            {
                case 0x23:
                // Addresses 0x23 and 0x24 get a fixed block when Surround is "On"; otherwise the
                // caller's data is sent.
                case 0x24:
                    {
                        string tmp = pAccess.GetPropertyValue("Model", "Surround");
                        if (!string.IsNullOrEmpty(tmp) && tmp.Equals("On"))
                        {
                            data = new byte[20] { 0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x80,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00};
                        }
                        else
                        {
                            // Don't touch.
                        }
                    }
                    break;
                case 0x29:
                case 0x30:
                case 0x37:
                // For 0x29, 0x30, 0x37 and 0x38, Surround "On" takes priority. Failing that, a
                // BassBoost of exactly "Off" selects a different fixed block. Any other BassBoost
                // value, empty included, sends the caller's data.
                case 0x38:
                    {
                        string tmp = pAccess.GetPropertyValue("Model", "Surround");
                        if (!string.IsNullOrEmpty(tmp) && tmp.Equals("On"))
                        {
                            data = new byte[20] { 0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x80,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00}; // for the Biquads with Both Surround and BassBoost options
                        }
                        else
                        {
                            tmp = pAccess.GetPropertyValue("Model", "BassBoost");
                            if (!string.IsNullOrEmpty(tmp) && tmp.Equals("Off"))
                            {
                                data = new byte[20] { 0x00,0x80,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00,
                                                  0x00,0x00,0x00,0x00};
                            }
                            // else proceed as usual.
                        }
                    }
                    break;
                default:
                    break;
            }
            // i2c must already exist here; writeI2C does not create it.
            i2c.Write((byte)I2CAddress, I2CLength, data);
        }
        // Process LDNESS coeffs based on existing dsp coeffs tables
        private void processLdnessCoeffs(string component)
        {
            // Packs the first instance's coefficients for the rate named by Model CurrentRate and
            // writes them to address 0x23. Because the write goes through writeI2C, Surround "On"
            // replaces them with the fixed block for that address.
            uint B0;
            uint B1;
            uint B2;
            uint A1;
            uint A2;
            byte[] data = new byte[20];
            int I2CAddress = 0x23; // Always Address23
            int I2CLength = 20;
            // apply the current rate switch
            string rate = pAccess.GetPropertyValue("Model", "CurrentRate");
            // A CurrentRate of "Rate48" becomes the suffix ":Rate48", the same form the rate-copy
            // loops use.
            rate = ":" + rate;
            int instNum = 1;
            string b0_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B0" + rate);
            B0 = (uint)(new DapShortFixed(b0_Val).ToUInt());
            string b1_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B1" + rate);
            B1 = (uint)(new DapShortFixed(b1_Val).ToUInt());
            string b2_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_B2" + rate);
            B2 = (uint)(new DapShortFixed(b2_Val).ToUInt());
            string a1_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_A1" + rate);
            A1 = (uint)(new DapShortFixed(a1_Val).ToUInt());
            string a2_Val = pAccess.GetPropertyValue(component, "Inst" + instNum.ToString() + "_A2" + rate);
            A2 = (uint)(new DapShortFixed(a2_Val).ToUInt());

            // Merge the output.
            data[0] = (byte)((B0 & 0xff000000) >> 24);
            data[1] = (byte)((B0 & 0x00ff0000) >> 16);
            data[2] = (byte)((B0 & 0x0000ff00) >> 8);
            data[3] = (byte)((B0 & 0x000000ff) >> 0);
            data[4] = (byte)((B1 & 0xff000000) >> 24);
            data[5] = (byte)((B1 & 0x00ff0000) >> 16);
            data[6] = (byte)((B1 & 0x0000ff00) >> 8);
            data[7] = (byte)((B1 & 0x000000ff) >> 0);
            data[8] = (byte)((B2 & 0xff000000) >> 24);
            data[9] = (byte)((B2 & 0x00ff0000) >> 16);
            data[10] = (byte)((B2 & 0x0000ff00) >> 8);
            data[11] = (byte)((B2 & 0x000000ff) >> 0);
            data[12] = (byte)((A1 & 0xff000000) >> 24);
            data[13] = (byte)((A1 & 0x00ff0000) >> 16);
            data[14] = (byte)((A1 & 0x0000ff00) >> 8);
            data[15] = (byte)((A1 & 0x000000ff) >> 0);
            data[16] = (byte)((A2 & 0xff000000) >> 24);
            data[17] = (byte)((A2 & 0x00ff0000) >> 16);
            data[18] = (byte)((A2 & 0x0000ff00) >> 8);
            data[19] = (byte)((A2 & 0x000000ff) >> 0);
            writeI2C(data, I2CAddress, I2CLength);
            
        }

        private bool updatePropertyValue(string component, string property, string value)
        {
        	// Returns true only when the edit should stop at the store. BeginUpdate and EndUpdate
        	// bracket the changes, and the finally runs EndUpdate on every return and on an
        	// exception.
        	try
			{
	            pAccess.BeginUpdate();

	            // if we are a single instance BiQuad and change the ComponentName, then update the hidden Properties.
	            if (property.Equals("ComponentName"))
	            {
	                // ComponentName snapshots the active values into the mode stores and always
	                // gives false, so OnPropertyChanged goes on to rewrite the device.
	                return UpdateBQValuesFromGUI(component, property);
	            }
	            // if changing ON, refresh the 3D_ON var
	            string tgtProperty = "Inst1_On";
	            // Matching is by prefix, so Inst1_Gain also catches Inst1_Gain_3D_ON and similar
	            // names. The helper then tells the active name and its mode copies apart.
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing FilterType, refresh the 3D_ON var
	            tgtProperty = "Inst1_FilterType";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing FilterSubType, refresh the 3D_ON var
	            tgtProperty = "Inst1_FilterSubType";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing CornerFrequency, refresh the 3D_ON var
	            tgtProperty = "Inst1_CornerFrequency";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing Gain, refresh the 3D_ON var
	            tgtProperty = "Inst1_Gain";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing Bandwidth, refresh the 3D_ON var
	            tgtProperty = "Inst1_Bandwidth";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            // if changing Q, refresh the 3D_ON var
	            tgtProperty = "Inst1_Q";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }

	            // ON, FilterType, FilterSubType, CornerFrequency, Gain, Bandwidth, Q
	            tgtProperty = "Inst2_On";
	            // Second-instance design properties follow the same rule.
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_FilterType";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_FilterSubType";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_CornerFrequency";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_Gain";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_Bandwidth";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }
	            tgtProperty = "Inst2_Q";
	            if (property.StartsWith(tgtProperty))
	            {
	                return UpdateBQDesignProperties(component, property, value, tgtProperty);
	            }

	            // if changing Inst1_B0_..., refresh the 3D_ON and/or DRC_ON var
	            string prefix = "Inst1_B0";
	            // Coefficient names carry a rate suffix, so Inst1_B0:Rate8 matches the prefix
	            // Inst1_B0. The helper then copies all six rates at once, not just the one edited.
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            // if changing Inst1_B1_..., refresh the 3D_ON and/or DRC_ON var
	            prefix = "Inst1_B1";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            // if changing Inst1_B2_..., refresh the 3D_ON and/or DRC_ON var
	            prefix = "Inst1_B2";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            // if changing Inst1_A1_..., refresh the 3D_ON and/or DRC_ON var
	            prefix = "Inst1_A1";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            // if changing Inst1_A2_..., refresh the 3D_ON and/or DRC_ON var
	            prefix = "Inst1_A2";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            prefix = "Inst2_B0";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            prefix = "Inst2_B1";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            prefix = "Inst2_B2";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            prefix = "Inst2_A1";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            prefix = "Inst2_A2";
	            if (property.StartsWith(prefix))
	            {
	                return UpdateBQInstanceValues(component, property, value, prefix);
	            }
	            // Anything else, including Inst3 and higher, is not mirrored and goes on to the
	            // device path.
	            return false;
              }
	        finally
	        {
	            pAccess.EndUpdate();
	        }
        }

        /// <summary>
        /// Copies the active design and coefficient values into the store of each mode that is on.
        /// Surround fills the _3D_ON names for BQ1a, BQ1b, BQ2a, BQ2b and BQ3a. Two-band DRC fills
        /// _DRC_ON for BQ1d, BQ2d, BQ3a and BQ4a, and bass boost fills _BB_ON for BQ4a. A block can
        /// get more than one snapshot when several modes are on.
        /// </summary>
        public bool UpdateBQValuesFromGUI(string component, string property)
        {
            // Equals is called on these values directly, so Model Surround, TwoBandDrc and
            // BassBoost must be non-null here.
            string surround = pAccess.GetPropertyValue("Model", "Surround");
            string twoBandDrc = pAccess.GetPropertyValue("Model", "TwoBandDrc");
            string bassBoost = pAccess.GetPropertyValue("Model", "BassBoost");
            string enhanced2band = pAccess.GetPropertyValue("Model", "EnhancedTwoBand");

            // Set coefficients for the  appropriate filter mode based upon design select motif.
            // If surround property on, set coefficients for the 3D design
            if (surround.Equals("On") && property.Equals("ComponentName"))
            {
                if (component.Equals("BQ1a") || component.Equals("BQ1b") || component.Equals("BQ2a") || component.Equals("BQ2b") ||
                    component.Equals("BQ3a"))
                {
                    // copy the inst1_B1(etc) vars to the 3D_ON:... vars
                    int numProperty;
                    // The seven design names cover the first instance; BQ3a takes all fourteen.
                    numProperty = 7; // On, FilterType, FilterSubType, CornerFreq, Gain, Bandwidth, and Q of the first instance
                    if (component.Equals("BQ3a"))
                    {
                        numProperty = 14; // BQ3a also copies the second instance
                    }
                    string[] props = new string[14] {"Inst1_On", "Inst1_FilterType", "Inst1_FilterSubType", "Inst1_CornerFrequency", "Inst1_Gain", 
                                                    "Inst1_Bandwidth", "Inst1_Q", "Inst2_On", "Inst2_FilterType", "Inst2_FilterSubType", "Inst2_CornerFrequency", 
                                                    "Inst2_Gain", "Inst2_Bandwidth", "Inst2_Q" };
                    for (int numProp = 0; numProp < numProperty; numProp++)
                    {
                        // Example: Inst1_Q is copied to Inst1_Q_3D_ON.
                        string tmpProp = props[numProp] + "_3D_ON";
                        string tmpValue = pAccess.GetPropertyValue(component, props[numProp]);
                        pAccess.SetPropertyValue(component, tmpProp, tmpValue);
                    }
                    // Coefficients are copied for six rates, :Rate8 to :Rate48. For example,
                    // Inst1_B0:Rate8 goes to Inst1_B0_3D_ON:Rate8. No other suffix is copied here.
                    string[] ratios = new string[6] { ":Rate8", ":Rate12", ":Rate16", ":Rate24", ":Rate32", ":Rate48" };
                    for (int rate = 0; rate < ratios.Length; rate++)
                    {
                        string tmpValue = pAccess.GetPropertyValue(component, "Inst1_B0" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B0_3D_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B1_3D_ON" + ratios[rate], tmpValue);
 
                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_B2_3D_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A1" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A1_3D_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A2_3D_ON" + ratios[rate], tmpValue);

                        if (component.Equals("BQ3a"))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, "Inst2_B0" + ratios[rate]);
                            pAccess.SetPropertyValue(component, "Inst2_B0_3D_ON" + ratios[rate], tmpValue);

                            tmpValue = pAccess.GetPropertyValue(component, "Inst2_B1" + ratios[rate]);
                            pAccess.SetPropertyValue(component, "Inst2_B1_3D_ON" + ratios[rate], tmpValue);

                            tmpValue = pAccess.GetPropertyValue(component, "Inst2_B2" + ratios[rate]);

                            pAccess.SetPropertyValue(component, "Inst2_B2_3D_ON" + ratios[rate], tmpValue);

                            tmpValue = pAccess.GetPropertyValue(component, "Inst2_A1" + ratios[rate]);

                            pAccess.SetPropertyValue(component, "Inst2_A1_3D_ON" + ratios[rate], tmpValue);

                            tmpValue = pAccess.GetPropertyValue(component, "Inst2_A2" + ratios[rate]);

                            pAccess.SetPropertyValue(component, "Inst2_A2_3D_ON" + ratios[rate], tmpValue);
                        }
                    }
                }
            }
            // Set coefficients for the DRC filter mode based
            if (twoBandDrc.Equals("On") && property.Equals("ComponentName"))
            {
                // DRC snapshots always copy both instances: fourteen design names and ten
                // coefficients per rate.
                if (component.Equals("BQ1d") || component.Equals("BQ2d") || component.Equals("BQ3a") || component.Equals("BQ4a"))
                {
                    // copy the inst1_B1(etc) vars to the DRC_ON:... vars
                    string[] props = new string[14] {"Inst1_On", "Inst1_FilterType", "Inst1_FilterSubType", "Inst1_CornerFrequency", "Inst1_Gain", 
                                                    "Inst1_Bandwidth", "Inst1_Q", "Inst2_On", "Inst2_FilterType", "Inst2_FilterSubType", "Inst2_CornerFrequency", 
                                                    "Inst2_Gain", "Inst2_Bandwidth", "Inst2_Q" };
                    for (int numProp = 0; numProp < props.Length; numProp++)
                    {
                        string tmpProp = props[numProp] + "_DRC_ON";
                        string tmpValue = pAccess.GetPropertyValue(component, props[numProp]);
                        pAccess.SetPropertyValue(component, tmpProp, tmpValue);
                    }
                    string[] ratios = new string[6] { ":Rate8", ":Rate12", ":Rate16", ":Rate24", ":Rate32", ":Rate48" };
                    for (int rate = 0; rate < ratios.Length; rate++)
                    {
                        string tmpValue = pAccess.GetPropertyValue(component, "Inst1_B0" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B0_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B1_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_B2_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A1" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A1_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A2_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B0" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B0_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B1_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B2" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B2_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_A1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_A1_DRC_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_A2" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_A2_DRC_ON" + ratios[rate], tmpValue);
                    }
                }
            }
            // Set coefficients for the BassBoost filter mode based 
            if (bassBoost.Equals("On") && property.Equals("ComponentName"))
            {
                // Only BQ4a has a bass boost store.
                if (component.Equals("BQ4a"))
                {
                    // copy the inst1_B1(etc) vars to the BB_ON:... vars
                    string[] props = new string[14] {"Inst1_On", "Inst1_FilterType", "Inst1_FilterSubType", "Inst1_CornerFrequency", "Inst1_Gain", 
                                                    "Inst1_Bandwidth", "Inst1_Q", "Inst2_On", "Inst2_FilterType", "Inst2_FilterSubType", "Inst2_CornerFrequency", 
                                                    "Inst2_Gain", "Inst2_Bandwidth", "Inst2_Q" };
                    for (int numProp = 0; numProp < props.Length; numProp++)
                    {
                        string tmpProp = props[numProp] + "_BB_ON";
                        string tmpValue = pAccess.GetPropertyValue(component, props[numProp]);
                        pAccess.SetPropertyValue(component, tmpProp, tmpValue);
                    }
                    string[] ratios = new string[6] { ":Rate8", ":Rate12", ":Rate16", ":Rate24", ":Rate32", ":Rate48" };
                    for (int rate = 0; rate < ratios.Length; rate++)
                    {
                        string tmpValue = pAccess.GetPropertyValue(component, "Inst1_B0" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B0_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst1_B1_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_B2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_B2_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A1" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A1_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst1_A2" + ratios[rate]);

                        pAccess.SetPropertyValue(component, "Inst1_A2_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B0" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B0_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B1_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_B2" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_B2_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_A1" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_A1_BB_ON" + ratios[rate], tmpValue);

                        tmpValue = pAccess.GetPropertyValue(component, "Inst2_A2" + ratios[rate]);
                        pAccess.SetPropertyValue(component, "Inst2_A2_BB_ON" + ratios[rate], tmpValue);
                    }
                }
            }
            // Never true, because a ComponentName edit must still reach the device path.
            return false;
        }
		
        /// <summary>
        /// Handles coefficient edits for the mode-aware blocks. If the edited name is exactly a
        /// mode copy, such as Inst1_B0_3D_ON, it returns true, and only when value is empty it
        /// loads that mode's rates into the active coefficients. Any other name under the prefix
        /// copies the active coefficients into the mode picked by the Model flags and returns
        /// false.
        /// </summary>
        public bool UpdateBQInstanceValues(string component, string property, string value, string tgtProperty)
        {
            string surround = pAccess.GetPropertyValue("Model", "Surround");
            string twoBandDrc = pAccess.GetPropertyValue("Model", "TwoBandDrc");
            string bassBoost = pAccess.GetPropertyValue("Model", "BassBoost");

            string threeDOn, threeDOff;
            string drcOn, drcOff;
            string bbOn, bbOff;
            string rateProp;
            // surround mode only on BQ1a, BQ1b, BQ2a, BQ2b
            if (component.Equals("BQ1a") || component.Equals("BQ1b") || component.Equals("BQ2a") || component.Equals("BQ2b"))
            {
                // BQ1a, BQ1b, BQ2a and BQ2b know only surround: Surround "On" picks _3D_ON, and
                // anything else picks _3D_OFF.
                threeDOn = tgtProperty + "_3D_ON";
                threeDOff = tgtProperty + "_3D_OFF";
                if (property.Equals(threeDOn))
                {
                    // An empty value means "load this mode". A non-empty value on the mode name
                    // itself is not copied anywhere.
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, threeDOn, value);
                    }
                    return true;
                 }
                if (property.Equals(threeDOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, threeDOff, value);
                    }
                    return true;
                }

                if (!string.IsNullOrEmpty(surround) && surround.Equals("On"))
                {
                    rateProp = threeDOn;
                    // Ordinary edits carry a value, so SetInstaceValues copies active to mode. An
                    // empty value would copy the other way.
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else
                {
                    rateProp = threeDOff;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
            }
            else if (component.Equals("BQ1d") || component.Equals("BQ2d"))
            {
                // BQ1d and BQ2d switch only on TwoBandDrc.
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(drcOn))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOn, value);
                    }
                    return true;
                }
                if (property.Equals(drcOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOff, value);
                    }
                    return true;
                }

                if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                    rateProp = drcOn;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else
                {
                    rateProp = drcOff;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
            }
            else if (component.Equals("BQ4a"))
            {
                // BQ4a has three stores. In this method the _BB_OFF names are only read back when
                // edited directly; an ordinary edit never fills them.
                bbOn = tgtProperty + "_BB_ON";
                bbOff = tgtProperty + "_BB_OFF";
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(bbOn))
                {   
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, bbOn, value);
                    }     
                    return true;
                }
                if (property.Equals(bbOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, bbOff, value);
                    }    
                    return true;
                }
                if (property.Equals(drcOn))
                {        
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOn, value);
                    }             
                    return true;
                }
                if (property.Equals(drcOff))
                {           
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOff, value);
                    }
                    return true;
                }
                // bassboost has priority
                if (!string.IsNullOrEmpty(bassBoost) && bassBoost.Equals("On"))
                {
                    // Bass boost takes priority over DRC. Example: with BassBoost "Off" and
                    // TwoBandDrc "On", editing Inst2_A1:Rate16 copies each Inst2_A1:RateN to
                    // Inst2_A1_DRC_ON:RateN.
                    rateProp = bbOn;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                    rateProp = drcOn;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else
                {
                    rateProp = drcOff;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
            }
            else if (component.Equals("BQ3a"))
            {
                // BQ3a mixes surround and DRC, with surround taking priority.
                threeDOn = tgtProperty + "_3D_ON";
                threeDOff = tgtProperty + "_3D_OFF";
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(threeDOn))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, threeDOn, value);
                    }
                    return true;
                }
                if (property.Equals(threeDOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, threeDOff, value);
                    }
                    return true;
                }
                if (property.Equals(drcOn))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOn, value);
                    }
                    return true;
                }
                if (property.Equals(drcOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        SetInstaceValues(component, tgtProperty, drcOff, value);
                    }
                    return true;
                }
                if (!string.IsNullOrEmpty(surround) && surround.Equals("On"))
                {
                    rateProp = threeDOn;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                    rateProp = drcOn;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
                else
                {
                    rateProp = drcOff;
                    SetInstaceValues(component, tgtProperty, rateProp, value);
                }
            }
            // False for every ordinary edit and for blocks outside the four groups, so the caller
            // still writes to the device.
            return false;
        }

        /// <summary>
        /// Routes like UpdateBQInstanceValues, but for single design values with no rate suffix. An
        /// ordinary edit stores value itself into the chosen mode name; for example, Inst1_Gain = 3
        /// on BQ1a with Surround "On" sets Inst1_Gain_3D_ON to 3. A mode name edited with an empty
        /// value loads that mode's value into the active name.
        /// </summary>
        public bool UpdateBQDesignProperties(string component, string property, string value, string tgtProperty)
        {
            string surround = pAccess.GetPropertyValue("Model", "Surround");
            string twoBandDrc = pAccess.GetPropertyValue("Model","TwoBandDrc");
            string bassBoost = pAccess.GetPropertyValue("Model","BassBoost");
 
            string threeDOn, threeDOff;
            string drcOn, drcOff;
            string bbOn, bbOff;
            string tmpValue;

            // surround mode only on BQ1a, BQ1b, BQ2a, BQ2b
            if (component.Equals("BQ1a") || component.Equals("BQ1b") || component.Equals("BQ2a") || component.Equals("BQ2b"))
            {
                threeDOn = tgtProperty + "_3D_ON";
                threeDOff = tgtProperty + "_3D_OFF";
                if (property.Equals(threeDOn))
                {
                        if (string.IsNullOrEmpty(value))
                        {
                            // Writing the mode's stored value back to the active name restores
                            // that control to the mode's setting.
                            tmpValue = pAccess.GetPropertyValue(component, threeDOn);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }
                    return true;
                }
                if (property.Equals(threeDOff))
                {
         
                    if (string.IsNullOrEmpty(value))
                    {
                        tmpValue = pAccess.GetPropertyValue(component, threeDOff);
                        pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                    }
                    return true;
                }
                // Surround "On" stores into _3D_ON; any other value, empty included, stores into
                // _3D_OFF.
                if (!string.IsNullOrEmpty(surround) && surround.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, threeDOn, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, threeDOff, value);
                }
            }
            else if (component.Equals("BQ1d") || component.Equals("BQ2d"))
            {
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(drcOn))
                {
                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, drcOn);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }
                    return true;
                }
                if (property.Equals(drcOff))
                {

                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, drcOff);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }

                    return true;
                }
                if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, drcOn, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, drcOff, value);
                }
            }
            else if (component.Equals("BQ4a"))
            {
                bbOn = tgtProperty + "_BB_ON";
                bbOff = tgtProperty + "_BB_OFF";
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(bbOn))
                {   
                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, bbOn);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }   
 
                    return true;
                }
                if (property.Equals(bbOff))
                {
           
                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, bbOff);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }   
                    return true;
                }
                if (property.Equals(drcOn))
                {        
                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, drcOn);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }             
                    return true;
                }
                if (property.Equals(drcOff))
                {
              
                        if (string.IsNullOrEmpty(value))
                        {
                            tmpValue = pAccess.GetPropertyValue(component, drcOff);
                            pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                        }
                    return true;
                }

                // bassboost has priority
                if (!string.IsNullOrEmpty(bassBoost) && bassBoost.Equals("On"))
                {
                    // Bass boost comes first, then DRC, with _DRC_OFF as the fallback.
                    pAccess.SetPropertyValue(component, bbOn, value);
                }
                else if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                    pAccess.SetPropertyValue(component, drcOn, value);
                }
                else
                {
                    pAccess.SetPropertyValue(component, drcOff, value);
                }
            }
            else if (component.Equals("BQ3a"))
            {
                threeDOn = tgtProperty + "_3D_ON";
                threeDOff = tgtProperty + "_3D_OFF";
                drcOn = tgtProperty + "_DRC_ON";
                drcOff = tgtProperty + "_DRC_OFF";
                if (property.Equals(threeDOn))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        tmpValue = pAccess.GetPropertyValue(component, threeDOn);
                        pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                    }
                    return true;
                }
                if (property.Equals(threeDOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        tmpValue = pAccess.GetPropertyValue(component, threeDOff);
                        pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                    }
                    return true;
                }
                if (property.Equals(drcOn))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        tmpValue = pAccess.GetPropertyValue(component, drcOn);
                        pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                    }
                    return true;
                }
                if (property.Equals(drcOff))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        tmpValue = pAccess.GetPropertyValue(component, drcOff);
                        pAccess.SetPropertyValue(component, tgtProperty, tmpValue);
                    }
                    return true;
                }
                // surround has priority
                if (!string.IsNullOrEmpty(surround) && surround.Equals("On"))
                {
                        pAccess.SetPropertyValue(component, threeDOn, value);
                }
                else if (!string.IsNullOrEmpty(twoBandDrc) && twoBandDrc.Equals("On"))
                {
                        pAccess.SetPropertyValue(component, drcOn, value);
                }
                else
                {
                        pAccess.SetPropertyValue(component, drcOff, value);
                }
            }

            // False for ordinary edits and for blocks outside the groups.
            return false;
        }
        /// <summary>
        /// Copies between an active coefficient set and one mode store across six rates. value only
        /// chooses the direction and is never written. Empty value: mode to active. Otherwise:
        /// active to mode. A null read becomes "0.0", so the target gets a zero rather than null.
        /// Example: with Inst1_B0, Inst1_B0_3D_ON and an empty value, Inst1_B0_3D_ON:Rate24 is
        /// copied to Inst1_B0:Rate24.
        /// </summary>
        public void SetInstaceValues(string component, string tgtProperty, string threeDPropery, string value)
        {
            string[] ratios;
            ratios = new string[6] { ":Rate8", ":Rate12", ":Rate16", ":Rate24", ":Rate32", ":Rate48" };
            for (int rate = 0; rate < ratios.Length; rate++)
            {
                string surValue = threeDPropery + ratios[rate];
                if (string.IsNullOrEmpty(value))
                {
                    // copy the mode values into the active coefficients, zero when missing
                    string tmpValue = pAccess.GetPropertyValue(component, surValue);
                    pAccess.SetPropertyValue(component, tgtProperty + ratios[rate], tmpValue != null ? tmpValue : "0.0");
                }
                else
                {
                    string tmpValue = pAccess.GetPropertyValue(component, tgtProperty + ratios[rate]);
                    pAccess.SetPropertyValue(component, threeDPropery + ratios[rate], tmpValue != null ? tmpValue : "0.0");
                }
            }
        }
        // Rewrites the component's current values to the device.
        public void UpdateComponent(string component, bool runMode)
        {
            // Outside run mode only the store is kept in step; the board is not touched.
            if (runMode == false)
            {
                // In design mode the replay still refreshes the mode stores through
                // updatePropertyValue, then returns at OnPropertyChanged's runMode check.
                OnPropertyChanged(component, "ComponentName", component, runMode);
                return;
            }
            if (i2c == null)
            {
                i2c = new CalteZa.Common.I2C();
            }
            // Ldness in run mode only rewrites its current-rate coefficients; the gain and
            // compensation registers are not touched here.
            if (component.Equals("Ldness"))
            {
                //only update required fields
                processLdnessCoeffs(component);
            }
            else
            {
                // Save register 7, set all its bits while the component is rewritten, then restore it.
                byte[] clock1reg;
                clock1reg = new byte[1];
                // The one-byte buffer is passed by ref, so Read may replace it. Whatever it holds
                // afterwards is what gets written back once the replay ends.
                i2c.Read((byte)7, 1, ref clock1reg);
                i2c.Write((byte)7, 1, new byte[1] { 0xff });
                // Blocks the calling thread, so a run-mode UpdateComponent on any block other than
                // Ldness takes at least 100 ms.
                Thread.Sleep(100);
                OnPropertyChanged(component, "ComponentName", component, runMode);
                // restore back to initial value.
                i2c.Write((byte)7, 1, clock1reg);
            }

        }
        private bool isEnhDevice()
        {
            // TAS5711 with the enhanced two-band option
            string device = pAccess.GetPropertyValue("Model", "Device");
            // True only for the single device name checked here with EnhancedTwoBand exactly "On".
            // Both values are read fresh on each call, so the check repeats on every bank pass in
            // OnPropertyChanged.
            if (!string.IsNullOrEmpty(device) && device.Equals("TAS5711"))
            {
                string enh = pAccess.GetPropertyValue("Model", "EnhancedTwoBand");
                return !string.IsNullOrEmpty(enh) && enh.Equals("On");
            }
            return false;
        }
        private void processVolumeCompensation(string component, string property, string value)
        {
            byte[] buffer = new byte[1];
            int I2CAddress = 0x0e;
            int I2CLength = 1;
            // Writes one byte to address 0x0e: one fixed value when value is exactly "Enabled",
            // the other for anything else, null and empty included.
            bool volCompEnabled = !string.IsNullOrEmpty(value) && value.Equals("Enabled");
            if (volCompEnabled)
            {
                buffer[0] = 0xD1; 
            }
            else
            {
                buffer[0] = 0x91; 
            }
            I2C.Status status = i2c.Write((byte)I2CAddress, I2CLength, buffer);
        }
        // Process Gain Scaling Coefficients
        private void processGainScale(string component, string property, string value)
        {
            // Writes a gain word to address 38 and 1 / (1 - gain) to address 40. Example: value
            // "2" gives 0.5 at 38 and 2 at 40; "4" gives 0.25 and about 1.333. A scale of 1.0 is
            // special-cased to 1.0, since 1 / (1 - 1) would be infinite. Any exception is
            // swallowed. If it comes after the first write, address 38 keeps its new value and 40
            // is not updated.
            try
            {
                byte[] VO;
                VO = new byte[4];
                int I2CAddress = 38;
                int I2CLength = 4;
                // double.Parse and ToString both follow the current culture, so the text round
                // trip into DapShortFixed depends on it. A value of 0 gives an infinite scale
                // rather than an exception.
                double volume = (double)double.Parse(value);
                double scale = 1.0 / (volume * 1.0);
                DapShortFixed gain = new DapShortFixed(scale.ToString());
                uint vol = (uint)(gain.ToUInt());
                VO[0] = (byte)((vol & 0xff000000) >> 24);
                VO[1] = (byte)((vol & 0x00ff0000) >> 16);
                VO[2] = (byte)((vol & 0x0000ff00) >> 8);
                VO[3] = (byte)((vol & 0x000000ff) >> 0);
                I2C.Status status = i2c.Write((byte)I2CAddress, I2CLength, VO);

                // The second word, 1 / (1 - scale), goes to address 40 with the same four-byte,
                // most-significant-first layout.
                I2CAddress = 40;
                // Inverse                                                       

                double iscale = (scale == 1.0) ? 1.0 : 1 / (1 - scale);

                gain = new DapShortFixed(iscale.ToString());
                vol = (uint)(gain.ToUInt());
                VO[0] = (byte)((vol & 0xff000000) >> 24);
                VO[1] = (byte)((vol & 0x00ff0000) >> 16);
                VO[2] = (byte)((vol & 0x0000ff00) >> 8);
                VO[3] = (byte)((vol & 0x000000ff) >> 0);
                status = i2c.Write((byte)I2CAddress, I2CLength, VO);
            }
            catch { } // This should not fail.  eat it if it does

        }
        #endregion
    }
}
