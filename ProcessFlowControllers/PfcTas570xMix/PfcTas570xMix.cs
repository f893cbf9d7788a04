/*
 * Turns mixer gain settings into big-endian byte blocks and writes them over I2C to an amplifier.
 * The host first hands over a property store through RegisterPropertyAccess. After that, each
 * OnPropertyChanged call in run mode rereads from that store the gains of the changed mixer, and
 * for the paired mixers Mix1a/Mix1b and Mix2a/Mix2b also the partner's gains. The gains are packed
 * four bytes each into one buffer whose used length depends on the mixer, and the block goes out
 * in a single write to the address stored on the changed component. The I2C object is created on
 * the first run-mode call and reused after that.
 */
using CalteZa.Common;

namespace CalteZa.Jaltetro {
    /// <summary>
    /// Process Flow Controller for the TAS570x AudioAmp mixers
    /// </summary>
    public class PfcTas570xMix : IProcessFlowController {

        #region Properties

        /// <summary>
        /// Set by RegisterPropertyAccess and dereferenced on every run-mode OnPropertyChanged call,
        /// so registration must come first or that call throws a NullReferenceException.
        /// </summary>
        private IPropertyAccess pAccess = null;
        /// <summary>
        /// Created lazily by OnPropertyChanged and kept for the object's lifetime, so later writes
        /// reuse the same instance.
        /// </summary>
        private CalteZa.Common.I2C i2c = null;

        #endregion

        /// <summary>
        /// Accepts the resource manager without keeping it; nothing in this class reads one.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res) {
            ;
        }

