/*
 * Lets the user edit a three-point line on a CRightPannel: pt[0] and pt[2] are the ends, marked
 * with square boxes, and pt[1] is a middle handle, marked with a circle. Everything is drawn first
 * into the off-screen bitmap mapMem in bitmap coordinates and then copied onto the panel at
 * (xOffset, yOffset). Mouse points arrive in panel coordinates and are shifted back by those
 * offsets. InitGraph must run first, because it builds the bitmaps, hit rectangles and container.
 * OnLButtonDown picks a handle, OnMouseMove previews a handle move or, when nDragging is 1, a
 * vertical shift of the whole line, and OnLButtonUp commits the result into pt, rcRect and the
 * bounding box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DRCGUI {
	class CDRCGraph {
		/// <summary>
		/// Set to 1 by DrawDrag when the shifted line's bounding box leaves the container;
		/// OnLButtonUp then restores pointOldTmp instead of applying the shift.
		/// </summary>
		public int nOut;
		public Point ptLeftTop;
		public Point ptRtBot;
		/// <summary>
		/// Inset of the default container from the offsets, used only when InitGraph gets no
		/// rectangle delegate.
		/// </summary>
		public int nXYGrapOrign;
		/// <summary>
		/// Panel position where mapMem is drawn; a panel point minus (xOffset, yOffset) gives a
		/// bitmap point.
		/// </summary>
		public int xOffset;
		public int yOffset;
		public int nWd;
		public int nHt;
		/// <summary>
		/// Set to 1 by OnLButtonDown for any press inside the container; OnLButtonUp does nothing
		/// unless this or nDragging is set.
		/// </summary>
		public int nFlag;
		public int nDragging;
		/// <summary>
		/// Reference point for a whole-line drag, compared with mouse points in bitmap coordinates;
		/// only its Y is used.
		/// </summary>
		public Point ptOld;
		/// <summary>
		/// Background image; it must be assigned before InitGraph when isCanvas is nonzero, because
		/// InitGraph draws it.
		/// </summary>
		public Bitmap mapCanvas;
		public Graphics dcCanvas;
		public Point controlPoint1Location;
		public Point ptAft;
		public Point controlPoint1StartBoundary;
		public Point controlPoint2EndBoundary;
		public Graphics dcMem;
		/// <summary>
		/// Holds the current line, handles and background; every redraw ends by copying it to the
		/// panel.
		/// </summary>
		public Bitmap mapMem;
		public Graphics dcMemTmp;
		/// <summary>
		/// Holds only the background; copying it into mapMem erases the old drawing before a
		/// redraw.
		/// </summary>
		public Bitmap mapMemTmp;
		/// <summary>
		/// Area in panel coordinates where presses and moves are accepted and inside which a
		/// dragged line must stay.
		/// </summary>
		public Rectangle rcContainer;
		/// <summary>
		/// Last mouse position of the held handle in panel coordinates; (-10,-10) when nothing is
		/// held.
		/// </summary>
		public Point ptBone;
		private CRightPannel pThis;
		public Pen penBlue;
		public Pen penBlack;
		/// <summary>
		/// Last in-bounds shifted copy of pt from DrawDrag, used to restore the line when a drag
		/// ends out of bounds.
		/// </summary>
		public Point[] pointOldTmp;
		public Point[] pointTmp;
		/// <summary>
		/// 14 by 14 hit rectangles, one per point of pt, in bitmap coordinates.
		/// </summary>
		public Rectangle[] rcRect;
		public Point[] pt;
		public Point[] ptNew;
		/// <summary>
		/// Which point the mouse handlers move: 1 start, 2 middle, 3 end, 0 none.
		/// </summary>
		public int nStartOrEnd;
		/// <summary>
		/// Index in pt of the held point, or -10 when none; OnLButtonUp reads -10 as "keep the end
		/// point where it is".
		/// </summary>
		public int ptBoneIndex;
		/// <summary>
		/// Nonzero selects mapCanvas as the background instead of white. InitGraph accepts any
		/// nonzero value, but the mouse handlers test for exactly 1.
		/// </summary>
		public int isCanvas;

		/// <summary>
		/// The screen pixel at client point (x, y) of the panel, as a COLORREF (0x00BBGGRR).
		/// </summary>
		public int GetPixel(System.IntPtr hdc, int x, int y) {
			using(Bitmap b = new Bitmap(1, 1)) {
				using(Graphics g = Graphics.FromImage(b))
					g.CopyFromScreen(pThis.PointToScreen(new Point(x, y)), Point.Empty, new Size(1, 1));
				Color c = b.GetPixel(0, 0);
				return c.R | (c.G << 8) | (c.B << 16);
			}
		}
		
		/// <summary>
		/// These three split a packed value from GetPixel back into its bytes; 0x030201 gives 1, 2
		/// and 3.
		/// </summary>
		public int GetRValue(int rgb) {
			return (rgb & 0xFF);
		}
		public int GetGValue(int rgb) {
			return ((rgb & 0xFF00) >> 8);
		}
		public int GetBValue( int rgb) {
			return ((rgb & 0xFF0000)>> 16 );
		}
		/// <summary>
		/// Gives the same result as isRedPixel.
		/// </summary>
		public int isBluePixel(Graphics dc, Point ptTest) {
			return(isRedPixel(dc , ptTest));
		}
		/// <summary>
		/// Returns 1 only for an exact match of R=0, G=0, B=255, else 0. GetHdc is paired with
		/// ReleaseHdc because the Graphics cannot draw while its handle is out.
		/// </summary>
		public int isRedPixel(Graphics dc , Point ptTest) {
			int nRed, nGreen, nBlue;
			
			int getPixelValue = GetPixel(dc.GetHdc(), ptTest.X, ptTest.Y);
			nRed = GetRValue(getPixelValue);
			nGreen = GetGValue(getPixelValue);
			nBlue = GetBValue(getPixelValue);
			
			dc.ReleaseHdc();

			if( nRed == 0 && nGreen == 0 && nBlue == 255 ) return 1;
			else return 0;
		}
		
		/// <summary>
		/// Exact match of R=165, G=42, B=42. isLesserGreenPixel differs only by blue 41, so no
		/// pixel passes both.
		/// </summary>
		public int isGreenPixel(Graphics dc , Point ptTest) {
			int nRed, nGreen, nBlue;
			
			int getPixelValue = GetPixel(dc.GetHdc(), ptTest.X, ptTest.Y);
			nRed = GetRValue(getPixelValue);
			nGreen = GetGValue(getPixelValue);
			nBlue = GetBValue(getPixelValue);
			
			dc.ReleaseHdc();

			if( nRed == 165 && nGreen == 42 && nBlue == 42 ) return 1;
			else return 0;
		}
		
		public int isLesserGreenPixel(Graphics dc , Point ptTest) {
			int nRed, nGreen, nBlue;
			
			int getPixelValue = GetPixel(dc.GetHdc(), ptTest.X, ptTest.Y);
			nRed = GetRValue(getPixelValue);
			nGreen = GetGValue(getPixelValue);
			nBlue = GetBValue(getPixelValue);
			
			dc.ReleaseHdc();

			if( nRed == 165 && nGreen == 42 && nBlue == 41 ) return 1;
			else return 0;
		}
		
		public delegate void __SetRectDataType(ref Rectangle rcCont);
		/// <summary>
		/// The three points are in bitmap coordinates. wnd must be a CRightPannel or the cast
		/// throws. A given pFnSetRect alone fills rcContainer; otherwise the container is derived
		/// from the offsets, origin and size.
		/// </summary>
		public void InitGraph( object wnd , Point controlPoint1StartBoundary , Point controlPoint1Location , Point controlPoint2EndBoundary, int nWdTmp , int nHtTmp, int xOffsetTmp , int yOffsetTmp, int nXYGrapOrignTmp , int isCanvasTmp, __SetRectDataType pFnSetRect) {
			// -10 marks that no point is held.
			ptBoneIndex = -10;
			penBlue = new Pen( Color.Blue , 2 );
			penBlack = new Pen( Color.Black, 1);
			pThis = (CRightPannel)wnd;
			this.controlPoint1StartBoundary = controlPoint1StartBoundary;
			this.controlPoint1Location			=		controlPoint1Location;
			this.controlPoint2EndBoundary	=		controlPoint2EndBoundary;
			nXYGrapOrign						=		nXYGrapOrignTmp;
			xOffset								=		xOffsetTmp;
			yOffset								=		yOffsetTmp;
			isCanvas							=		isCanvasTmp;
			nWd									=		nWdTmp;
			nHt									=		nHtTmp;
			if(pFnSetRect == null) {
				rcContainer = new Rectangle();
				// Example: xOffset=10, yOffset=20, origin=5, nWd=100, nHt=80 gives X=15, Y=25,
				// Width=10+100-15=95, Height=20+80-25=75.
				rcContainer.X = xOffset + nXYGrapOrign;
				rcContainer.Y = yOffset + nXYGrapOrign;
				rcContainer.Width = xOffset + nWd - rcContainer.X;
				rcContainer.Height = yOffset + nHt - rcContainer.Y;
			} else {
				rcContainer = new Rectangle();
				pFnSetRect(ref rcContainer);
			}
			mapMem = new Bitmap( nWd , nHt);
			dcMem = Graphics.FromImage( mapMem );
			dcMem.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			dcMem.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			mapMemTmp = new Bitmap( nWd , nHt );
			dcMemTmp = Graphics.FromImage( mapMemTmp );	
			if(isCanvas != 0) 
				dcMem.DrawImage( mapCanvas , 0 , 0);
			else
				dcMem.Clear(Color.White);
			pointTmp = new Point[3];
			pointOldTmp = new Point[3];
			pt = new Point[3];
			pointTmp = new Point[3];
			ptNew = new Point[3];
			pt[0] = this.controlPoint1StartBoundary;
			pt[1] = this.controlPoint1Location;
			pt[2] = this.controlPoint2EndBoundary;
			dcMem.DrawLine( penBlue , this.controlPoint1StartBoundary , this.controlPoint1Location);
			dcMem.DrawLine( penBlue , this.controlPoint1Location , this.controlPoint2EndBoundary );
			// Point.Empty is passed so the middle circle is drawn, unless pt[1] is itself (0,0).
			DrawArcs(Point.Empty);
			SetMinMax();
			nStartOrEnd = 0;
			nDragging = 0;
			nFlag = 0;
			// Hit rectangles use bitmap coordinates (nOffset 1), matching the shifted mouse point
			// that OnLButtonDown tests.
			rcRect = new Rectangle[3];
			SetRect( ref rcRect[0] , ref this.controlPoint1StartBoundary, 1);
			SetRect( ref rcRect[1] , ref this.controlPoint1Location, 1);
			SetRect( ref rcRect[2] , ref this.controlPoint2EndBoundary, 1);
		}
		
		/// <summary>
		/// Returns 1 when the press lands on a handle, 0 when it is outside rcContainer or on no
		/// handle.
		/// </summary>
		public int OnLButtonDown( int nFlags , Point point) {
			bool bPtInRect = rcContainer.Contains(point);
			if(!bPtInRect) {
				
				return 0;
			}
			
			Point ptm = point;
			ptm.X -= xOffset;
			ptm.Y -= yOffset;
			int bFlag = 0;
			// The first matching rectangle wins where handles overlap; bFlag ends at 3 when none
			// matches.
			for( bFlag = 0 ; bFlag < 3 ; bFlag++)
				if(rcRect[bFlag].Contains( ptm ))
					break;
			// Set for any press inside the container, even one that misses every handle.
			nFlag = 1;
			// The end handles are reported as hit, but nStartOrEnd is left unchanged.
			if (bFlag == 0) {
				return 1;
				
			} else if (bFlag == 2) {
				return 1;
				
			} else if (bFlag == 1) {
				
				nStartOrEnd = 2;
				// ptBone starts at the handle's own position in panel coordinates, so a release
				// with no move leaves the point where it was.
				ptBone = new Point(pt[bFlag].X + xOffset, pt[bFlag].Y + yOffset);
				ptBoneIndex = bFlag;
				return 1;
				
			} else {
				return 0;
			}
		}
		/// <summary>
		/// ptNoDraw lets a caller skip the middle circle at its old spot while a new one is drawn
		/// elsewhere. The end boxes are always drawn at pt[0] and pt[2].
		/// </summary>
		private void DrawArcs( Point ptNoDraw ) {
			if(ptNoDraw != pt[1])
				DrawArcAt( ref dcMem , ref pt[1], 1);
			DrawExtremeBox( dcMem, pt[0] );
			DrawExtremeBox( dcMem, pt[2] );
		}
		public void	OnMouseMove( int nFlags , Point point) {
			Graphics dc;
			
			// During a whole-line drag the container check is skipped; DrawDrag makes its own
			// bounds test.
			if(nDragging == 1) {
				DrawDrag( point );
				return;
			}
			
			bool bPtInRect = rcContainer.Contains(point);
			if(!bPtInRect)
				return;
			switch( nStartOrEnd) {
				// Preview only: pt[0] keeps its value until OnLButtonUp, so its box stays put
				// while a circle follows the mouse.
				case 1://StartPoint
					dc = pThis.CreateGraphics();
					if(isCanvas == 1) 
						dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
					else
						dcMemTmp.Clear(Color.White);
					// Copying the background over mapMem erases the previous preview.
					dcMem.DrawImage( mapMemTmp , 0 , 0);
					ptBone = point;
					Point _ptStartPoint = point;
					_ptStartPoint.X -= xOffset;
					_ptStartPoint.Y -= yOffset;
					dcMem.DrawLine( penBlue , _ptStartPoint , pt[1]);
					int i;
					for( i = 1 ; i < pt.Length - 1 ; i++) {
						dcMem.DrawLine(penBlue , pt[i] , pt[i+1]);
					}
					DrawArcAt( ref dcMem , ref _ptStartPoint , 1);
					// After the loop i is 2, so the circle at pt[1] is kept unless pt[1] equals
					// pt[2].
					DrawArcs(pt[i]);
					dc.DrawImage( mapMem , xOffset , yOffset);
					ptBoneIndex = 0;
					dc.Dispose();
	
					break;
				// With ptBoneIndex 1, _Before is 0, the first loop does not run and i stays 0. The
				// lines drawn are pt[0] to the mouse and the mouse to pt[2]. With offsets (10,20),
				// a mouse at (60,40) gives the bone point (50,20).
				case 2://Contorl Point
					dc = pThis.CreateGraphics();
					if(isCanvas == 1) 
						dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
					else
						dcMemTmp.Clear(Color.White);
					dcMem.DrawImage( mapMemTmp , 0 , 0);
					
					int _Before = ptBoneIndex - 1;
					int _Bone	= ptBoneIndex + 1;
					
					for(i = 0 ; i < _Before && i < pt.Length - 1 ;i++)
						dcMem.DrawLine( penBlue , pt[i] , pt[i+1]);
					
					ptBone = point;
					Point _ptBonePoint = point;
					_ptBonePoint.X -= xOffset;
					_ptBonePoint.Y -= yOffset;
					dcMem.DrawLine( penBlue , pt[i] , _ptBonePoint);
					dcMem.DrawLine( penBlue , _ptBonePoint , pt[ptBoneIndex+1]);
					
					for(i = _Bone ; i < pt.Length-1 ; i++)
						dcMem.DrawLine(penBlue , pt[i] , pt[i+1]);
					DrawArcAt( ref dcMem , ref _ptBonePoint , 1);
					// Passing the old pt[1] hides its circle; the new circle was drawn just above.
					DrawArcs(pt[ptBoneIndex]);
					dc.DrawImage( mapMem , xOffset , yOffset);
					dc.Dispose();
					break;
				// Unlike case 1, pt[2] is updated on every move. The segments are drawn before
				// that update, so they end at the previous mouse position.
				case 3://EndPoint
					dc = pThis.CreateGraphics();
					if(isCanvas == 1) 
						dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
					else
						dcMemTmp.Clear(Color.White);
					dcMem.DrawImage( mapMemTmp , 0 , 0);
					ptBone = point;
					Point _ptEndPoint = point;
					_ptEndPoint.X -= xOffset;
					_ptEndPoint.Y -= yOffset;
					for(i = 0 ; i < 2 ;i++)
						dcMem.DrawLine( penBlue , pt[i] , pt[i+1]);
					pt[2] = _ptEndPoint;
					controlPoint2EndBoundary = _ptEndPoint;
					dcMem.DrawLine(penBlue , pt[2] , _ptEndPoint);
					DrawArcAt( ref dcMem , ref _ptEndPoint , 1);
					DrawArcs(pt[2]);
					dc.DrawImage( mapMem , xOffset , yOffset);
					break;
			}
		}
		
		public void	DrawExtremeBox( Graphics dc , Point p ) {
			// Uses bitmap coordinates, the same as the hit rectangles made by SetRect with
			// nOffset 1.
			Rectangle drawrect = new Rectangle( p.X - 7, p.Y - 7, 14 , 14);
			 
			Pen penArc = new Pen( Color.FromArgb( 140 , 40 , 100 ), 1);
			dc.DrawRectangle( penArc , drawrect );
		}

		/// <summary>
		/// Ends either a whole-line drag (nDragging 1) or a handle move (nStartOrEnd 1 to 3). It
		/// writes the result into pt, rcRect, the boundary points and the bounding box.
		/// </summary>
		public void	OnLButtonUp( int nFlags , Point point) {
			Point ptm;
			Graphics dc;
			int i;
			if(nFlag == 0 && nDragging == 0) return;
			
			nFlag = 0;
			
			if( nDragging == 1) {
				nDragging = 0;
				ptm = point;
				ptm.X -= xOffset;
				ptm.Y -= yOffset;
				dc = pThis.CreateGraphics();		
				if(isCanvas == 1) 
					dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
				else
					dcMemTmp.Clear(Color.White);
				dcMem.DrawImage( mapMemTmp , 0 , 0);
				
				// Only a vertical shift is applied, since dx is 0. With ptOld.Y 50 and a release
				// at bitmap Y 70, dy is -20, and Offset(0, 20) moves every point down 20.
				int dx = 0;
				int dy = ptOld.Y - ptm.Y;

				// The last DrawDrag found the shifted box outside the container, so the last
				// in-bounds position is restored.
				if(nOut == 1) {
					nOut = 0;
					for(i = 0 ; i < pt.Length ;  i++) 
						pt[i] = pointOldTmp[i];
					controlPoint1StartBoundary = pt[0];
					controlPoint2EndBoundary = pt[2];
					for(i = 1 ; i < pt.Length ; i++)
						DrawArcAt( ref dcMem , ref pt[i] , 1);
					dcMem.DrawLines( penBlue , pt);
					dc.DrawImage( mapMem , xOffset , yOffset);
					for(i = 0 ; i < pt.Length ; i++)
						SetRect( ref rcRect[i]  , ref pt[i] , 1);
					SetMinMax();
					ptBone = new Point(-10,-10);
				} else {
					// The shift is recomputed from the release point with the same formula as
					// DrawDrag.
					for( i = 0 ; i < pt.Length ; i ++)
						pointTmp[i] = pt[i];
					for( i = 0 ; i < pt.Length ; i++) {
						pointTmp[i].Offset( - dx , - dy );
						ptNew[i] = pointTmp[i];
						pt[i] = pointTmp[i];
					}
					controlPoint1StartBoundary = pt[0];
					controlPoint2EndBoundary = pt[2];
					for( i = 1 ; i < pt.Length - 1 ; i++)
						DrawArcAt( ref dcMem , ref pt[i] , 1);
					dcMem.DrawLines( penBlue , pt);
					dc.DrawImage( mapMem , xOffset , yOffset);
					for( i = 0 ; i < pt.Length ; i ++)
						SetRect( ref rcRect[i]  , ref pt[i] , 1);
					SetMinMax();
					ptBone = new Point(-10,-10);
					DrawExtremeBox( dcMem , pt[0] );
					DrawExtremeBox( dcMem , pt[2] );
				}
			}
			else {
				switch( nStartOrEnd) {
					case 1: //StartPoint
						dc = pThis.CreateGraphics();
						if(isCanvas == 1) 
							dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
						else
							dcMemTmp.Clear(Color.White);
						dcMem.DrawImage( mapMemTmp , 0 , 0);
						Point PointStart = ptBone;
						// No move was recorded, so pt[0] is shifted into panel coordinates and the
						// subtraction below returns it unchanged.
						if(ptBoneIndex == -10) {
							PointStart = pt[0];
							PointStart.X += xOffset;
							PointStart.Y += yOffset;
						}
						PointStart.X -= xOffset;
						PointStart.Y -= yOffset;
						dcMem.DrawLine( penBlue , PointStart , pt[1] );
						
						for( i = 1 ; i < pt.Length - 1 ; i ++ ) 
							dcMem.DrawLine( penBlue , pt[i] , pt[i+1] );
						pt[0] = PointStart;
						controlPoint1StartBoundary = PointStart;
						DrawArcAt( ref dcMem , ref PointStart , 1);
						// i is 2 here, so the middle circle stays.
						DrawArcs(pt[i]);
						SetRect( ref rcRect[0] , ref PointStart , 1);
						dc.DrawImage( mapMem , xOffset , yOffset);
						break;
					case 2: //Control Point
						
						dc = pThis.CreateGraphics();
						if(isCanvas == 1) 
							dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
						else
							dcMemTmp.Clear(Color.White);
						dcMem.DrawImage( mapMemTmp , 0 , 0);
						
						// For the middle handle pt[_Before] is pt[0]. DrawArcs runs before
						// pt[ptBoneIndex] is replaced, so the circle at the old spot is skipped.
						int _Before = ptBoneIndex - 1;
						int _Bone	= ptBoneIndex + 1;
			
						for(i = 0 ; i < _Before && i < pt.Length - 1 ;i++)
							dcMem.DrawLine( penBlue , pt[i] , pt[i+1]);
						Point _ptBonePoint = ptBone;
						_ptBonePoint.X -= xOffset;
						_ptBonePoint.Y -= yOffset;
						dcMem.DrawLine( penBlue , pt[_Before] , _ptBonePoint);
						dcMem.DrawLine( penBlue , _ptBonePoint , pt[ptBoneIndex + 1]);
						
						for(i = _Bone ; i < pt.Length-1 ; i++)
							dcMem.DrawLine(penBlue , pt[i] , pt[i+1]);					
						DrawArcAt( ref dcMem , ref _ptBonePoint , 1);
						DrawArcs(pt[ptBoneIndex]);
						pt[ptBoneIndex] = _ptBonePoint;
						SetRect( ref rcRect[ptBoneIndex] , ref _ptBonePoint , 1);
						
						dc.DrawImage( mapMem , xOffset , yOffset);
						break;
					case 3: //EndPoint
						dc = pThis.CreateGraphics();
						if(isCanvas == 1) 
							dcMemTmp.DrawImage( mapCanvas , 0 , 0);			
						else
							dcMemTmp.Clear(Color.White);
						dcMem.DrawImage( mapMemTmp , 0 , 0);
						Point _PointEnd = ptBone;
						if(ptBoneIndex == -10) {
							_PointEnd = pt[2];
							_PointEnd.X += xOffset;
							_PointEnd.Y += yOffset;
						}
						_PointEnd.X -= xOffset;
						_PointEnd.Y -= yOffset;
						
						dcMem.DrawLines( penBlue , pt );
						pt[2] = _PointEnd;
						controlPoint2EndBoundary = _PointEnd;
						DrawArcAt( ref dcMem , ref _PointEnd , 1);
						DrawArcs(pt[2]);
						SetRect( ref rcRect[2] , ref _PointEnd , 1);
						dc.DrawImage( mapMem , xOffset , yOffset);
						break;
				}
				// Clears the held-point state so the next press starts fresh.
				SetMinMax();
				nStartOrEnd = 0;
				ptBone = new Point(-10,-10);
				ptBoneIndex =  -10;
			}
		}
		/// <summary>
		/// Previews a vertical shift of the whole line. pt is not changed: the shifted copy goes to
		/// pointTmp and, when in bounds, to pointOldTmp.
		/// </summary>
		void DrawDrag( Point point ) {
			Point ptm = point;
			ptm.X -= xOffset;
			ptm.Y -= yOffset;
			Graphics dc = pThis.CreateGraphics();
			mapMemTmp = new Bitmap( nWd , nHt );
			dcMemTmp = Graphics.FromImage( mapMemTmp );	
			if(isCanvas == 1) {
				dcMemTmp.DrawImage( mapCanvas , 0 , 0);
				Pen penRect = new Pen( Color.Black, 1);	
				dcMemTmp.DrawRectangle(penRect , new Rectangle( 0 , 0 , nWd , nHt));
			} else
				dcMemTmp.Clear(Color.White);
			dcMem.DrawImage( mapMemTmp , 0 , 0);
			int dx = 0;
			int dy = ptOld.Y - ptm.Y;
			int i;
			for(i = 0 ; i < pt.Length ; i++)pointTmp[i] = pt[i];
			for( i = 0 ; i < pt.Length ; i++) {
				pointTmp[i].Offset( - dx , - dy );
				ptNew[i] = pointTmp[i];
			}
						
			Point LT = new Point(0,0);
			Point RB = new Point(0,0);
			SetMinMaxTmp( ref LT , ref RB , pointTmp[0] , pointTmp[1] , pointTmp[2] );
			// Bounding box of the shifted points in bitmap coordinates, outlined in a random
			// colour on each call, with each channel from 0 to 254.
			Size sBorder = new Size( ( RB.X - LT.X) , ( RB.Y - LT.Y ) );
			Rectangle rectCont = new Rectangle( LT.X , LT.Y , sBorder.Width , sBorder.Height );
			Random R = new Random();
			Pen penBorder = new Pen( Color.FromArgb(R.Next() % 255 , R.Next()%255, R.Next()%255), 1);
			dcMem.DrawRectangle( penBorder , rectCont );
			
			Point LT1 = LT, RB1 = RB;
			LT1.X += xOffset;
			LT1.Y += yOffset;
			RB1.X += xOffset;
			RB1.Y += yOffset;
			// The box, moved to panel coordinates, is tested against rcContainer grown by one
			// pixel on the left, right and top; Contains excludes the far edge. (15,25,95,75)
			// becomes (14,24,97,76), which accepts X 14 to 110 and Y 24 to 99.
			Rectangle rectContainerTmp = rcContainer;
			rectContainerTmp.X -= 1;
			rectContainerTmp.Y -= 1;
			rectContainerTmp.Width += 2;
			rectContainerTmp.Height += 1;
			if( rectContainerTmp.Contains(RB1) && rectContainerTmp.Contains(LT1) ) {
				for( i = 0 ; i < pt.Length ; i++)
					pointOldTmp[i] = pointTmp[i];
				controlPoint1StartBoundary = pointTmp[0];
				controlPoint2EndBoundary = pointTmp[2];
				nOut = 0;
			}
			else {
				// Out of bounds: nothing is copied to the panel, and OnLButtonUp will restore
				// pointOldTmp.
				nOut = 1;
				return;
			}			
			controlPoint1StartBoundary = pointTmp[0];
			controlPoint2EndBoundary = pointTmp[2];
			dcMem.DrawLines( penBlue , pointTmp);
			for(i = 1 ; i < pt.Length - 1 ; i++)
				DrawArcAt( ref dcMem , ref pointTmp[i] , 1);
			DrawExtremeBox( dcMem, pointTmp[0] );
			DrawExtremeBox( dcMem, pointTmp[pt.Length - 1] );
			 
			// The red outline goes straight onto the panel in panel coordinates, not into mapMem.
			dc.DrawImage( mapMem , xOffset, yOffset );
			Pen penContainer = new Pen( Color.Red , 1 );
			dc.DrawRectangle( penContainer  , rcContainer  );
		}
		/// <summary>
		/// Stores the bounding box of pt in ptLeftTop and ptRtBot; (5,30), (20,10) and (15,40) give
		/// (5,10) and (20,40).
		/// </summary>
		void SetMinMax()  {
			int x;
			x = Math.Min(pt[0].X , pt[1].X);
			x = Math.Min(x , pt[2].X);
			ptLeftTop.X = x;
			
			x = Math.Min(pt[0].Y , pt[1].Y);
			x = Math.Min(x , pt[2].Y);
			ptLeftTop.Y = x;


			x = Math.Max(pt[0].X , pt[1].X);
			x = Math.Max(x , pt[2].X);
			ptRtBot.X = x;
			
			x = Math.Max(pt[0].Y , pt[1].Y);
			x = Math.Max(x , pt[2].Y);
			ptRtBot.Y = x;
		}
		/// <summary>
		/// Same bounding-box rule for three given points, leaving ptLeftTop and ptRtBot untouched.
		/// </summary>
		public void SetMinMaxTmp( ref Point ptLTTmp , ref Point ptRBTMP , Point pt0 , Point pt1 , Point pt2) {
			int x = Math.Min(pt0.X , pt1.X);
			x = Math.Min(x , pt2.X);
			ptLTTmp.X = x;
			
			x = Math.Min(pt0.Y , pt1.Y);
			x = Math.Min(x , pt2.Y);
			ptLTTmp.Y = x;


			x = Math.Max(pt0.X , pt1.X);
			x = Math.Max(x , pt2.X);
			ptRBTMP.X = x;
			
			x = Math.Max(pt0.Y , pt1.Y);
			x = Math.Max(x , pt2.Y);
			ptRBTMP.Y = x;
		}
		/// <summary>
		/// nOffset 0 places the 14 by 14 square in panel coordinates, and any other value in bitmap
		/// coordinates. pnt (30,40) with nOffset 1 gives (23,33,14,14), which contains X 23 to 36
		/// and Y 33 to 46.
		/// </summary>
		public void SetRect( ref Rectangle rc , ref Point pnt , int nOffset) {
			Rectangle rcTmp;
			if(nOffset == 0) {
				rcTmp = new Rectangle( pnt.X - 7 + xOffset, pnt.Y - 7 + yOffset, 14 , 14);
			} else {
				rcTmp = new Rectangle( pnt.X - 7, pnt.Y - 7, 14 , 14);
			}
			rc = rcTmp;
		}
		/// <summary>
		/// Draws a circle inscribed in the same square SetRect builds for pnt and nOffset, so the
		/// circle matches the hit area.
		/// </summary>
		public void DrawArcAt( ref Graphics dc , ref Point pnt , int nOffset) {
			Pen penArc 		= new Pen( Color.FromArgb( 255 , 165 , 0 ), 2);
			Rectangle rcTmp;
			if(nOffset == 0) {
				rcTmp = new Rectangle( pnt.X - 7 + xOffset, pnt.Y - 7 + yOffset, 14 , 14);
			} else {
				rcTmp = new Rectangle( pnt.X - 7, pnt.Y - 7, 14 , 14);
			}
			dc.DrawEllipse( penArc, rcTmp );
		}
	}
}
