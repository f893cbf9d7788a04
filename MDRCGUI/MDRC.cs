/*
 * Acts as a popup plug-in for a host application. Register stores the component name, the property
 * access and the parent form. ShowPopUp must be called after Register: it reads the model's
 * DRCBand and CurrentDevice properties, then either shows a notice and returns or opens the slider
 * dialog over the parent. Any exception on that path is reported as an invalid value.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using CalteZa.Jaltetro;

namespace DRCGUI
{
    public static class Section
    {
        public static readonly string Threshold = "Threshold";
        public static readonly string SoftFilterRate = "SoftFilterRate";
        public static readonly string AttackRate = "AttackRate";
        public static readonly string ReleaseRate = "ReleaseRate";
    }

    [Guid("DC2E8165-B272-4E24-96F7-A6CFB3715097")]
    public class JALTETROPlugIn : CalteZa.Jaltetro.IPopUp
    {

        public string compName;
        private IPropertyAccess propAcc;
        public string str;
        public frmMDRCSlider frmMain;          
        public Form frmParent;

        public JALTETROPlugIn()
        {
        }


        #region IPopUp Members

        /// <summary>
        /// ShowPopUp depends on compName and propAcc being set here first.
        /// </summary>
        public void Register(string componentName, IPropertyAccess propAccess, Form parent)
        {
            compName = componentName;
            propAcc = propAccess;
            frmParent = parent;
        }

        public void ShowPopUp()
        {
            try
            {
                bool lowerBandExists=true;
                string DRCBand = propAcc.GetPropertyValue("Model", "DRCBand");
                lowerBandExists = (!string.IsNullOrEmpty(DRCBand) && DRCBand.Equals("TwoBandDRC"));

                string Peripheral = propAcc.GetPropertyValue("Model", "CurrentDevice");
               // The dialog is refused for a TAS5713 device with NoDRC, or for a lower-band
               // component when only one band is set. For example, DRCBand "OneBandDRC" with
               // compName "LOWERBAND" shows the notice. A null property value throws here and goes
               // to the catch.
               if ((Peripheral.Equals("TAS5713") && DRCBand.Equals("NoDRC"))
                   || (DRCBand.Equals("OneBandDRC") && ((compName.Equals("DRC2_LOWERBAND")) || (compName.Equals("LOWERBAND")))))
                {
                    MessageBox.Show(this.frmParent, "DRC GUI for "+'\"'+ compName +'\"' +" cannot be opened as [DRCBand] property is set to "+'\"'+ DRCBand+ '\"' + "." + Environment.NewLine + "Close this message and click in the empty space on the Main GUI for additional commands in Properties Pane where you can change this feature." ,
                        "Notification",
                        MessageBoxButtons.OK, MessageBoxIcon.Information
                    );
                    return;
                }
                frmMain = new frmMDRCSlider(compName, propAcc);
                // ShowDialog blocks until the slider form closes, with the host form as its owner.
                frmMain.ShowDialog(this.frmParent);               
            }
            catch (Exception)
            {
                MessageBox.Show("Invalid Value entered");
                                              
            }
        }



        #endregion
    }
}
