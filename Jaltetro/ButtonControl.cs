/*
 * A Windows Forms button that flips the static PWMReaderWriter._shouldStop flag on every click and
 * takes its background color from the diagram symbol passed to InitButtonControl.
 */
using System;
using System.Threading; 
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
	/// <summary>
	/// Summary description for ButtonControl.
	/// </summary>
	public class ButtonControl : Button
	{        
		private JaltetroSymbol mySymbol;
		private System.Threading.Thread workerThread=null;
		
		
		public ButtonControl()
		{
			this.Click += new EventHandler(ButtonControl_Clicked);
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

		private void ButtonControl_Clicked(object sender,EventArgs e)
		{
			// The flag is static, so every ButtonControl toggles the same value, and each click
			// reverses the last one.
			if(PWMReaderWriter._shouldStop)
				PWMReaderWriter._shouldStop=false;
			else
				PWMReaderWriter._shouldStop=true;
		}
        public void InitButtonControl( JaltetroProperty prop, JaltetroSymbol sym)
        {
            MySymbol = sym;
            this.AutoSize = true;
            // sym must be non-null here, since its FillStyle is read right away.
            this.BackColor = sym.FillStyle.Color;
            this.Font = new Font("Arial", 7, FontStyle.Regular);
            this.Text = "ON/OFF PWM Meter";
        }
	}
}