        /// <summary>
        /// Stores the property store reference; calling it again replaces the previous one.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop) {
            this.pAccess = prop;
        }

        /// <summary>
        /// Builds and sends the gain block for the named component. Gains are read fresh from the
        /// property store on each call, so the block carries the current value of every gain in it,
        /// not only the one that changed.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode) {

            // Sized for the largest block, four gains of four bytes each; smaller blocks leave the
            // tail unused.
            byte[] data = new byte[16];
            byte i2c_ad_1;
            // Overwritten by each case below with the block size: 16 for the paired mixers, 12 for
            // Mix3a and Mix2c, 8 for Mix1c.
            int length = 4;

            // Outside run mode the method returns before touching the property store or the bus,
            // and the I2C object is not created.
            if (!runMode)
                return;

            // Casting to object forces a reference comparison, so an overloaded equality operator
            // on I2C cannot affect this null check.
            if ((object)i2c == null)
                i2c = new CalteZa.Common.I2C();

            // The address is taken from the component that changed, even when the block also
            // carries its partner's gains. byte.Parse accepts only a decimal string from 0 to 255;
            // anything else throws here, before any write.
            i2c_ad_1 = byte.Parse(this.pAccess.GetPropertyValue(component, "I2CAddress1"));

            // Every mixer handled below has at least these two gains, so they are read before the
            // switch. Each string is parsed by DapShortFixed and turned into a 32-bit word by
            // ToUInt.
            string value_1 = this.pAccess.GetPropertyValue(component, "Ch1_Gain");
            DapShortFixed ch1_1_db = new DapShortFixed(value_1);
            uint ch1_1_gain = ch1_1_db.ToUInt();
            string value_2 = this.pAccess.GetPropertyValue(component, "Ch2_Gain");
            DapShortFixed ch1_2_db = new DapShortFixed(value_2);
            uint ch2_1_gain = ch1_2_db.ToUInt();

            // Each case picks which gains go into the buffer and in what order.
            switch (component)
            {
                // Mix1a and Mix1b are sent together: the block always holds Mix1a's Ch1 and Ch2
                // gains in bytes 0 to 7 and Mix1b's in bytes 8 to 15, whichever of the two
                // changed. Here the local gains fill the front and the partner's are fetched for
                // the back.
                case "Mix1a":
                    string value_3 = this.pAccess.GetPropertyValue("Mix1b", "Ch1_Gain");
                    DapShortFixed ch2_1_db = new DapShortFixed(value_3);
                    uint ch1_3_gain = ch2_1_db.ToUInt();
                    string value_4 = this.pAccess.GetPropertyValue("Mix1b", "Ch2_Gain");
                    DapShortFixed ch2_2_db = new DapShortFixed(value_4);
                    uint ch2_3_gain = ch2_2_db.ToUInt();

                    length = 16;
                    // Each gain is split most significant byte first; for example 0x00800000
                    // becomes 00 80 00 00 in bytes 0 to 3.
                    data[0] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_1_gain & 0x000000FF);
                    data[4] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_1_gain & 0x000000FF);
                    data[8] = (byte)((ch1_3_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch1_3_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch1_3_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch1_3_gain & 0x000000FF);
                    data[12] = (byte)((ch2_3_gain & 0xFF000000) >> 24); //MSB
                    data[13] = (byte)((ch2_3_gain & 0x00FF0000) >> 16);
                    data[14] = (byte)((ch2_3_gain & 0x0000FF00) >> 8);
                    data[15] = (byte)(ch2_3_gain & 0x000000FF);
                    break;

                // Same 16-byte layout as Mix1a with the roles swapped: Mix1a's gains are fetched
                // for bytes 0 to 7 and this component's own gains go in bytes 8 to 15.
                case "Mix1b":
                    string value_5 = this.pAccess.GetPropertyValue("Mix1a", "Ch1_Gain");
                    DapShortFixed ch3_1_db = new DapShortFixed(value_5);
                    uint ch1_4_gain = ch3_1_db.ToUInt();
                    string value_6 = this.pAccess.GetPropertyValue("Mix1a", "Ch2_Gain");
                    DapShortFixed ch3_2_db = new DapShortFixed(value_6);
                    uint ch2_4_gain = ch3_2_db.ToUInt();

                    // Setting 16 makes the write carry both mixers' gains, four words in all.
                    length = 16;
                    data[0] = (byte)((ch1_4_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_4_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_4_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_4_gain & 0x000000FF);
                    data[4] = (byte)((ch2_4_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_4_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_4_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_4_gain & 0x000000FF);
                    data[8] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch1_1_gain & 0x000000FF);
                    data[12] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[13] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[14] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[15] = (byte)(ch2_1_gain & 0x000000FF);
                    break;

                // Mix2a and Mix2b follow the same pairing as Mix1a and Mix1b, with Mix2a's gains
                // first and Mix2b's second.
                case "Mix2a":
                    string value_7 = this.pAccess.GetPropertyValue("Mix2b", "Ch1_Gain");
                    DapShortFixed ch4_1_db = new DapShortFixed(value_7);
                    uint ch1_5_gain = ch4_1_db.ToUInt();
                    string value_8 = this.pAccess.GetPropertyValue("Mix2b", "Ch2_Gain");
                    DapShortFixed ch4_2_db = new DapShortFixed(value_8);
                    uint ch2_5_gain = ch4_2_db.ToUInt();

                    length = 16;
                    data[0] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_1_gain & 0x000000FF);
                    data[4] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_1_gain & 0x000000FF);
                    data[8] = (byte)((ch1_5_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch1_5_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch1_5_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch1_5_gain & 0x000000FF);
                    data[12] = (byte)((ch2_5_gain & 0xFF000000) >> 24); //MSB
                    data[13] = (byte)((ch2_5_gain & 0x00FF0000) >> 16);
                    data[14] = (byte)((ch2_5_gain & 0x0000FF00) >> 8);
                    data[15] = (byte)(ch2_5_gain & 0x000000FF);
                    break;

                // Mirror of Mix2a: the partner's gains lead and the local gains fill bytes 8 to
                // 15.
                case "Mix2b":
                    string value_9 = this.pAccess.GetPropertyValue("Mix2a", "Ch1_Gain");
                    DapShortFixed ch5_1_db = new DapShortFixed(value_9);
                    uint ch1_6_gain = ch5_1_db.ToUInt();
                    string value_10 = this.pAccess.GetPropertyValue("Mix2a", "Ch2_Gain");
                    DapShortFixed ch5_2_db = new DapShortFixed(value_10);
                    uint ch2_6_gain = ch5_2_db.ToUInt();

                    length = 16;
                    data[0] = (byte)((ch1_6_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_6_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_6_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_6_gain & 0x000000FF);
                    data[4] = (byte)((ch2_6_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_6_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_6_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_6_gain & 0x000000FF);
                    data[8] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch1_1_gain & 0x000000FF);
                    data[12] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[13] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[14] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[15] = (byte)(ch2_1_gain & 0x000000FF);
                    break;

                // Mix3a has a third channel gain of its own and no partner, so its block is three
                // words, 12 bytes.
                case "Mix3a":
                    string value_11 = this.pAccess.GetPropertyValue(component, "Ch3_Gain");
                    DapShortFixed ch1_3_db = new DapShortFixed(value_11);
                    uint ch3_1_gain = ch1_3_db.ToUInt();

                    // Twelve bytes covers exactly the three gains written below, bytes 0 to 11.
                    length = 12;
                    data[0] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_1_gain & 0x000000FF);
                    data[4] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_1_gain & 0x000000FF);
                    data[8] = (byte)((ch3_1_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch3_1_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch3_1_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch3_1_gain & 0x000000FF);
                    break;

                // Mix1c uses only the two gains already read before the switch, giving an 8-byte
                // block.
                case "Mix1c":
                    length = 8;
                    data[0] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_1_gain & 0x000000FF);
                    data[4] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_1_gain & 0x000000FF);
                    break;

                // Same three-word layout as Mix3a, with this component's Ch3 gain in bytes 8 to
                // 11.
                case "Mix2c":
                    string value_12 = this.pAccess.GetPropertyValue(component, "Ch3_Gain");
                    DapShortFixed ch3_4_db = new DapShortFixed(value_12);
                    uint ch3_4_gain = ch3_4_db.ToUInt();

                    length = 12;
                    data[0] = (byte)((ch1_1_gain & 0xFF000000) >> 24); //MSB
                    data[1] = (byte)((ch1_1_gain & 0x00FF0000) >> 16);
                    data[2] = (byte)((ch1_1_gain & 0x0000FF00) >> 8);
                    data[3] = (byte)(ch1_1_gain & 0x000000FF);
                    data[4] = (byte)((ch2_1_gain & 0xFF000000) >> 24); //MSB
                    data[5] = (byte)((ch2_1_gain & 0x00FF0000) >> 16);
                    data[6] = (byte)((ch2_1_gain & 0x0000FF00) >> 8);
                    data[7] = (byte)(ch2_1_gain & 0x000000FF);
                    data[8] = (byte)((ch3_4_gain & 0xFF000000) >> 24); //MSB
                    data[9] = (byte)((ch3_4_gain & 0x00FF0000) >> 16);
                    data[10] = (byte)((ch3_4_gain & 0x0000FF00) >> 8);
                    data[11] = (byte)(ch3_4_gain & 0x000000FF);
                    break;
            }

            // Passes the whole buffer, together with the block length chosen above, to the address
            // parsed from I2CAddress1.
            i2c.Write(i2c_ad_1, length, data);
        }
    }
}
