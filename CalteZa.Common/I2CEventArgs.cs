/*
 * Carries one I2C transfer, made of a device address, a byte count and a data buffer, as event
 * arguments, and renders it as hex text. ToString caches its text until a setter clears it.
 */
using System;
using System.IO;

namespace CalteZa.Common
{
    public class I2CEventArgs : EventArgs
    {
        private byte address;
        private int length;
        private byte[] data;

        /// <summary>
        /// Each property setter resets this to null, so the next ToString call rebuilds the text.
        /// </summary>
        private string toString = null;

        public I2CEventArgs(byte address, int length, byte[] data)
        {
            this.address = address;
            this.length = length;
            this.data = data;
        }


        public byte Address
        {
            get { return this.address; }
            set { this.address = value; toString = null; }
        }

        public int Length
        {
            get { return this.length; }
            set { this.length = value; toString = null; }
        }

        public byte[] Data
        {
            get { return this.data; }
            set { this.data = value; toString = null; }
        }


        public override string ToString()
        {

            if (toString == null)
            {
                StringWriter sw = new StringWriter();               
               
                // For address 0x50, length 2 and data {0x01, 0xAB}, the result is "X50 01 AB ".
                sw.Write(String.Format("X{0,2:X2} ", this.address));
                // Only the first length bytes are read, so length must not exceed data.Length, and
                // data must be non-null when length is above zero.
                for (int i = 0; i < this.length; i++)
                {
                    sw.Write(String.Format("{0,2:X2} ", this.data[i]));
                }

                sw.Close();
                toString = sw.ToString();
            }
            else
            {
                return toString;
            }
            return toString;
        }

        /// <summary>
        /// Uses the same hex layout without the address prefix, and is rebuilt on every call rather
        /// than cached.
        /// </summary>
        public string ToDataString()
        {
            StringWriter sw = new StringWriter();
            for (int i = 0; i < this.length; i++)
            {
                sw.Write(String.Format("{0,2:X2} ", this.data[i]));
            }
            sw.Close();
            return sw.ToString();
        }
    }
}
