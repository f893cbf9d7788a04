// Stands in for Syncfusion's shared pieces (Syncfusion.Drawing, Syncfusion.Windows.Forms, Syncfusion.Runtime.Serialization)
// and for namespaces the project only imports (Syncfusion.Shared, Syncfusion.Windows.Forms.Editors, Syncfusion.Windows.Chart,
// Syncfusion.Windows.Forms.Grid.Grouping): one placeholder type each so the usings resolve.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.IsolatedStorage;

namespace Syncfusion.Drawing
{
    public enum GradientStyle { None, Vertical }

    /// <summary>A fill description: gradient style and two colours (the chart paints with the first).</summary>
    public class BrushInfo
    {
        public BrushInfo(GradientStyle style, Color foreColor, Color backColor) { Style = style; ForeColor = foreColor; BackColor = backColor; }
        internal GradientStyle Style { get; }
        internal Color ForeColor { get; }
        internal Color BackColor { get; }

        internal Brush CreateBrush(RectangleF r)
        {
            if (Style == GradientStyle.Vertical && ForeColor != BackColor && r.Width > 0 && r.Height > 0)
                return new System.Drawing.Drawing2D.LinearGradientBrush(r, ForeColor, BackColor, 90f);
            return new SolidBrush(ForeColor);
        }
    }
}

namespace Syncfusion.Windows.Forms
{
    public enum VisualStyle { Office2003 }
}

namespace Syncfusion.Runtime.Serialization
{
    public enum SerializeMode { IsolatedStorage }

    /// <summary>
    /// Keeps named application state for the life of the process (in memory, keyed by the store name and scope).
    /// Values written are held back until PersistNow.
    /// </summary>
    public class AppStateSerializer
    {
        static readonly Dictionary<string, Dictionary<string, object>> stores = new Dictionary<string, Dictionary<string, object>>();
        readonly string storeKey;
        readonly Dictionary<string, object> pending = new Dictionary<string, object>();

        public AppStateSerializer(SerializeMode mode, string name, IsolatedStorageScope scope)
        {
            storeKey = mode + "|" + name + "|" + scope;
        }

        internal void SerializeObject(string key, object value) => pending[key] = value;

        internal object DeserializeObject(string key)
        {
            if (pending.TryGetValue(key, out var v)) return v;
            lock (stores)
                return stores.TryGetValue(storeKey, out var s) && s.TryGetValue(key, out v) ? v : null;
        }

        public void PersistNow()
        {
            lock (stores)
            {
                if (!stores.TryGetValue(storeKey, out var s)) stores[storeKey] = s = new Dictionary<string, object>();
                foreach (var kv in pending) s[kv.Key] = kv.Value;
            }
        }
    }
}

namespace Syncfusion.Shared { internal static class SharedPlaceholder { } }
namespace Syncfusion.Windows.Forms.Editors { internal static class EditorsPlaceholder { } }
namespace Syncfusion.Windows.Chart { internal static class ChartPlaceholder { } }
namespace Syncfusion.Windows.Forms.Grid.Grouping { internal static class GroupingPlaceholder { } }
