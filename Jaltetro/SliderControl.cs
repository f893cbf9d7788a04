using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Vertical slider placed on a diagram symbol (ControlItem VSlider). Its position is the
    /// number of steps above the minimum: level = position * SliderStep - |SliderMin|, the
    /// inverse of what JaltetroSymbol sets when the property changes. Moving it writes the level
    /// to the symbol property named by the ControlNode that hosts it.
    /// </summary>
    public class SliderControl : TrackBar
    {
        private JaltetroSymbol mySymbol;
        private decimal sliderStep = 1;
        private decimal sliderMin = 0;
        private decimal sliderMax = 0;
        private decimal sliderLevel = 0;
        private bool updating = false;

        public SliderControl()
        {
            Orientation = Orientation.Vertical;
            TickStyle = TickStyle.None;
            AutoSize = false;
            ValueChanged += new EventHandler(SliderControl_ValueChanged);
        }

        public JaltetroSymbol MySymbol
        {
            get { return mySymbol; }
            set { mySymbol = value; }
        }

        /// <summary>Value of one slider step, from the "&lt;property&gt;Step" property.</summary>
        public decimal SliderStep
        {
            get { return sliderStep; }
            set { sliderStep = value; SetRange(); }
        }

        public decimal SliderMin
        {
            get { return sliderMin; }
        }

        /// <summary>The property value the slider shows.</summary>
        public decimal SliderLevel
        {
            get { return sliderLevel; }
            set { sliderLevel = value; }
        }

        public void InitSliderControl(JaltetroProperty prop, JaltetroSymbol sym)
        {
            MySymbol = sym;
            BackColor = sym.FillStyle.Color;
            GetRange(prop, out sliderMin, out sliderMax);
            sliderLevel = ParseValue(prop.Value);
            SetRange();
        }

        /// <summary>
        /// Puts the range and position in steps, keeping the position inside the range.
        /// </summary>
        private void SetRange()
        {
            if (sliderStep <= 0 || mySymbol == null)
                return;
            updating = true;
            Minimum = 0;
            Maximum = Math.Max(0, (int)((Math.Abs(sliderMin) + sliderMax) / sliderStep));
            Value = Math.Min(Maximum, Math.Max(0, (int)((Math.Abs(sliderMin) + sliderLevel) / sliderStep)));
            updating = false;
        }

        private void SliderControl_ValueChanged(object sender, EventArgs e)
        {
            if (updating || mySymbol == null)
                return;
            sliderLevel = Value * sliderStep - Math.Abs(sliderMin);
            WriteProperty(this, mySymbol, sliderLevel.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Lowest and highest value of the property by its type; 0 and 0 for types without a range.
        /// </summary>
        internal static void GetRange(JaltetroProperty prop, out decimal min, out decimal max)
        {
            min = 0;
            max = 0;
            switch (prop.Prop.Type)
            {
                case Property.PropType.Int:
                    min = prop.Prop.IntLO;
                    max = prop.Prop.IntHI;
                    break;
                case Property.PropType.Float:
                    min = (decimal)prop.Prop.FloatLO;
                    max = (decimal)prop.Prop.FloatHI;
                    break;
                case Property.PropType.DapShort:
                case Property.PropType.DapLong:
                    min = ParseValue(prop.Prop.FixLO.ToString());
                    max = ParseValue(prop.Prop.FixHI.ToString());
                    break;
            }
        }

        internal static decimal ParseValue(string value)
        {
            decimal result;
            decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// Writes the value to the symbol property bound to the control's ControlNode.
        /// </summary>
        internal static void WriteProperty(Control control, JaltetroSymbol sym, string value)
        {
            string propertyName = null;
            foreach (INode i in sym.Nodes)
            {
                ControlNode node = i as ControlNode;
                if (node != null && node.Control == control)
                {
                    propertyName = Convert.ToString(node.GetPropertyValue("PropertyName"));
                    break;
                }
            }
            foreach (PropertyDescriptor pDesc in sym.GetProperties())
            {
                if (pDesc.DisplayName == propertyName)
                    pDesc.SetValue(sym, value);
            }
        }
    }
}
