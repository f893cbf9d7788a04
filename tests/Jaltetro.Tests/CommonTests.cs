using System;
using System.IO;
using System.Reflection;
using CalteZa.Common;
using CalteZa.Common.Enums;
using CalteZa.Jaltetro;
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

        private static byte[] ReadBack(byte reg, int len)
        {
            byte[] data = new byte[len];
            Assert.AreEqual(I2C.Status.success, new I2C().Read(reg, len, ref data));
            return data;
        }

        [Test]
        public void I2CWriteIsLoggedAndReadBack()
        {
            Assert.AreEqual(I2C.Status.SUCCESS, new I2C().Write(0x2A, 4, new byte[] { 0x01, 0x02, 0xFE, 0xFF }));
            CollectionAssert.AreEqual(new byte[] { 0x01, 0x02, 0xFE, 0xFF }, ReadBack(0x2A, 4));
            StringAssert.Contains(string.Format("W dev=0x{0:X2} reg=0x2A len=4 data=01 02 FE FF", I2C.CurrentDeviceAddress), File.ReadAllText(log));
        }

        [Test]
        public void EepromWriteIsReadBackAcrossPages()
        {
            byte[] image = new byte[40];
            for (int i = 0; i < image.Length; i++)
                image[i] = (byte)(i + 1);
            Assert.AreEqual(I2C.Status.success, new I2C().WriteEEPROM(0x01, 0xF0, image.Length, image));
            byte[] back = new byte[image.Length];
            Assert.AreEqual(I2C.Status.success, new I2C().ReadEEPROM(0x01, 0xF0, back.Length, ref back));
            CollectionAssert.AreEqual(image, back);
        }

        [Test]
        public void DapFixedTextAndRawBits()
        {
            Assert.AreEqual(0x00800000u, new DapShortFixed("1.0").ToUInt());
            Assert.AreEqual(0xFFC00000u, new DapShortFixed("-0.5").ToUInt());
            Assert.AreEqual("-0.5", new DapShortFixed(0x0FC00000).ToString());      // 28-bit sign
            Assert.AreEqual(0xFFFFFFFDu, new DapShortFixed("0xFFFFFFFD").ToUInt()); // hex is raw bits
            Assert.AreEqual(0x0000000001800000L, new DapLongFixed("3.0").ToLong());
            Assert.AreEqual(3L, new DapLongFixed("6.0") / new DapLongFixed("2.0"));
        }

        [Test]
        public void ModelDescriptionsAreTheTextsThePfcsCompare()
        {
            Assert.AreEqual("TAS5715", global::Common.SDS_TypeUtils.GetEnumDescription(DeviceType.TAS5715));
            Assert.AreEqual("TAS5711", global::Common.SDS_TypeUtils.GetEnumDescription(DeviceType.TAS5711EVM));
            Assert.AreEqual("TwoBandDRC", global::Common.SDS_TypeUtils.GetEnumDescription(DRCBandType.BandOff));
            Assert.AreEqual("Bank1", global::Common.SDS_TypeUtils.GetEnumDescription(BankNumberType.Bank0));
            // GalroTia parses the Model's SamplingRate text back into the enum; AutoEQ looks it up in Strings.
            string rate = global::Common.SDS_TypeUtils.GetEnumDescription(SamplingRate.Khz_44_1);
            Assert.AreEqual(SamplingRate.FourtyfourPointOnekHz, Enum.Parse(typeof(SamplingRate), rate));
            Assert.AreEqual(CalteZa.Common.Strings.SamplingRate._44_1Khz, rate);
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

        [Test]
        public void LicenceGateRefuses()
        {
            Assert.Throws<EncryptException>(() => new EncryptedStreamReader("any.tpl"));
            Assert.Throws<EncryptException>(() => EncryptedStreamWriter.EncryptString("code"));
        }

        private class FakePropertyAccess : IPropertyAccess
        {
            public string GetPropertyValue(string component, string property) { return property == "I2CAddress1" ? "32" : "4"; }
            public int GetEnumValue(string component, string property) { return property[3] - 'A' + 1; }
            public void SetPropertyValue(string component, string property, string value) { }
            public bool HasProperty(string component, string property) { return true; }
            public void BeginUpdate() { }
            public void EndUpdate() { }
            public void EndUpdate(string component) { }
        }

        [Test]
        public void OutMuxPfcWritesItsSourcesToTheBoard()
        {
            // Loaded the way the host loads a component's PFC DLL.
            string dll = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CommonTests).Assembly.CodeBase).LocalPath), "PfcTAS570x4x4OutMux.dll");
            Assembly asm = Assembly.LoadFrom(dll);
            IProcessFlowController pfc = asm.CreateInstance("CalteZa.Jaltetro.PfcTAS570x4x4OutMux") as IProcessFlowController;
            pfc.RegisterPropertyAccess(new FakePropertyAccess());
            pfc.OnPropertyChanged("OutMux", "OutASource", "1", true);
            CollectionAssert.AreEqual(new byte[] { 0x00, 0x12, 0x34, 0x00 }, ReadBack(32, 4));
        }
    }
}
