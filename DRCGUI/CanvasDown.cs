/*
 * Renders a fixed chart into an off-screen bitmap: a frame spanning x from -140 to 20 and y from
 * -40 to 40 in chart units, with dashed and solid grid lines, numeric labels, the captions "Input
 * dB" and "Output dB", a vertical threshold marker and a two-segment blue line. Initialize stores
 * the geometry and the three points, then calls PrepareDCWithZoom, which sizes the bitmap and
 * draws everything in one pass through DrawGrid and PlotDownGraph. Every chart coordinate goes
 * through TexasToIndiaWithZoom, which needs nTexanWidth to already hold its zoomed value. DrawGrid
 * must run before PlotDownGraph because it sets rcGraph, which the plot clips to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DRCGUI
{
    public class CanvasDown
    {
        /// <summary>
        /// Offset and scale inputs for TexasToIndiaWithZoom; nGridSpacing is used there only as a
        /// shift, while the grid lines themselves are fixed 25 units apart.
        /// </summary>
        public int nGridSpacing;
        /// <summary>
        /// Blank border in bitmap pixels, added after zooming, so nZoom does not scale it.
        /// </summary>
        public int nMargin;
        /// <summary>
        /// Holds the width in chart units until PrepareDCWithZoom runs; afterwards it holds the
        /// zoomed width, which TexasToIndiaWithZoom divides back by nZoom.
        /// </summary>
        public int nTexanWidth;
        public int nTexanHeight;
        /// <summary>
        /// Pixels per chart unit; must be nonzero, since both conversion methods divide by it.
        /// </summary>
        public int nZoom;
        /// <summary>
        /// Pixel gaps between the frame and its labels: xTextSpacing left of the y labels and
        /// beside the rotated caption, yTextSpacing below the x labels.
        /// </summary>
        public int xTextSpacing;
        public int yTextSpacing;

        /// <summary>
        /// ptThresh1 gives the x of the threshold marker and the joint of the plotted line;
        /// ptTexStart and ptTexEnd give the line's two ends.
        /// </summary>
        Point ptThresh1;
        Point ptTexStart;
        Point ptTexEnd;
        /// <summary>
        /// Off-screen bitmap and its Graphics, both created by PrepareDCWithZoom; every drawing
        /// method here paints into dcMem.
        /// </summary>
        public Bitmap map;
        public Graphics dcMem;
        public DownGraphFrm pThisForm2;
        /// <summary>
        /// rcCanvas covers the whole bitmap; rcGraph is the frame in bitmap pixels, set by
        /// DrawGrid.
        /// </summary>
        public Rectangle rcCanvas;
        public Rectangle rcGraph;
        public int nFontSize;

        public void Initialize(Object pthisTmp, int nGridSpacingTmp, int nMarginTmp, int nTexanWidthTmp, int nTexanHeightTmp,
             int nZoomDown, Point ptThresh1Tmp, int xTextSpacingTmp, int yTextSpacingTmp, Point ptStartTmp, Point ptEndTmp)
        {
            // The cast throws InvalidCastException if the object passed in is not a DownGraphFrm.
            pThisForm2 = (DownGraphFrm)pthisTmp;
            nZoom = nZoomDown;
            nTexanWidth = nTexanWidthTmp;
            nTexanHeight = nTexanHeightTmp;
            nGridSpacing = nGridSpacingTmp;
            nMargin = nMarginTmp;
            xTextSpacing = xTextSpacingTmp;
            yTextSpacing = yTextSpacingTmp;

            ptThresh1 = ptThresh1Tmp;

            // Size used for the tick labels in DrawTexts; the two axis captions use a fixed size
            // of 16.
            nFontSize = 14;
            
            ptTexStart = ptStartTmp;
            ptTexEnd = ptEndTmp;

            ///////////////////////////////////////////////////////
            PrepareDCWithZoom();
        }

        /// <summary>
        /// Expects nTexanWidth and nTexanHeight in chart units, and each call multiplies them by
        /// nZoom. Example with width 200, zoom 2 and margin 10: nTmp is 20, the width becomes 400
        /// and then 420, the bitmap is 440 pixels wide, and the width is set back to 400 before
        /// drawing.
        /// </summary>
        public void PrepareDCWithZoom()
        {
            int nTmp = nMargin * 2;
            nTexanWidth *= nZoom;
            nTexanHeight *= nZoom;

            // The margin is added here and removed below, so only the bitmap and rcCanvas grow;
            // the stored sizes end up as the zoomed chart size.
            nTexanWidth += nTmp; 
            nTexanHeight += nTmp; 

            map = new Bitmap(nTexanWidth + nTmp, nTexanHeight + nTmp);
            dcMem = Graphics.FromImage(map);
            // The grid is drawn without anti-aliasing so its lines stay one pixel sharp;
            // PlotDownGraph switches dcMem to high quality for the curve.
            dcMem.SmoothingMode = SmoothingMode.None;
            dcMem.PixelOffsetMode = PixelOffsetMode.None;
            dcMem.Clear(Color.White);
            rcCanvas = new Rectangle(0, 0, nTexanWidth + nTmp, nTexanHeight + nTmp);

            // Must happen before drawing, because TexasToIndiaWithZoom uses nTexanWidth / nZoom as
            // a horizontal offset.
            nTexanWidth -= nTmp;
            nTexanHeight -= nTmp;

            // DrawGrid sets rcGraph, which PlotDownGraph clips to, so this order is required.
            DrawGrid(ref dcMem);
            PlotDownGraph(ref dcMem); 
        }


        /// <summary>
        /// The frame is drawn first and the grid next; the thick center axis, the threshold marker
        /// and the labels come last so they lie on top.
        /// </summary>
        public void DrawGrid(ref Graphics dc)
        {
            DrawLeftAxis(ref dc);
            DrawTopLine(ref dc);
            DrawBottomLine(ref dc);
            DrawRightLine(ref dc);

            Pen DashLinePen = new Pen(Color.Black, 1);
            DashLinePen.DashStyle = DashStyle.Dash;
            float[] DashPattern = { 10, 10 };
            DashLinePen.DashPattern = DashPattern;

            Pen VerLinePen = new Pen(Color.Black, 1);

            Point ptLeft, ptRight;
            ptLeft = new Point(-140, 40);
            ptRight = new Point(20, -40);

            // Because y is flipped, chart point (-140, 40) becomes the top-left pixel and (20,
            // -40) the bottom-right, which gives rcGraph a positive width and height.
            TexasToIndiaWithZoom(ref ptLeft);
            TexasToIndiaWithZoom(ref ptRight);

            rcGraph = new Rectangle(ptLeft.X, ptLeft.Y, 10, 10);
            rcGraph.Width = ptRight.X - ptLeft.X;
            rcGraph.Height = ptRight.Y - ptLeft.Y;

            // Draws three dashed lines at y -25, 0 and 25; DrawCenterAxis later draws over the one
            // at 0.
            for (int y = -25; y <= 25; y += 25)
            {
                Point ptLeftIndia = new Point(-140, y);
                Point ptRightInidia = new Point(20, y);
                TexasToIndiaWithZoom(ref ptLeftIndia);
                TexasToIndiaWithZoom(ref ptRightInidia);
                dc.DrawLine(DashLinePen, ptLeftIndia, ptRightInidia);
            }
            // Draws six solid verticals from x -125 to 0; x -140 and x 20 are the frame edges.
            for (int x = -125; x <= 0; x += 25)
            {
                Point ptTopIndia = new Point(x, 40);
                Point ptBottomIndia = new Point(x, -40);
                TexasToIndiaWithZoom(ref ptTopIndia);
                TexasToIndiaWithZoom(ref ptBottomIndia);
                dc.DrawLine(VerLinePen, ptTopIndia, ptBottomIndia);
            }

            DrawCenterAxis(ref dc);
            DrawThresholds(ref dc);
            DrawTexts(ref dc);
            LabelBottomAxis(ref dc);
            LabelLeftAxis(ref dc);
        }

        public void LabelBottomAxis(ref Graphics dc)
        {
            // (-50, -50) lies 10 units below the frame's bottom edge, so the caption sits under
            // the x labels, with this point as its top-left corner.
            Point bottomAxis = new Point(-50,-50);
            TexasToIndiaWithZoom(ref bottomAxis);


            Font axisFont = new Font("Times New Roman", 16, FontStyle.Regular);
            string axisLabel = "Input dB";
            SizeF labelSize = dc.MeasureString(axisLabel,axisFont);
            Rectangle r1 = new Rectangle(bottomAxis.X,bottomAxis.Y , (int)labelSize.Width + 1, (int)((labelSize.Height + 1)));
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Far;
            dc.DrawString(axisLabel, axisFont, Brushes.Black, r1, sf); 
            
        }

        private void LabelLeftAxis(ref Graphics dc)
        {
            SizeF s;
            Font axisFont = new Font("Times New Roman", 16, FontStyle.Regular);
            // (-155, 25) is 15 units left of the frame, beside the upper half of the y axis.
            Point leftAxisOrigin = new Point(-155,25);
            string axisLabel = "Output dB";
            TexasToIndiaWithZoom(ref leftAxisOrigin);
            s = dc.MeasureString(axisLabel, axisFont);
            RectangleF rec3 = new RectangleF(leftAxisOrigin.X-4, leftAxisOrigin.Y, s.Width, s.Height);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Far;
            // Moves the origin to the caption's center and rotates by 270 degrees so the text
            // reads bottom to top; rec4 is centered on that origin.
            dc.TranslateTransform(rec3.Left + xTextSpacing, (rec3.Top + rec3.Bottom) / 2);
            dc.RotateTransform(270);
            RectangleF rec4 = new RectangleF(-rec3.Width / 2, -rec3.Height / 2, rec3.Width, rec3.Height);
            dc.DrawString(axisLabel, axisFont, Brushes.Black, rec4, sf);
            // Rotating by 90 brings the total to 360, and the negative translate cancels the first
            // one, which restores the transform dcMem had before; the drawing that follows relies
            // on that.
            dc.RotateTransform(90);
            dc.TranslateTransform(-(rec3.Left + xTextSpacing), -(rec3.Top + rec3.Bottom) / 2);
        }

        public void DrawTexts(ref Graphics dc)
        {
            SizeF textSize;
            Font f16 = new Font("Times New Roman", nFontSize, FontStyle.Regular);
            // The label text is taken before conversion, because TexasToIndiaWithZoom overwrites
            // the point in place.
            for (int y = -25; y <= 25; y += 25)
            {
                Point ptLeftIndia = new Point(-140, y);
                string textToPrint = ptLeftIndia.Y.ToString();
                TexasToIndiaWithZoom(ref ptLeftIndia);
                textSize = dc.MeasureString(textToPrint, f16);
                // The rectangle ends xTextSpacing pixels left of the frame, with its top on the
                // grid line's pixel row.
                RectangleF r = new RectangleF(ptLeftIndia.X - textSize.Width - xTextSpacing, ptLeftIndia.Y, textSize.Width, textSize.Height);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Far;
                dc.DrawString(textToPrint, f16, Brushes.Black, r, sf);
            }
            for (int x = -125; x <= 0; x += 25)
            {
                // The x labels hang from the bottom edge (y -40), shifted down by yTextSpacing,
                // with their left edge on the grid line.
                Point ptTopIndia = new Point(x, -40);
                string textToPrint = ptTopIndia.X.ToString();
                TexasToIndiaWithZoom(ref ptTopIndia);
                textSize = dc.MeasureString(textToPrint, f16);
                RectangleF r = new RectangleF(ptTopIndia.X, ptTopIndia.Y + yTextSpacing, textSize.Width, textSize.Height);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Far;
                dc.DrawString(textToPrint, f16, Brushes.Black, r, sf);
            }
        }

        /// <summary>
        /// Draws two blue segments whose height is each point's Y minus its X. Example: start
        /// (-140, -140), threshold (-40, -40) and end (0, -20) give heights 0, 0 and -20, so the
        /// line is flat up to x -40 and then falls to -20 at x 0.
        /// </summary>
        public void PlotDownGraph(ref Graphics dc)
        {
            GraphicsPath gp1 = new GraphicsPath();
            // The anti-aliasing and the clip set here stay on dcMem after return, so anything
            // drawn on it later is smoothed and confined to rcGraph.
            dc.SmoothingMode = SmoothingMode.HighQuality;
            dc.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gp1.AddRectangle(rcGraph);
            dc.SetClip(gp1); 

            Point ptTopLeftIndia = new Point(-140, -40);
            Point ptTopRigthIndia = new Point(20, -40);

            Point ptT = new Point(0, 0);
            Point ptU = new Point(0, 0);

            //TexasIndia
            TexasToIndiaWithZoom(ref ptTopLeftIndia);
            TexasToIndiaWithZoom(ref ptTopRigthIndia);

            Pen GraPen = new Pen(Color.Blue, 2);

            // The first segment always starts at the frame's left edge; ptTexStart.X affects only
            // its height.
            ptT.X = -140;
            ptT.Y = -(ptTexStart.X) + ptTexStart.Y;
            ptU.X = ptThresh1.X;
            ptU.Y = -(ptThresh1.X) + ptThresh1.Y;

            TexasToIndiaWithZoom(ref ptT);
            TexasToIndiaWithZoom(ref ptU);
            dc.DrawLine(GraPen, ptT, ptU);
            //////////////////////////
            ptT = ptU;
            // ptT now holds the first segment's end, so the second segment starts exactly there.
            ptU.X = ptTexEnd.X;
            ptU.Y = -(ptTexEnd.X) + ptTexEnd.Y;

            TexasToIndiaWithZoom(ref ptU);
            dc.DrawLine(GraPen, ptT, ptU);
        }

        /// <summary>
        /// Draws a vertical line at ptThresh1's converted x, running from rcGraph's bottom to its
        /// top; the threshold's Y does not affect it.
        /// </summary>
        public void DrawThresholds(ref Graphics dc)
        {
            Point ptPt;
            Pen pen = new Pen(Color.FromArgb(165, 42, 41), 2);

            ptPt = ptThresh1;
            TexasToIndiaWithZoom(ref ptPt);

            ptPt.Y = rcGraph.Height;

            Point pt1 = new Point(ptPt.X, rcGraph.Bottom);
            ptPt.Y = rcGraph.Top;
            dc.DrawLine(pen, pt1, ptPt);
        }
        public void DrawCenterAxis(ref Graphics dc)
        {
            // A 2-pixel line at y 0, drawn over the dashed grid line at the same height.
            Point ptMiddleLeft = new Point(-140, 0);
            Point ptMiddleRight = new Point(20, 0);
            TexasToIndiaWithZoom(ref ptMiddleLeft);
            TexasToIndiaWithZoom(ref ptMiddleRight);
            Pen pen3 = new Pen(Color.Black, 2);
            dc.DrawLine(pen3, ptMiddleLeft, ptMiddleRight);

        }

        /// <summary>
        /// The left axis uses a 2-pixel pen; the top, bottom and right edges use 1 pixel.
        /// </summary>
        public void DrawLeftAxis(ref Graphics dc)
        {
            Point ptLeftTop = new Point(-140, 40);
            Point ptLeftBottom = new Point(-140, -40);
            TexasToIndiaWithZoom(ref ptLeftTop);
            TexasToIndiaWithZoom(ref ptLeftBottom);
            Pen pen3 = new Pen(Color.Black, 2);
            dc.DrawLine(pen3, ptLeftTop, ptLeftBottom);
        }

        public void DrawTopLine(ref Graphics dc)
        {
            Point ptLeftTop = new Point(-140, 40);
            Point ptRightTop = new Point(20, 40);
            TexasToIndiaWithZoom(ref ptLeftTop);
            TexasToIndiaWithZoom(ref ptRightTop);
            Pen pen3 = new Pen(Color.Black, 1);
            dc.DrawLine(pen3, ptLeftTop, ptRightTop);
        }

        public void DrawBottomLine(ref Graphics dc)
        {
            Point ptLeftBottom = new Point(-140, -40);
            Point ptRightBottom = new Point(20, -40);
            TexasToIndiaWithZoom(ref ptLeftBottom);
            TexasToIndiaWithZoom(ref ptRightBottom);
            Pen pen3 = new Pen(Color.Black, 1);
            dc.DrawLine(pen3, ptLeftBottom, ptRightBottom);
        }

        public void DrawRightLine(ref Graphics dc)
        {
            Point ptRightTop = new Point(20, 40);
            Point ptRightBottom = new Point(20, -40);
            TexasToIndiaWithZoom(ref ptRightTop);
            TexasToIndiaWithZoom(ref ptRightBottom);
            Pen pen3 = new Pen(Color.Black, 1);
            dc.DrawLine(pen3, ptRightTop, ptRightBottom);
        }

        /// <summary>
        /// Maps a chart point to bitmap pixels in place: shifts x by nTexanWidth / nZoom -
        /// nGridSpacing, flips y and shifts it by 2 * nGridSpacing, scales by nZoom, then adds the
        /// margin. Example with zoomed width 400, zoom 2, grid spacing 40 and margin 10: (-140, 40)
        /// gives x (-140 + 160) * 2 + 10 = 50 and y (-40 + 80) * 2 + 10 = 90.
        /// </summary>
        public void TexasToIndiaWithZoom(ref Point point)
        {
            point.X = point.X + (nTexanWidth / nZoom - nGridSpacing);
            point.Y = -point.Y + (2 * nGridSpacing);
            point.X *= nZoom;
            point.Y *= nZoom;
            point.X += nMargin;
            point.Y += nMargin;
        }

        /// <summary>
        /// Undoes TexasToIndiaWithZoom in reverse order; the integer division by nZoom drops
        /// remainders, so pixels between zoom steps map to the same chart point.
        /// </summary>
        public void IndiaToTexasWithZoom(ref Point point)
        {
            point.X -= nMargin;
            point.Y -= nMargin;
            point.X /= nZoom;
            point.Y /= nZoom;
            point.X -= (nTexanWidth / nZoom - nGridSpacing);
            point.Y = -point.Y + (2 * nGridSpacing);
        }
    }
}
