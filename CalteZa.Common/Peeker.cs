///<summary>
///
/// Reads or writes UUT memory through PMBus
///
///</summary>
using System;
using TargetType = CalteZa.Common.UsbHid.TargetType;
using NUnit.Framework;


namespace CalteZa.Common
{
    public class Peeker
    {
        //Private Static
        private const string I2C_SUCCESS                          = "success";
        
        /// <summary>
        /// Transport for every read and write; Peek, Poke and SetupAddressRegister replace it with
        /// a parameterless PMBus_Transport after a first failed transfer, and that replacement
        /// stays in use for later calls.
        /// </summary>
        private PMBus_Transport bus;
        /// <summary>
        /// Status flag read through IsGood; transfer failures in Register, Peek and Poke clear it,
        /// while a successful Peek sets it back to true.
        /// </summary>
        private bool isGood;
        /// <summary>
        /// Receive buffer passed by ref to ReadIICData, so its length sets how many bytes Peek
        /// reads; the decoders index up to element 7, so it needs at least 8 bytes.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// Reused 4-byte buffer that SetupAddressRegister fills and writes to PeekPokeRegister.
        /// </summary>
        private byte[] addressRegister;
        /// <summary>
        /// Holds the last 48- or 64-bit decoded value (DspData, DspProg); shortFixed holds the last
        /// 32-bit one.
        /// </summary>
        private DapLongFixed longFixed;
        private DapShortFixed shortFixed;
        /// <summary>
        /// Text of the last successful decode, exposed through Result.
        /// </summary>
        private string result;
        /// <summary>
        /// Overrides devAddr from the PPSI2C environment variable, read as hex without a prefix, so
        /// "3A" gives 58; returns false and keeps the current address when the variable is unset,
        /// and Int32.Parse throws FormatException on non-hex text.
        /// </summary>
        private bool ReadDeviceAddress()
        {
            bool retval = false;
            string envval;
            envval = System.Environment.GetEnvironmentVariable("PPSI2C");
            if (envval != null)
            {
                devAddr = Int32.Parse(envval, System.Globalization.NumberStyles.HexNumber);
                retval = true;
            }
            return retval;
        }
        /// <summary>
        /// Register that takes the address setup; the data register is always the next one up
        /// (PeekPokeRegister + 1), so 0xC9 reads and writes data at 0xCA.
        /// </summary>
        private byte peekPokeRegister = 0xC9;
        /// <summary>
        /// Default device address; the field initializer runs before any constructor body, so
        /// PPSI2C or an explicit address replaces it.
        /// </summary>
        private int devAddr = 0x36;
        public enum MemorySelect : byte
        {
             DspCoef = 1, 
             DspData = 2,
             DspDelay = 3,
             MicroIData = 4,
             MicroXData = 5,
             MicroSFR = 6,
             MicroProg = 7,
             DspProg = 8,
             DspHiData = 9,
             DspHiCoef = 10
        }
        /// <summary>
        /// The constructors ignore ReadDeviceAddress's return value, and Register runs last because
        /// it needs the bus created just before it.
        /// </summary>
        public Peeker()
        {
            ReadDeviceAddress();
            bus = new PMBus_Transport(TargetType.PMBus);
            Data = new byte[8];
            addressRegister = new byte[4];
            isGood = true;
            Register();
        }
        
