using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Diagram view with a light blue line grid, both rulers shown, and a lime green selection
    /// outline.
    /// </summary>
    public class JaltetroView : Syncfusion.Windows.Forms.Diagram.View
    {
        // Constructors

        public JaltetroView()
        {
            
            Grid.GridStyle = GridStyle.Line;
            Grid.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            Grid.Color = Color.LightBlue;

            HorizontalRuler.Visible = true;
            VerticalRuler.Visible = true;
            
            // update grid sizing be set to current global from the main project
            if (Jaltetro.mainForm != null)
            {
                Grid.HorizontalSpacing = Jaltetro.mainForm.GridSize;
                Grid.VerticalSpacing = Jaltetro.mainForm.GridSize;
            }

        }

        //--------------------------------------------------------------------
        // Bug Id : SDOCM00095382 : Symbol get selected even after deleting from project
        // Comments : This function is overridden to disable selection outline for a node 
        // that is just removed from the model
        //--------------------------------------------------------------------
        protected override bool DrawSelectOutline(Graphics grfx, INode node, bool isAnchor)
        {   
            if (node == null)
            {
                return false;
            }

            //--------------------------------------------------------------------
            // Check if the underlying model contains the specified node
            //-------------------------------------------------------------------- 
            if (!this.Model.Nodes.Contains(node))
            {
                return false;
            }

            IBounds2DF bounds = node as IBounds2DF;

            // Nodes without bounds cannot be outlined and report false.
            if (bounds == null)
            {
                return false;
            }

            RectangleF rectf = bounds.Bounds;

            // call ViewToDevice and WorldToView to get the coordinate based on the diagram
            System.Drawing.Rectangle rect = ViewToDevice(WorldToView(rectf));
            Pen myPen = new Pen(Color.LimeGreen, 3);
            // Draw a line around the object.
            grfx.DrawRectangle(myPen, rect);
            // The pen is created on every call and disposed here to release the GDI handle.
            myPen.Dispose();
            
            return true;
        }
    }
}
