/*
 * Decides whether a typed character may enter a numeric text box, and switches off the file and
 * apply buttons when a flag is set. ValidationTextBox checks one key against the box's current
 * text. disableDrawGraphButton reads allFilterDisableFlag, a field the form shares with its other
 * methods.
 */
using System;
using System.Windows.Forms;
using System.Numerics;
using Syncfusion.Windows.Chart;
using Syncfusion.Windows.Forms;
using IPopUp;
using IPropertyAccess;




namespace BiQuad
{
    public partial class BiQuadMainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true only for backspace, a digit, a first '.' or, when negativeAllow is true, a
        /// first '-'. Any other character matches no case in the switch and leaves value false. str
        /// is read but never changed here. Example: c is '.' and str is "1.5", so the method
        /// returns false.
        /// </summary>
        public bool ValidationTextBox(char c, ref string str, bool negativeAllow)
        {

            bool value = false;
            if (c == (char)(Keys.Back)) // if it is backspace
            {
                value = true;

            }
            else
            {
                switch ((char)c)
                {
                    case '1':
                        value = true;
                        break;
                    case '2':
                        value = true;
                        break;
                    case '3':
                        value = true;
                        break;
                    case '4':
                        value = true;
                        break;
                    case '5':
                        value = true;
                        break;
                    case '6':
                        value = true;
                        break;
                    case '7':
                        value = true;
                        break;
                    case '8':
                        value = true;
                        break;
                    case '9':
                        value = true;
                        break;
                    case '0':
                        value = true;
                        break;
                    case '.':
                        // Only one decimal point is allowed, judged from the text already in the
                        // box.
                        if (str.Contains("."))
                        {
                            value = false;
                        }
                        else
                        {
                            value = true;
                        }
                        break;
                    case '-':

                        if (!negativeAllow)
                        {
                            value = false;
                        }
                        else
                        {
                            // A second minus is refused, because a '-' anywhere in str already
                            // blocks it.
                            if (str.Contains("-"))
                            {
                                value = false;
                            }
                            else
                            {
                                value = true;
                            }
                        }
                        break;
                }

            }
            if (value)
            {
                return true;
            }
            return false;
        }

        private void disableDrawGraphButton()
        {
            // When the flag is false the buttons keep whatever state they already have, and
            // nothing is re-enabled here.
            if (allFilterDisableFlag)
            {
                btnFileSave.Enabled = false;
                btnFileLoadData.Enabled = false;
                btnBiQuadApply.Enabled = false;
            }
        }
    }

}
