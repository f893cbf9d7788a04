using System;

namespace AutoEq_ns
{
    /// <summary>
    /// This class provides customized GUI for Bi-Quad Filter.
    /// </summary>
    public class BiQuadFilter : CalteZa.Jaltetro.IPopUp
    {
        private System.Windows.Forms.Form parent;
        private string componentName;
        private CalteZa.Jaltetro.IPropertyAccess propAccess;
        private int noOfFilters;

        /// <summary>
        /// Constructs BiQuadFilter object.
        /// </summary>
        public BiQuadFilter()
        {
        }

        /// <summary>
        /// This function registers the base information required by the component.
        /// </summary>
        /// <param name="componentName">The component Name.</param>
        /// <param name="propAccess">The property access object.</param>
        /// <param name="parent">The form.</param>
        public void Register(string componentName, CalteZa.Jaltetro.IPropertyAccess propAccess, System.Windows.Forms.Form parent)
        {
            this.componentName = componentName;
            this.propAccess = propAccess;
            this.parent = parent;
        }

        /// <summary>
        /// This function loads the GUI and shows it.
        /// </summary>
        public void ShowPopUp() 
        {
            try
            {
                noOfFilters = AutoEQ.NumberOfFilters;
            }
            catch (ArgumentException)
            {
                System.Windows.Forms.MessageBox.Show("Please enter the no of filters before selecting the filter popup");
                return;
            }
            catch (SystemException)
            {
                System.Windows.Forms.MessageBox.Show("Unknown exception occured");
                return;
            }

            //Is Enable AutoEq property is disabled , user should not get access for the property
            string autoEQPropVal;
            try
            {
                autoEQPropVal = propAccess.GetPropertyValue(componentName, "AutoEq");
                if (!(String.IsNullOrEmpty(autoEQPropVal) || !("Disabled".Equals(autoEQPropVal))))
                {
                    System.Windows.Forms.MessageBox.Show("Please Enable AutoEq property in property window.");
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            AutoEQGUIForm autoEqForm = new AutoEQGUIForm(componentName, propAccess, noOfFilters);
            autoEqForm.ShowDialog(parent);
        }
    }
}
