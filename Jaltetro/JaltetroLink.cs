using System;
using System.ComponentModel;
using System.Drawing;
using Syncfusion.Windows.Forms.Diagram;
using CalteZa.Common.Enums;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A link of the process flow. Besides its diagram ends it keeps the symbols and ports it
    /// was drawn from and to, and the colour role it has when surround, bass boost or two-band
    /// DRC is on (NumLinkColorTypes = no role set).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(JaltetroLinkConverter))]
    public class JaltetroLink : Link
    {
        private JaltetroSymbol drawStartSymbol;
        private JaltetroSymbol drawEndSymbol;
        private Port drawStartPort;
        private Port drawEndPort;
        private LinkColorType surround = LinkColorType.NumLinkColorTypes;
        private LinkColorType bassBoost = LinkColorType.NumLinkColorTypes;
        private LinkColorType twoBandDrc = LinkColorType.NumLinkColorTypes;

        public JaltetroLink(Link.Shapes shape) : base(shape) { }

        public JaltetroLink(Link.Shapes shape, PointF[] pts) : base(shape, pts) { }

        public JaltetroLink(PointF[] pts) : base(pts) { }

        [Browsable(false)]
        public JaltetroSymbol DrawStartSymbol
        {
            get { return drawStartSymbol; }
            set { drawStartSymbol = value; }
        }

        [Browsable(false)]
        public JaltetroSymbol DrawEndSymbol
        {
            get { return drawEndSymbol; }
            set { drawEndSymbol = value; }
        }

        [Browsable(false)]
        public Port DrawStartPort
        {
            get { return drawStartPort; }
            set { drawStartPort = value; }
        }

        [Browsable(false)]
        public Port DrawEndPort
        {
            get { return drawEndPort; }
            set { drawEndPort = value; }
        }

        public Color LineColor
        {
            get { return LineStyle.LineColor; }
            set { LineStyle.LineColor = value; }
        }

        public float LineWidth
        {
            get { return LineStyle.LineWidth; }
            set { LineStyle.LineWidth = value; }
        }

        public LinkColorType Surround
        {
            get { return surround; }
            set { surround = value; }
        }

        public LinkColorType BassBoost
        {
            get { return bassBoost; }
            set { bassBoost = value; }
        }

        public LinkColorType TwoBandDrc
        {
            get { return twoBandDrc; }
            set { twoBandDrc = value; }
        }

        public string convertLinkColorType2String(LinkColorType type)
        {
            return type.ToString();
        }

        public LinkColorType convertString2LinkColorType(string name)
        {
            return (LinkColorType)Enum.Parse(typeof(LinkColorType), name);
        }

        /// <summary>Moves each end of the link onto the symbol port it is connected to.</summary>
        public void DoDockConnections()
        {
            foreach (Connection c in Connections)
            {
                Port p = c.GetForeignPort(this);
                Symbol s = p == null ? null : p.Container as Symbol;
                if (s != null)
                    c.SymbolMoved(s);
            }
        }

        /// <summary>Moves the link so that its top-left corner sits on the nearest grid point, as symbols snap.</summary>
        public void SnapToGrid(View activeView)
        {
            if (activeView == null)
                return;

            RectangleF bounds = this.Bounds;
            Point tempPoint = activeView.ViewToDevice(new PointF(bounds.X, bounds.Y));
            bounds.X = (int)((tempPoint.X / activeView.Grid.HorizontalSpacing + 0.5f)) * (int)activeView.Grid.HorizontalSpacing;
            bounds.Y = (int)((tempPoint.Y / activeView.Grid.VerticalSpacing + 0.5f)) * (int)activeView.Grid.VerticalSpacing;
            this.Bounds = bounds;

            activeView.Refresh();
        }
    }
}
