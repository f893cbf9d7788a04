/*
 * Draws a fixed chart into an off-screen bitmap: a plot spanning chart values -140 to 20 on both
 * axes, with axes, borders, grid lines every 25 units, a diagonal line and labels. Initialize
 * stores the layout settings and calls PrepareDCWithZoom, which scales the sizes by the zoom,
 * creates map and dcMem, and renders everything through DrawGrid1. Every drawing step converts
 * chart coordinates (Y up) into bitmap pixels (Y down) with TexasToIndiaWithZoom, and the
 * IndiaToTexasWithZoom overloads invert that mapping. The conversions read nTexanWidth as
 * PrepareDCWithZoom leaves it, so they depend on that call having run.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DRCGUI
{
       internal class Canvas
       {
              
               /// <summary>
               /// Pen width of the two axes; it is set to 2 in Initialize, so it is 0 until then.
               /// </summary>
               public int AXIS_THICKNESS;
            public int nZoom;
            /// <summary>
            /// Starts as the unzoomed plot width and is multiplied by nZoom in place by
            /// PrepareDCWithZoom; the conversions divide it by nZoom to get the unzoomed width
            /// back.
            /// </summary>
            public int nTexanWidth;
            /// <summary>
            /// After PrepareDCWithZoom this holds the zoomed height plus 2 * nMargin, unlike
            /// nTexanWidth, which has the margin removed again.
            /// </summary>
            public int nTexanHeight;
            public int nGridSpacing ;
            public int nMargin;
            /// <summary>
            /// Set by casting Initialize's first argument, so any other type throws
            /// InvalidCastException there.
            /// </summary>
            public CRightPannel pthis; 
            public Bitmap map;
            public Graphics dcMem;
            public int xTextSpacing;
            public int yTextSpacing;
            public Rectangle rcCanvas;
            public int nFontSize ;
            /// <summary>
            /// All fields must be stored before PrepareDCWithZoom runs, since it reads them and
            /// draws the whole chart at once; nFontSize is fixed at 14 here.
            /// </summary>
            public void Initialize(object pThisTmp, int nGridSpacingTmp, int nMarginTmp, int nTexanWidthTmp, int nTexanHeightTmp, int nZoomTmp, int xTextSpacingTmp, int yTextSpacingTmp) 
            {
                   pthis = (CRightPannel)pThisTmp;
                   nZoom = nZoomTmp ;
                   nTexanWidth = nTexanWidthTmp ;
                   nTexanHeight = nTexanHeightTmp ;
                   nGridSpacing = nGridSpacingTmp ;
                   nMargin = nMarginTmp ;
                   xTextSpacing = xTextSpacingTmp;
                   yTextSpacing = yTextSpacingTmp;
                   nFontSize = 14;
                   AXIS_THICKNESS = 2;
                   PrepareDCWithZoom();
            }
               /// <summary>
               /// Writes -140 for both axes at the lower-left corner: the Y label above and left of
               /// the corner, the X label just below it.
               /// </summary>
               private void DrawMaxTexts(Graphics dc) 
               {
                       SizeF sztxt;


                       Font fnt = new Font("Times New Roman", (float)(nFontSize), FontStyle.Regular);
                       //drawing maxheight
                       Point p1 = new Point(-140, -140);
                       // The text is read before conversion because TexasToIndiaWithZoom
                       // overwrites the point with pixel coordinates.
                       string s1 = p1.Y.ToString();
                       TexasToIndiaWithZoom(ref p1);
                       sztxt = dc.MeasureString(s1, fnt);

                       RectangleF rc = new RectangleF(p1.X - sztxt.Width - xTextSpacing - 1, p1.Y - sztxt.Height - 1, 0, 0);
                       rc.Width = sztxt.Width;
                       rc.Height = sztxt.Height;

                       StringFormat sf = new StringFormat();
                       sf.Alignment = StringAlignment.Far;
                       dc.DrawString(s1, fnt, Brushes.Black, rc, sf);

                       //drawing maxwidth
                       Point p2 = new Point(-140, -140);
                       s1 = p2.X.ToString();
                       TexasToIndiaWithZoom(ref p2);
                       sztxt = dc.MeasureString(s1, fnt);

                       rc = new RectangleF(p2.X + 2, p2.Y + yTextSpacing, 0, 0);
                       rc.Width = sztxt.Width;
                       rc.Height = yTextSpacing + sztxt.Height;

                       sf = new StringFormat();
                       sf.Alignment = StringAlignment.Far;
                       dc.DrawString(s1, fnt, Brushes.Black, rc, sf);
               }
            /// <summary>
            /// Writes 20 as the top Y label beside the left axis and the rightmost X label below
            /// the bottom axis.
            /// </summary>
            private void DrawMinTexts(Graphics dc) 
            {
                   SizeF sztxt;

                   Font fnt = new Font("Times New Roman", (float)(nFontSize), FontStyle.Regular);
                   //drawing min height
                   Point p1 = new Point(-140, 20);
                   string s1 = p1.Y.ToString();
                   TexasToIndiaWithZoom(ref p1);
                   sztxt = dc.MeasureString(s1, fnt);

                   RectangleF rc = new RectangleF(p1.X - sztxt.Width - xTextSpacing, p1.Y - 1, 0, 0);
                   rc.Width = sztxt.Width;
                   rc.Height = sztxt.Height;

                   StringFormat sf = new StringFormat();
                   sf.Alignment = StringAlignment.Far;
                   dc.DrawString(s1, fnt, Brushes.Black, rc, sf);

                   //drawing minwidth
                   Point p2 = new Point(20, -140);
                   s1 = p2.X.ToString();
                   TexasToIndiaWithZoom(ref p2);
                   sztxt = dc.MeasureString(s1, fnt);

                   rc = new RectangleF((float)(p2.X + 2), (float)(p2.Y + yTextSpacing), 0, 0);
                   rc.Width = sztxt.Width;
                   rc.Height = sztxt.Height;

                   sf = new StringFormat();
                   sf.Alignment = StringAlignment.Far;
                   dc.DrawString(s1, fnt, Brushes.Black, rc, sf);
            }
            /// <summary>
            /// Draws "Output dB" reading bottom to top, centred on chart Y 0 and 15 units left of
            /// the left axis.
            /// </summary>
            private void LabelLeftAxis(Graphics dc) 
            {
                   SizeF sztxt;
                   Font fnt = new Font("Times New Roman", (float)(16), FontStyle.Regular);
                   Point p = new Point(-140 -15, 0);
                   string s = "Output dB";
                   TexasToIndiaWithZoom(ref p);
                   sztxt = dc.MeasureString(s,fnt);
                   
                   RectangleF rc = new RectangleF((float)(p.X-4), p.Y, sztxt.Width, sztxt.Height);
                   
                   StringFormat sf = new StringFormat();
                   sf.Alignment = StringAlignment.Far;
                   // Moves the origin to the label's centre so the rotation turns the text about
                   // its middle; rc2 is centred on that origin.
                   dc.TranslateTransform(rc.Left + xTextSpacing, (rc.Top + rc.Bottom) / 2);
                   dc.RotateTransform(270);
                   RectangleF rc2 = new RectangleF(-(rc.Width / 2), -(rc.Height / 2), rc.Width, rc.Height);
                   dc.DrawString(s, fnt, Brushes.Black, rc2, sf);
                   // Rotating 90 more makes 360 in total, and the reverse translate then restores
                   // the transform, so later drawing on dc is not rotated or shifted.
                   dc.RotateTransform(90);
                   dc.TranslateTransform(-(rc.Left + xTextSpacing), -((rc.Top + rc.Bottom) / 2));
            }
            /// <summary>
            /// Places "Input dB" 8 units below the bottom axis, then lower again by yTextSpacing
            /// plus one text height, beneath the numeric X labels.
            /// </summary>
            public void LabelBottomAxis(Graphics dc) 
            {
                   SizeF sztxt;
                   Point p = new Point(-140 + 2, - 140 -8);
                   Font fnt = new Font("Times New Roman", (float)(16), FontStyle.Regular);
                   string s = "Input dB";
                   TexasToIndiaWithZoom(ref p);
                   sztxt = dc.MeasureString(s, fnt);

                   Rectangle rc = new Rectangle(p.X + 2, p.Y + yTextSpacing + (int)sztxt.Height, 0, 0);
                   rc.Width = (int)sztxt.Width + 2;
                   rc.Height = yTextSpacing + (int)sztxt.Height;

                   StringFormat sf = new StringFormat();
                   sf.Alignment = StringAlignment.Far;
                   dc.DrawString(s, fnt, Brushes.Black, rc, sf);
               
            }
            /// <summary>
            /// Expects unzoomed sizes, because it scales them in place. Example: width 160, zoom 2,
            /// margin 10 gives m = 20, width 320 then 340, a 360-pixel bitmap, rcCanvas 340 wide,
            /// and nTexanWidth finally 320.
            /// </summary>
            public void PrepareDCWithZoom() 
            {
                   int m = nMargin * 2;

                   //scale the width and height acording to zoom factor
                   nTexanWidth = nTexanWidth * nZoom;
                   nTexanHeight = nTexanHeight * nZoom;
                   // resize the canvas region so that cursor can not be move out of the canvas for extremy values of Power
                   nTexanWidth = nTexanWidth + m;
                   nTexanHeight = nTexanHeight + m;
                   map = new Bitmap(nTexanWidth + m, nTexanHeight + m);
                   dcMem = Graphics.FromImage(map);
                   dcMem.Clear(Color.White);
                   rcCanvas = new Rectangle(0, 0, nTexanWidth, nTexanHeight);
                   /* substract the margin space to resize to canvase for canvase for maximum texas power
                      ex. texasPower = 200, the chart will not be visible, because canvaseWidth = tehxaspower + margin. */
                   nTexanWidth = nTexanWidth - m;
                   DrawGrid1(ref dcMem);
            }
            /// <summary>
            /// Shifts X so that chart value nGridSpacing minus the unzoomed width lands at 0, flips
            /// Y, then zooms and adds the margin. With width 160, spacing 20, zoom 2 and margin 10,
            /// X -140 becomes 10, X 20 becomes 330, Y 20 becomes 10 and Y -140 becomes 330.
            /// </summary>
            public void TexasToIndiaWithZoom(ref Point point) 
            {
                   point.X = (point.X + ((nTexanWidth / nZoom) - nGridSpacing));
                   point.Y = -(point.Y) + nGridSpacing;
                   point.X *= nZoom;
                   point.Y *= nZoom;
                   point.X += nMargin;
                   point.Y += nMargin;
            }
            /// <summary>
            /// Reverses TexasToIndiaWithZoom's steps in reverse order. The integer division
            /// truncates, so with the numbers above pixel 331 gives (331 - 10) / 2 = 160, which is
            /// X 20, the same result as pixel 330.
            /// </summary>
            public void IndiaToTexasWithZoom(ref Point point) 
            {
                   point.X -= nMargin;
                   point.Y -= nMargin;
                   point.X /= nZoom;
                   point.Y /= nZoom;
                   point.X = point.X - ((nTexanWidth / nZoom) - nGridSpacing);              
                   point.Y = -point.Y + nGridSpacing;
            }
            /// <summary>
            /// Same inverse with fractional results, though nTexanWidth / nZoom is still integer
            /// division; it then applies a linear map through (20, 200) and (-140, -1400) and
            /// divides by 10.
            /// </summary>
            public void IndiaToTexasWithZoom(ref double  X, ref double Y) 
            {
                   X -= nMargin;
                   Y -= nMargin;

                   X /= nZoom;
                   Y /= nZoom;

                   X = X - ((nTexanWidth / nZoom) - nGridSpacing);
                   Y = -Y + nGridSpacing;

                   double x1 = 20;
                   double x2 = 200;

                   double y1 = -140;
                   double y2 = -1400;

                   // fctr = (-1400 - 200) / (-140 - 20) = 10 and constant = 200 - 10 * 20 = 0, so
                   // Y -140 becomes -1400 and then -140 again.
                   double fctr = (y2 - x2) / (y1 - x1);
                   double constant = x2 - fctr * x1;

                   Y = fctr * Y + constant;
                   Y /= 10;

                   X = fctr * X + constant;
                   X /= 10;
            }
            /// <summary>
            /// The axis at chart X -140 runs from Y 25 to -155, overhanging the top border at 20
            /// and the bottom axis at -140.
            /// </summary>
            public void DrawleftAxis(ref Graphics dc)   
            {
                   Point p_top = new Point(-140, +25);
                   Point p_bottom = new Point(-140, -155);
                   Pen pen = new Pen(Color.Black, AXIS_THICKNESS);
                   TexasToIndiaWithZoom(ref p_top);
                   TexasToIndiaWithZoom(ref p_bottom);
                   dc.DrawLine(pen, p_top, p_bottom);

                  
            }
          
               public void DarwBottomAxis(ref Graphics dc)   
            {
                   Point p_right = new Point(25, - 140);
                   Point p_left = new Point(-155, -140);
                   Pen pen = new Pen(Color.Black, AXIS_THICKNESS);
                   TexasToIndiaWithZoom(ref p_right);
                   TexasToIndiaWithZoom(ref p_left);
                   dc.DrawLine(pen, p_right, p_left);

                  
            }
               /// <summary>
               /// Unlike the axes, this border at chart X 20 spans only the plot height, with a
               /// 1-pixel pen.
               /// </summary>
               public void DarwRightMargin(ref Graphics dc)   
            {
                   Point p_top= new Point(20, 20);
                   Point p_bottom = new Point(20, -140);
                   Pen pen = new Pen(Color.Black, 1);
                   TexasToIndiaWithZoom(ref p_top);
                   TexasToIndiaWithZoom(ref p_bottom);
                   dc.DrawLine(pen, p_top, p_bottom);
            }
               public void DarwTopMargin(ref Graphics dc)   
            {
                   Point p_right = new Point(20, 20);
                   Point p_left = new Point(-140, 20);
                   Pen pen = new Pen(Color.Black, 1);
                   TexasToIndiaWithZoom(ref p_right);
                   TexasToIndiaWithZoom(ref p_left);
                   dc.DrawLine(pen, p_right, p_left);
            }
            /// <summary>
            /// The order decides what covers what: the diagonal goes first so the axes and grid are
            /// drawn over it, and the labels go last.
            /// </summary>
            public void DrawGrid1(ref Graphics dc) 
            {
                   DrawSaturationLine(dc);
                   DrawleftAxis(ref dc);
                   DarwBottomAxis(ref dc);
                   DarwRightMargin(ref dc);
                   DarwTopMargin(ref dc);


                   Pen pen1 = new Pen(Color.Black, 1);
                   pen1.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                   // Dash and gap lengths are multiples of the pen width, so with width 1 this
                   // gives 10 pixels on and 10 off.
                   float[] dashArray = new float[2] { 10, 10 };
                   pen1.DashPattern = dashArray;

                   Pen pen2 = new Pen(Color.Black, 1);
                   // i takes -125, -100, -75, -50, -25 and 0, giving six dashed horizontal and six
                   // solid vertical lines; -140 and 20 are covered by the axes and borders.
                   for (int i = -125; i <= 0; i += 25) 
                   {
                          Point l1 = new Point(-140, i);
                          Point l2 = new Point(20, i);

                          TexasToIndiaWithZoom(ref l1);
                          TexasToIndiaWithZoom(ref l2);
                          dc.DrawLine(pen1, l1, l2);

                          l1 = new Point(i, 20);
                          l2 = new Point(i, -140);
                          TexasToIndiaWithZoom(ref l1);
                          TexasToIndiaWithZoom(ref l2);
                          dc.DrawLine(pen2, l1, l2);
                   }
                   DrawTexts(dc);
            }
            /// <summary>
            /// A very pale grey line of slope 1 from chart (-139, -115) to (-5, 19), one unit
            /// inside the left axis and the top border.
            /// </summary>
            private void DrawSaturationLine(Graphics dc)
            {
                   Point l1 = new Point(-139, -115);
                   Point l2 = new Point(-5, 19);
                   TexasToIndiaWithZoom(ref l1);
                   TexasToIndiaWithZoom(ref l2);

                   Brush brush = new SolidBrush(Color.FromArgb(247, 247, 247));
                   Pen pen = new Pen(brush, 1);
                   dc.DrawLine(pen, l1, l2);
            }
            /// <summary>
            /// Uses the same i steps as DrawGrid1, so each grid line gets its chart value, and then
            /// adds the end labels and the left axis title.
            /// </summary>
            private void DrawTexts(Graphics dc) 
            {
                   SizeF sztxt;

                   Font fnt = new Font("Times New Roman", (float)(nFontSize), FontStyle.Regular);
                   for (int i = -125; i <= 0; i += 25)
                   {
                          Point p1 = new Point(-140, i);
                          string s1 = p1.Y.ToString();
                          TexasToIndiaWithZoom(ref p1);
                          sztxt = dc.MeasureString(s1, fnt);

                          // Each Y label is right-aligned in a box ending xTextSpacing left of the
                          // axis, with its top on the grid line.
                          RectangleF rc = new RectangleF();
                          rc.X = p1.X - sztxt.Width - xTextSpacing;
                          rc.Y = p1.Y;
                          rc.Width = sztxt.Width;
                          rc.Height = sztxt.Height;

                          StringFormat sf = new StringFormat();
                          sf.Alignment = StringAlignment.Far;
                          dc.DrawString(s1, fnt, Brushes.Black, rc, sf);

                          Point p2 = new Point(i, -140);
                          s1 = p2.X.ToString();
                          TexasToIndiaWithZoom(ref p2);
                          sztxt = dc.MeasureString(s1, fnt);

                          // The rectangle and StringFormat are reused for the X label, which sits
                          // at the grid line's X and yTextSpacing below the bottom axis.
                          rc.X = p2.X;
                          rc.Y = p2.Y + yTextSpacing;
                          rc.Width = sztxt.Width;
                          rc.Height = sztxt.Height;

                          dc.DrawString(s1, fnt, Brushes.Black, rc, sf);
                   }
                   DrawMaxTexts(dc);
                   DrawMinTexts(dc);
                   LabelLeftAxis(dc);
            }
        }
}
