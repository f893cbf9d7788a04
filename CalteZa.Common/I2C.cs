using System;
using System.IO;

namespace CalteZa.Common
{
/// <summary>
/// I2C provides a common interface to an I2C master trying to communicate to an I2C slave. It can be used with any I2C master provided by a set of standardize commands are implemented underneath.
/// </summary>
    public class I2C
    {
        const string I2C_SUCCESS = "success";
        int retryCount;
        public System.Collections.Generic.List<string> StatusStrings = new System.Collections.Generic.List<string>();
        int EEPROM_DEVADDR = 255;
        PMBus_Transport bus;

        static bool isWritingConfig = false;
        static bool isI2CLogging = false;
        static StringWriter i2cFile = null;
        static string i2cFilePath = null;

        public static event I2CEventHandler I2CWriting;

        public static string DeviceAddressFile;
        public static int DefaultDeviceAddress;
        private static int devAddr; // in base 10

        /// <summary>
        /// Runs once per process before any I2C use, so the address file, the PPSI2C variable or
        /// the default decides devAddr before the first transfer.
        /// </summary>
        static I2C()
        {
            DeviceAddressFile = "evm.address";
            DefaultDeviceAddress = 0x36;
            devAddr = I2C.DefaultDeviceAddress;
            GetDeviceAddress(true);
        }

        public I2C()
        {
            // The order of these strings must match the numeric values of Status, since
            // StatusToString indexes the list by the enum value and StringToStatus casts the index
            // back.
            StatusStrings.Add(I2C_SUCCESS);
            StatusStrings.Add("generalFailure");
            StatusStrings.Add("invalidAddress");
            StatusStrings.Add("invalidRegister");
            StatusStrings.Add("invalidLength");
            StatusStrings.Add("invalidResponse");
            StatusStrings.Add("driverError");
            StatusStrings.Add("deviceNotFound");
            StatusStrings.Add("unsupportedFeature");
            retryCount = 4;
            // A constructor never returns null, so the check below never throws; a missing adapter
            // surfaces, if at all, from the constructor or register().
            this.bus = new PMBus_Transport(UsbHid.TargetType.EVM);
            if (this.bus == null)
                throw new System.Exception("Adaptor not attached.");
            this.bus.register();
        }

        public static string ReadDeviceAddressFromFile(string path)
        {
            System.IO.StreamReader file = null;
            string line = "";
            string address = null;

            try
            {
                file = new System.IO.StreamReader(path);
                while ((line = file.ReadLine()) != null)
                {
                    // Blank lines and lines starting with "#" or "!" are skipped; these are the
                    // header lines written by WriteDeviceAddressToFile.
                    if (line == "" || line.StartsWith("#") || line.StartsWith("!"))
                        continue;

                    int x;
                    // note device address is in hex
                    if (int.TryParse(line, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture, out x))
                    {
                        address = line;
                        break;
                    }
                }
            }
            catch(System.Exception)
            {}
            finally
            {
                if (file != null)
                    file.Close();
            }
            return address;
        }