        public Peeker(int deviceAddress)
        {
            // Zero or a positive address is used as given; only a negative value falls back to
            // PPSI2C, and then to 0x36 if that is unset.
            if (!(deviceAddress < 0))
            {
                devAddr = deviceAddress;
            }
            else
            {
                ReadDeviceAddress();
            }
            bus = new PMBus_Transport(TargetType.PMBus);
            Data = new byte[8];
            addressRegister = new byte[4];
            isGood = true;
            Register();
        }
        /// <summary>
        /// Returns the byte width of one word in each memory; selectors not listed, such as
        /// MicroSFR, get 8.
        /// </summary>
        public static int GetByteSize(MemorySelect sel)
        {
            if (sel == MemorySelect.DspCoef || sel == MemorySelect.MicroIData || 
                sel == MemorySelect.MicroXData || sel == MemorySelect.MicroProg || sel == MemorySelect.DspHiCoef)
            {
                return 4;
            }
            else if (sel == MemorySelect.DspData)
            {
                return 6;
            }
            else if (sel == MemorySelect.DspDelay || sel == MemorySelect.DspHiData)
            {
                return 3;                
            }
            else if (sel == MemorySelect.DspProg)
            {
                return 7;
            }
            else
            {
                return 8;
            }
        }
        /// <summary>
        /// Each result is twice GetByteSize, giving the count of 4-bit nibbles, except DspCoef and
        /// DspHiCoef, which give 7 to match the 28-bit width that ByteArrayToDspCoefNumber keeps;
        /// unlisted selectors get 16.
        /// </summary>
        public static int GetByteSizeForMask(MemorySelect sel)
        {
            if (sel == MemorySelect.DspDelay || sel == MemorySelect.DspHiData)
            {
                return 6;
            }
            else if (sel == MemorySelect.DspCoef || sel == MemorySelect.DspHiCoef)
            {
                return 7;
            }
            else if (sel == MemorySelect.MicroIData || sel == MemorySelect.MicroXData || sel == MemorySelect.MicroProg)
            {
                return 8;
            }
            else if (sel == MemorySelect.DspData)
            {
                return 12;
            }
            else if (sel == MemorySelect.DspProg)
            {
                return 14;
            }
            else
            {
                return 16;
            }
        }
        public bool IsGood { get { return isGood; } }
        /// <summary>
        ///
        /// DataBuffer -- gets and sets the variable containing the data bytes.
        ///
        /// </summary>
        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                // Replacing the array changes how many bytes Peek reads next, and Peek itself
                // replaces it with a new array for the micro memories.
                data = value;
            }
        }

        public byte PeekPokeRegister
        {
            get
            {
                return peekPokeRegister;
            }
            set
            {
                // At 0xFF, the (byte) cast of PeekPokeRegister + 1 wraps the data register to
                // 0x00.
                peekPokeRegister = value;
            }
        }

        /// <summary>
        ///
        /// Result -- gets and sets the text of the last value read by Peek
        ///
        /// </summary>
        public string Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        /// <summary>
        ///
        /// Register
        ///
        /// </summary>
        public void Register()
        {
            // Only a failed registration changes isGood; success leaves it as it was.
            if (bus.register() != PMBus_Transport.Status.Success_No_Error)
                isGood = false;
        }

        /// <summary>
        ///
        /// UnlockPeekPoke -- unlock the Peek and Poke commands on the UUT.
        ///     Peek and Poke cannot work without first unlocking them.
        ///
        /// </summary>
        public string UnlockPeekPoke()
        {
            string result;
            byte[] data = { 0xA5, 0xA5, 0Xa5, 0Xa5 };
            
            // Returns the transport's status text without changing isGood, so callers must compare
            // it with "success" themselves.
            result = bus.WriteIICData(((byte)devAddr), 0xF8, 4, data);
            return result;

        }

        /// <summary>
        ///
        /// Peek:  Read Data from the UUT at the specified address. Requires PeekPoke to be unlocked.
        ///     Assumes memory section is 2 (MemorySelect.DspData)
        ///
        /// </summary>
        /// <param name="address"></param>
        public void Peek(uint address)
        {
            // The bool result is dropped; the outcome is visible only through IsGood and Result.
            Peek(address, 0x02);

        }
        /// <summary>
        ///
        /// Peek:  Read Data from the UUT at the specified address. Requires PeekPoke to be unlocked.
        ///
        /// </summary>
        /// <param name="address"></param>
        /// <param name="memorySelect"></param>
        public bool Peek(uint address, byte memorySelect)
        {
            string status;
            byte[] b = new byte[8];
	        int value;
            long value2;

            // The address and memory must be latched first, because the data read below returns
            // the word at the address last written to PeekPokeRegister.
            status = SetupAddressRegister(address, memorySelect);

            if (status != I2C_SUCCESS)
            {
                isGood = false;
                return false;
            }

            status = bus.ReadIICData(((byte)devAddr), (byte)(PeekPokeRegister + 1), Data.Length, ref data);
            if (status != I2C_SUCCESS)
            {
                // One retry on a new transport; if it also fails, the method returns false with
                // isGood cleared and Result unchanged.
                bus = new PMBus_Transport();

                status = bus.ReadIICData(((byte)devAddr), (byte)(PeekPokeRegister + 1), Data.Length, ref data);
                if (status != I2C_SUCCESS)
                {
                    isGood = false;
                    return false;
                }
            }

	        // Now that we actually got some data back, parse it into a peek
	        // result string.
            if (memorySelect == (byte)MemorySelect.MicroProg)
            {
                // Bytes 4..7 are placed in reverse into a fresh array, and the decoder reverses
                // them back; so raw bytes 4..7 become a little-endian int, e.g. 78 56 34 12 gives
                // 0x12345678.
                b = new byte[8];
                b[4] = data[7];
                b[5] = data[6];
                b[6] = data[5];
                b[7] = data[4];
                // From here on, the data field and the Data property refer to this new array, not
                // the caller's.
                data = b;

                value = ByteArrayToDspMicroProgNumber(data);
                shortFixed = new DapShortFixed(value);
                result = shortFixed.ToString();
            }

            else if (memorySelect == (byte)MemorySelect.DspCoef || memorySelect == (byte)MemorySelect.DspHiCoef)
            {
                // The ByteArrayToDspCoefNumber line below decodes raw bytes 4..7 as big-endian and
                // sign-extends from 28 bits, so 0F FF FF FF gives -1.
                value = ByteArrayToDspCoefNumber(data);
                shortFixed = new DapShortFixed(value);
                result = shortFixed.ToString();
            }
            else if (memorySelect == (byte)MemorySelect.MicroIData || memorySelect == (byte)MemorySelect.MicroXData)
            {
                // Same reordering as the MicroProg branch, so raw bytes 4..7 are read
                // little-endian.
                b = new byte[8];
                b[4] = data[7];
                b[5] = data[6];
                b[6] = data[5];
                b[7] = data[4];
                data = b;

                value = ByteArrayToMicroIXNumber(data);
                shortFixed = new DapShortFixed(value);
                result = shortFixed.ToString();
            }
            else if (memorySelect == (byte)MemorySelect.DspHiData)
            {
                // Moves raw bytes 3..5 into positions 5..7. Copying from the top down reads
                // data[5] and data[4] before they are overwritten, and the zeros leave the 24-bit
                // unsigned value in bytes 5..7.
                data[7] = data[5];
                data[6] = data[4];
                data[5] = data[3];
                data[4] = 0;
                data[3] = 0;
                value = ByteArrayToDspHiDataNumber(data);
                shortFixed = new DapShortFixed(value);
                result = shortFixed.ToString();
            }
            else if (memorySelect == (byte)MemorySelect.DspData)
            {
                // All 8 bytes are read big-endian and sign-extended from 48 bits, so bytes 2..7
                // carry the value.
                value2 = ByteArrayToDspDataNumber(data);
                longFixed = new DapLongFixed(value2);
                result = longFixed.ToString();
            }
            else if (memorySelect == (byte)MemorySelect.DspProg)
            {
                // All 8 raw bytes are read as one big-endian signed 64-bit value with no masking.
                value2 = ByteArrayToDspIRAMNumber(data);
                longFixed = new DapLongFixed(value2);
                result = longFixed.ToString();
            }
            else if (memorySelect == (byte)MemorySelect.DspDelay)
            {
		        // Raw bytes 4..7 are read as a big-endian signed 32-bit value.
		        value = ByteArrayToDspDelayNumber(data);
                shortFixed = new DapShortFixed(value);
                result = shortFixed.ToString();
            }
            // MicroSFR and any selector not matched above skip every branch, so Result keeps its
            // earlier text while this still reports success.
            isGood = true;
            return true;
        }

        /// <summary>
        ///
        /// ByteArrayToDspDelayNumber -- convert 4 bytes to a signed 32 bit number
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public int ByteArrayToDspDelayNumber(byte[] d)
        {
            // The copy is sized by the data field, not by d, so d must be no longer than data;
            // with 8 bytes, reversing puts d[7]..d[4] first.
            byte[] MyData = new byte[data.Length];
            d.CopyTo(MyData, 0);
            Array.Reverse(MyData);
            // ToInt32 is little-endian on the usual platforms, so reading the first four reversed
            // bytes gives d[4..7] as big-endian: 00 00 01 00 gives 256.
            int retValue = BitConverter.ToInt32(MyData, 0);
            return retValue;
        }

	    /// <summary>
        ///
        /// ByteArrayToDspDataNumber -- convert 8 bytes to a signed 48 bit number
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public long ByteArrayToDspDataNumber(byte[] d)
        {
            byte[] MyData = new byte[data.Length];
            d.CopyTo(MyData, 0);
            Array.Reverse(MyData);
            long retValue = BitConverter.ToInt64(MyData, 0);
            // The left shift drops the top two bytes and the arithmetic right shift copies bit 47
            // upward: 00 00 FF FF FF FF FF FE gives -2.
            retValue <<= 16;
            retValue >>= 16;
            return retValue;
        }
        /// <summary>
        ///
        /// ByteArrayToDspHiDataNumber -- convert 3 bytes to an unsigned 24 bit number
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public int ByteArrayToDspHiDataNumber(byte[] d)
        {
            byte[] MyData = new byte[data.Length];
            d.CopyTo(MyData, 0);
            Array.Reverse(MyData);
            int retValue = BitConverter.ToInt32(MyData, 0);
            // The masking line below keeps only bytes d[5..7] as an unsigned value; the sign of
            // d[4] is discarded.
            retValue &= 0xFFFFFF;
            return retValue;
        }
        /// <summary>
        ///
        /// ByteArrayToDspIRAMNumber -- convert 8 bytes to a signed 8 byte int
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public long ByteArrayToDspIRAMNumber(byte[] d)
        {
            byte[] MyData = new byte[data.Length];
            d.CopyTo(MyData, 0);
            Array.Reverse(MyData);
            // Reversal makes the little-endian ToInt64 read d[0..7] as big-endian.
            long retValue = BitConverter.ToInt64(MyData, 0);
            return retValue;
        }
        /// <summary>
        ///
        /// ByteArrayToDspMicroProgNumber -- convert 4 bytes to a signed 4 byte int
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public int ByteArrayToDspMicroProgNumber(byte[] d)
        {
            byte[] MyData = new byte[4];
            int i;
            for (i = 0; i < 4; i++)
            {
                // Only bytes 4..7 are used; d needs at least 8 elements or this throws
                // IndexOutOfRangeException.
                MyData[i] = d[i + 4];
            }
            Array.Reverse(MyData);
            // Reversing d[4..7] and reading little-endian gives big-endian order, so Peek's
            // earlier swap turns raw bytes into little-endian.
            int retValue = BitConverter.ToInt32(MyData, 0);
            return retValue;
        }
        /// <summary>
        ///
        /// ByteArrayToDspCoefNumber -- convert 4 bytes to a 28 bit signed number
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public int ByteArrayToDspCoefNumber(byte[] d)
        {
            byte[] MyData = new byte[4];
            int i;
            for (i = 0; i < 4; i++)
            {
                MyData[i] = d[i + 4];
            }
            Array.Reverse(MyData);
            int retValue = BitConverter.ToInt32(MyData, 0);
            // The shift pair keeps the low 28 bits and copies bit 27 into the top four: 08 00 00
            // 00 gives -134217728.
            retValue <<= 4;
            retValue >>= 4;
            return retValue;
        }
	    /// <summary>
        ///
        /// ByteArrayToMicroIXNumber -- convert 4 bytes to a signed 32 bit number
        ///
        /// </summary>
        /// <param name="d"></param>
        /// <returns>the converted number</returns>
        public int ByteArrayToMicroIXNumber(byte[] d)
        {
            // Decodes the same way as ByteArrayToDspMicroProgNumber: bytes 4..7, big-endian,
            // signed 32-bit.
            byte[] MyData = new byte[4];
            int i;
            for (i = 0; i < 4; i++)
            {
                MyData[i] = d[i + 4];
            }
            Array.Reverse(MyData);
            int retValue = BitConverter.ToInt32(MyData, 0);
            return retValue;
        }
        /// <summary>
        ///
        /// SetupAddressRegister -- set the UUT to access the specified memory by setting the Peek and Poke registers
        ///
        /// </summary>
        /// <param name="address"></param>
        /// <param name="memorySelect"></param>
        private string SetupAddressRegister(uint address, byte memorySelect)
        {
            // The layout is a zero byte, the memory selector, then the address high and low bytes;
            // for example, address 0x1234 in DspData gives 00 02 12 34.
            addressRegister[0] = 0;
            addressRegister[1] = memorySelect;
            // Convert.ToByte throws OverflowException when address is above 0xFFFF, since the
            // shifted value no longer fits a byte.
            addressRegister[2] = Convert.ToByte(address >> 8);
            addressRegister[3] = Convert.ToByte(address & 0xFF);

            string result = bus.WriteIICData(((byte)devAddr), PeekPokeRegister, 4, addressRegister);
            if (result != I2C_SUCCESS)
            {
                // One retry on a new transport; the second status is returned as is, and isGood is
                // left to the caller.
                bus = new PMBus_Transport();

                result = bus.WriteIICData(((byte)devAddr), PeekPokeRegister, 4, addressRegister);
            }
            return result;
        }

        /// <summary>
        ///
        /// Poke: Write Data to the UUT at the specified address. Requires PeekPoke to be unlocked.
        ///
        /// </summary>
        /// <param name="address"></param>
        /// <param name="pokeData"></param>
        /// <param name="memorySelect"></param>
        public void Poke(uint address, byte[] pokeData, byte memorySelect)
        {
            string result;
            // pokeData is written unchanged, so the caller must supply bytes already in the
            // device's order; unlike Peek, no conversion is done.
            result = SetupAddressRegister(address, memorySelect);

            if (result != I2C_SUCCESS)
            {
                isGood = false;
            }
            else
            {
                // A successful write leaves isGood unchanged, so an earlier failure stays
                // reported.
                result = bus.WriteIICData((byte)devAddr, (byte)(PeekPokeRegister+1), pokeData.Length, pokeData);
                if (result != I2C_SUCCESS)
                {
                    // On a second failure only isGood is cleared; there is no return value or
                    // exception.
                    bus = new PMBus_Transport();

                    result = bus.WriteIICData((byte)devAddr, ((byte)(PeekPokeRegister + 1)), pokeData.Length, pokeData);

                    if (result != I2C_SUCCESS)
                    {
                        isGood = false;
                    }
                }             
            }
        }
        /// <summary>
        ///
        /// Reset: pulse the hardware reset line
        ///
        /// </summary>
        public void Reset()
        {
            // Pulses the reset line first, then writes 0xFF through gpioSet.
            bus.ResetPulse();
            bus.gpioSet(0xFF);

        }

        [TestFixture]
        public class PeekerTestFixture
        {
            [Test]
            public void CreateTest()
            {
                // The default constructor reads PPSI2C and registers on the bus, so the test
                // passes only if neither throws; new never returns null.
                Peeker test = new Peeker();
                Assert.IsNotNull(test);
            }
        }
    }
}
