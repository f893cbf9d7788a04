using System;
using System.IO;
using System.Threading;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// The PWM meter: while _shouldStop is false a background thread reads the device's PWM
    /// level registers 0x6B and 0x6C (4 bytes each) twice a second and shows them in the
    /// PWM label; PWMFileWrite appends the last reading to pwm_meter.txt in the working folder.
    /// </summary>
    public static class PWMReaderWriter
    {
        public static volatile bool _shouldStop = true;
        public static LabelControl pwmLabel;

        private static string lastReading = string.Empty;
        private static readonly Thread worker;

        static PWMReaderWriter()
        {
            worker = new Thread(DoWork);
            worker.IsBackground = true;
            worker.Start();
        }

        private static void DoWork()
        {
            I2C i2c = null;
            while (true)
            {
                Thread.Sleep(500);
                if (_shouldStop || pwmLabel == null)
                    continue;
                try
                {
                    if (i2c == null)
                        i2c = new I2C();
                    string text = string.Format("0x6B={0}\n0x6C={1}", ReadRegister(i2c, 0x6B), ReadRegister(i2c, 0x6C));
                    lastReading = text;
                    LabelControl label = pwmLabel;
                    if (label.IsHandleCreated)
                        label.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate { label.Text = text; });
                }
                catch (Exception ex)
                {
                    SDS_Debug.Print("PWM meter: {0}", ex.Message);
                    _shouldStop = true;
                }
            }
        }

        private static string ReadRegister(I2C i2c, byte register)
        {
            byte[] data = new byte[4];
            if (i2c.Read(register, 4, ref data) != I2C.Status.success)
                return "--";
            return string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}", data[0], data[1], data[2], data[3]);
        }

        public static void PWMFileWrite()
        {
            File.AppendAllText("pwm_meter.txt", string.Format("{0:s} {1}{2}", DateTime.Now, lastReading.Replace('\n', ' '), Environment.NewLine));
        }
    }
}
