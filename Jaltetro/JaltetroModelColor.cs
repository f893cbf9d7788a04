/*
 * Holds a model's edit-mode and run-mode colours for display through JaltetroModelColorConverter,
 * mirroring the edit-mode colour into the model's background style.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CalteZa.Jaltetro
{
    [Serializable]
    [TypeConverter(typeof(JaltetroModelColorConverter))]
    public class JaltetroModelColor
    {
	    private Color editMode;
	    private Color runMode;
        private JaltetroModel model;

        public JaltetroModelColor(JaltetroModel m)
	    {
            model = m;
            editMode = Color.White;
            runMode = Color.PowderBlue;
	    }

	    public Color EditMode
	    {
            get 
            {
                // With no background style, the getter reports Transparent whatever edit colour is
                // stored.
                if (model.BackgroundStyle == null)
                    return Color.Transparent;
                else
                    return editMode;
            }

            set
            {
                // The setter writes the background style before the field, so it expects
                // BackgroundStyle to be non-null.
                model.BackgroundStyle.Color = value;
                editMode = value;
            }
	    }
        
        public Color RunMode
	    {
		    get
		    {
			    return runMode;
		    }

		    set
		    {
			    runMode = value;
		    }
	    }
    }
}
