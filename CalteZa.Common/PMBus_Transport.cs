/*
 * Drives a USB HID adapter that runs SMBus-style transactions, raw and two-byte-address I2C
 * transfers, and sets or reads control lines, GPIO, reset, write-protect and PEC. Most transaction
 * methods check that the adapter is attached and the 7-bit address is valid, wait on the
 * mUsbHidInUse flag and claim it, then pack an output report whose byte 0 is a UsbCommand code (or
 * a fixed header on the TAS570x I2C path). sendAndReceive hands that report to UsbHid and spins
 * until Globals.dataRxDone is set. The reply is read from the shared Globals.rxBuffer: usually
 * byte 0 is the matching response code, byte 1 an error code where 0 means success, and payload
 * follows. Init must run first, and the constructors call it. The WriteIICData, ReadIICData and
 * ResetPulse helpers split larger jobs into report-sized calls and return the last status as text.
 */
using System;
using Microsoft.VisualBasic;


namespace CalteZa.Common
{

    // Transport object for PMBus communication
    public class PMBus_Transport
    {

        // Transport commands
        private enum UsbCommand
                            // Number    // Format
        {
            /// <summary>
            /// Byte 0 of an output report carries one of these codes. A member with no explicit
            /// value is one more than the member before it, so receiveByte is 0x02 and
            /// blockReadProcessCall is 0x0A.
            /// </summary>
            sendByte = 0x01,        // 1         11 [addr/0w] [byte]
            receiveByte,            // 2         2 addr                      11 [addr/1r] [byte]
            writeByte,              // 3         31 addr [addr/o] [byte]
            writeWord,              // 4         41 addr [addr/o] [byteLo] [byteHi]
            readByte,               // 5         51 addr [addr/0w] [addr/o] [addr/1r] 21 addr [addr/1r] [byte]
            readWord,               // 6         61 addr [addr/0w] [addr/o] [addr/1r] 21 addr [addr/1r] [byteLo] [byteHi]
            processCall,            // 7         71 addr [addr/0w] [addr/o] [byteLo] [byteHi] [addr/1r]
            blockWrite,             // 8         8 addr [addr/0w] [addr/o] [count] [byte] x count  (count<33)
            blockRead,              // 9         91 addr [addr/0w] [addr/o] [addr/1r] 2 addr [addr/1r] [count] [byte] x count  (count<33)
            blockReadProcessCall,   // 10 0x0A  10 addr [addr/0w] [addr/o] [count1] [byte1] x count  (count1<32)           10 addr [addr/1r] [count2] [byte1] x count2  (count2<32)
            groupCommand,           // 11 0x0B  11 addr [addr/o] [count] [stop] [byte] x count
            setControl,             // 12 0x0C  12 [leds] [mask]
            setReset,               // 13 0x0D  13 [state]
            setWriteProtect,        // 14 0x0E  14 [state]
            pollPmbusSignalLines,   // 15 0x0F  15
            /// <summary>
            /// The explicit 0x11 skips 0x10, so blockWrite96, blockRead96, i2cWrite and i2cRead
            /// become 0x12 to 0x15.
            /// </summary>
            enablePec = 0x11,       // 17 0x11  17 [state]
            blockWrite96,           // 18 0x12
            blockRead96,            // 19 0x13
            i2cWrite,               // 20 0x14
            i2cRead,                // 21 0x15
            /// <summary>
            /// Explicit values make list order irrelevant: i2cEEPROMRead follows as 0x35, and
            /// gpioReadWrite below drops back to 0x16.
            /// </summary>
            i2cEEPROMWrite = 0x34,  // 52 0x34
            i2cEEPROMRead,          // 53 0x35
            gpioReadWrite = 0x16,   // 22 0x16  22 set/get [mask]    

            // Responses
            sendByteResponse = 0x81,            // 129  129 [err]
            /// <summary>
            /// Most response codes are their command code plus 0x80: receiveByte 0x02 gives 0x82 =
            /// 130. alertLineAction takes 0x90, the slot for a command 0x10 that this enum does not
            /// define.
            /// </summary>
            receiveByteResponse,                // 130  130 [err] [byte]
            writeByteResponse,                  // 131  131 [err]
            writeWordResponse,                  // 132  132 [err]
            readByteResponse,                   // 133  133 [err] [byte]
            readWordResponse,                   // 134  134 [err] [byteLo] [byteHi]
            processCallResponse,                // 135  135 [err] [byteLo] [byteHi]
            blockWriteResponse,                 // 136  136 [err]
            blockReadResponse,                  // 137  137 [err] [count] [byte] x count (count<33)
            blockReadProcessCallResponse,       // 138  138 [err] [count] [byte] x count (count<33)
            groupCommandResponse,               // 139  139 [err]
            setControlResponse,                 // 140  140 [err]
            setResetResponse,                   // 141  141 [err]
            setWriteProtectResponse,            // 142  142 [err]
            pollPmbusSignalLinesResponse,       // 143  143 [err] [leds] [0x00]
            alertLineAction,                    // 144  144 [err]
            enablePecResponse,                  // 145  145 [err] [state]
            blockWrite96Response,               // 146  146 [err]
            blockRead96Response,                // 147  147 [err] [count] [byte] x count (count<33)
            i2cWriteResponse,                   // 148
            i2cReadResponse,                    // 149
            /// <summary>
            /// Explicit again: 0x34 + 0x80 = 0xB4 = 180, and i2cEEPROMReadResponse follows as 181.
            /// </summary>
            i2cEEPROMWriteResponse = 180,       // 180 0x34
            i2cEEPROMReadResponse,              // 181 0x35
            /// <summary>
            /// 0x16 + 0x80 = 0x96 = 150, which keeps the command-plus-0x80 pattern for
            /// gpioReadWrite.
            /// </summary>
            gpioReadWriteResponse = 150         // 150 0x16 150 get [mask]
        }

        /// <summary>
        /// Names the transport kinds. type() in this class returns usbHid.
        /// </summary>
        public enum TransportType
        {
            stub, usbHid, Ev2300
        }

        /// <summary>
        /// Result codes 0 to 8 returned by every transaction method. The adapter's error byte in
        /// rxBuffer[1] is compared with (int)success, so an error byte of 0 counts as success.
        /// </summary>
        public enum Status
        {
            success,
            generalFailure,
            invalidAddress,
            invalidRegister,
            invalidLength,
            invalidResponse,
            driverError,
            deviceNotFound,
            unsupportedFeature,
            /// <summary>
            /// Both aliases have the value 0, the same as success, so the switches in StatusStr and
            /// codeToString treat them as success.
            /// </summary>
            Success_No_Error = success,
            PMBUS_REGISTER_SUCCESS = success,
        }


        // Possible logic levels
        public enum LogicLevel { low, high };


        /// <summary>
        /// Values 0 to 4 are used as bit positions in the signal-line byte, so CONTROL_3 maps to 1
        /// &lt;&lt; 2 = 0x04 and all five together fit in the mask 0x1F.
        /// </summary>
        public enum ControlLine
        {
            CONTROL_1,
            CONTROL_2,
            CONTROL_3,
            CONTROL_4,
            CONTROL_5
        }

        /// <summary>
        /// Created in Init. It performs the report exchange and reports the target type, which
        /// chooses between the TAS3x0x and TAS570x code paths.
        /// </summary>
        private UsbHid mUsbHid; // USB HID interface

