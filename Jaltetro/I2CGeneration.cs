using System;
using System.Collections.Generic;
using System.Text;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Builds the 8051 I²C table (8051_i2c.object) from the I²C interfaces of the model's
    /// symbols: one entry per assigned I²C sub-address, in address order, giving the number of
    /// bytes, the DSP coefficient and data blocks written through it and the 8051 handler
    /// function. Aliases share the interfaces of the symbol they alias and add no entries.
    /// </summary>
    public class I2CGeneration
    {
        private JaltetroModel model;

        public JaltetroModel Model
        {
            get { return model; }
            set { model = value; }
        }

        private class Entry
        {
            public int Address, Length, CoefStart, CoefLength, DataStart, DataLength;
            public string Handler, Source;
        }

        /// <summary>
        /// Returns false with the error in message when an interface cannot be placed in the
        /// table; on success message holds the warnings (empty when there are none).
        /// </summary>
        public bool GenerateI2CTable(out string table, out string message)
        {
            PropertyAccess pa = new PropertyAccess(model);
            List<Entry> entries = new List<Entry>();
            StringBuilder warnings = new StringBuilder();
            table = string.Empty;

            foreach (INode node in model.Nodes)
            {
                JaltetroSymbol sym = node as JaltetroSymbol;
                if (sym == null || !(string.IsNullOrEmpty(sym.AliasOf) || sym.AliasOf == "None"))
                    continue;

                // Interfaces are numbered from 1 with no gaps, as the symbol groups them.
                for (int i = 1; i <= 256 && pa.HasProperty(sym.InstanceId, "I2CAddress" + i); i++)
                {
                    Entry e = new Entry();
                    e.Source = string.Format("{0} interface {1}", sym.InstanceId, i);
                    e.Address = Value(pa, sym, "I2CAddress" + i, -1);
                    if (e.Address < 0)
                    {
                        warnings.AppendLine(string.Format("Warning: {0} has no I2C address and is left out of the I2C table.", e.Source));
                        continue;
                    }
                    if (e.Address > 255)
                    {
                        message = string.Format("Error: {0} has I2C address {1}, outside 0 to 255.\n", e.Source, e.Address);
                        return false;
                    }
                    e.Length = Value(pa, sym, "I2CLength" + i, 0);
                    e.CoefStart = Value(pa, sym, "DSPCoefBlockStart" + i, -1);
                    e.CoefLength = Value(pa, sym, "DSPCoefBlockLength" + i, 0);
                    e.DataStart = Value(pa, sym, "DSPDataBlockStart" + i, -1);
                    e.DataLength = Value(pa, sym, "DSPDataBlockLength" + i, 0);
                    e.Handler = pa.HasProperty(sym.InstanceId, "HandlerFunction" + i) ? pa.GetPropertyValue(sym.InstanceId, "HandlerFunction" + i) : null;
                    if (string.IsNullOrEmpty(e.Handler))
                        e.Handler = "0";
                    entries.Add(e);
                }
            }

            entries.Sort(delegate(Entry a, Entry b) { return a.Address.CompareTo(b.Address); });

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("; 8051 I2C table: sub-address, bytes, coef start, coef words, data start, data words, handler");
            sb.AppendLine(string.Format("I2C_TABLE_ENTRIES EQU {0}", entries.Count));
            foreach (Entry e in entries)
            {
                sb.AppendLine(string.Format("    I2C_ENTRY 0x{0:X2}, {1}, 0x{2:X4}, {3}, 0x{4:X4}, {5}, {6} ; {7}",
                    e.Address, e.Length, e.CoefStart < 0 ? 0xFFFF : e.CoefStart, e.CoefLength,
                    e.DataStart < 0 ? 0xFFFF : e.DataStart, e.DataLength, e.Handler, e.Source));
            }
            sb.AppendLine("I2C_TABLE_END");

            table = sb.ToString();
            message = warnings.ToString();
            return true;
        }

        // The property as a decimal or "0x" hex number, or the default when the symbol lacks it.
        private static int Value(PropertyAccess pa, JaltetroSymbol sym, string name, int def)
        {
            if (!pa.HasProperty(sym.InstanceId, name))
                return def;
            int value = def;
            return CalteZa.Common.SDS_NumUtils.TryParseIntOrHex(pa.GetPropertyValue(sym.InstanceId, name), ref value) ? value : def;
        }
    }
}
