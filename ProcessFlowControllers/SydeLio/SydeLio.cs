/*
 * Pushes dynamic range control settings from the property store to a device over I2C whenever a
 * component property changes in run mode. OnPropertyChanged first lets updatePropertyValue turn
 * DRCControl_DRC_ON or DRCControl_DRC_OFF requests into the DRCControl property. Only changes it
 * does not consume go on to the hardware writes. Each write pass reads fixed-point coefficients
 * through pAccess, packs them most significant byte first into a shared buffer and sends them with
 * a lazily created I2C object. While I2C.IsWritingConfig is set, the passes are also bracketed in
 * I2C.I2CFile by drc bank headers and an end line.
 */
using System;
using CalteZa.Common;
using System.IO;

namespace CalteZa.Jaltetro
{
    public class SydeLio : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Property store set by RegisterPropertyAccess; every method reads through it without a
        /// null check, so it must be registered before any other call.
        /// </summary>
        private IPropertyAccess pAccess = null;
        /// <summary>
        /// Created on the first run-mode change in OnPropertyChanged and reused for every later
        /// write, including those in writeEnhancedEnergy, which is only reached after this has been
        /// created.
        /// </summary>
        private I2C i2c = null;

        #region IProcessFlowController Members

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {

        }

        /// <summary>
        /// Returns early in two cases: when updatePropertyValue consumed the change, and when
        /// runMode is false, so edits outside run mode only touch properties. Past that point the
        /// property and value arguments are not used; the whole coefficient block of component is
        /// re-read and rewritten.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // One buffer is shared by every write in the call; each block overwrites only the
            // bytes it packs, and bytes 8 to 15 are never set, so they stay zero.
            byte[] data = new byte[16];
            bool xoverOn = false;
            int iLoopCount = 1;

            I2C.Status status;

            if (updatePropertyValue(component, property, value)) return;

            if (!runMode) return;

            if (i2c == null)
                i2c = new I2C();

            // Coefficient banking turns one pass into three, one per bank; without it a single
            // pass runs under the drc32 header.
            if (pAccess.GetPropertyValue("Model", "CoefBanking") == "Enabled")
            {
                xoverOn = true;
                iLoopCount = 3;
            }

            // Static writer owned by I2C; it is only written to while I2C.IsWritingConfig is true.
            StringWriter configWriter = I2C.I2CFile;
            string device = pAccess.GetPropertyValue("Model", "Device");

