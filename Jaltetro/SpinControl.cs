using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Up-down box placed on a diagram symbol (ControlItem NumericUpDown). Increment comes from
    /// the "&lt;property&gt;Step" property; a changed value is written to the symbol property named
    /// by the ControlNode that hosts it.
    /// </summary>
    public class SpinControl : NumericUpDown
    {
        private JaltetroSymbol mySymbol;
        private bool updating = false;

        public SpinControl()
        {
            ValueChanged += new EventHandler(SpinControl_ValueChanged);
        }

        public JaltetroSymbol MySymbol
        {
            get { return mySymbol; }
            set { mySymbol = value; }
        }

        public void InitSpinControl(JaltetroProperty prop, JaltetroSymbol sym)
        {
            updating = true;
            MySymbol = sym;
            BackColor = sym.FillStyle.Color;
            Font = new Font("Arial", 7, FontStyle.Regular);
            decimal min, max;
            SliderControl.GetRange(prop, out min, out max);
            if (max > min)
            {
                Minimum = min;
                Maximum = max;
            }
            if (prop.Prop.Type != Property.PropType.Int)
                DecimalPlaces = 2;
            decimal value = SliderControl.ParseValue(prop.Value);
            Value = Math.Min(Maximum, Math.Max(Minimum, value));
            updating = false;
        }

        private void SpinControl_ValueChanged(object sender, EventArgs e)
        {
            if (updating || mySymbol == null)
                return;
            SliderControl.WriteProperty(this, mySymbol, Value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
