/*
 * Draws the threshold marker for the graph in a CRightPannel and lets the user drag it. The marker
 * is a brown vertical line at the control point's x, with blue dimension arrows and labels below
 * the graph and to its right. Each drawing and drag method reads the graph, canvas, margins and
 * control point from the parent window at call time, so Initialize must run first to set
 * pParentWnd. A drag is started by DetectThreshholdMovement, carried on by MoveThreshholds calls
 * and ended by ReleaseThreasholdMovement, with nTheGreenLine as the shared flag.
 */
using System;
using System.Drawing ;
using System.Windows.Forms;



namespace DRCGUI
{
	internal class CThreshhold
	{
		// Member variables ///////////

		public CRightPannel pParentWnd;
		public CDRCGraph	pDRCGraph;
		public Canvas  pCanvas;

		/// <summary>
		/// Set to 1 while a drag is active; only DetectThreshholdMovement sets it and only
		/// ReleaseThreasholdMovement clears it.
		/// </summary>
		public int nTheGreenLine;
		public int nFontSize;
		//////////////////////////////

		public void Initialize(object pParentTmp, ref CDRCGraph pDRCGraphTmp, ref Canvas pCanvasTmp)
		{
			pParentWnd = (CRightPannel) pParentTmp;
			pDRCGraph = pDRCGraphTmp;
			pCanvas = pCanvasTmp;
			nFontSize = 13;
		}

		/// <summary>
		/// Only the X of the converted control point matters; the line spans rcContainer from
		/// bottom to top.
		/// </summary>
		public void DrawThreshholdLines(Graphics dc)
		{
			CDRCGraph graph = pParentWnd.m_Graph;
			Canvas cnv      = pParentWnd.cnv;
			int xMargin = pParentWnd.xMargin;
			Pen pen = new Pen(System.Drawing.Color.Brown, cnv.AXIS_THICKNESS);
			Point ptFrom, pt; 
			pt = pParentWnd.controlPoint1Location;
			cnv.TexasToIndiaWithZoom(ref pt);
			pt.X += xMargin;
			pt.Y =  graph.rcContainer.Bottom;
			ptFrom = new Point(pt.X, pt.Y);
			pt.Y = graph.rcContainer.Top;
			dc.DrawLine(pen, ptFrom, pt);
		}

		public void DetectThreshholdMovement(Point point)
		{
			Graphics dc = pParentWnd.CreateGraphics();
			// A drag starts only when the graph reports a green pixel under the press point.
			if(pParentWnd.m_Graph.isGreenPixel(dc, point) == 1)
			{
				nTheGreenLine = 1;
			}
			dc.Dispose();
		}

		// returns 1 if the contorl points moves, 0 if it doesnt move
		public int MoveThreshholds(Point point)
		{		
			// Member variables ///////////
			Point controlPoint1Location = pParentWnd.controlPoint1Location;
			CDRCGraph graph = pParentWnd.m_Graph;
			Canvas cnv      = pParentWnd.cnv;
			int xMargin 	= pParentWnd.xMargin;
			int yMargin 	= pParentWnd.yMargin;
			double dOffset1   = pParentWnd.dOffset1;
			//////////////////////////////

			if(nTheGreenLine == 1)
			{
				if(graph.rcContainer.Contains(point)) 
				{
					// Now draw the mmoving point
					Point pt = new Point();
					// Removes the x margin and converts back to model coordinates. Y is then
					// forced to X plus dOffset1, so the point stays on the offset line; for
					// example X 40 with dOffset1 -10 gives Y 30.
					pt.X = point.X - xMargin;
					pt.Y = point.Y;
					cnv.IndiaToTexasWithZoom(ref pt);
					pt.Y = (int)(pt.X + dOffset1);
					controlPoint1Location = pt;
					// The candidate is converted back to window coordinates with both margins. The
					// parent's point is updated and the graph reinitialised only when it stays
					// inside rcContainer. The method still returns 1 when the point is rejected.
					cnv.TexasToIndiaWithZoom(ref pt);
					pt.X +=	xMargin;
					pt.Y +=	yMargin;
					if(graph.rcContainer.Contains(pt))
					{
						pParentWnd.controlPoint1Location = controlPoint1Location;
						pParentWnd.dOffset1 = dOffset1;
						pParentWnd.ReInitGraph(0, 0);
					}
					Graphics dc = pParentWnd.CreateGraphics();
					// Whites out the area one canvas width to the right of the canvas.
					Rectangle rc = cnv.rcCanvas;
					rc.Offset(rc.Width, 0);
					dc.FillRectangle(Brushes.White, rc);
					dc.Dispose();
					return 1;
				}
			}
			return 0;
		}

