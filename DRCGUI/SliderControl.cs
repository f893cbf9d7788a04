/*
 * Draws a vertical slider by hand: a thumb bitmap rides a narrow sunken channel, and the thumb's
 * centre maps linearly to an integer from nMin at the top to nMax at the bottom. InitSlider sets
 * the channel, the thumb and nRange from the client size; GetTickPos turns a value into a centre
 * pixel, and SetPos and OnMouseMove turn the centre back into a value. Arrow and Page keys, thumb
 * drags and holding the mouse on the channel (repeated by a 400 ms timer) move it. Changes are
 * reported through pFnValueChanged and, on release, through pFnMouseUp.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace DRCGUI
{
	/// <summary>
	/// Summary description for CustomSlider.
	/// </summary>
	public class SliderControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Normal and pressed thumb images, loaded in the constructor; the normal image also sets
		/// the thumb size.
		/// </summary>
		private Bitmap Sliderimage;
		private Bitmap SliderImagePress; 
		
		/// <summary>
		/// pFnOnDrawTics paints custom ticks, pFnValueChanged reports each move, and pFnMouseUp
		/// reports nCurPos when the button is released.
		/// </summary>
		public delegate void __OnDrawTics(object sender, Graphics dc);
		public delegate void __OnValueChanged(object sender, int nVal);
		public delegate void __OnMouseUp(object sender, int nVal);

		/// <summary>
		/// Channel and thumb in client pixels; rcThumbTmp holds a proposed thumb position, which is
		/// copied to rcThumb only when it fits inside the channel.
		/// </summary>
		public Rectangle rcChannel ;
		public Rectangle rcThumb;                      //Picture
		public Rectangle rcThumbTmp;


		
		/// <summary>
		/// Set to 1 in OnMouseDown when the thumb is grabbed and cleared in OnMouseUp; OnMouseMove
		/// drags only while it is nonzero.
		/// </summary>
		public int isLbuttondown=0;                    //isLbuttondown
		/// <summary>
		/// Offset from the cursor to the thumb's top-left at mouse-down, so a drag keeps the grab
		/// point under the cursor; only yD moves the thumb.
		/// </summary>
		public int xD =0;
		public int yD =0;
		/// <summary>
		/// Pixel y of the thumb's centre; SetPos and OnMouseMove derive the reported value from it.
		/// </summary>
		public double dCenterPos;

        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hWnd,int Msg, uint wParam,uint lParam);


		/// <summary>
		/// Count of values, nMax - nMin + 1, recomputed only by InitSlider.
		/// </summary>
		private double nRange = 0;                 //Range
		/// <summary>
		/// nTicMarkBegin is the thumb-centre y for nMin and is the offset that GetTickPos adds;
		/// nTicMarXPos is the left x of tick marks and the right edge of their labels.
		/// </summary>
		public double nTicMarkBegin = 0;           //Tic Mark BeginingPos
		public double nTicMarkEnd = 0;             //Tic Mark EndPos
		public double nTicMarXPos = 0;             //Tic Mark X Pos
		public double nTicMarWidth;                //Tic Mark Width
		public double nTickFrequency;              //Tic Mark Interval

		public int s = 0;                          //InitSlider A Big Thumb Or Little Thumb
		/// <summary>
		/// Repeat direction for the timer: 0 for none, 1 to step as Up, 2 to step as Down.
		/// </summary>
		private int nUp = 0;  
		
		public int  channelWidth;   //channel Width

		public readonly int nThumbWidth;				                      //the picture width
		private int nThumbHeight;				                      //the picture height

		public int nMax;                           //max value
		public int nMin = 0;                       //min value

		/// <summary>
		/// A value of 1 makes DrawBackground call DrawTicks; any other value hands tick drawing to
		/// pFnOnDrawTics.
		/// </summary>
		public int nLetControlDrawTics=0;          //Control client area size ans Drawing Tics, Process Drawing tics , or paint message, OnPaint()
		/// <summary>
		/// Pixel shift that InitSlider adds to the centered channel x.
		/// </summary>
		public int nChannelBeginPos;               //Control the channel position
		
		public __OnDrawTics  pFnOnDrawTics;        //callback func
		public __OnValueChanged pFnValueChanged;   //callback func
		public __OnMouseUp   pFnMouseUp;
		/// <summary>
		/// Current integer value, changed by keys, SetPos and dragging.
		/// </summary>
		private int nCurPos=0;

		public System.Windows.Forms.Timer  timer ;
        
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region // Component Designer generated code




        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CustomSlider";
            this.Size = new System.Drawing.Size(69, 276);
            this.ResumeLayout(false);

        }
        #endregion

		public int WhatIsMyPosition    // what is my position ,we need to return it to owner 
		{
			get{ return nCurPos; }
		}		
		public int ChannelBeginPos    // we might have to deal with the drawing channel ,but it could not go to far to control client area 
		{
			get { return nChannelBeginPos; }
			set { nChannelBeginPos=value; }
		}		
		public int LetControlDrawTheTicMark    // if let the control draw tic mark or just let OnPaint(), we give this function is purely for re-useable code
		{
			get { return nLetControlDrawTics; }
			set { nLetControlDrawTics=value; }
		}
		/// <summary>
		/// Max and Min do not update nRange; call InitSlider after changing them so that positions
		/// and values follow the new range.
		/// </summary>
		public int Max
		{
			get { return nMax; }     //Max
			set { nMax = value;}
		}
		public int Min
		{
			get { return nMin; }
			set { nMin = value;}
		}
		public double TickRange
		{
			get { return nRange; }
		}
		public double TicMarkEnd
		{
			get { return nTicMarkEnd; }
		}
		public double TicMarkBegin
		{
			get { return nTicMarkBegin; }
		}
		public double TicMarXPos
		{
			get { return nTicMarXPos; }
		}
		public double TickFrequency
		{
			get { return nTickFrequency; }
			set { nTickFrequency=value; }
		}
		public int TicchannelWidth
		{
			get {return channelWidth;}
			set {channelWidth=value;}
		}
		
		//Constructor func
		
		public SliderControl()
        {
			InitializeComponent();
			// Both images are read as manifest resources located through this type's namespace.
			Sliderimage = new Bitmap(this.GetType(), "SliderNormal.JPG");
			SliderImagePress = new Bitmap(this.GetType(), "SliderPress.JPG");
			// Pixels matching the default control back color become transparent, so the thumb's
			// corners show what lies behind it.
			Sliderimage.MakeTransparent(Control.DefaultBackColor);
			SliderImagePress.MakeTransparent(Control.DefaultBackColor);

			nThumbHeight = Sliderimage.Height;
			nThumbWidth = Sliderimage.Width;
			nTicMarWidth = 5;
			channelWidth = 4;
			nLetControlDrawTics=0;
			nChannelBeginPos=2;
			isLbuttondown = 0;
			dCenterPos = 0;
			nTicMarkBegin = 0;
			nTicMarkEnd = 0;
			nMax = 100;
			nMin = 0;
			nCurPos = 0;
			nRange = 0;
			xD = 0;
			yD = 0;
			s=0;
			nUp = 0;
			this.KeyDown+=new KeyEventHandler (OnKeyDown);
			this.GotFocus += new EventHandler (CustomSlider_GotFocus);
			this.LostFocus += new EventHandler (CustomSlider_LostFocus);
			// At this point the client area has the size set by InitializeComponent; InitSlider
			// must run again after a resize.
			InitSlider();
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 400;    //400
			// The timer is enabled and then stopped, so it stays idle until a channel click starts
			// it.
			timer.Enabled = true;
			timer.Tick+=new EventHandler(TimerOnTick);
			timer.Stop();
		}


        #region OnMouseButton
        /// <summary>
        /// Invalidating repaints without the focus rectangle, since OnPaint draws it only while
        /// Focused.
        /// </summary>
        private void CustomSlider_LostFocus(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Draws a dashed rectangle one pixel inside the client area straight to the screen,
		/// outside the paint cycle, so the next repaint clears it unless OnPaint draws it again.
		/// </summary>
		private void DrawFocusRect()
		{
                     
			Graphics dc = this.CreateGraphics();
			Rectangle rc = this.ClientRectangle;
            rc.Inflate(-1, -1);
            Pen pen = new Pen(Color.FromArgb(161,161,146),1.0f);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash; 
			dc.DrawRectangle(pen,rc);
			dc.Dispose();
		}
		private void CustomSlider_GotFocus(object sender, EventArgs e)
		{
            DrawFocusRect();     //get focus br
		}

		/// <summary>
		/// Centers the thumb on GetTickPos(dPos), then reports the value recomputed from
		/// dCenterPos. If the thumb would leave the channel, including when GetTickPos returns 0
		/// for an out-of-range value, the thumb and nCurPos stay unchanged, yet pFnValueChanged
		/// still fires with the current value.
		/// </summary>
		public void SetPos(double dPos)
		{
			xD = 0;   
			double  nOneHalfThumbHeight = -(double)nThumbHeight/2.0;
			double  nTickPos = GetTickPos(dPos);
			rcThumbTmp = new Rectangle(rcChannel.Left - nThumbWidth/2, (int)nTickPos+(int)nOneHalfThumbHeight, nThumbWidth, nThumbHeight);
			Graphics dc = this.CreateGraphics();
			if( (rcThumbTmp.Top >= rcChannel.Top) && (rcThumbTmp.Bottom <= rcChannel.Bottom))
			{
				rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left - nThumbWidth/2, (int)nTickPos+(int)nOneHalfThumbHeight, nThumbWidth, nThumbHeight);
				dCenterPos = nTickPos + nOneHalfThumbHeight + rcThumb.Height/2.0;
				DrawBackground(dc,0);
				nCurPos = (int)dPos;
			}
			double nChannelWithoutThumb = (double)rcChannel.Height - rcThumb.Height;
			// Inverse of GetTickPos. Example with channel top 10, height 256 and a 20-pixel thumb
			// on 0..100: a centre of 138 gives (138 - 10 - 10) * 100 / 236 = 50.
			double tmp = ((double)dCenterPos - rcChannel.Top - rcThumb.Height/2.0) * (nRange-1) / nChannelWithoutThumb;
			int newvalue =(int)System.Math.Round( tmp );
			newvalue += nMin;
			if( pFnValueChanged != null ) pFnValueChanged(this, newvalue);
			dc.Dispose();
		}


		/// <summary>
		/// Insets the client area by 10 pixels at top and bottom, makes the channel channelWidth
		/// wide, centered and then shifted by nChannelBeginPos, and puts the thumb at the top,
		/// centered on the channel's left edge. For a 69 by 276 client with channelWidth 4, the
		/// channel is at x 34, y 10, 4 by 256.
		/// </summary>
		public void InitSlider()
		{
			Rectangle rc = this.ClientRectangle;
			rc.Inflate(0, -10);
			s=1;
			rcChannel = rc;
			rcChannel.X = rc.Width/2  - channelWidth/2 + nChannelBeginPos ;
			rcChannel.Width = channelWidth;
			rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left - nThumbWidth/2, rcChannel.Top, nThumbWidth, nThumbHeight);
            dCenterPos = rcThumb.Height/2.0 + rcChannel.Top;
			nTicMarkBegin = rcThumb.Height/2.0 + rcChannel.Top;
			nTicMarkEnd = rcChannel.Height - rcThumb.Height/2.0;
			nTicMarXPos = rcThumb.Left - 4;
			// nMin maps to the top and nMax to the bottom, with nRange - 1 steps between them.
			nRange = nMax - nMin + 1;
		}



		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics dc = e.Graphics;
			DrawBackground(dc,0);

            if (Focused) DrawFocusRect();
			// Calling the base class OnPaint
			base.OnPaint(e);
		}

		

		/// <summary>
		/// Paints the parts in turn, excluding each one from the clip once drawn: thumb image,
		/// white strip, sunken channel, then the parent's back color over the rest of the inset
		/// area, so the later fills cannot cover the earlier parts. The exclusions remain on dc
		/// after return.
		/// </summary>
		public void DrawBackground(Graphics dc,int nPress)
		{
			Rectangle rc = this.ClientRectangle;
			rc.Inflate(0,-10);

			if(nPress == 0) dc.DrawImage(Sliderimage, rcThumb.Left, rcThumb.Top); else
			dc.DrawImage(SliderImagePress, rcThumb.Left, rcThumb.Top);
			dc.ExcludeClip(rcThumb);
			Rectangle rc8 = rcChannel;
			// After Inflate the strip starts 3 pixels right of the channel's left edge; its width
			// is then set to one less than the channel's.
			rc8.Inflate(-3,0);
            rc8.Width = rcChannel.Width-1;
            
            dc.FillRectangle(Brushes.White, rc8);
			dc.ExcludeClip(rc8);

			ControlPaint.DrawButton(dc,rcChannel,ButtonState.Pushed);
			dc.ExcludeClip(rcChannel);
            // Needs a parent control for its back color; the 10-pixel bands above and below rc are
            // not filled here.
            dc.FillRectangle(new SolidBrush(Parent.BackColor), rc);
			if(nLetControlDrawTics==1)
				 DrawTicks(dc); else
			if(pFnOnDrawTics!=null) pFnOnDrawTics(this , dc); 
		}
		/// <summary>
		/// Returns the thumb-centre y for a value, or 0 for any value outside nMin..nMax. Example
		/// with nMin 0, nMax 100, channel top 10 and height 256, and a 20-pixel thumb: 50 maps to
		/// 50 * 236 / 100 + 20 = 138.
		/// </summary>
		public double GetTickPos(double nPos)
		{
			if(nPos - nMin > nRange-1 )   // nPos-nMin > nMax-nMin
				return 0;
			if(nPos > nMax )          // nPos > nMax
				return 0;
			if(nPos < nMin )          // nPos < nMin
				return 0;
			
			nPos -= nMin;             //(nPos-nMin) * rc.Width / nRange ;
			double nH = (double)rcChannel.Height - (double)rcThumb.Height;
			double nTickPos = (double)nPos * nH / (nRange-1) + nTicMarkBegin;
			return nTickPos;
		}

		/// <summary>
		/// nTickFrequency must be greater than zero, since adding it is the only way this loop
		/// ends.
		/// </summary>
		private void DrawTicks(Graphics dc)
		{
			for(double y = nMin; y <= nMax; y += nTickFrequency)
			{
				int nPos = (int)GetTickPos(y);
				Point ptPt = new Point( (int)nTicMarXPos, nPos);
				Point ptPt1 = new Point( (int)(nTicMarXPos+nTicMarWidth), nPos);
				Pen pen = new Pen(Color.Black, 1);
				dc.DrawLine(pen, ptPt, ptPt1);
				Rectangle rcTic = new Rectangle((int)nTicMarXPos, nPos, (int)nTicMarWidth,1);
				// Excluding each drawn tick from the clip keeps later fills in the same paint from
				// covering it.
				dc.ExcludeClip(rcTic);
			}
			// nRange equals nMax only when nMin is 1, so with nMin 0 this always adds a tick at
			// nMax: on 0..100 with frequency 30, the loop marks 0, 30, 60 and 90, and this block
			// marks 100.
			if(nRange != nMax)    //Don't print another nMax if it is already printed in the above for loop
			{
				int nPos = (int)GetTickPos(nMax);
				Point ptPt = new Point( (int)nTicMarXPos, nPos);
				Point ptPt1 = new Point( (int)(nTicMarXPos+nTicMarWidth), nPos);
				Pen pen = new Pen(Color.Black, 1);
				dc.DrawLine(pen, ptPt, ptPt1);
				Rectangle rcTic = new Rectangle((int)nTicMarXPos, nPos, (int)nTicMarWidth,1);
				dc.ExcludeClip(rcTic);
			}
			DrawText(dc);
		}

		/// <summary>
		/// The step is truncated to int, so nTickFrequency must be at least 1 for this loop to end.
		/// Each label ends at nTicMarXPos, is centered vertically one pixel below its tick, and
		/// uses the parent's font.
		/// </summary>
		private void DrawText(Graphics dc)
		{

			for(int nVal = nMin; nVal <= nMax; nVal += (int)nTickFrequency)
			{
				int nPos = (int)GetTickPos(nVal);
				nPos +=1;
				string strVal =	nVal.ToString();  
				Font f = Parent.Font;
				SizeF sz = dc.MeasureString(strVal, f);
				RectangleF rf = new RectangleF();
				rf.X = (float)nTicMarXPos-sz.Width;
				rf.Y = nPos-sz.Height/2;
				rf.Width = (int)sz.Width+1;
				rf.Height= (int)sz.Height+1;
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				Rectangle rect = new Rectangle();
				rect.X = (int)rf.X;
				rect.Y = (int)rf.Y;
				rect.Width  = (int)rf.Width;
				rect.Height = (int)rf.Height;
				dc.DrawString(strVal, f, Brushes.Black, rf, sf);
				dc.ExcludeClip(rect);
			}
			if(nRange != nMax)    //Don't print another nMax if it is already printed in the above for loop
			{
				int nPos = (int)GetTickPos(nMax);
				string strVal =	nMax.ToString();  
				Font f = Parent.Font;
				SizeF sz = dc.MeasureString(strVal, f);
				RectangleF rf = new RectangleF();
				rf.X = (float)nTicMarXPos-sz.Width;
				rf.Y = nPos-sz.Height/2;
				rf.Width = (int)sz.Width+1;
				rf.Height= (int)sz.Height+1;
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Near;
				Rectangle rect = new Rectangle();
				rect.X = (int)rf.X;
				rect.Y = (int)rf.Y;
				rect.Width  = (int)rf.Width;
				rect.Height = (int)rf.Height;
				dc.DrawString(strVal, f, Brushes.Black, rf, sf);
				dc.ExcludeClip(rect);

			}
		}
        #endregion
        #region Make the slider up move and down move 
		public void OnKeyDown(object obj, KeyEventArgs e)
		{
			ProcessKey(obj, e.KeyCode);
		}

		/// <summary>
		/// PageUp and PageDown step by 10, Left and Up by +1, Right and Down by -1; a higher value
		/// moves the thumb down. A step past nMin or nMax is undone and stops the repeat timer
		/// without clamping: at 95 with nMax 100, PageUp leaves 95.
		/// </summary>
		public void ProcessKey(object obj, Keys k)
		{
			switch(k)
			{
				case Keys.PageUp:
				{
					nCurPos += 10;
					if(nCurPos > nMax)
					{
						nCurPos -= 10;
						timer.Stop();
						DrawFocusRect();
						break;
					} else{
                        SetPos(nCurPos);
                           
                    }
					DrawFocusRect();
				};
					break;
				case Keys.Left:
				case Keys.Up:
				{
					nCurPos +=1;                  //speedness
					if(nCurPos > nMax)
					{
						nCurPos -= 1;
						timer.Stop();
						DrawFocusRect();
						break;
					}
					else
					{ 
						SetPos(nCurPos);
					}
					DrawFocusRect();
				}
					break;
				case Keys.Right:
				case Keys.Down:
				{
					nCurPos -=1;
					if(nCurPos < nMin)
					{
						nCurPos += 1;
						timer.Stop();
						DrawFocusRect();
						break;
					}
					else
					{
						SetPos(nCurPos);
					}
					DrawFocusRect();
				}
					break;
				case Keys.PageDown:
                    
				{
					nCurPos -= 10;
					if(nCurPos < nMin)
					{
						nCurPos += 10;
						timer.Stop();
						DrawFocusRect();
						break;
					}
					else
					{ 
						SetPos(nCurPos);
					}
					DrawFocusRect();
				}
					break;
			}
		}

		/// <summary>
		/// Arrow keys normally go to focus navigation before KeyDown fires; handling them here and
		/// returning true keeps them on the slider. PageUp and PageDown reach ProcessKey through
		/// OnKeyDown.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if((msg.Msg == 0x100)||(msg.Msg == 0x104))     //Indicate WM_KEYDOWN keydown or WM_SYSKEYDOWN  syskeydown
			{
				switch(keyData)
				{
					case Keys.Right:
					case Keys.Down:
						ProcessKey(this, keyData);
						return true;
					case Keys.Left:
					case Keys.Up:
						ProcessKey(this, keyData);
						return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Every 400 ms, repeats a one-step key press in the direction chosen by OnMouseDown, until
		/// ProcessKey stops the timer at a limit or OnMouseUp stops it.
		/// </summary>
		private void TimerOnTick(object obj, EventArgs ea)
		{
            switch (nUp)
            {
                case 1:
                    ProcessKey(obj, Keys.Up);
                    break;
                case 2:
                    ProcessKey(obj, Keys.Down);
                    break;
            }
		}
        #endregion
        #region OnMouseDown OnMouseMove OnMouseUp
		protected override void OnMouseDown(MouseEventArgs e)
		{
            if (e.Button == MouseButtons.Left)
            {
                // Hit zone for channel clicks: the channel's left edge and height, with twice its
                // width.
                Rectangle rcTemp = rcChannel;
                rcTemp.Width = 2 * channelWidth;
                if (rcThumb.Contains(new Point(e.X, e.Y)))       //clieck the thumb
                {
                    isLbuttondown = 1;
                    // Offsets from the cursor to the thumb's corner, kept for OnMouseMove.
                    xD = rcThumb.Left - e.X;
                    yD = rcThumb.Top - e.Y;
                    DrawFocusRect();
                    base.OnMouseDown(e);
                    return;
                }
                if (rcTemp.Contains(new Point(e.X, e.Y)))        //clieck the not thumb , like arrow key up and then move up 400 , than down
                {
                    // A click below the thumb steps as Up, which raises the value and moves the
                    // thumb down toward the click; a click above steps as Down. The first step
                    // comes on the first timer tick, not at once.
                    if (rcThumb.Bottom < e.Y)
                    {
                        nUp = 1;
                        timer.Start();
                    }
                    else if (rcThumb.Top > e.Y)
                    {
                        nUp = 2;
                        timer.Start();
                    }
                    DrawFocusRect();
                    base.OnMouseDown(e);
                    return;
                }
                if (rcThumb.Contains(new Point(e.X, e.Y)))
                {
                    base.OnMouseDown(e);
                    return;
                }
                else
                {
                    base.OnMouseDown(e);
                    
                }
            }
            else 
            {
                base.OnMouseDown(e);
                return;
            }
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left &&isLbuttondown!=0)
			{
				// The proposed top is the cursor plus the grab offset; if the thumb would then
				// leave the channel, it stays where it was rather than stopping at the end.
				rcThumbTmp = new Rectangle(rcChannel.Left-nThumbWidth/2, e.Y + yD, nThumbWidth, nThumbHeight);
				Graphics dc = this.CreateGraphics();
				if( (rcThumbTmp.Top >= rcChannel.Top) && (rcThumbTmp.Bottom <= rcChannel.Bottom))
				{
					rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left-nThumbWidth/2, e.Y + yD, nThumbWidth, nThumbHeight);
					dCenterPos = rcThumb.Top + rcThumb.Height/2.0;
					if(nLetControlDrawTics==1)
					DrawTicks(dc);  
					DrawBackground(dc,1);
					double nChannelWithoutThumb = (double)rcChannel.Height - (double)rcThumb.Height;
					// Uses the same mapping as SetPos, with nMin added before rounding; the
					// pressed image is shown while dragging.
					double tmp = ((double)dCenterPos - rcChannel.Top - rcThumb.Height/2.0) * (nRange-1) / nChannelWithoutThumb;
					tmp += nMin;
					int newvalue =(int)System.Math.Round( tmp );
					if( pFnValueChanged != null ) pFnValueChanged(this, newvalue);
					nCurPos = (int)newvalue;
				}
				dc.Dispose();
				DrawFocusRect();
				base.OnMouseMove(e);
			}
			else
			{
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Ends any repeat or drag; Invalidate repaints the thumb with the normal image, and
			// pFnMouseUp receives nCurPos even when no drag took place.
			nUp = 0;
			timer.Stop();
			Invalidate();       //Inform the windows system to re-paint the windows
			isLbuttondown = 0;
			base.OnMouseUp(e);
			DrawFocusRect();
			if( pFnMouseUp != null) pFnMouseUp(this , nCurPos);
		}
        #endregion

     }
}