            // The counter runs from 1 to iLoopCount, which is 1 or 3, so a byte counter cannot
            // wrap.
            for (byte i = 1; i <= iLoopCount; i++)
            {
                string startBiquad = "";
                if (xoverOn)
                {
                    // The bank of this pass: pass 1 gives 32, pass 2 48, pass 3 96. The header
                    // names the bank that the following writes belong to.
                    switch (i)
                    {
                        case 1:
                            startBiquad = "32";
                            break;
                        case 2:
                            startBiquad = "48";
                            break;
                        case 3:
                            startBiquad = "96";
                            break;
                    }
                    if (I2C.IsWritingConfig)
                    {
                        // Example: in pass 2 this writes the line drc48.
                        configWriter.WriteLine("drc{0}", startBiquad);
                    }
                }
                else
                {
                    if (I2C.IsWritingConfig)
                    {
                        configWriter.WriteLine("drc32");
                    }
                }

                //Enhanced Mode - Only for second channel
                writeEnhancedEnergy(component, device);

                // Address properties go through byte.Parse, so each must be decimal text from 0 to
                // 255; otherwise it throws and the remaining writes for this change are not made.
                byte I2CAddress1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                int register1 = 8;

                //Device coefficients
                String ae = pAccess.GetPropertyValue(component, "ae");
                // ae and 1_ae are converted from their text form to 32-bit fixed-point words by
                // DapShortFixed.
                uint ae_32 = new DapShortFixed(ae).ToUInt();
                String one_ae = pAccess.GetPropertyValue(component, "1_ae");
                uint one_ae_32 = new DapShortFixed(one_ae).ToUInt();

                // The two words are packed most significant byte first: ae_32 = 0x12345678 gives
                // 12 34 56 78 in data[0] to data[3], and 1_ae fills data[4] to data[7] the same
                // way.
                data[0] = (byte)((ae_32 & 0xff000000) >> 24);
                data[1] = (byte)((ae_32 & 0x00ff0000) >> 16);
                data[2] = (byte)((ae_32 & 0x0000ff00) >> 8);
                data[3] = (byte)(ae_32 & 0x000000ff);
                data[4] = (byte)((one_ae_32 & 0xff000000) >> 24);
                data[5] = (byte)((one_ae_32 & 0x00ff0000) >> 16);
                data[6] = (byte)((one_ae_32 & 0x0000ff00) >> 8);
                data[7] = (byte)(one_ae_32 & 0x000000ff);

                // Each pair write passes 8 as the second argument, matching the eight packed
                // bytes.
                status = i2c.Write(I2CAddress1, register1, data);

                byte I2CAddress2 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                int register2 = 8;

                //New coefficients
                String aa = pAccess.GetPropertyValue(component, "aa");
                uint aa_32 = new DapShortFixed(aa).ToUInt();
                String one_aa = pAccess.GetPropertyValue(component, "1_aa");
                uint one_aa_32 = new DapShortFixed(one_aa).ToUInt();

                data[0] = (byte)((aa_32 & 0xff000000) >> 24);
                data[1] = (byte)((aa_32 & 0x00ff0000) >> 16);
                data[2] = (byte)((aa_32 & 0x0000ff00) >> 8);
                data[3] = (byte)(aa_32 & 0x000000ff);
                data[4] = (byte)((one_aa_32 & 0xff000000) >> 24);
                data[5] = (byte)((one_aa_32 & 0x00ff0000) >> 16);
                data[6] = (byte)((one_aa_32 & 0x0000ff00) >> 8);
                data[7] = (byte)(one_aa_32 & 0x000000ff);

                status = i2c.Write(I2CAddress2, register2, data);

                byte I2CAddress3 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
                int register3 = 8;

                //Attack and Decay coefficients
                String ad = pAccess.GetPropertyValue(component, "ad");
                uint ad32 = new DapShortFixed(ad).ToUInt();
                String one_ad = pAccess.GetPropertyValue(component, "1_ad");
                uint one_ad32 = new DapShortFixed(one_ad).ToUInt();

                data[0] = (byte)((ad32 & 0xff000000) >> 24);
                data[1] = (byte)((ad32 & 0x00ff0000) >> 16);
                data[2] = (byte)((ad32 & 0x0000ff00) >> 8);
                data[3] = (byte)(ad32 & 0x000000ff);
                data[4] = (byte)((one_ad32 & 0xff000000) >> 24);
                data[5] = (byte)((one_ad32 & 0x00ff0000) >> 16);
                data[6] = (byte)((one_ad32 & 0x0000ff00) >> 8);
                data[7] = (byte)(one_ad32 & 0x000000ff);

                // The third pair, from ad and 1_ad, uses the same layout and goes to I2CAddress3.
                status = i2c.Write(I2CAddress3, register3, data);
                
                // TAS5707, TAS5708, TAS5711, TAS5721 and TAS5731 take this branch. Other devices
                // are tried against DevicesHelper.ClassTAS5709, and a device matching neither gets
                // only the three pair writes.
                if (!(string.IsNullOrEmpty(device)) && (device.Equals("TAS5707") || device.Equals("TAS5708") || device.Equals("TAS5721")
                    || device.Equals("TAS5731") || device.Equals("TAS5711")))
                {
                    // With banking on, this block runs only in the third pass, bank 96. Without
                    // banking it runs in the single pass, so these constants are sent once per
                    // change either way.
                    if (startBiquad.Equals("96") || !xoverOn)
                    {
                        byte LyqAddr1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
                        int size1 = 4; //Data size = 1x32bit words

                        //T1 constant
                        string ton = pAccess.GetPropertyValue(component, "T1_input");
                        // T1_input is read as a long fixed-point value, but the masks below keep
                        // only its low 32 bits.
                        DapLongFixed tonFixed = new DapLongFixed(ton);
                        ulong tonHex = tonFixed.ToULong();

                        data[0] = (byte)((tonHex & 0xff000000) >> 24);
                        data[1] = (byte)((tonHex & 0x00ff0000) >> 16);
                        data[2] = (byte)((tonHex & 0x0000ff00) >> 8);
                        data[3] = (byte)(tonHex & 0x000000ff);

                        status = i2c.Write(LyqAddr1, size1, data);

                        byte LyqAddr2 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress5"));
                        int size2 = 4; //Data size = 1x32bit words

                        //K constant
                        String k = pAccess.GetPropertyValue(component, "k1");
                        uint kFixed = new DapShortFixed(k).ToUInt();

                        data[0] = (byte)((kFixed & 0xff000000) >> 24);
                        data[1] = (byte)((kFixed & 0x00ff0000) >> 16);
                        data[2] = (byte)((kFixed & 0x0000ff00) >> 8);
                        data[3] = (byte)(kFixed & 0x000000ff);

                        status = i2c.Write(LyqAddr2, size2, data);

                        byte LyqAddr3 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress6"));
                        int size3 = 4; //Data size = 1x32bit words

                        //O1 constant
                        string thr = pAccess.GetPropertyValue(component, "O1_input");
                        DapLongFixed thrFixed = new DapLongFixed(thr);
                        // As with T1, only the low 32 bits of the O1 value reach the buffer.
                        ulong thrHex = thrFixed.ToULong();

                        data[0] = (byte)((thrHex & 0xff000000) >> 24);
                        data[1] = (byte)((thrHex & 0x00ff0000) >> 16);
                        data[2] = (byte)((thrHex & 0x0000ff00) >> 8);
                        data[3] = (byte)(thrHex & 0x000000ff);

                        status = i2c.Write(LyqAddr3, size3, data);


                        byte DrcAddr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress7"));
                        int sizeDrc = 4; //Data size = 1x32bit words

                        //DRC State
                        string nameDrcState1 = pAccess.GetPropertyValue("DRC1", "DRCControl");
                        // TAS5707 and TAS5708 keep DRC2 at Disabled, so bit 1 of the state word is
                        // never set for them.
                        string nameDrcState2 = "Disabled"; 

                        if (device.Equals("TAS5721") || device.Equals("TAS5731") || device.Equals("TAS5711"))
                        {
                            nameDrcState2 = pAccess.GetPropertyValue("DRC2", "DRCControl");
                        }

                        //Buld word
                        data[0] = 0x00; 
                        data[1] = 0x00;
                        data[2] = 0x00;
                        data[3] = 0x00;

                        //DRC1
                        if (nameDrcState1 == "Enabled")
                        {
                            // Bit 0 of the last byte reflects DRC1 and bit 1 reflects DRC2. Both
                            // enabled gives data[3] = 0x03, only DRC2 gives 0x02. The test is an
                            // exact match on Enabled, so any other text counts as off.
                            data[3] |= 1 << 0;
                        }
                        //DRC2
                        if (nameDrcState2 == "Enabled")
                        {
                            data[3] |= 1 << 1;
                        }

                        status = i2c.Write(DrcAddr, sizeDrc, data);
                    }
                }
                else if (DevicesHelper.ClassTAS5709(device))
                {
                    if (startBiquad.Equals("96") || !xoverOn)
                    {
                        // Same sequence of T1, k1, O1 and DRC state writes as the branch above,
                        // using the same address properties I2CAddress4 to I2CAddress7.
                        byte LyqAddr1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
                        int size1 = 4; //Data size = 1x32bit words

                        //T1 constant
                        string ton = pAccess.GetPropertyValue(component, "T1_input");
                        DapLongFixed tonFixed = new DapLongFixed(ton);
                        ulong tonHex = tonFixed.ToULong();

                        data[0] = (byte)((tonHex & 0xff000000) >> 24);
                        data[1] = (byte)((tonHex & 0x00ff0000) >> 16);
                        data[2] = (byte)((tonHex & 0x0000ff00) >> 8);
                        data[3] = (byte)(tonHex & 0x000000ff);

                        status = i2c.Write(LyqAddr1, size1, data);

                        byte LyqAddr2 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress5"));
                        int size2 = 4; //Data size = 1x32bit words

                        //K constant
                        String k = pAccess.GetPropertyValue(component, "k1");
                        uint kFixed = new DapShortFixed(k).ToUInt();

                        data[0] = (byte)((kFixed & 0xff000000) >> 24);
                        data[1] = (byte)((kFixed & 0x00ff0000) >> 16);
                        data[2] = (byte)((kFixed & 0x0000ff00) >> 8);
                        data[3] = (byte)(kFixed & 0x000000ff);

                        status = i2c.Write(LyqAddr2, size2, data);

                        byte LyqAddr3 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress6"));
                        int size3 = 4; //Data size = 1x32bit words

                        //O1 constant
                        string thr = pAccess.GetPropertyValue(component, "O1_input");
                        DapLongFixed thrFixed = new DapLongFixed(thr);
                        ulong thrHex = thrFixed.ToULong();

                        data[0] = (byte)((thrHex & 0xff000000) >> 24);
                        data[1] = (byte)((thrHex & 0x00ff0000) >> 16);
                        data[2] = (byte)((thrHex & 0x0000ff00) >> 8);
                        data[3] = (byte)(thrHex & 0x000000ff);

                        status = i2c.Write(LyqAddr3, size3, data);


                        byte DrcAddr = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress7"));
                        int sizeDrc = 4; //Data size = 1x32bit words

                        //DRC State
                        string nameDrcState1 = pAccess.GetPropertyValue("DRC1", "DRCControl");
                        // For this device class the DRC2 state is always read from the property
                        // store.
                        string nameDrcState2 = pAccess.GetPropertyValue("DRC2", "DRCControl");
                        
                        //Buld word
                        data[0] = 0x00; data[1] = 0x00;
                        data[2] = 0x00; data[3] = 0x00;

                        //DRC1
                        if (nameDrcState1 == "Enabled")
                        {
                            data[3] |= 1 << 0;
                        }
                        //DRC2
                        if (nameDrcState2 == "Enabled")
                        {
                            data[3] |= 1 << 1;
                        }

                        status = i2c.Write(DrcAddr, sizeDrc, data);
                    }
                }
            }
            // With config writing on, both branches write one end line after all passes, closing
            // the headers written above; only the banking branch also checks configWriter for
            // null.
            if (xoverOn && I2C.IsWritingConfig)
            {
                if (configWriter != null)
                {
                    configWriter.WriteLine("end");
                }
            }
            else
            {
                if (I2C.IsWritingConfig)
                {
                    configWriter.WriteLine("end");
                }
            }
        }

        /*
         * Update Enhanced Two Band Energy Control
         */
        private void writeEnhancedEnergy(string component, string device)
        {
            // Acts only for TAS5711, TAS5721 and TAS5731, and only when component is drc2,
            // compared case-insensitively. It is called once per pass, before the three pair
            // writes.
            byte[] data = new byte[16];
            I2C.Status status;

            if (!(string.IsNullOrEmpty(device)) && (device.Equals("TAS5711") || device.Equals("TAS5721") || device.Equals("TAS5731")))
            {
                if (component.ToLower().Equals("drc2"))
                {
                    //Check if the Second Order Mode is On
                    string SecondOrderMode = pAccess.GetPropertyValue("Model", "EnhancedTwoBand");
                    // Any value other than exactly On, including null or empty, takes the else
                    // branch and sends zero for both enhanced coefficients.
                    if (!(string.IsNullOrEmpty(SecondOrderMode)) && SecondOrderMode.Equals("On"))
                    {
                        //Update Enhanced Register Values
                        String eae = pAccess.GetPropertyValue(component, "eae");
                        uint eae_32 = new DapShortFixed(eae).ToUInt();
                        String one_eae = pAccess.GetPropertyValue(component, "1_eae");
                        uint one_eae_32 = new DapShortFixed(one_eae).ToUInt();

                        data[0] = (byte)((eae_32 & 0xff000000) >> 24);
                        data[1] = (byte)((eae_32 & 0x00ff0000) >> 16);
                        data[2] = (byte)((eae_32 & 0x0000ff00) >> 8);
                        data[3] = (byte)(eae_32 & 0x000000ff);
                        data[4] = (byte)((one_eae_32 & 0xff000000) >> 24);
                        data[5] = (byte)((one_eae_32 & 0x00ff0000) >> 16);
                        data[6] = (byte)((one_eae_32 & 0x0000ff00) >> 8);
                        data[7] = (byte)(one_eae_32 & 0x000000ff);
                    }
                    else
                    { //Else set to no enhanced mode

                        // The zero words are produced by converting the text 0.0000 through
                        // DapShortFixed, the same path the stored values take.
                        String eae = "0.0000";
                        uint eae_32 = new DapShortFixed(eae).ToUInt();
                        String one_eae = "0.0000";
                        uint one_eae_32 = new DapShortFixed(one_eae).ToUInt();

                        data[0] = (byte)((eae_32 & 0xff000000) >> 24);
                        data[1] = (byte)((eae_32 & 0x00ff0000) >> 16);
                        data[2] = (byte)((eae_32 & 0x0000ff00) >> 8);
                        data[3] = (byte)(eae_32 & 0x000000ff);
                        data[4] = (byte)((one_eae_32 & 0xff000000) >> 24);
                        data[5] = (byte)((one_eae_32 & 0x00ff0000) >> 16);
                        data[6] = (byte)((one_eae_32 & 0x0000ff00) >> 8);
                        data[7] = (byte)(one_eae_32 & 0x000000ff);
                    }

                    // The target address here is the fixed value 0x39 rather than an address
                    // property, with 8 for the eight packed bytes.
                    status = i2c.Write(0x39, 8, data);
                }
            }
        }

        /// <summary>
        /// Forces a full rewrite by replaying the component's current ae value as if ae had just
        /// changed. The name ae does not start with DRCControl, so updatePropertyValue lets it
        /// through, and in run mode every write in OnPropertyChanged runs.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            //Update ae to generate Apply DRC
            string propVal = pAccess.GetPropertyValue(component, "ae");
            this.OnPropertyChanged(component, "ae", propVal, runMode);

            return;
        }

        private bool updatePropertyValue(string component, string property, string value)
        {
            // BeginUpdate is paired with EndUpdate in the finally block, so the update is closed
            // on the early return and on an exception alike.
            pAccess.BeginUpdate();

            try
            {
                string tgtProperty = "DRCControl";

                // Any property whose name starts with DRCControl is offered to
                // updateDRCControlProperty, whose result decides whether OnPropertyChanged stops;
                // all other properties give false.
                if (property.StartsWith(tgtProperty))
                {
                    return updateDRCControlProperty(component, property, value, tgtProperty);
                }
            }
            finally
            {
                pAccess.EndUpdate();
            }
            return false;
        }

        private bool updateDRCControlProperty(string component, string property, string value, string tgtProperty)
        {
            string device = pAccess.GetPropertyValue("Model", "Device");

            // Only TAS5721, TAS5731 and TAS5711 use the ON and OFF presets. For other devices the
            // method returns false and the change goes on to the hardware writes.
            if (device.Equals("TAS5721") || device.Equals("TAS5731")
                || device.Equals("TAS5711"))
            {

                // With tgtProperty set to DRCControl, these names are DRCControl_DRC_ON and
                // DRCControl_DRC_OFF.
                string propONName = tgtProperty + "_DRC_ON";
                string propOFFName = tgtProperty + "_DRC_OFF";

                if (property.Equals(propONName))
                {
                    // An empty value is the trigger. The component's stored preset of the same
                    // name is copied into DRCControl, or 0.0 when the preset is null, and
                    // returning true stops OnPropertyChanged before any write. A non-empty value
                    // falls through and returns false.
                    if (string.IsNullOrEmpty(value))
                    {
                        string tgtDRCval = pAccess.GetPropertyValue(component, propONName);

                        pAccess.SetPropertyValue(component, tgtProperty, tgtDRCval != null ? tgtDRCval : "0.0");

                        return true;
                    }
                }
                else if (property.Equals(propOFFName))
                {
                    // The OFF preset follows the same rule, copying DRCControl_DRC_OFF into
                    // DRCControl.
                    if (string.IsNullOrEmpty(value))
                    {
                        string tgtDRCval = pAccess.GetPropertyValue(component, propOFFName);

                        pAccess.SetPropertyValue(component, tgtProperty, tgtDRCval != null ? tgtDRCval : "0.0");

                        return true;
                    }
                }

            }
            return false;
        }

        #endregion
    }
}
