/*
 * Checks the fixed-point text and bit conversions, and that a command script's lines are written
 * over I2C and can be read back. Each test gets its own temp file under EVM_LOG, and the variable
 * is cleared before the file is deleted.
 */
using System;
using System.IO;
using CalteZa.Common;
using NUnit.Framework;

namespace Jaltetro.Tests
{
    [TestFixture]
    public class CommonTests
    {
        private string log;

        [SetUp]
        public void SetUp()
        {
            log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("EVM_LOG", log);
        }

        [TearDown]
        public void TearDown()
        {
            Environment.SetEnvironmentVariable("EVM_LOG", null);
            File.Delete(log);
        }

        /// <summary>
        /// Reads len bytes from register reg into a new buffer, and fails the test unless the
        /// status is success.
        /// </summary>
        private static byte[] ReadBack(byte reg, int len)
        {
            byte[] data = new byte[len];
            Assert.AreEqual(I2C.Status.success, new I2C().Read(reg, len, ref data));
            return data;
        }

        [Test]
        public void DapFixedTextAndRawBits()
        {
            Assert.AreEqual(0x00800000u, new DapShortFixed("1.0").ToUInt());
            Assert.AreEqual(0xFFC00000u, new DapShortFixed("-0.5").ToUInt());
            // Bit 27 is the sign here: 0x0FC00000 minus 0x10000000 is -0x400000, and at 0x800000
            // per 1.0 that is -0.5.
            Assert.AreEqual("-0.5", new DapShortFixed(0x0FC00000).ToString());      // 28-bit sign
            Assert.AreEqual(0xFFFFFFFDu, new DapShortFixed("0xFFFFFFFD").ToUInt()); // hex is raw bits
            Assert.AreEqual(0x0000000001800000L, new DapLongFixed("3.0").ToLong());
            Assert.AreEqual(3L, new DapLongFixed("6.0") / new DapLongFixed("2.0"));
        }

        [Test]
        public void I2CCommandFileWritesEachCommandLine()
        {
            I2CCommandFile cmd = new I2CCommandFile(new StringReader("! header\nX1B 05 A0 ! note\nbiquad32\n"));
            cmd.Execute();
            CollectionAssert.AreEqual(new byte[] { 0x05, 0xA0 }, ReadBack(0x1B, 2));
            StringAssert.Contains("X1B 05 A0: Success", cmd.Output);
            StringAssert.Contains("Line 3: not an I2C command", cmd.Output);
        }
    }
}
