/*
 * Opens a modal filter editor for a named component when the host asks for a pop-up. Register
 * stores the component name, property accessor and owner form, and ShowPopUp reads the BiQuadSrc
 * property to choose between the PEQ form and a biquad form sized by NoOfBQFilter. Both dialogs
 * get the same property accessor.
 */
using System;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using BiQuad;

namespace PEQ
{
    public class PEQGUI : IPopUp
   {
        private frmPEQ form;
        private Form parent;
        private string componentName;
        private IPropertyAccess propAccess;

        public PEQGUI() { }

         /// <summary>
         /// Must run before ShowPopUp, which reads properties through the stored accessor and
         /// parents its dialog on the stored form.
         /// </summary>
         public void Register(string componentName, IPropertyAccess propAccess, Form parent)
         {
             this.componentName = componentName;
             this.propAccess = propAccess;
             this.parent = parent;
         }

         public void ShowPopUp()
         {
             // This default keeps the PEQ form as the choice when the read below fails with an
             // ArgumentException, and that failure only shows a message.
             string fltSource = "PEQ GUI";
             try
             {
                 fltSource = propAccess.GetPropertyValue(componentName, "BiQuadSrc");
             }
             catch (ArgumentException)
             {
                 MessageBox.Show("Unable to read PEQ property");
             }
             try
             {
                 // A null, empty or "PEQ GUI" source selects the PEQ form, and any other value
                 // selects the biquad form.
                 if (string.IsNullOrEmpty(fltSource) || fltSource.Equals("PEQ GUI"))
                 {
                     form = new frmPEQ(componentName, propAccess);
                     form.ShowDialog(parent);
                 }
                 else
                 {
                     // show general Filter window
                     int noOfFilter = 7;
                     // Falls back to seven filters when the read fails. A stored "12" gives twelve
                     // filters, while a non-numeric value makes Convert.ToInt32 throw, and the
                     // outer catch reports it.
                     string noOfflt = "7";
                     try
                     {
                         noOfflt = propAccess.GetPropertyValue(componentName, "NoOfBQFilter");
                     }
                     catch
                     {
                         MessageBox.Show("Unable to read NoOfBQFilter");
                     }
                     noOfFilter = Convert.ToInt32(noOfflt);
                     ShowBiQuadPopUp(noOfFilter);                                                   
                 }
             }
             catch (Exception e)
             {
                MessageBox.Show("Unable to load the PEQ Form :" + e.Message);
             }
         }

         public void ShowBiQuadPopUp(int noOfFilters)
         {
             string fltSource = "";
             fltSource = "BiQuad GUI";
             try
             {
                 MainForm bqMainForm = new MainForm( noOfFilters );
                 bqMainForm.ComponentName = componentName;
                 if (fltSource == "")
                 {
                     bqMainForm.LabelText = componentName;
                 }
                 else
                 {
                     bqMainForm.LabelText = fltSource;
                 }
                 bqMainForm.PropAccess = this.propAccess;                
                 bqMainForm.ShowDialog( parent );
             }
             catch (Exception e)
             {
                 MessageBox.Show("Unable to load the BiQuad Form :" + e.Message);
             }
         }
   }
}