		public void ReleaseThreasholdMovement()
		{
			nTheGreenLine = 0;
		}


		// Subroutines   ////////

		private void DrawLeftArrow(Graphics dc, Point pt, Color clr)
		{
			Pen pen = new Pen(clr, 4);
			pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;		
			dc.DrawLine(pen, pt.X, pt.Y, (float)(pt.X + pen.Width), pt.Y);
		}

		private void DrawRightArrow(Graphics dc, Point pt, Color clr)
		{
			Pen pen = new Pen(clr, 4);
			pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;		
			dc.DrawLine(pen, (float)(pt.X  - pen.Width), pt.Y, pt.X, pt.Y);
		}

		private void DrawTopArrow(Graphics dc, Point pt, Color clr)
		{
			Pen pen = new Pen(clr, 4);
			pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;		
			dc.DrawLine(pen, pt.X, pt.Y, pt.X, pt.Y + 4);

		}
		private void DrawBottomArrow(Graphics dc, Point pt, Color clr)
		{
			Pen pen = new Pen(clr, 4);
			pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;		
			dc.DrawLine(pen, pt.X, pt.Y - 4, pt.X, pt.Y);
		}


		public void DrawThreshholdArrowAndText(Graphics dc)
		{	
			////////////////////////
			Point controlPoint1Location = pParentWnd.controlPoint1Location;
			CDRCGraph graph = pParentWnd.m_Graph;
			Canvas cnv      = pParentWnd.cnv;
			int xMargin 	= pParentWnd.xMargin;
			int yOffset		= pParentWnd.nXTextOffset;
			/////////////////////////
		
			int xLine;
			string str = "_175";    //just to find the height of text
			SizeF size;
			Font font = new Font("Times New Roman", nFontSize, FontStyle.Regular);
			size = dc.MeasureString(str, font);

			// The dimension line sits below the graph by one text height plus the parent's
			// nXTextOffset.
			xLine = (int) size.Height + yOffset;

			Point pt1 = new Point(20, -140);
			Point pt, pt2;
			Pen pen = new Pen(Color.FromArgb(0, 0, 250), 2);
			Pen penTrans = new Pen(Color.FromArgb(0, 0, 250), 1);

			Point wndTextPoint = new Point();

			pt = controlPoint1Location;
			cnv.TexasToIndiaWithZoom(ref pt);
			cnv.TexasToIndiaWithZoom(ref pt1);
			pt1.X += xMargin;
			// Y is overridden, so only the converted X of (20, -140) is used as the line's left
			// end.
			pt1.Y = graph.rcContainer.Bottom + xLine;
			pt.X  += xMargin;
			pt.Y =  graph.rcContainer.Bottom + xLine;
			dc.DrawLine(pen, pt1, pt);
			
			wndTextPoint.X = pt.X;
			string str1 = "Threshold 1";  
			wndTextPoint.Y = pt1.Y + 4;
			SizeF size1;
			Brush brush = new SolidBrush(Color.FromArgb(0, 0, 250));
			dc.DrawString(str1, font, brush, wndTextPoint.X + 4, wndTextPoint.Y);

		
			str1 = "T2";  
			size1 = dc.MeasureString(str1, pParentWnd.Font);
			wndTextPoint = pt;
			wndTextPoint.Y = wndTextPoint.Y - xLine;
			
			DrawRightArrow(dc, pt1, Color.FromArgb(0, 0, 250));			

			// Extension lines run from the graph bottom to 10 pixels below the dimension line,
			// first at the threshold end and then at the left end.
			pt2 = pt;
			pt2.Y = graph.rcContainer.Bottom ;
			Point pt3 = pt2;
			pt2 = pt;
			pt2.Y += 10;
			dc.DrawLine(penTrans, pt3, pt2);
			DrawLeftArrow(dc, pt, Color.FromArgb(0, 0, 250));	

			pt2 = pt1;
			pt2.Y = graph.rcContainer.Bottom ;
			pt3 = pt2;
			pt2 = pt1;
			pt2.Y += 10;
			dc.DrawLine(penTrans, pt3, pt2);
		}

