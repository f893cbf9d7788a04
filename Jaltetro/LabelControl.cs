/*
 * A yellow, auto-sizing Windows Forms label that holds a JaltetroSymbol and registers itself with
 * PWMReaderWriter when constructed; InitLabelControl then sets its symbol, font and two-line
 * starting text.
 */
using System;


namespace CalteZa.Jaltetro
{
	public class LabelControl : System.Windows.Forms.Label
	{
		private JaltetroSymbol mySymbol;

		public LabelControl()
		{
            // This overwrites a static field, so PWMReaderWriter refers to whichever label was
            // constructed most recently.
            PWMReaderWriter.pwmLabel = this;
        }

		public JaltetroSymbol MySymbol
		{
			get
			{
				return mySymbol;
			}
			set
			{
				mySymbol = value;
			}
		}

		private void LabelControl_Clicked(object sender, System.EventArgs e)
		{
        }

        public void InitLabelControl(JaltetroProperty prop, JaltetroSymbol sym)
        {
            MySymbol = sym;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Yellow;
            System.Drawing.Font monospaceFont = null;
            try
            {
                monospaceFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 7.0f);
            }
            catch
            {
            }
            this.Font = new System.Drawing.Font("Arial", 7f, System.Drawing.FontStyle.Regular);
            // AutoSize, set above, sizes the control to fit both padded lines.
            this.Text = "0x6B=          \n0x6C=          ";
        }
    }
}
