/*
 * Converts a crossover frequency into biquad filter coefficients and writes them over I2C when the
 * component's properties change. A "ComponentName" change reads Model's CurrentDevice and DRCBand.
 * It stops there for a TAS5715 with NoDRC or OneBandDRC. Otherwise it re-enters OnPropertyChanged
 * as a "CrossOverHz" change, which acts only in run mode. processFcHz fills the shared coefficient
 * fields twice, first for a high-pass and then for a low-pass, or with pass-through values both
 * times. Each time writeFilterValues packs the fields into a 20-byte block and sends it to two
 * device addresses read from the component's properties.
 */
using System;
using CalteZa.Jaltetro;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    public class PfcTAS570x3x2InputMux : IProcessFlowController
    {
        private IPropertyAccess pAccess = null;
        private I2C i2c = null;
        /// <summary>
        /// Shared between the calculation methods, setDefaultValue and writeFilterValues. Each
        /// calculation overwrites them just before the write that reads them.
        /// </summary>
        private double b0 = 0;
        private double b1 = 0;
        private double b2 = 0;
        private double a0 = 0;
        private double a1 = 0;
        private double a2 = 0;

        public PfcTAS570x3x2InputMux()
        {
            
        }


        #region IProcessFlowController Members

        public void RegisterResourceManager(IResourceManager res)
        {
            
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            // Must be registered before OnPropertyChanged runs, since every branch there reads
            // properties through pAccess.
            pAccess = prop;
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            byte[] data = new byte [4];
            if (property.Equals("ComponentName"))
            {
                string device = pAccess.GetPropertyValue("Model", "CurrentDevice");
                string band = pAccess.GetPropertyValue("Model", "DRCBand");
                if (device.Equals("TAS5715") && band.Equals("NoDRC"))
                {
                    return;
                }
                else if (device.Equals("TAS5715") && band.Equals("OneBandDRC"))
                {
                    return;
                }
                else
                {
                    string CFC = pAccess.GetPropertyValue(component, "CrossOverHz");
                    // The recursive call takes the else branch, so nothing reaches the hardware
                    // unless runMode is true.
                    OnPropertyChanged(component, "CrossOverHz", CFC, runMode);
                }

            }


            else
            {
                // Outside run mode no I2C object is created and nothing is written.
                if (!runMode)
                {
                    return;
                }

                if (i2c == null)
                {
                    i2c = new I2C();
                }

                if (property.Equals("CrossOverHz"))
                {
                    // The stored property value is read again here; the value argument is not
                    // used.
                    string value1 = pAccess.GetPropertyValue(component, "CrossOverHz");
                    if (!string.IsNullOrEmpty(value1))
                    {
                        // The false argument has no effect; processFcHz decides pass-through
                        // versus computed filters from DRCBand alone.
                        processFcHz(component, value1, false);
                    }
                }
                
            }
        }

        private void writeDefaultValues(string component, string property)
        {
            byte[] data;
            int length;
            byte address;
            if (i2c == null)
            {
                i2c = new I2C();
            }
            // A missing DRCBand, or any value other than TwoBandDRC, selects the first fixed
            // 20-byte pattern. TwoBandDRC selects the second. Both go to address 0x59.
            string modelBand = pAccess.GetPropertyValue("Model", "DRCBand");
            if (string.IsNullOrEmpty(modelBand) || !modelBand.Equals("TwoBandDRC"))
            {

                data = new byte[20];
                length = 20;
                address = 0x59;
                data[0] = 0x00; data[1] = 0x80; data[2] = 0x00; data[3] = 0x00;
                data[4] = 0x00; data[5] = 0x00; data[6] = 0x00; data[7] = 0x00;
                data[8] = 0x00; data[9] = 0x00; data[10] = 0x00; data[11] = 0x00;
                data[12] = 0x00; data[13] = 0x00; data[14] = 0x00; data[15] = 0x00;
                data[16] = 0x00; data[17] = 0x00; data[18] = 0x00; data[19] = 0x00;
                Write(component, data, length, address);
            }
            else
            {
                data = new byte[20];
                length = 20;
                address = 0x59;
                data[0] = 0x00; data[1] = 0x74; data[2] = 0x86; data[3] = 0x00;
                data[4] = 0x0F; data[5] = 0x8B; data[6] = 0x7A; data[7] = 0x00;
                data[8] = 0x00; data[9] = 0x00; data[10] = 0x00; data[11] = 0x00;
                data[12] = 0x00; data[13] = 0x69; data[14] = 0x0C; data[15] = 0x00;
                data[16] = 0x00; data[17] = 0x00; data[18] = 0x00; data[19] = 0x00;
                Write(component, data, length, address);
            }
        }

        #endregion

        #region Calculation Methods

        private void Write(string component, byte[] data, int length, byte address)
        {
            // The component argument is not used; only the address, length and bytes reach the I2C
            // write.
            i2c.Write(address, length, data);
        }

        private void processFcHz(string component, string freq, bool defaultValue)
        {
            try
            {
                // Any failure in this block is rethrown as an ArgumentException naming the
                // component and frequency, and the original exception is dropped. Failures include
                // an unparsable frequency, a missing or non-numeric I2CAddress property, or an I2C
                // error.
                double Fc_Hz = Convert.ToDouble(freq);
                double SamplingFreq = 48000;
                bool DefaultValue = true;
                string modelBand = pAccess.GetPropertyValue("Model","DRCBand");
                // Only TwoBandDRC gets computed filters. An empty or other band writes the
                // pass-through set to all four addresses.
                if (!string.IsNullOrEmpty(modelBand) && modelBand.Equals("TwoBandDRC"))
                {
                    DefaultValue = false;
                }
                if (DefaultValue)
                {
                    setDefaultValue();
                }
                else
                {
                    // The high-pass goes to I2CAddress1 and I2CAddress2, the low-pass to
                    // I2CAddress3 and I2CAddress4. Each write must follow its own calculation
                    // because both share the same fields.
                    CalculateButterworth2(true, Fc_Hz, SamplingFreq);
                }
                int address1 = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                int address2 = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                writeFilterValues(component, address1, address2);
                if (DefaultValue)
                {
                    setDefaultValue();
                }
                else
                {
                    CalculateButterworth2(false, Fc_Hz, SamplingFreq);
                }
                address1 = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
                address2 = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
                writeFilterValues(component, address1, address2);
            }
            catch (Exception)
            {
                throw new ArgumentException(string.Format("({0}): {1}", component, freq));
            }
        }
        private void setDefaultValue()
        {
            // With b0 = 1 and every other coefficient 0, the filter passes input through
            // unchanged.
            b0 = 1;
            b1 = 0;
            b2 = 0;
            a0 = 1;
            a1 = 0;
            a2 = 0;
        }

        private void writeFilterValues(string component, int address1, int address2)
        {
            // Each double is formatted as a string and converted to a 32-bit fixed-point word by
            // DapShortFixed. a0 is never sent, since the calculations normalise it to 1.
            uint b0 = new DapShortFixed(Convert.ToString(this.b0)).ToUInt();
            uint b1 = new DapShortFixed(Convert.ToString(this.b1)).ToUInt();
            uint b2 = new DapShortFixed(Convert.ToString(this.b2)).ToUInt();
            uint a1 = new DapShortFixed(Convert.ToString(this.a1)).ToUInt();
            uint a2 = new DapShortFixed(Convert.ToString(this.a2)).ToUInt();

            int length = 20;
            byte[] data = new byte[20];
            // Each word is split most-significant byte first. The order is b0, b1, b2, a1, a2,
            // four bytes apiece, filling all 20 bytes.
            data[0] = (byte)((b0 & 0xff000000) >> 24); data[1] = (byte)((b0 & 0x00ff0000) >> 16);
            data[2] = (byte)((b0 & 0x0000ff00) >> 8); data[3] = (byte)((b0 & 0x000000ff));

            data[4] = (byte)((b1 & 0xff000000) >> 24); data[5] = (byte)((b1 & 0x00ff0000) >> 16);
            data[6] = (byte)((b1 & 0x0000ff00) >> 8); data[7] = (byte)((b1 & 0x000000ff));

            data[8] = (byte)((b2 & 0xff000000) >> 24); data[9] = (byte)((b2 & 0x00ff0000) >> 16);
            data[10] = (byte)((b2 & 0x0000ff00) >> 8); data[11] = (byte)((b2 & 0x000000ff));

            data[12] = (byte)((a1 & 0xff000000) >> 24); data[13] = (byte)((a1 & 0x00ff0000) >> 16);
            data[14] = (byte)((a1 & 0x0000ff00) >> 8); data[15] = (byte)((a1 & 0x000000ff));

            data[16] = (byte)((a2 & 0xff000000) >> 24); data[17] = (byte)((a2 & 0x00ff0000) >> 16);
            data[18] = (byte)((a2 & 0x0000ff00) >> 8); data[19] = (byte)((a2 & 0x000000ff));
            // The same block goes to both addresses. The casts keep only the low 8 bits of each
            // int address.
            Write(component, data, length, (byte)address1);
            Write(component, data, length, (byte)address2);

        }

        private void CalculateButterworth1(double Fc_Hz, double SampleFreq)
        {
            double Fc_HZ = Convert.ToDouble(Fc_Hz);
            double Wc, Wd;
            // This is a first-order filter built with the prewarped bilinear transform. Since B1
            // equals -B0, the coefficients sum to zero at DC, giving a high-pass shape.
            Wc = 2 * Math.PI * Fc_HZ;
            Wd = Wc / Math.Tan(Math.PI * Fc_HZ / SampleFreq);
            double B0, B1, A1;
            B0 = Wd / (Wd + Wc);
            B1 = -1 * Wd / (Wd + Wc);
            A1 = (Wc - Wd) / (Wd + Wc);
            b0 = B0;
            b1 = B1;
            b2 = 0;
            a0 = 1;
            // The feedback coefficient is stored with its sign flipped, the same convention the
            // second-order methods use for a1 and a2.
            a1 = -A1;
            a2 = 0;
        }
        private void CalculateButterworth2(bool setHighPass, double Fc_Hz, double SampleFreq)
        {
            double Fc_HZ = Convert.ToDouble(Fc_Hz);
            // 0.707 is the Butterworth Q of about 1/√2, so the analog damping term ANS[1] is Wc /
            // Q.
            double butterworthFc = 0.707;
            double Wc, Wd, A0;
            double[] BNS = new double[3];
            double[] ANS = new double[3];

            Wc = 2 * Math.PI * Fc_HZ;
            // High-pass uses numerator s², low-pass uses Wc². Both share the denominator s² +
            // (Wc/Q)s + Wc².
            if (setHighPass)
            {
                BNS[0] = 1;
                BNS[1] = 0;
                BNS[2] = 0;
                ANS[0] = 1;
                ANS[1] = Wc / butterworthFc;
                ANS[2] = Math.Pow(Wc, 2);
            }
            else
            {
                BNS[0] = 0;
                BNS[1] = 0;
                BNS[2] = Math.Pow(Wc, 2);
                ANS[0] = 1;
                ANS[1] = Wc / butterworthFc;
                ANS[2] = Math.Pow(Wc, 2);
            }
            // Wd prewarps the bilinear transform so the analog corner Wc lands exactly at Fc_Hz in
            // the digital response.
            Wd = 2 * Math.PI * Fc_HZ / Math.Tan((Math.PI * Fc_HZ) / SampleFreq);
            // Example high-pass at Fc = 1000 and Fs = 48000: Wc ≈ 6283.2, Wd ≈ 95863, A0 ≈
            // 1.0081e10. After normalising, b0 ≈ 0.912, b1 ≈ -1.823, b2 ≈ 0.912, a1 ≈ 1.815, a2 ≈
            // -0.831.
            b0 = BNS[0] * Math.Pow(Wd, 2) + BNS[2] + BNS[1] * Wd;
            b1 = (-2 * BNS[0] * Math.Pow(Wd, 2)) + (2 * BNS[2]);
            b2 = (-BNS[1] * Wd) + (BNS[0] * Math.Pow(Wd, 2)) + BNS[2];
            a0 = ANS[0] * Math.Pow(Wd, 2) + ANS[2] + ANS[1] * Wd;
            a1 = (-2 * ANS[0] * Math.Pow(Wd, 2)) + (2 * ANS[2]);
            a2 = (-ANS[1] * Wd) + (ANS[0] * Math.Pow(Wd, 2)) + ANS[2];
            // A0 keeps the unnormalised a0, because a0 itself is overwritten with 1 in the
            // divisions below.
            A0 = a0;
            b0 = b0 / A0;
            b1 = b1 / A0;
            b2 = b2 / A0;
            a0 = a0 / A0;
            // a1 and a2 are negated on top of normalising, which gives the positive a1 in the
            // example above.
            a1 = -a1 / A0;
            a2 = -a2 / A0;

        }

        private void CalculateLinkwitzRiley(bool setHighPass, double Fc_Hz, double SampleFreq)
        {
            double Fc_HZ, Wc, Wd, K1;
            Fc_HZ = Fc_Hz;
            Wc = 2 * Math.PI * Fc_HZ;
            double[] BNS = new double[3];
            double[] ANS = new double[3];

            if (setHighPass)
            {
                BNS[0] = 1;
                BNS[1] = 0;
                BNS[2] = 0;
                ANS[0] = 1;
                // The damping term 2·Wc makes this a second-order section with Q = 0.5, unlike the
                // 0.707 used in CalculateButterworth2.
                ANS[1] = 2 * Wc;
                ANS[2] = Math.Pow(Wc, 2);
            }
            else
            {
                BNS[0] = 0;
                BNS[1] = 0;
                BNS[2] = Math.Pow(Wc, 2);
                ANS[0] = 1;
                ANS[1] = 2 * Wc;
                ANS[2] = Math.Pow(Wc, 2);
            }
            Wd = Wc / Math.Tan(Math.PI * Fc_HZ / SampleFreq);
            K1 = Math.Pow(Wd, 2);
            // A is the same normaliser as A0 in CalculateButterworth2. Here each coefficient is
            // divided by it inline, and a0 is set to 1 directly.
            double A = ANS[0] * K1 + ANS[2] + ANS[1] * Wd;
            b0 = (BNS[0] * K1 + BNS[2] + BNS[1] * Wd) / A;
            b1 = ((-2 * BNS[0] * K1) + (2 * BNS[2])) / A;
            b2 = ((-BNS[1] * Wd) + (BNS[0] * K1) + BNS[2]) / A;
            a0 = 1;
            a1 = -((-2 * ANS[0] * K1) + (2 * ANS[2])) / A;
            a2 = -((-ANS[1] * Wd) + (ANS[0] * K1) + ANS[2]) / A;
        }

        private void setCRCPropertyValue(string component, long value)
        {
            // Stores the value as a decimal string in the component's DRC_BQ_CRC property.
            pAccess.SetPropertyValue(component, "DRC_BQ_CRC", value.ToString());
        }
        #endregion
    }
}
