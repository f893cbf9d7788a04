// Stand-in for the USB-HID evaluation board and its HID driver (the adapter that PMBus_Transport
// talks to, and hid.dll's HidD_SetOutputReport). No board is attached here: this "board" keeps its
// registers in memory, per device address and register (and a byte-addressed EEPROM per device),
// in static storage shared by every UsbHid instance, so what one PMBus_Transport writes a later one
// reads back. It answers the frames PMBus_Transport sends in both report formats and appends one
// line per write to the file named by the EVM_LOG environment variable, when that is set:
//   W dev=0x36 reg=0x1A len=2 data=01 FF        (register write)
//   E dev=0x50 addr=0x0100 len=2 data=01 FF     (EEPROM write)
// It is compiled into CalteZa.Common because it completes the exchange through the internal Globals.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CalteZa.Common
{
    public class UsbHid
    {
        /// <summary>Report format of the attached target: TAS3x0x uses 64-byte command reports, the others 42-byte packets.</summary>
        public enum TargetType
        {
            TAS570x,
            TAS3x0x,
            EVM,
            PMBus
        }

        private static readonly Dictionary<int, byte[]> registers = new Dictionary<int, byte[]>();
        private static readonly Dictionary<int, byte[]> eeproms = new Dictionary<int, byte[]>();
        private static readonly List<UsbHid> handles = new List<UsbHid>();

        private readonly TargetType target;
        private readonly int handle;

        public UsbHid(TargetType tgt)
        {
            target = tgt;
            lock (handles)
            {
                handles.Add(this);
                handle = handles.Count;
            }
        }

        public TargetType Target
        {
            get { return target; }
        }

        public bool deviceIsAttached()
        {
            return true;
        }

        public int MyHIDHandle()
        {
            return handle;
        }

        /// <summary>Sends the first reportLen bytes of outReport as one output report and puts the board's reply in rx.</summary>
        public bool ExchangeInputAndOutputReports(byte[] outReport, int reportLen, ref byte[] rx)
        {
            byte[] frame = new byte[reportLen];
            Array.Copy(outReport, frame, Math.Min(reportLen, outReport.Length));
            Array.Clear(rx, 0, rx.Length);
            Answer(frame, rx);
            Globals.dataRxDone = true;
            return true;
        }

        /// <summary>A bare output report (report ID in byte 0, the frame after it), answered into Globals.rxBuffer.</summary>
        internal static bool SetOutputReport(int hidHandle, byte[] report)
        {
            UsbHid dev;
            lock (handles)
            {
                if (hidHandle < 1 || hidHandle > handles.Count)
                    return false;
                dev = handles[hidHandle - 1];
            }
            byte[] frame = new byte[report.Length - 1];
            Array.Copy(report, 1, frame, 0, frame.Length);
            return dev.ExchangeInputAndOutputReports(frame, frame.Length, ref Globals.rxBuffer);
        }

        private void Answer(byte[] f, byte[] rx)
        {
            lock (registers)
            {
                if (target == TargetType.TAS3x0x && f[0] == 0x14)
                {
                    // [0x14, dev<<1, reg, len, data...] -> [0x94, 0]
                    WriteRegister(f[1] >> 1, f[2], Slice(f, 4, f[3]));
                    rx[0] = 0x94;
                }
                else if (target == TargetType.TAS3x0x && f[0] == 0x15)
                {
                    // [0x15, dev<<1, reg, dev<<1|1, len] -> [0x95, 0, data...]
                    rx[0] = 0x95;
                    ReadRegister(f[1] >> 1, f[2], f[4], rx, 2);
                }
                else if (target != TargetType.TAS3x0x && f[0] == 0x11)
                {
                    // [0x11, dev, len, reg, data...] -> [0x31, dev, len]
                    WriteRegister(f[1], f[3], Slice(f, 4, f[2]));
                    rx[0] = 0x31;
                    rx[1] = f[1];
                    rx[2] = f[2];
                }
                else if (target != TargetType.TAS3x0x && f[0] == 0x01)
                {
                    // [0x01, dev, len, reg] -> [0x21, dev, len, 0, data...]
                    rx[0] = 0x21;
                    rx[1] = f[1];
                    rx[2] = f[2];
                    ReadRegister(f[1], f[3], f[2], rx, 4);
                }
                else if (f[0] == 0x34)
                {
                    // [0x34, dev<<1, addrHi, addrLo, len, data...] -> [180, 0]
                    byte[] data = Slice(f, 5, f[4]);
                    int addr = (f[2] << 8) | f[3];
                    Array.Copy(data, 0, Eeprom(f[1] >> 1), addr, Math.Min(data.Length, 0x10000 - addr));
                    Log(string.Format("E dev=0x{0:X2} addr=0x{1:X4} len={2} data={3}", f[1] >> 1, addr, data.Length, Hex(data)));
                    rx[0] = 180;
                }
                else if (f[0] == 0x35)
                {
                    // [0x35, dev<<1, addrHi, addrLo, dev<<1|1, len] -> [181, 0, data...]
                    int addr = (f[2] << 8) | f[3];
                    rx[0] = 181;
                    Array.Copy(Eeprom(f[1] >> 1), addr, rx, 2, Math.Min(Math.Min(f[5], rx.Length - 2), 0x10000 - addr));
                }
                else if (f[0] == 0x16)
                {
                    // GPIO [0x16, 0=set/1=get, mask] -> [150, 0, lines]
                    if (f[1] == 0)
                        gpio = f[2];
                    rx[0] = 150;
                    rx[2] = gpio;
                }
                // Any other command gets no reply code, which the transport reports as a driver error.
            }
        }

        private static byte gpio = 0xFF;

        private static byte[] Slice(byte[] f, int start, int len)
        {
            byte[] data = new byte[Math.Max(0, Math.Min(len, f.Length - start))];
            Array.Copy(f, start, data, 0, data.Length);
            return data;
        }

        private static void WriteRegister(int dev, int reg, byte[] data)
        {
            registers[(dev << 8) | reg] = data;
            Log(string.Format("W dev=0x{0:X2} reg=0x{1:X2} len={2} data={3}", dev, reg, data.Length, Hex(data)));
        }

        /// <summary>Copies the register's last written bytes (zeros past them) into rx from offset.</summary>
        private static void ReadRegister(int dev, int reg, int len, byte[] rx, int offset)
        {
            byte[] data;
            if (registers.TryGetValue((dev << 8) | reg, out data))
                Array.Copy(data, 0, rx, offset, Math.Min(Math.Min(len, data.Length), rx.Length - offset));
        }

        private static byte[] Eeprom(int dev)
        {
            byte[] mem;
            if (!eeproms.TryGetValue(dev, out mem))
                eeproms[dev] = mem = new byte[0x10000];
            return mem;
        }

        private static string Hex(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
                sb.Append(sb.Length == 0 ? "" : " ").Append(b.ToString("X2"));
            return sb.ToString();
        }

        private static void Log(string line)
        {
            string path = Environment.GetEnvironmentVariable("EVM_LOG");
            if (!string.IsNullOrEmpty(path))
                File.AppendAllText(path, line + Environment.NewLine);
        }
    }

    /// <summary>Stand-in for hid.dll's output-report call: the report goes to the UsbHid stand-in of that handle.</summary>
    public static class HidApiDeclarations
    {
        public static unsafe bool HidD_SetOutputReport(int hidDeviceObject, ref byte lpReportBuffer, int reportBufferLength)
        {
            byte[] report = new byte[reportBufferLength];
            fixed (byte* p = &lpReportBuffer)
            {
                for (int i = 0; i < reportBufferLength; i++)
                    report[i] = p[i];
            }
            return UsbHid.SetOutputReport(hidDeviceObject, report);
        }
    }
}