		/// <summary>
		/// Moves the point left by half the font height and, when nBotTop is 1, down by the text
		/// width. It then rotates by 270 so the text reads upward. Rotating by 90 and translating
		/// back restores the transform, in reverse order.
		/// </summary>
		private void DrawVerticalTextAt(Graphics dc, Point p, Font font, string str, int nBotTop)
		{
			p.X -= (int)font.GetHeight()/2;
			if(nBotTop == 1)
			{
				SizeF  size1 = dc.MeasureString(str, font);
				p.Y     +=(int) size1.Width;
			}
		
			
			dc.TranslateTransform(p.X, p.Y);
			dc.RotateTransform(270);
			Brush brush = new SolidBrush(Color.FromArgb(0, 0, 250));
			dc.DrawString(str, font, brush, 0, 0);
			dc.RotateTransform(90);
			dc.TranslateTransform(- p.X, - p.Y);
		}


		public void DrawOffSetsArrowAndText(Graphics dc)
		{
			////////////////////////
			Point controlPoint1Location = pParentWnd.controlPoint1Location;
			CDRCGraph graph = pParentWnd.m_Graph;
			Canvas cnv      = pParentWnd.cnv;
			///////////////////////

			double  dOffset1 = pParentWnd.dOffset1;
			int nZoom = pParentWnd.nZoom;


			int xLine, yOffset;
			Point  pt,  pt2, pt3, pt4;

			Font font = new Font("Times New Roman", nFontSize, FontStyle.Regular);

			// xLine puts the vertical dimension line two font heights plus 15 pixels to the right
			// of the graph.
			yOffset = (int)font.GetHeight() + 10;
			xLine = yOffset +(int) font.GetHeight() + 5;

			Pen pen = new Pen(Color.FromArgb(0, 0, 250), 2);
			Pen penTrans = new Pen(Color.FromArgb(0, 0, 250), 1);

			string str1;

			pt = controlPoint1Location;
			cnv.TexasToIndiaWithZoom(ref pt);
			pt.X = graph.rcContainer.Right + xLine;
			pt2 = pt; 
			// The line length is nZoom times dOffset1 pixels; for example nZoom 2 and dOffset1 -10
			// end it 20 pixels above the control point.
			pt2.Y += (int)(nZoom * dOffset1);
			dc.DrawLine(pen, pt, pt2);
			str1 = "Offset 1";
			// pt4 is always the upper end, which gets the label and the upward arrow, and pt3 is
			// the lower end.
			if(dOffset1 <= 0)
			{
				pt3 = pt;
				pt4 = pt2;
			}
			else
			{
				pt3 = pt2;
				pt4 = pt;
			}
			DrawVerticalTextAt(dc, pt4, font, str1, 0);
			DrawTopArrow(dc, pt4, Color.FromArgb(0, 0, 250));	
			DrawBottomArrow(dc, pt3, Color.FromArgb(0, 0, 250));
			// Extension lines run from the graph's right edge to 10 pixels past the dimension line
			// at both ends.
			dc.DrawLine(penTrans, new Point(graph.rcContainer.Right, pt.Y), new Point(graph.rcContainer.Right + xLine + 10, pt.Y));
			dc.DrawLine(penTrans, new Point(graph.rcContainer.Right, pt2.Y), new Point(graph.rcContainer.Right + xLine + 10, pt2.Y));
			
		}


	}
}