        /// <summary>
        /// Cached result of the last successful setPecEnabled. It starts false and is never read
        /// back from the adapter.
        /// </summary>
        private bool mPecEnabled;     // Enable/disable PEC (packet error checking)

        /// <summary>
        /// Set by Init and register(). Every guarded method returns early when it is false, without
        /// touching the adapter.
        /// </summary>
        private bool mDeviceAttached; // Is the device (USB HID controller) attached

        /// <summary>
        /// Busy flag for the one shared report exchange. Methods spin while it is true, set it
        /// before they build a report, and clear it before each later return.
        /// </summary>
        private bool mUsbHidInUse;    // Device is in use

        /// <summary>
        /// Instance address field, set from the PPSI2C environment variable. The devAddr parameters
        /// of the transaction methods hide it, so it is used here only by TestWrite.
        /// </summary>
        int devAddr;
        /// <summary>
        /// Builds the transport for the given target type. All setup happens in Init.
        /// </summary>
        public PMBus_Transport(UsbHid.TargetType tgt)
        {
            Init(tgt);
        }
        /// <summary>
        /// Defaults to the TAS570x target, which sends I2C traffic through the 43-byte report path.
        /// </summary>
        public PMBus_Transport()
        {
            Init(UsbHid.TargetType.TAS570x);
        }
        // Initialize/Destroy Class
        public void Init(UsbHid.TargetType tgt)
        {

            // A new UsbHid replaces any earlier one, so calling Init again rebinds the transport
            // to a different target.
            mUsbHid = new UsbHid(tgt);
            // Attachment is sampled once here. It is refreshed later only by register(), and
            // targetAttached() queries the adapter without updating this field.
            mDeviceAttached = mUsbHid.deviceIsAttached();
            mUsbHidInUse = false;

            // Sets a shared flag that this class never reads.
            Globals.WriteOkay = true;

            // An unset or empty variable leaves the address at 0x34. Otherwise the text is parsed
            // as hexadecimal, so "3A" gives 58.
            string PPSaddr = Environment.GetEnvironmentVariable("PPSI2C");
            if (string.IsNullOrEmpty(PPSaddr))
                devAddr = 0x34;
            else
            {
                // int.Parse with HexNumber throws FormatException on text that is not hex, such as
                // a "0x" prefix, so a bad variable fails the constructor.
                devAddr = int.Parse(PPSaddr, System.Globalization.NumberStyles.HexNumber);
            }
        }

        // Transport
        public Status register()
        {
            // Queries the adapter again and stores the result, so a device plugged in after
            // construction becomes usable only after this call.
            if (mUsbHid.deviceIsAttached())
            {
                mDeviceAttached = true;
                return Status.success;
            }
            else
            {
                mDeviceAttached = false;
                return Status.deviceNotFound;
            }

        }

        public Status unregister()
        {
            // This transport has no teardown, so the method returns unsupportedFeature.
            return Status.unsupportedFeature;
        }

        // Communication functions

        public Status receiveByte(byte devAddr, ref byte data)
        {

            // Sixty-five bytes cover the command byte plus 64 payload bytes. Unused slots stay
            // zero.
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Only 7-bit addresses 1 to 127 are accepted. This also keeps devAddr * 2 + 1 within a
            // byte, since 127 * 2 + 1 = 255.
            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // Receive byte sends only the read address. For devAddr 0x34 that is 0x68 + 1 = 0x69.
            outputReportBuffer[0] = (byte)UsbCommand.receiveByte;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2 + 1);

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            // A wrong response code means the reply belongs to another command, which gives
            // driverError. A right code with a nonzero error byte gives invalidResponse.
            if (Globals.rxBuffer[0] == (int)UsbCommand.receiveByteResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    // The data byte follows the response code and error byte, at index 2.
                    data = Globals.rxBuffer[2];
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

        }

        // This function will block until a response is received from the
        //    device or the 1s timeout
        public Status readByte(byte devAddr, byte regAddr, ref byte data)
        {

            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // The report carries the write address, the register, then the read address, so the
            // adapter can issue a repeated-start read. For devAddr 0x34 that is 0x68, regAddr,
            // 0x69.
            outputReportBuffer[0] = (byte)UsbCommand.readByte;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            outputReportBuffer[3] = (byte)(devAddr * 2 + 1);


            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.readByteResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    data = Globals.rxBuffer[2];
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

        }

        // This function will block until a response is received from the
        //    device or the 1s timeout
        public Status readWord(byte devAddr, byte regAddr, ref byte dataHi, ref byte dataLo)
        {

            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // Same three-byte address layout as readByte. Only the command code and the two
            // returned bytes differ.
            outputReportBuffer[0] = (byte)UsbCommand.readWord;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            outputReportBuffer[3] = (byte)(devAddr * 2 + 1);


            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.readWordResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    // The word comes back low byte first: rxBuffer[2] is the low byte and
                    // rxBuffer[3] the high byte.
                    dataHi = Globals.rxBuffer[3];
                    dataLo = Globals.rxBuffer[2];
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }

        // This function will block until a response is received from the
        //    device or the 1s timeout
        public Status readBlock(byte devAddr, byte regAddr, ref int len, ref byte[] data, bool block96 = false)
        {

            // Sized per branch: 65 bytes for a standard block read and 99 bytes for the
            // two-segment 96-byte read.
            byte[] outputReportBuffer;    // Temp buffer for output report
            int i;


            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;
            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;


            // block96 chooses between one standard block read of up to 32 bytes and two 48-byte
            // segment requests.
            if (block96 == false)
            {

                outputReportBuffer = new byte[65];

                outputReportBuffer[0] = (byte)UsbCommand.blockRead;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                outputReportBuffer[3] = (byte)(devAddr * 2 + 1);


                // Make sure write operation didn't fail

                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if (Globals.rxBuffer[0] == (int)UsbCommand.blockReadResponse)
                {
                    if (Globals.rxBuffer[1] == (int)Status.success)
                    {
                        // len is stored before the range check, so a caller that gets
                        // invalidLength still sees the count the device reported.
                        len = Globals.rxBuffer[2];

                        // The device's count is capped at 32 before copying. The caller's data
                        // array must still hold len bytes.
                        if (len > 32)
                        {
                            mUsbHidInUse = false;
                            return Status.invalidLength;
                        }

                        // Payload starts at rxBuffer[3], after the response code, error byte and
                        // count.
                        for (i = 0; i < len; i++)
                        {
                            data[i] = Globals.rxBuffer[i + 3];
                        }

                        mUsbHidInUse = false;
                        return Status.success;
                    }
                    else
                    {
                        mUsbHidInUse = false;
                        return Status.invalidResponse;
                    }
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }
            }
            else    // Block R/W 96
            {
                // In this branch, byte 2 is set to the constant 2 and byte 4 names the segment.
                // The data array must hold 96 bytes.
                outputReportBuffer = new byte[99];

                outputReportBuffer[0] = (byte)UsbCommand.blockRead96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = 2;
                outputReportBuffer[3] = (byte)(devAddr * 2 + 1);
                outputReportBuffer[4] = (byte)1;                // Start at segment 1

                // Make sure write operation didn't fail

                // Set the starting register
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                // A failed segment comes back as driverError for a wrong response code or segment
                // echo, but as generalFailure for a nonzero error byte, unlike the invalidResponse
                // of the 32-byte path.
                if (Globals.rxBuffer[0] != (int)UsbCommand.blockRead96Response)
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if (Globals.rxBuffer[1] != (int)Status.success)
                {
                    mUsbHidInUse = false;
                    return Status.generalFailure;
                }

                // The reply must echo the requested segment number in rxBuffer[2]. This catches a
                // stale reply left in the shared buffer.
                if (Globals.rxBuffer[2] != 1)
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                // First segment (48 byte)
                for (i = 0; i <= 47; i++)
                {
                    // Segment 1 fills data[0..47] from rxBuffer[3..50].
                    data[i] = Globals.rxBuffer[i + 3];
                }

                // Clears the flag again before the second request. sendAndReceive has already
                // reset it after the first wait.
                Globals.dataRxDone = false;

                // Request the second segment
                outputReportBuffer[0] = (byte)UsbCommand.blockRead96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = 2;
                outputReportBuffer[3] = (byte)(devAddr * 2 + 1);
                // The same report is reused with only the segment number changed, so the second
                // reply must echo 2.
                outputReportBuffer[4] = (byte)2;                // Second segment

                // Set the starting register
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if (Globals.rxBuffer[0] != (int)UsbCommand.blockRead96Response)
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if (Globals.rxBuffer[1] != (int)Status.success)
                {
                    mUsbHidInUse = false;
                    return Status.generalFailure;
                }

                if (Globals.rxBuffer[2] != 2)
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                // Second segment (48 bytes)
                for (i = 0; i <= 47; i++)
                {
                    // Segment 2 fills data[48..95], which completes the 96 bytes.
                    data[i + 48] = Globals.rxBuffer[i + 3];
                }




                mUsbHidInUse = false;
                // Leaves the completion flag false so that the next exchange waits for its own
                // reply.
                Globals.dataRxDone = false;
                return Status.success;

            }
        }

