/*
 * A check box that switches the shared static PWMReaderWriter._shouldStop flag: checking it clears
 * the flag and shows "Read On", and unchecking sets it and shows "Read Off".
 */
using System;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    public class CheckBoxControlTest : CheckBox
    {
        JaltetroSymbol mySymbol;

        public CheckBoxControlTest()
        {
            // Wired in the constructor so every instance updates the flag on each toggle,
            // including changes made to Checked from code.
            this.CheckedChanged += new EventHandler(CheckBoxControl_CheckedChanged);
        }

        public JaltetroSymbol MySymbol
        {
            get { return mySymbol; }
            set { mySymbol = value; }
        }

        private void CheckBoxControl_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Checked)
            {
                PWMReaderWriter._shouldStop = false;
                this.Text = "Read On";
            }
            else
            {
                PWMReaderWriter._shouldStop = true;
                this.Text = "Read Off";
            }
        }

        public void InitCheckBoxControlTest(JaltetroProperty prop, JaltetroSymbol sym)
        {
            this.MySymbol = sym;
            this.AutoSize = true;
            // sym and its FillStyle must be non-null here; the box takes the symbol's fill color
            // as its background.
            this.BackColor = sym.FillStyle.Color;
            this.Font = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular);
            this.Text = "Check to Read";
        }
    }
}