        public static bool WriteDeviceAddressToFile(string fliePath, string hexDeviceAddress)
        {
            bool retVal = true;
            try
            {
                // The first write replaces any existing file; the two header lines are the ones
                // the reader skips.
                SDS_FileUtils.WriteToFile(fliePath, "#this is device address in Hex. Please don't write 0x infront of the number" + Environment.NewLine);
                SDS_FileUtils.AppendToFile(fliePath, "!!! Please read the above line" + Environment.NewLine);
                SDS_FileUtils.AppendToFile(fliePath, hexDeviceAddress);
            }
            catch (System.Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Lookup order is the address file, then the PPSI2C environment variable if it parses as
        /// hex, then DefaultDeviceAddress. The result is a hex string without a "0x" prefix, e.g.
        /// 0x36 gives "36".
        /// </summary>
        public static string GetDeviceAddress(bool setAsCurrent)
        {
            string address = null;

            //try to read from file
            address = ReadDeviceAddressFromFile(DeviceAddressFile);

            if (string.IsNullOrEmpty(address))
            {
                //try to read from environment variable first
                address = Environment.GetEnvironmentVariable("PPSI2C");
                // check if it is correct hex number
                try { int.Parse(address, System.Globalization.NumberStyles.HexNumber); }
                catch (System.Exception) { address = null; }
            }

            if (string.IsNullOrEmpty(address))
            {
                // load default value
                address = Convert.ToString(DefaultDeviceAddress, 16);
            }

            if (setAsCurrent)
                devAddr = Convert.ToInt32(address, 16);

            return address;
        }

        public static bool SetDeviceAddress(string hexDeviceAddress, bool setAsCurrent, bool throwException)
        {
            bool retVal = true;
            try
            {
                // check if it is correct hex number
                int.Parse(hexDeviceAddress, System.Globalization.NumberStyles.HexNumber);
                if (!WriteDeviceAddressToFile(DeviceAddressFile, hexDeviceAddress))
                    throw new System.IO.IOException("Failed to write new device address.");
            }
            catch (System.Exception ex)
            {
                if (throwException)
                    throw ex;
                retVal = false;
            }
            finally 
            {
                // This runs even when validation or the file write failed; an unparsable string
                // only throws here when throwException is true.
                if (setAsCurrent)
                {
                    try { devAddr = Convert.ToInt32(hexDeviceAddress, 16); }
                    catch (System.Exception) { if (throwException) throw; }
                }
            }
          
            return retVal;
        }

        public static int CurrentDeviceAddress
        { 
            get { return devAddr; }
        }
        /// <summary>
        /// Writes a new set of bytes to the I2C bus if one is attached. 
        /// <para/> 
        /// If the lower layer does not detect an attached I2C device, such as a USB-Hid based EVM, the return will be watered down.
        /// </summary>
        /// <param name="addr">I2C address of the device to <i>write</i></param>
        /// <param name="length">Length of the data stream to send</param>
        /// <param name="data">Byte array of data to send</param>
        /// <returns></returns>
        public I2C.Status Write(byte addr, int length, byte[] data)
        {
            string result;
            int counter = 0;

            I2CEventArgs eargs = new I2CEventArgs(addr, length, data);
            // Listeners are notified before capture or bus access, so they also see writes that
            // config capture swallows.
            OnI2CWriting(eargs);

            // Both capture modes share one static buffer. In config capture the write is recorded
            // and reported as success without touching the bus; in logging mode each write is
            // flushed to i2cFilePath and the buffer is replaced, so the file grows one line per
            // write.
            if (isWritingConfig || isI2CLogging)
            {
                // Each record is "X" plus the register in two hex digits, then each data byte as
                // two hex digits padded by spaces. For register 0x1A with bytes 01 FF the line
                // reads "X1A 01  FF ".
                i2cFile.Write(string.Format("X{0,2:X2}", addr));
                // Only the first length bytes are recorded; data must hold at least length bytes
                // or this throws.
                for (int i = 0; i < length; i++)
                    i2cFile.Write(string.Format(" {0,2:X2} ", data[i]));
                i2cFile.WriteLine("");
                if (!isWritingConfig && isI2CLogging)
                {
                    SDS_FileUtils.AppendToFile(i2cFilePath, i2cFile.ToString());
                    i2cFile = new StringWriter();
                }
                if (isWritingConfig)
                    return Status.success;
            }

            do
            {
                SDS_Debug.Print("I2C Write: address 0x{0:x}, length {1}, data {2}", addr, length, data);
                // Here addr is sent as the register address while the device address always comes
                // from the static devAddr, so every instance talks to the same board.
                result = this.bus.WriteIICData((byte)devAddr, addr, length, data);
                if (result != I2C_SUCCESS)
                {
                    SDS_Debug.Print("Retry: {0}", counter);
                    // Each failed attempt replaces the transport with a fresh registered one
                    // before the next try, so retries never reuse the failed connection.
                    ResetInterface();
                }
            } while (result != I2C_SUCCESS && counter++ <= RetryCount);
            SDS_Debug.Print("status: {0}", data);
            return (StringToStatus(result));
        }

        /// <summary>
        /// Reads a set of bytes using the I2C bus it one is attached. 
        /// </summary>
        /// <param name="addr">I2C address of the device to <i>read</i></param>
        /// <param name="length">Length of the data stream to receive</param>
        /// <param name="data">Byte array of new data that was sent from the master</param>
        /// <returns></returns>
        public I2C.Status Read(byte addr, int length, ref byte[] data)
        {
            string result;
            int counter = 0;

            do
            {
                SDS_Debug.Print("I2C Read: address 0x{0:x}, length {1}", addr, length);
                result = bus.ReadIICData((byte)devAddr, addr, length, ref data);
                if (result != I2C_SUCCESS)
                {
                    SDS_Debug.Print("Retry: {0}", counter);
                    ResetInterface();
                }
            } while (result != I2C_SUCCESS && counter++ <= RetryCount);
            SDS_Debug.Print("status: {0}, data: {1}", result, data);
            return (StringToStatus(result));
            
        }

        public I2C.Status ReadEEPROM(byte addrMSB, byte addrLSB, int length, ref byte[] data)
        {
            string result;
            int counter = 0;

            do
            {
                SDS_Debug.Print("I2C Read: address 0x{0:x}{1:x}, length {2}", addrMSB, addrLSB, length);
                // EEPROM reads go to the current device address, as WriteEEPROM's writes do, with a
                // two-byte location split into MSB and LSB.
                result = this.bus.ReadIICData((byte)devAddr, addrMSB, addrLSB, length, ref data);
                if (result != I2C_SUCCESS)
                {
                    SDS_Debug.Print("Retry: {0}", counter);
                    ResetInterface();
                }
            } while (result != I2C_SUCCESS && counter++ <= RetryCount);
            SDS_Debug.Print("status: {0}, data: {1}", result, data);
            return (StringToStatus(result));

        }

        public I2C.Status WriteEEPROM(byte addrMSB, byte addrLSB, int length, byte[] data)
        {
            string result;
            int counter = 0;

            do
            {
                SDS_Debug.Print("I2C Write: address 0x{0:x}{1:x}, length {2}, data {3}", addrMSB, addrLSB, length, data);
                result = this.bus.WriteIICData((byte)devAddr, addrMSB, addrLSB, length, data);
                if (result != I2C_SUCCESS)
                {
                    SDS_Debug.Print("Retry: {0}", counter);
                    ResetInterface();
                }
            } while (result != I2C_SUCCESS && counter++ <= RetryCount);
            SDS_Debug.Print("status: {0}", data);
            return (StringToStatus(result));
        }
        /// <summary>
        /// Resets the current I2C bus
        /// </summary>
        /// <returns></returns>
        public I2C.Status ResetTarget()
        {
            // Order matters: pulse reset, drive all GPIO lines high with 0xff, then re-register a
            // fresh transport.
            this.bus.ResetPulse();
            this.bus.gpioSet(0xff);
            ResetInterface();
            return (I2C.Status.success);
        }
        /// <summary>
        /// Sets a GPIO, working with certain USB-Hid based EVMs.
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public I2C.Status SetGPIO(byte mask)
        {
            // The mask is sent to the board as the new GPIO state.
            this.bus.gpioSet(mask);
            return (I2C.Status.success);
        }

        /// <summary>
        /// Converts an I2C status code to a string.
        /// </summary>
        /// <param name="code">Status code enumaration to convert to a string</param>
        /// <returns></returns>
        public string StatusToString(I2C.Status code)
        {
            // A code outside the list range throws ArgumentOutOfRangeException.
            return StatusStrings[(int)code];
        }

        /// <summary>
        /// Converts a string to a status code.
        /// </summary>
        /// <param name="str">String to convert to a status code</param>
        /// <returns></returns>
        public I2C.Status StringToStatus(string str)
        {
            for (int i = 0; i < StatusStrings.Count; i++)
            {
                if (StatusStrings[i] == str)
                    return((I2C.Status)i);
            }
            // Any result text not in StatusStrings, including null, maps to unsupportedFeature.
            return(I2C.Status.unsupportedFeature);
        }
        /// <summary>
        /// Returns a detailed human readable message for a syatus code
        /// </summary>
        /// <param name="code">the status code enum to convert into a detailed string</param>
        /// <returns></returns>
        public string StatusMessage(I2C.Status code)
        {
            switch (code)
            {
                case Status.success:
                    return ("Success");
                case Status.generalFailure:
                    return ("A general failure has occurred");
                case Status.invalidAddress:
                    return ("An invalid I2C bus address has been specified");
                case Status.invalidRegister:
                    return ("An invalid register address has been specified");
                case Status.invalidLength:
                    return ("An invalid I2C message length has been specified");
                case Status.invalidResponse:
                    return ("An invalid response has been detected");
                case Status.driverError:
                    return ("A general driver error has occured");
                case Status.deviceNotFound:
                    return ("The specified I2C device has not been found");
                case Status.unsupportedFeature:
                    return ("An unsupported feature has been requested");
            }
            return ("An invalid status code has been found");
        }

        protected virtual void OnI2CWriting(I2CEventArgs e)
        {
            I2CEventHandler handler = I2C.I2CWriting;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Writes <code> out = true; </code> an I2C output stream to a specified file. Direct all I2C commands through this stream
        /// </summary>
        public static bool IsWritingConfig
        {
            // Turning capture off disposes the shared buffer, and logging, if on, goes on in a
            // new one. Because logging and config capture share the buffer, turning capture on
            // replaces the logging buffer, and turning logging off disposes the capture buffer.
            set
            {
                if (value == false && i2cFile != null)
                {
                    i2cFile.Dispose();
                    i2cFile.Close();
                    if (isI2CLogging)
                        i2cFile = new StringWriter();
                }
                if (value == true)
                {
                    i2cFile = new StringWriter();
                }
                isWritingConfig = value;
            }
            get
            {
                return (isWritingConfig);
            }
        }

        public static bool IsI2CLogging
        {
            set
            {
                if (value == false)
                {
                    i2cFile.Dispose();
                    i2cFile.Close();
                }
                if (value == true)
                {
                    i2cFile = new StringWriter();
                    // The "!" prefix marks this header as a comment for the address-file style
                    // reader.
                    i2cFile.WriteLine("! I2C Diagnostics");
                }
                isI2CLogging = value;
            }
            get
            {
                return (isI2CLogging);
            }
        }

        public static StringWriter I2CFile
        {
            set
            {
                i2cFile = value;
            }
            get
            {
                return (i2cFile);
            }
        }

        public static string I2CFilePath
        {
            set
            {
                i2cFilePath = value;
            }
            get
            {
                return (i2cFilePath);
            }
        }

        public int RetryCount
        {
            set
            {
                retryCount = value;
            }
            get
            {
                return retryCount;
            }
        }

        public I2C.Status ResetInterface()
        {
            // The previous transport is simply replaced and re-registered, and success is reported
            // without checking anything.
            this.bus = new PMBus_Transport(UsbHid.TargetType.EVM);
            this.bus.register();
            return (I2C.Status.success);
        }

        public enum Status : byte
        {
            success = 0,
            generalFailure = 1,
            invalidAddress = 2,
            invalidRegister = 3,
            invalidLength = 4,
            invalidResponse = 5,
            driverError = 6,
            deviceNotFound = 7,
            unsupportedFeature = 8,
            SUCCESS = success,
            Success = success
        };
    };

    public delegate void I2CEventHandler(object sender, I2CEventArgs e);
}