        public Status sendByte(byte devAddr, byte data)
        {
            // Send byte writes one byte with no register address.
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.sendByte;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            // The byte goes straight after the write address, and no read address follows.
            outputReportBuffer[2] = (byte)data;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.sendByteResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {

                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

        }

        public Status writeByte(byte devAddr, byte regAddr, byte data)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // Layout: write address, register, then the data byte. The reply carries only the
            // error byte.
            outputReportBuffer[0] = (byte)UsbCommand.writeByte;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            outputReportBuffer[3] = (byte)data;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.writeByteResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }

        public Status writeWord(byte devAddr, byte regAddr, byte dataHi, byte dataLo)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // Layout: write address, register, then two data bytes.
            outputReportBuffer[0] = (byte)UsbCommand.writeWord;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            // The word is sent low byte first: dataHi 0x12 and dataLo 0x34 go out as 34 12.
            outputReportBuffer[3] = (byte)dataLo;
            outputReportBuffer[4] = (byte)dataHi;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.writeWordResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }


        /// <summary>
        /// Writes either a standard block of 1 to 32 bytes in one report or a 192/194-byte block
        /// split into four segments.
        /// </summary>
        public Status writeBlock(byte devAddr, byte regAddr, int len, byte[] data)
        {

            byte[] outputReportBuffer;    // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            // Lengths 1 to 32, 192 and 194 pass. Anything else, such as 0, 33 or 96, gives
            // invalidLength after the busy flag is released.
            if (((len < 1) | (len > 32)) & (len != 192) & (len != 194))
            {
                mUsbHidInUse = false;
                return Status.invalidLength;
            }


            // Every accepted length below 96 is 1 to 32, so this test separates the standard write
            // from the two segmented lengths.
            if (len < 96)
            {
                outputReportBuffer = new byte[65];

                outputReportBuffer[0] = (byte)UsbCommand.blockWrite;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                // The count goes in byte 3 and data from byte 4, so 32 bytes reach index 35 of the
                // 65-byte report.
                outputReportBuffer[3] = (byte)len;

                for (i = 0; i < len; i++)
                {
                    outputReportBuffer[i + 4] = (byte)data[i];
                }

                // Make sure write operation didn't fail

                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if (Globals.rxBuffer[0] == (int)UsbCommand.blockWriteResponse)
                {
                    if (Globals.rxBuffer[1] == (int)Status.success)
                    {
                        mUsbHidInUse = false;
                        return Status.success;
                    }
                    else
                    {
                        mUsbHidInUse = false;
                        return Status.invalidResponse;
                    }
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }
            }
            else        // Block write 96 byte
            {
                // One 65-byte buffer is reused for all four segments. Only the header and that
                // segment's payload are rewritten each time.
                outputReportBuffer = new byte[65];

                outputReportBuffer[0] = (byte)UsbCommand.blockWrite96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                // Bytes 1 to 3 are write address, register and segment number, and each payload
                // starts at byte 4.
                outputReportBuffer[3] = 1;                  // Segment 1

                // Segments 1 to 3 each carry 48 bytes, taken from data offsets 0, 48 and 96.
                for (i = 0; i <= 47; i++)
                {
                    outputReportBuffer[i + 4] = (byte)data[i];
                }

                // Make sure write operation didn't fail
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                // A segment counts as failed when the response code differs or the error byte
                // equals 1. The transfer then stops before later segments are sent.
                if ((Globals.rxBuffer[0] != (int)UsbCommand.blockWrite96Response) | (Globals.rxBuffer[1] == 1))
                {
                    // Builds a hex dump of the first 64 bytes of both the sent report and
                    // rxBuffer, and shows it in a modal message box before returning driverError.
                    string str1;
                    string str2;
                    str1 = "Segment 1, buf: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)outputReportBuffer[i]));
                        if (outputReportBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";
                    str1 = str1 + Environment.NewLine + "rxBuffer: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)Globals.rxBuffer[i]));
                        if (Globals.rxBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }
                    str1 = str1 + "h";

                    // MsgBox blocks until the user closes it, and the busy flag stays set until
                    // then.
                    Interaction.MsgBox(str1);
                    mUsbHidInUse = false;
                    return Status.driverError;
                }


                //Next segment (48 bytes)
                outputReportBuffer[0] = (byte)UsbCommand.blockWrite96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                outputReportBuffer[3] = 2;          // Segment 2

                for (i = 0; i <= 47; i++)
                {
                    // Segment 2 copies data[48..95].
                    outputReportBuffer[i + 4] = (byte)data[i + 48];
                }

                // Make sure write operation didn't fail
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if ((Globals.rxBuffer[0] != (int)UsbCommand.blockWrite96Response) | (Globals.rxBuffer[1] == 1))
                {
                    string str1;
                    string str2;
                    str1 = "Segment 2, buf: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)outputReportBuffer[i]));
                        if (outputReportBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";
                    str1 = str1 + Environment.NewLine + "rxBuffer: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)Globals.rxBuffer[i]));
                        if (Globals.rxBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";

                    Interaction.MsgBox(str1);
                    mUsbHidInUse = false;
                    return Status.driverError;
                }


                // Next segment (48 bytes)
                outputReportBuffer[0] = (byte)UsbCommand.blockWrite96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                outputReportBuffer[3] = 3;          // Segment 3

                for (i = 0; i <= 47; i++)
                {
                    // Segment 3 copies data[96..143].
                    outputReportBuffer[i + 4] = (byte)data[i + 96];
                }

                // Make sure write operation didn't fail
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }

                if ((Globals.rxBuffer[0] != (int)UsbCommand.blockWrite96Response) | (Globals.rxBuffer[1] == 1))
                {
                    string str1;
                    string str2;
                    str1 = "Segment 3, buf: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)outputReportBuffer[i]));
                        if (outputReportBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";
                    str1 = str1 + Environment.NewLine + "rxBuffer: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)Globals.rxBuffer[i]));
                        if (Globals.rxBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";

                    Interaction.MsgBox(str1);
                    mUsbHidInUse = false;
                    return Status.driverError;

                }


                // Next segment (50 bytes)
                outputReportBuffer[0] = (byte)UsbCommand.blockWrite96;

                // Combine the 7-bit address with overall message direction bit as LSB
                outputReportBuffer[1] = (byte)(devAddr * 2);
                outputReportBuffer[2] = (byte)regAddr;
                outputReportBuffer[3] = 4;          // Segment 4

                // 50-48 = 2 bytes
                for (i = 0; i <= 49; i++)
                {
                    // Segment 4 copies 50 bytes, data[144..193], so the data array must hold at
                    // least 194 bytes. The payload ends at report index 53.
                    outputReportBuffer[i + 4] = (byte)data[i + 144];
                }

                // Make sure write operation didn't fail
                if (!sendAndReceive(outputReportBuffer))
                {
                    mUsbHidInUse = false;
                    return Status.driverError;
                }


                // Only the last segment needs both the right response code and a zero error byte
                // to succeed.
                if ((Globals.rxBuffer[0] == (int)UsbCommand.blockWrite96Response) & (Globals.rxBuffer[1] == (int)Status.success))
                {
                    // The 30 ms sleep happens while the busy flag is still held, so other callers
                    // wait through it.
                    System.Threading.Thread.Sleep(30);      // Allow 30ms for write to complete
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    string str1;
                    string str2;
                    str1 = "Segment 4, buf: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)outputReportBuffer[i]));
                        if (outputReportBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";
                    str1 = str1 + Environment.NewLine + "rxBuffer: ";
                    for (i = 0; i <= 63; i++)
                    {
                        str2 = Microsoft.VisualBasic.Strings.Format("{0:X}", Conversion.Hex((int)Globals.rxBuffer[i]));
                        if (Globals.rxBuffer[i] < 0x0F)
                            str2 = "0" + str2;
                        str1 = str1 + str2 + " ";
                    }

                    str1 = str1 + "h";

                    Interaction.MsgBox(str1);
                    mUsbHidInUse = false;
                    return Status.driverError;
                }
            }
        }
        /// <summary>
        /// Sends a word to a register and reads a word back in one transaction.
        /// </summary>
        public Status processCall(byte devAddr, byte regAddr, byte dataHi, byte dataLo, ref byte inDataHi, ref byte inDataLo)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.processCall;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            // The outgoing word is low byte first, followed by the read address at byte 5.
            outputReportBuffer[3] = (byte)dataLo;
            outputReportBuffer[4] = (byte)dataHi;
            outputReportBuffer[5] = (byte)(devAddr * 2 + 1);

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.processCallResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    // The reply word is also low byte first: rxBuffer[2] low, rxBuffer[3] high.
                    inDataLo = Globals.rxBuffer[2];
                    inDataHi = Globals.rxBuffer[3];
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;

            }
        }

        /// <summary>
        /// Writes up to 31 bytes and reads a counted block back in one transaction.
        /// </summary>
        public Status blockWriteBlockReadProcessCall(byte devAddr, byte regAddr, int byteCount, byte[] data, ref int inByteCount, ref byte[] inData)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Counts above 31 are rejected before the busy flag is claimed, so this early return
            // leaves the flag untouched.
            if (byteCount > 31)
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;


            // Layout: write address, register, count, read address, then data from byte 5. With 31
            // bytes the data reaches index 35.
            outputReportBuffer[0] = (byte)UsbCommand.blockReadProcessCall;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            outputReportBuffer[3] = (byte)byteCount;
            outputReportBuffer[4] = (byte)(devAddr * 2 + 1);

            for (i = 0; i < byteCount; i++)
            {
                outputReportBuffer[i + 5] = (byte)data[i];
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.blockReadProcessCallResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    // The returned count comes from the device and is checked against inData
                    // before copying.
                    inByteCount = Globals.rxBuffer[2];
                    if (inByteCount > inData.Length)
                    {
                        mUsbHidInUse = false;
                        return Status.invalidLength;
                    }
                    // Returned bytes start at rxBuffer[3], after the response code, error byte and
                    // count.
                    for (i = 0; i < inByteCount; i++)
                    {
                        inData[i] = Globals.rxBuffer[i + 3];
                    }
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }

        /// <summary>
        /// Returns the cached setting. It does not query the adapter.
        /// </summary>
        public bool pecEnabled()
        {
            return mPecEnabled;
        }

        /// <summary>
        /// Sends 1 or 0 in byte 1. The cached flag changes only when the adapter reports success.
        /// </summary>
        public Status setPecEnabled(bool enabled)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            outputReportBuffer[0] = (byte)UsbCommand.enablePec;

            if (enabled)
            {
                outputReportBuffer[1] = 0x01;
            }
            else
            {
                outputReportBuffer[1] = 0x00;
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            // Only the error byte is checked here, not the response code in rxBuffer[0].
            if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mPecEnabled = enabled;
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

        }

        /// <summary>
        /// Sends one group-command frame. The issueStop option sets byte 4 to 0xFF, and otherwise
        /// it is 0x00.
        /// </summary>
        public Status groupCommand(byte devAddr, byte regAddr, int byteCount, byte[] data, bool issueStop = false)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            // Accepts 1 to 32 bytes. Data starts at byte 5, so 32 bytes reach index 36.
            if ((byteCount < 1) | (byteCount > 32))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.groupCommand;

            // Combine the 7-bit address with overall message direction bit as LSB
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)regAddr;
            outputReportBuffer[3] = (byte)byteCount;

            if (issueStop)
            {
                outputReportBuffer[4] = 0xFF;
            }
            else
            {
                outputReportBuffer[4] = 0x00;
            }

            for (i = 0; i < byteCount; i++)
            {
                outputReportBuffer[i + 5] = (byte)data[i];
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.groupCommandResponse)
            {
                if (Globals.rxBuffer[1] == (int)Status.success)
                {
                    mUsbHidInUse = false;
                    return Status.success;
                }
                else
                {
                    mUsbHidInUse = false;
                    return Status.invalidResponse;
                }
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }
        /// <summary>
        /// Reads the alert line from the signal-line poll. It returns true when the adapter is
        /// missing or the exchange fails, and false after any reply, matching or not.
        /// </summary>
        public bool getAlertLogicLevel(ref LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            // In this method true signals a problem, the reverse of the getControl overloads.
            if (!mDeviceAttached)
                return true;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.pollPmbusSignalLines;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return true;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.pollPmbusSignalLinesResponse)
            {
                // Bit 0x20 of the poll status byte gives the alert level. A set bit means high.
                if ((Globals.rxBuffer[1] & 0x20) != 0)
                    level = LogicLevel.high;
                else
                    level = LogicLevel.low;

                mUsbHidInUse = false;
                return false;
            }
            else
            {
                // With an unexpected response code, level keeps the value the caller passed in.
                mUsbHidInUse = false;
                return false;
            }
        }

        /// <summary>
        /// Reads one control line from the signal-line poll. It returns true when the adapter is
        /// missing, when the exchange fails and on success, and false only for a wrong response
        /// code.
        /// </summary>
        public bool getControl(ControlLine lineNum, ref LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return true;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.pollPmbusSignalLines;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return true;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.pollPmbusSignalLinesResponse)
            {
                // The line's enum value is its bit index: CONTROL_2 tests 1 << 1 = 0x02.
                if ((Globals.rxBuffer[1] & (1 << (int)lineNum)) != 0)
                    level = LogicLevel.high;
                else
                    level = LogicLevel.low;

                mUsbHidInUse = false;
                return true;
            }
            else
            {
                mUsbHidInUse = false;
                return false;
            }
        }

