/*
 * Holds one I2C item description: a start byte, a byte count, an associated property name, a type
 * string and an optional list of enum items. The constructors only assign fields, and none of the
 * values are validated. The default and four-argument constructors create an empty enum list so
 * that callers can add to EnumList right away.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;

using NUnit.Framework;

namespace CalteZa.Jaltetro
{
    public class PfcI2CItem
    {
        /// <summary>
        /// Stored as given; no range or sign checks are made.
        /// </summary>
        private int startByte;
        private int numBytes;
        private string assocProperty;
        private string type;
        private PfcI2CEnumItemList enumList;
        
        public PfcI2CItem()
        {
            // Gives EnumList a non-null starting value.
            enumList = new PfcI2CEnumItemList();
        }

        public PfcI2CItem(int startByte, int numBytes, string assocProperty, string type)
        {
            StartByte = startByte;
            NumBytes = numBytes;
            AssocProperty = assocProperty;
            Type = type;
            enumList = new PfcI2CEnumItemList();
        }

        public PfcI2CItem(int startByte, int numBytes, string assocProperty, string type, PfcI2CEnumItemList enumList)
        {
            StartByte = startByte;
            NumBytes = numBytes;
            AssocProperty = assocProperty;
            Type = type;
            // Keeps the caller's list reference, which may be null; it is not copied.
            this.enumList = enumList;
        }

        public int StartByte
        {
            get { return startByte; }
            set { startByte = value; }
        }
        public int NumBytes
        {
            get { return numBytes; }
            set { numBytes = value; }
        }
        public string AssocProperty
        {
            get { return assocProperty; }
            set { assocProperty = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public PfcI2CEnumItemList EnumList
        {
            get { return enumList; }
            set { enumList = value; }
        }
    }
}
