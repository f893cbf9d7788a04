/*
 * A TextBox tied to one JaltetroSymbol. InitTextBoxControl must run before use: it stores the
 * symbol, turns on auto-sizing, copies the symbol's fill colour, sets a small Arial font and
 * clears the text.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Handle special textbox used to change the value of the properties in the diagrams
    /// </summary>
    public class TextBoxControl : TextBox
    {
        #region Properties
        private JaltetroSymbol mySymbol;

        public JaltetroSymbol MySymbol
        {
            get { return mySymbol; }
            set { mySymbol = value; }
        }
        #endregion

        #region Constructors
        public TextBoxControl()
            : base()
        {

        }
        #endregion

        #region TextBox Event Handlers
        void TextBoxControl_Clicked(object sender, EventArgs e)
        {

        }
        #endregion 

        #region Methods
        public void InitTextBoxControl(JaltetroProperty prop, JaltetroSymbol sym)
        {
            MySymbol = sym;
            this.AutoSize = true;
            // The colour is copied once, so later fill changes on the symbol do not reach this
            // box.
            this.BackColor = sym.FillStyle.Color;
            this.Font = new System.Drawing.Font("Arial", 7F, System.Drawing.FontStyle.Regular);
            this.Text = "";
           
        }
        #endregion

    }
}
