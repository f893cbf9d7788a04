/*
 * Binds a WinForms check box to one property of a JaltetroSymbol. InitCheckBoxControl sets the
 * symbol, the look and the starting state, and every later CheckedChanged writes "1" or "0" into
 * the symbol property named by the diagram ControlNode that hosts this box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
	public class CheckBoxControl : System.Windows.Forms.CheckBox 
	{
		private CalteZa.Jaltetro.JaltetroSymbol mySymbol;

		public CheckBoxControl()
		{
			CheckedChanged +=new EventHandler(CheckBoxControl_CheckedChanged);
		}
		#region Properties
		public CalteZa.Jaltetro.JaltetroSymbol MySymbol
		{
			get{return this.mySymbol;}
			set{this.mySymbol=value;}
		}
		#endregion
		#region "Event Handlers"
		/// <summary>
		/// Finds the ControlNode in the symbol whose Control is this box and reads its
		/// "PropertyName" value. If no node matches, propertyName stays null, and no descriptor
		/// with a display name is written.
		/// </summary>
		private void CheckBoxControl_CheckedChanged(object sender, EventArgs e)
		{
			ControlNode node;
			string propertyName=null;
			CheckBoxControl cb=sender as CheckBoxControl;
			foreach(INode i in cb.MySymbol.Nodes)
			{
				if(i is ControlNode)
				{
					node=i as ControlNode;
					if(node.Control==cb)
					{
						propertyName=Convert.ToString(node.GetPropertyValue("PropertyName"));
						break;
					}
				}
			}
			JaltetroSymbol sym=cb.MySymbol;
			PropertyDescriptorCollection proV = sym.GetProperties();
			foreach (PropertyDescriptor pDesc in proV)
				{
					if(pDesc.DisplayName==propertyName)
					{
						// Convert.ToInt16(true) is 1, so a checked box stores the string "1" and
						// an unchecked one stores "0".
						string value=Convert.ToInt16(cb.Checked).ToString();
						pDesc.SetValue(sym,value);
					}
				}

		}
		#endregion
		#region "methods"
		public void InitCheckBoxControl(JaltetroProperty prop,JaltetroSymbol sym)
		{
			// MySymbol must be set before Checked, because setting Checked can raise
			// CheckedChanged, and that handler reads MySymbol.
			this.MySymbol=sym;
			this.AutoSize = true; 
			this.BackColor = sym.FillStyle.Color;
			this.Font=new System.Drawing.Font("Arial",7,FontStyle.Regular);
			// The value goes through Int16 before bool, so 0 leaves the box clear and any nonzero
			// number checks it.
			this.Checked=Convert.ToBoolean(Convert.ToInt16(prop.Value)); 
			this.Text = prop.Name;
		}
		#endregion
	}
}
