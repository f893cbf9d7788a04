using System;
using System.Windows.Forms;
using CalteZa.Jaltetro;

namespace BiQuad
{
	/// <summary>
	/// Register must run before ShowPopUp, because ShowPopUp reads the component name, property
	/// access and parent form that Register stores.
	/// </summary>
	public class BiQuadFilter:IPopUp
	{
		private MainForm form;  //Main GUI of the BiQuad
		private Form parent;
		private string componentName;
		private IPropertyAccess propAccess;
		/// <summary>
		/// Set on each ShowPopUp call from the component name and current device, then passed to
		/// the MainForm constructor.
		/// </summary>
		private int noOfFilters;
		/// <summary>
		/// Default constructor
		/// </summary>
		public BiQuadFilter()
		{
		}
		/// <summary>
		/// Method for inter communication between GUI Framework and the GUI component                                           
		/// </summary>
		/// <param name="componentName">Name of the component</param>
		/// <param name="propAccess">Instance of PropertyAccess class</param>
		/// <param name="parent">Parent form</param>
		public void Register(string componentName, IPropertyAccess propAccess, Form parent)
		{
			this.componentName = componentName;
			this.propAccess = propAccess;
			this.parent = parent;
			
		}
		

		/// <summary>
		/// method for showing the popup form
		/// </summary>
		public void ShowPopUp()
		{
			string upperName = "";
			try
			{
				string currentDevice = propAccess.GetPropertyValue("Model","CurrentDevice");
				// On a TAS5713, BQ2 is refused while LRBiquadGanging reads "On", and no form is
				// built.
				if(currentDevice.Equals("TAS5713") && componentName.Equals("BQ2") )
				{
					string value= propAccess.GetPropertyValue("Model", "LRBiquadGanging");
					if(value.Equals("On"))
					{
						MessageBox.Show(parent,"BQ2 GUI cannot be opened as Biquad ganging is ON."+Environment.NewLine+"Close this message and click in the empty space on the Main GUI for additional commands in Properties Pane where you can turn ON/OFF this feature.","Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return;
					}
				}
				// For example, BQ1 or BQ2 on a TAS5713 gives 7, and on any other device gives 1.
				// BQ3 or BQ4 gives 9, and any other name gives 1.
				switch(componentName)
				{
					case "BQ1":
					case "BQ2":
					
						
						if(currentDevice.Equals("TAS5713"))
						{
							noOfFilters = 7;
						}
						else
						{	
							noOfFilters = 1;
						}
						break;
					case "BQ3":
					case "BQ4":
						
						
						noOfFilters = 9;
						break;
					default:
					
						noOfFilters = 1;

						break;
				}
				



			
			}
			catch(ArgumentException)
			{
				// An ArgumentException from the property reads stops the popup before any form is
				// created.
				MessageBox.Show("Please enter the no of filters before selecting the filter popup");
				return;
			}
			catch(SystemException)
			{
				MessageBox.Show("Unknown exception occured");
				return;
			}

			try
			{
				// upperName is a copy of componentName, so either branch below sets the label to
				// the component name.
				upperName = componentName;
			}
			catch(ArgumentException)
			{
				System.Windows.Forms.MessageBox.Show("Argument Exception");
			}
			catch(SystemException)
			{
				System.Windows.Forms.MessageBox.Show("System Exception");
			}
			try
			{
				// A constructor failure returns here, before any MainForm property is set.
				form = new MainForm(noOfFilters);
			}
			catch(Exception ex)
			{
				MessageBox.Show("Unable to load the BiQuad Form :"+ex.Message);
				return;
			}
			form.ComponentName = componentName;
			if(upperName =="")
			{
				form.LabelText = componentName;
			}
			else
			{
				 form.LabelText = upperName;
			}
			form.PropAccess = propAccess;
			// ShowDialog is modal and blocks until the user closes the form. A new MainForm is
			// built on every call.
			form.ShowDialog(parent);

		}


	}
}