        /// <summary>
        /// Returns all five control-line levels at once as a bit mask, with the same true/false
        /// convention as the single-line overload.
        /// </summary>
        public bool getControl(byte lineNumMask, ref byte levelMask)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return true;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.pollPmbusSignalLines;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return true;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.pollPmbusSignalLinesResponse)
            {
                // Masking with 0x1F keeps bits 0 to 4, one per ControlLine, and drops the higher
                // status bits.
                levelMask = (byte)(Globals.rxBuffer[1] & 0x1F);
                mUsbHidInUse = false;
                return true;
            }
            else
            {
                mUsbHidInUse = false;
                return false;
            }
        }

        /// <summary>
        /// Drives control lines. A line is sent high only when its bit is set in both lineMask and
        /// levelMask, and every other line is sent as 0.
        /// </summary>
        public Status setControl(byte lineMask, byte levelMask)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.setControl;
            // Starting from 0 means lines left out of lineMask are sent low. For lineMask 0x05 and
            // levelMask 0x04 the byte becomes 0x04.
            outputReportBuffer[1] = 0x00;

            // Only bits 0 to 4 are examined, so higher bits in either mask are ignored.
            for (i = (int)ControlLine.CONTROL_1; i <= (int)ControlLine.CONTROL_5; i++)
            {
                if ((lineMask & (1 << i)) != 0)
                {
                    if ((levelMask & (1 << i)) != 0)
                        outputReportBuffer[1] = (byte)(outputReportBuffer[1] | (1 << i));
                }
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.setControlResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
            else if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.invalidResponse;
            }

        }

        /// <summary>
        /// Reads the write-protect line from bit 0x80 of the signal-line poll status byte.
        /// </summary>
        public Status getWriteProtect(ref LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.pollPmbusSignalLines;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.pollPmbusSignalLinesResponse)
            {
                if ((Globals.rxBuffer[1] & 0x80) != 0)
                    level = LogicLevel.high;
                else
                    level = LogicLevel.low;

                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }

        /// <summary>
        /// Sends 0x01 for high and 0x00 for low. A wrong response code gives driverError, and a
        /// nonzero error byte gives generalFailure.
        /// </summary>
        public Status setWriteProtect(LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.setWriteProtect;

            if (level == LogicLevel.high)
                outputReportBuffer[1] = 0x01;
            else
                outputReportBuffer[1] = 0x00;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.setWriteProtectResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }
        }

        /// <summary>
        /// Maps a Status value to its member name, for the string-returning helpers below.
        /// </summary>
        public string StatusStr(int InStatus)
        {
            switch (InStatus)
            {
                case (int)Status.success:
                    return "success";
                case (int)Status.generalFailure:
                    return "generalFailure";
                case (int)Status.invalidAddress:
                    return "invalidAddress";
                case (int)Status.invalidRegister:
                    return "invalidRegister";
                case (int)Status.invalidLength:
                    return "invalidLength";
                case (int)Status.invalidResponse:
                    return "invalidResponse";
                case (int)Status.driverError:
                    return "driverError";
                case (int)Status.deviceNotFound:
                    return "deviceNotFound";
                case (int)Status.unsupportedFeature:
                    return "unsupportedFeature";
                default:
                    return "success";
            }
        }

        // /////////////////////////////////////////////////////////////////////////
        // waitTimer - Delay for the requested number of seconds.
        // /////////////////////////////////////////////////////////////////////////
        private object waitTimer(ref double nSeconds)
        {

            // DateAndTime.Timer counts seconds since midnight, so the deadline is the current
            // reading plus nSeconds.
            double flagTime;
            flagTime = DateAndTime.Timer + nSeconds;
            // A busy loop with no sleep, so it keeps a CPU core busy for the whole delay.
            while (DateAndTime.Timer < flagTime)
            {
            }
            // Returns null. Callers only want the delay.
            return null;
        }

        /// <summary>
        /// Pulses GPIO: it sets the mask to 0x20, waits 0.2 s, clears it to 0x00 and waits another
        /// 0.2 s.
        /// </summary>
        public string ResetPulse()
        {
            string ResetPulse = default;

            byte bitmap = 0x20;     // Hex 20 = Bin 00100000
            byte bitmap1 = 0x00;
            double delay;
            // This status string is replaced by the second gpioSet, so only the clearing step's
            // result is returned.
            ResetPulse = StatusStr((int)gpioSet(bitmap));
            delay = 0.2d;
            waitTimer(ref delay);
            ResetPulse = StatusStr((int)gpioSet(bitmap1));
            delay = 0.2d;
            waitTimer(ref delay);
            return ResetPulse;
        }

        /// <summary>
        /// Splits NumBytes into 60-byte chunks for i2cWrite, all sent to the same RegAddr. Only the
        /// status text of the last chunk is returned.
        /// </summary>
        public string WriteIICData(byte IICAddr, byte RegAddr, int NumBytes, byte[] data)
        {
            int i, j;
            byte[] outputReportBuffer = new byte[65];
            string WriteIICData = default;
            j = 0;

            for (i = 0; i <= NumBytes - 1; i++)
            {
                outputReportBuffer[j] = data[i];
                // j reaches 0x3B (59) on the 60th byte, so j + 1 = 60 bytes are flushed and j
                // restarts at 0. For 130 bytes the chunks are 60, 60 and 10.
                if (j == 0x3B)
                {
                    WriteIICData = StatusStr((int)i2cWrite(IICAddr, RegAddr, j + 1, outputReportBuffer));
                    j = 0;
                }
                else
                    j = j + 1;
            }

            // Sends the remainder. When NumBytes is a multiple of 60 nothing is left, and with
            // NumBytes 0 the method returns null.
            if (j != 0)
                WriteIICData = StatusStr((int)i2cWrite(IICAddr, RegAddr, j, outputReportBuffer));

            return WriteIICData;
        }

        /// <summary>
        /// Builds and sends a 43-byte output report straight through the Windows HID call,
        /// bypassing the busy flag and the reply wait.
        /// </summary>
        public string TestWrite(byte IICAddr, byte RegAddr, int NumBytes, byte[] data)
        {
            int i;
            byte[] pattern = new byte[(0x2A + 1)];
            pattern = new byte[43];
            pattern[0] = 0x00;      // Output (host-to-device) report ID
            pattern[1] = 0x11;      // I2C packet header
            // Uses the devAddr field set in Init from PPSI2C, not the IICAddr parameter.
            pattern[2] = (byte)devAddr;
            pattern[3] = 0x01;      // I2C packet header
            pattern[4] = (byte)RegAddr;
            pattern[5] = 0x63;      // Data payload flag
            for (i = 6; i <= 0x2A; i++)
            {
                pattern[i] = 0x00;      // Data bytes
            }

            string TestWrite = default;
            bool status;
            // The report length passed is the array length, 43, and the call's result is stored
            // but not returned.
            status = HidApiDeclarations.HidD_SetOutputReport(mUsbHid.MyHIDHandle(), ref pattern[0], (pattern.GetUpperBound(0) + 1));
            return TestWrite;
        }
        /// <summary>
        /// Sends a caller-built output report as it is, with no busy flag and no reply wait, and
        /// returns the HID call's success flag.
        /// </summary>
        public bool TestWrite2(byte[] outputReportBuffer)
        {

            bool status;
            status = HidApiDeclarations.HidD_SetOutputReport(mUsbHid.MyHIDHandle(), ref outputReportBuffer[0], (outputReportBuffer.GetUpperBound(0) + 1));
            return status;
        }

        /// <summary>
        /// Writes to a two-byte register address in chunks that do not cross a 32-byte boundary,
        /// advancing the 16-bit address after each chunk.
        /// </summary>
        public string WriteIICData(byte IICAddr, byte RegAddr1, byte RegAddr2, int TotalBytes, byte[] data)
        {

            var bytes = TotalBytes;
            int RegAddrH, i;
            byte[] outputReportBuffer = new byte[33];
            byte ManAddr = (byte)(RegAddr2 & 0x7F);
            // ManBytes is the count left before the next 32-byte boundary. For RegAddr2 0x1C it is
            // 32 - 28 = 4, and for 0x40 it is 32 (a full chunk).
            int ManBytes = 32 - ManAddr % 32;
            string WriteIICData;
            // A transfer shorter than the gap to the boundary is sent in one write.
            if (bytes < ManBytes) ManBytes = bytes;


            for (i = 0; i <= ManBytes - 1; i++)
            {
                outputReportBuffer[i] = data[i];
            }

            WriteIICData = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, ManBytes, outputReportBuffer));
            bytes = bytes - ManBytes;
            // RegAddr1 and RegAddr2 form a 16-bit address and advance by the bytes written. From
            // 0x001C plus 4 the next chunk starts at 0x0020.
            RegAddrH = (RegAddr1 << 8) | RegAddr2;
            RegAddrH = RegAddrH + ManBytes;
            RegAddr1 = (byte)((RegAddrH >> 8) & 0xFF);
            RegAddr2 = (byte)(RegAddrH & 0xFF);

            // For 100 bytes from 0x1C: 4 bytes first, then two 32-byte chunks in this loop. The
            // last 32 go out below, because the loop stops at exactly 32.
            while (bytes > 32)
            {
                for (i = 0; i <= 31; i++)
                {
                    // TotalBytes - bytes is the offset of the next unsent byte in data.
                    outputReportBuffer[i] = data[TotalBytes - bytes + i];
                }

                WriteIICData = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, 32, outputReportBuffer));
                RegAddrH = (RegAddr1 << 8) | RegAddr2;
                RegAddrH = RegAddrH + 32;
                RegAddr1 = (byte)((RegAddrH >> 8) & 0xFF);
                RegAddr2 = (byte)(RegAddrH & 0xFF);
                bytes = bytes - 32;

            }

            // Sends the tail of 1 to 32 bytes. The return value reflects only this last write.
            if (bytes > 0)
            {
                for (i = 0; i <= bytes - 1; i++)
                    outputReportBuffer[i] = data[TotalBytes - bytes + i];
                WriteIICData = StatusStr((int)i2cWrite(IICAddr, RegAddr1, RegAddr2, bytes, outputReportBuffer));
            }

            return WriteIICData;
        }

        /// <summary>
        /// Reads NumBytes from one register in chunks of up to 62 bytes, which is the i2cRead
        /// limit, and appends each chunk to data.
        /// </summary>
        public string ReadIICData(byte IICAddr, byte RegAddr, int NumBytes, ref byte[] data)
        {
            int i, j, k, rep, total;
            byte[] inputReportBuffer = new byte[65];
            string ReadIICData = default;

            total = NumBytes;
            // rep is at least 1, so a single pass always runs. The loop then continues only while
            // bytes remain.
            rep = (total / 62);
            if (rep < 1) rep = 1;
            j = 0;
            k = 0;

            while (rep > 0)
            {
                j = j + 1;
                // Caps each request at 62. For 130 bytes the reads are 62, 62 and 6.
                if (NumBytes >= 62)
                    NumBytes = 62;
                ReadIICData = StatusStr((int)i2cRead(IICAddr, RegAddr, NumBytes, ref inputReportBuffer));
                for (i = 0; i <= NumBytes - 1; i++)
                {
                    data[k] = inputReportBuffer[i];
                    k = k + 1;
                }

                // Bytes still needed after j chunks. This goes negative once everything is read,
                // which ends the loop.
                NumBytes = total - 62 * j;
                // While bytes remain, 62 * j is below total, so rep stays at least 1 and only
                // NumBytes decides the end.
                rep = NumBytes > 0 ? total / (62 * j) : 0;
            }

            return ReadIICData;
        }

        /// <summary>
        /// Reads TotalBytes from a two-byte register address in chunks of up to 60 bytes, advancing
        /// the address after each chunk.
        /// </summary>
        public string ReadIICData(byte IICAddr, byte RegAddr1, byte RegAddr2, int TotalBytes, ref byte[] data)
        {
            string ReadIICData = default;
            int i;
            byte[] inputReportBuffer = new byte[61];
            int remaining = TotalBytes;
            int offset = 0;

            while (remaining > 0)
            {
                // Chunks are 60 bytes with a shorter final one: 130 bytes from 0x00F0 are read as
                // 60 at 0x00F0, 60 at 0x012C and 10 at 0x0168.
                if (remaining >= 60)
                    i = 60;
                else
                    i = remaining;

                ReadIICData = StatusStr((int)i2cRead(IICAddr, RegAddr1, RegAddr2, i, ref inputReportBuffer));
                for (int k = 0; k <= i - 1; k++)
                {
                    data[offset + k] = inputReportBuffer[k];
                }

                offset = offset + i;
                int RegAddrH;
                // Forms the 16-bit address from high and low bytes and adds the bytes just read.
                RegAddrH = (RegAddr1 << 8) | RegAddr2;
                RegAddrH = RegAddrH + i;
                RegAddr1 = (byte)((RegAddrH >> 8) & 0xFF);
                RegAddr2 = (byte)(RegAddrH & 0xFF);

                // The loop ends when remaining reaches 0. For TotalBytes 0 no read is made and the
                // method returns null.
                remaining = remaining - i;
            }

            return ReadIICData;
        }
        /// <summary>
        /// Chooses the report format by target: TAS3x0x uses the UsbCommand report, and every other
        /// target uses the fixed-header report.
        /// </summary>
        public Status i2cWrite(byte devAddr, byte RegAddr, int dataLen, byte[] data)
        {
            if (mUsbHid.Target == UsbHid.TargetType.TAS3x0x)
                return i2cWrite_TAS3x0x(devAddr, RegAddr, dataLen, data);
            else
                return i2cWrite_TAS570x(devAddr, RegAddr, dataLen, data);

        }
        /// <summary>
        /// Writes up to 39 bytes with a 4-byte header in a 43-byte report. The reply is matched by
        /// echoed fields, not by a UsbCommand response code.
        /// </summary>
        public Status i2cWrite_TAS570x(byte devAddr, byte RegAddr, int dataLen, byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr < 0) | (RegAddr > 0xFF))
                return Status.invalidRegister;

            // The payload must fit after the 4-byte header in the 43-byte report.
            if ((dataLen < 1) | (dataLen > (0x2A + 1) - 4))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            // 43 bytes: header, address, length, register, then data at indexes 4 to 42.
            outputReportBuffer = new byte[(0x2A + 1)];
            outputReportBuffer[0] = 0x11;        // I2C packet header
            // The 7-bit address goes in unshifted here, unlike the doubled address of the TAS3x0x
            // format.
            outputReportBuffer[1] = (byte)devAddr;
            outputReportBuffer[2] = (byte)dataLen;
            outputReportBuffer[3] = (byte)RegAddr;

            // Copy the data
            for (i = 0; i < dataLen; i++)
            {
                outputReportBuffer[i + 4] = (byte)data[i];
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            // The reply must start with 0x31, then echo the device address and the data length.
            // Any mismatch ends the call.
            if (Globals.rxBuffer[0] != 0x31)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] != devAddr)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            if (Globals.rxBuffer[2] != dataLen)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            mUsbHidInUse = false;
            return Status.success;
        }

        /// <summary>
        /// Writes 1 to 60 bytes after the command, write address, register and length, so the last
        /// data byte lands at index 63.
        /// </summary>
        public Status i2cWrite_TAS3x0x(byte devAddr, byte RegAddr, int dataLen, byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr < 0) | (RegAddr > 0xFF))
                return Status.invalidRegister;

            if ((dataLen < 1) | (dataLen > 60))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            // Uses UsbCommand.i2cWrite (0x14), so the reply must carry i2cWriteResponse (148).
            outputReportBuffer[0] = (byte)UsbCommand.i2cWrite;        // I2C write
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)RegAddr;
            outputReportBuffer[3] = (byte)dataLen;

            // Copy the data
            for (i = 0; i <= dataLen - 1; i++)
            {
                outputReportBuffer[i + 4] = (byte)data[i];
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.i2cWriteResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }
        }
        /// <summary>
        /// Writes to a two-byte register address. The header is one byte longer than the
        /// single-register write, so the limit is 59 bytes, with data ending at index 63.
        /// </summary>
        public Status i2cWrite(byte devAddr, byte RegAddr1, byte RegAddr2, int dataLen, byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr1 < 0) | (RegAddr1 > 512))
                return Status.invalidRegister;

            if ((RegAddr2 < 0) | (RegAddr2 > 512))
                return Status.invalidRegister;

            if ((dataLen < 1) | (dataLen > 59))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            // Layout: command, write address, high address byte, low address byte, length, then
            // data from byte 5.
            outputReportBuffer[0] = (byte)UsbCommand.i2cEEPROMWrite;        // block write
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)RegAddr1;
            outputReportBuffer[3] = (byte)RegAddr2;
            outputReportBuffer[4] = (byte)dataLen;

            // Copy the data
            for (i = 0; i <= dataLen - 1; i++)
            {
                outputReportBuffer[i + 5] = (byte)data[i];
            }

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.i2cEEPROMWriteResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }
        }

        /// <summary>
        /// Chooses the read format by target, the same way as i2cWrite.
        /// </summary>
        public Status i2cRead(byte devAddr, byte RegAddr, int dataLen, ref byte[] data)
        {
            if (mUsbHid.Target == UsbHid.TargetType.TAS3x0x)
                return i2cRead_TAS3x0x(devAddr, RegAddr, dataLen, ref data);
            else
                return i2cRead_TAS570x(devAddr, RegAddr, dataLen, ref data);

        }
        /// <summary>
        /// Reads up to 62 bytes with the fixed-header report. The reply echoes address and length
        /// and carries data from rxBuffer[4].
        /// </summary>
        public Status i2cRead_TAS570x(byte devAddr, byte RegAddr, int dataLen, ref byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr < 0) | (RegAddr > 0xFF))
                return Status.invalidRegister;

            if ((dataLen < 1) | (dataLen > 62))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            // The request carries only the header, address, length and register. The rest of the
            // 43 bytes stay zero.
            outputReportBuffer = new byte[(0x2A + 1)];
            outputReportBuffer[0] = 0x01;        // I2C packet header
            outputReportBuffer[1] = (byte)devAddr;
            outputReportBuffer[2] = (byte)dataLen;
            outputReportBuffer[3] = (byte)RegAddr;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            // The reply must begin with 0x21 and echo the requested address and length before any
            // data is copied.
            if (Globals.rxBuffer[0] != 0x21)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] != devAddr)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            if (Globals.rxBuffer[2] != dataLen)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            // Copy the data
            for (i = 0; i <= dataLen - 1; i++)
            {
                // The data array must hold dataLen bytes. Payload starts at index 4, after four
                // header bytes.
                data[i] = Globals.rxBuffer[i + 4];
            }

            mUsbHidInUse = false;
            return Status.success;
        }

        /// <summary>
        /// Reads up to 62 bytes using UsbCommand.i2cRead. The reply carries response code, error
        /// byte, then data.
        /// </summary>
        public Status i2cRead_TAS3x0x(byte devAddr, byte RegAddr, int dataLen, ref byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr < 0) | (RegAddr > 0xFF))
                return Status.invalidRegister;

            if ((dataLen < 1) | (dataLen > 62))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            outputReportBuffer[0] = (byte)UsbCommand.i2cRead;        // I2C read
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)RegAddr;
            // Byte 3 is the read address and byte 4 the length, after the write address and
            // register.
            outputReportBuffer[3] = (byte)(devAddr * 2 + 1);
            outputReportBuffer[4] = (byte)dataLen;

            // Make sure read operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.i2cReadResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] != (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            // Copy the data
            for (i = 0; i <= dataLen - 1; i++)
            {
                // Data starts at rxBuffer[2]. No count byte is returned, so exactly dataLen bytes
                // are copied.
                data[i] = Globals.rxBuffer[i + 2];
            }

            mUsbHidInUse = false;
            return Status.success;
        }

        /// <summary>
        /// Reads up to 62 bytes from a two-byte register address using the EEPROM read command.
        /// </summary>
        public Status i2cRead(byte devAddr, byte RegAddr1, byte RegAddr2, int dataLen, ref byte[] data)
        {
            byte[] outputReportBuffer; // Temp buffer for output report
            int i;

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            if ((devAddr < 1) | (devAddr > 127))
                return Status.invalidAddress;

            if ((RegAddr1 < 0) | (RegAddr1 > 512))
                return Status.invalidRegister;

            if ((RegAddr2 < 0) | (RegAddr2 > 512))
                return Status.invalidRegister;

            if ((dataLen < 1) | (dataLen > 62))
                return Status.invalidLength;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            // Layout: command, write address, address high, address low, read address, length.
            outputReportBuffer[0] = (byte)UsbCommand.i2cEEPROMRead;        // Block read
            outputReportBuffer[1] = (byte)(devAddr * 2);
            outputReportBuffer[2] = (byte)RegAddr1;
            outputReportBuffer[3] = (byte)RegAddr2;
            outputReportBuffer[4] = (byte)(devAddr * 2 + 1);
            outputReportBuffer[5] = (byte)dataLen;

            // Make sure read operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.i2cEEPROMReadResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] != (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            // Copy the data
            for (i = 0; i <= dataLen - 1; i++)
            {
                // As in the single-register read, data follows the error byte at rxBuffer[2].
                data[i] = Globals.rxBuffer[i + 2];
            }

            mUsbHidInUse = false;
            return Status.success;
        }

        /// <summary>
        /// Sends a GPIO set request: byte 1 = 0 selects set and byte 2 carries the output mask. It
        /// needs response code 150 and a zero error byte.
        /// </summary>
        public Status gpioSet(byte mask)
        {
            byte[] outputReportBuffer; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }


            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            outputReportBuffer[0] = (byte)UsbCommand.gpioReadWrite;        // gpioReadWrite
            outputReportBuffer[1] = 0x00;        // set IO
            outputReportBuffer[2] = (byte)mask;        // mask


            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.gpioReadWriteResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] != (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }

            mask = Globals.rxBuffer[2];     // Returned IO status
            mUsbHidInUse = false;
            return Status.success;
        }


        /// <summary>
        /// Sends a GPIO get request with byte 1 = 1 and returns the adapter's IO byte from
        /// rxBuffer[2].
        /// </summary>
        public Status gpioGet(ref byte mask)
        {
            byte[] outputReportBuffer; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;
            outputReportBuffer = new byte[65];
            // Preset to 0xFF, so each failure return after this point leaves the caller with 0xFF
            // instead of its old value.
            mask = 0xFF;
            outputReportBuffer[0] = (byte)UsbCommand.gpioReadWrite;        // gpioReadWrite
            outputReportBuffer[1] = 0x01;        // get IO


            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
            if (Globals.rxBuffer[0] != (int)UsbCommand.gpioReadWriteResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
            if (Globals.rxBuffer[1] != (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }


            mask = Globals.rxBuffer[2];     // Returned IO status
            mUsbHidInUse = false;
            return Status.success;

        }

        /// <summary>
        /// Sends nothing. It returns generalFailure for any input.
        /// </summary>
        public Status sendOneByte(byte b)
        {
            return Status.generalFailure;
        }

        /// <summary>
        /// Reads the reset line from the signal-line poll, using byte 3 of the reply instead of
        /// byte 1.
        /// </summary>
        public Status getReset(ref LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.pollPmbusSignalLines;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] == (int)UsbCommand.pollPmbusSignalLinesResponse)
            {
                // The sense is inverted: bit 0x40 set reports low, and clear reports high.
                if ((Globals.rxBuffer[3] & 0x40) != 0)
                    level = LogicLevel.low;
                else
                    level = LogicLevel.high;

                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }
        }

        /// <summary>
        /// Sends 0x01 for high and 0x00 for low, then requires response code setResetResponse and a
        /// zero error byte.
        /// </summary>
        public Status setReset(LogicLevel level)
        {
            byte[] outputReportBuffer = new byte[65]; // Temp buffer for output report

            if (!mDeviceAttached)
                return Status.deviceNotFound;

            // Block until device is freed up
            while (mUsbHidInUse)
            {
                System.Threading.Thread.Sleep(0);
            }

            // Take over driver
            mUsbHidInUse = true;

            outputReportBuffer[0] = (byte)UsbCommand.setReset;

            if (level == LogicLevel.high)
                outputReportBuffer[1] = 0x01;
            else
                outputReportBuffer[1] = 0x00;

            // Make sure write operation didn't fail

            if (!sendAndReceive(outputReportBuffer))
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[0] != (int)UsbCommand.setResetResponse)
            {
                mUsbHidInUse = false;
                return Status.driverError;
            }

            if (Globals.rxBuffer[1] == (int)Status.success)
            {
                mUsbHidInUse = false;
                return Status.success;
            }
            else
            {
                mUsbHidInUse = false;
                return Status.generalFailure;
            }
        }

        // Convert return result into String
        public void codeToString(Status code, ref string str)
        {
            // Gives human-readable text. Codes with no case of their own fall to the default text.
            switch ((int)code)
            {
                case (int)Status.success:
                    {
                        str = "Success";
                        break;
                    }

                case (int)Status.generalFailure:
                    {
                        str = "General Failure";
                        break;
                    }

                case (int)Status.invalidAddress:
                    {
                        str = "Invalid Address";
                        break;
                    }

                case (int)Status.invalidLength:
                    {
                        str = "Invalid Data Length";
                        break;
                    }

                case (int)Status.invalidResponse:
                    {
                        str = "Invalid Response from target";
                        break;
                    }

                case (int)Status.driverError:
                    {
                        str = "Driver error";
                        break;
                    }

                case (int)Status.deviceNotFound:
                    {
                        str = "Device Not Found";
                        break;
                    }

                case (int)Status.unsupportedFeature:
                    {
                        str = "Unsupported Feature";
                        break;
                    }

                default:
                    {
                        str = "Unknown Code";
                        break;
                    }
            }
        // Common to all transports
        }

        /// <summary>
        /// This transport reports itself as USB HID whatever target it was built for.
        /// </summary>
        public TransportType type()
        {
            return TransportType.usbHid;
        }

        public string typeString()
        {
            return "USB HID";
        }

        /// <summary>
        /// Queries the adapter live. Unlike register(), it does not update mDeviceAttached, so
        /// guarded methods still use the older value.
        /// </summary>
        public bool targetAttached()
        {
            return mUsbHid.deviceIsAttached();
        }

        // Send the inBuf to the USB peripheral and get the response back in rxBuffer
        private bool sendAndReceive(byte[] inBuf)
        {
            // The length argument is 64 for TAS3x0x and 42 for other targets, one less than the
            // 65- and 43-byte reports each family builds. The reply goes into the shared
            // Globals.rxBuffer.
            if (mUsbHid.Target == UsbHid.TargetType.TAS3x0x)
                mUsbHid.ExchangeInputAndOutputReports(inBuf, 64, ref Globals.rxBuffer);
            else
                mUsbHid.ExchangeInputAndOutputReports(inBuf, 42, ref Globals.rxBuffer);
            // wait for response

            while (!Globals.dataRxDone)
            {
                // Sleep(0) only yields the time slice. With no timeout here, the wait lasts until
                // the completion flag turns true.
                System.Threading.Thread.Sleep(0);
            }

            // Resets the flag so that the next exchange waits for its own reply and does not see
            // this one as done.
            Globals.dataRxDone = false;
            // The method has no other return path, so callers' driverError branches for a false
            // result are not reached through it.
            return true;
        }


        /// <summary>
        /// Sends one output report to a given HID handle and returns the HID call's result. Any
        /// exception is caught, and the method then returns false.
        /// </summary>
        public bool MyWrite(int hidHandle, byte[] outputReportBuffer)
        {
            bool MyWrite = default;
            try
            {
                bool status;

                // The length is the full array size, GetUpperBound(0) + 1, and byte 0 is passed by
                // reference as the start of the buffer.
                status = HidApiDeclarations.HidD_SetOutputReport(hidHandle, ref outputReportBuffer[0], (outputReportBuffer.GetUpperBound(0) + 1));

                MyWrite = status;
            }
            catch (Exception)
            {
            }

            return MyWrite;
        }
    }
}
