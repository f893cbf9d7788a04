using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DRCGUI {
	/// <summary>
	/// Summary description for CCordinatesForm.
	/// </summary>
	public class CCordinatesForm : System.Windows.Forms.Form {
		//
		// @@@@@@@@@@ BEGIN: Data Member @@@@@@@@@@
		//
		// Queues the message to the form's WndProc on its own thread; the words arrive as 32-bit ints.
		public static int PostMessage(IntPtr hWnd, int Msg, UInt32 wParam, UInt32 lParam) {
			CCordinatesForm f = (CCordinatesForm)Control.FromHandle(hWnd);
			f.BeginInvoke(new MethodInvoker(delegate { Message m = Message.Create(hWnd, Msg, (IntPtr)(int)wParam, (IntPtr)(int)lParam); f.WndProc(ref m); }));
			return 1;
		}

		[DllImport("user32.dll")]
			public static extern int SendMessage(IntPtr hWnd, int Msg, UInt32 wParam, UInt32 lParam);
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        //
		// Data Parts
		public int isDown;
		public int xD;
		public int yD;
		int s;
		int nFirst;

		private System.Drawing.Graphics dcMemCanvas;
		private System.Drawing.Bitmap mapCanvas;

		private System.Drawing.Graphics dcMemText;
		private System.Drawing.Bitmap mapText;

		public CMainFrame frmMain;

		// data for mouse actions
		bool isFirst;
		bool toBlock;
		Point prevLeftClick;

		// message
		public static int WM_SETCORDINATES = (0x400 + 2);

		//
		// @@@@@@@@@@ END: Data Member @@@@@@@@@@
		//
		public CCordinatesForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// add any constructor code after InitializeComponent call
			//
			s = 0;
			nFirst = 0;

			isFirst = false;
			toBlock = true;

			prevLeftClick = new Point();
			InitDC();
		}


        //
        // color
        public void InitDC() {

            // Builds the background: 1 px rectangles shrinking by 2 on each side, whose grey level
            // is proportional to the remaining area. For 122x128 the outer edge is 255 and the
            // level falls toward 0 at the centre.
            mapCanvas = new System.Drawing.Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            dcMemCanvas = Graphics.FromImage(mapCanvas);

            //
            // TEXT
            mapText = new System.Drawing.Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            dcMemText = Graphics.FromImage(mapText);


            int nArea = this.ClientSize.Width * this.ClientSize.Height;
            int nCounter = 1;

            Rectangle r = new Rectangle();
            r = this.ClientRectangle;

            dcMemCanvas.FillRectangle(Brushes.Black, r);

            int nColor = 255;
            int nColorAdd = nColor;
            int nA = nArea;

            // Stops once the remaining rectangle area drops below 3.
            while (nA >= 3) {
                nA = r.Width * r.Height;
                nColor = nA * 255 / nArea;

                if (nColor <= 0)
                    nColor = 0;

                Pen pen = new Pen(Color.FromArgb(nColor, nColor, nColor), 1);
                dcMemCanvas.DrawRectangle(pen, r);

                nA = r.Width * r.Height;
                nColorAdd = nColor;

                nColorAdd += 15;
                if (nColorAdd <= 0)
                    nColorAdd = 0;
                if (nColorAdd >= 255)
                    nColorAdd = 255;

                r.X += 1;
                r.Y += 1;
                r.Width -= 2;
                r.Height -= 2;

                nCounter++;
            }


        }

		/// <summary>
		/// Starts from mapCanvas on every call so the previous text is wiped. The text is centred
		/// in the client area, and the return value 21 is not used by WndProc.
		/// </summary>
		public uint SetCoordinates(IntPtr wParam, IntPtr lParam) {


            dcMemText.DrawImage(mapCanvas, 0, 0);

			Font fontText = new Font("Times new Roman", 13, FontStyle.Bold);
			Brush YellowBrush = new SolidBrush(Color.Yellow);

			string str = "DRC Curve \nX = " + wParam.ToString() + " dB\nY = " + lParam.ToString() + " dB";

			SizeF size = dcMemText.MeasureString(str, fontText);
			dcMemText.DrawString(str, fontText, YellowBrush, (this.ClientSize.Width - size.Width) / 2, (this.ClientSize.Height - size.Height) / 2);

			// for screen
			Graphics gScreen = this.CreateGraphics();
			gScreen.DrawImage(mapText, 0, 0);
			gScreen.Dispose();
			
			return (uint) 21;
		}

		/// <summary>
		/// Same as the IntPtr overload, but shows one decimal place, e.g. -12.345 appears as
		/// "-12.3".
		/// </summary>
		public uint SetCoordinates(double wParam, double lParam) {

            dcMemText.DrawImage(mapCanvas, 0, 0);

			Font fontText = new Font("Times new Roman", 13, FontStyle.Bold);
			Brush YellowBrush = new SolidBrush(Color.Yellow);

			string str = "DRC Curve " + "\nX = " + (wParam).ToString("0.0") + " dB\nY = " + (lParam).ToString("0.0") + " dB";

			// get size for writing
			SizeF size = dcMemText.MeasureString(str, fontText);

			dcMemText.DrawString(str, fontText, YellowBrush, (ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2);


			// for screen
			Graphics gScreen = this.CreateGraphics();
			gScreen.DrawImage(mapText, 0, 0);
			gScreen.Dispose();

			return (uint) 21;
		}

		//
		// Event handler buttons
		// Callback Function
		// Event Handler
		// WinProc procedure
		//
		protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
		}

        protected override void OnMouseMove(MouseEventArgs e) {
            Form1_MouseMove(this, e);
            base.OnMouseMove(e);
        }

        private void SelfMove(MouseEventArgs mea) {

            if (mea.Button == System.Windows.Forms.MouseButtons.Left) {
                if (s == 0) {
                    s = 1;
                    xD = System.Windows.Forms.Control.MousePosition.X - this.Location.X;
                    yD = System.Windows.Forms.Control.MousePosition.Y - this.Location.Y;

                }
                else
                    this.Location = new Point(System.Windows.Forms.Control.MousePosition.X - xD, System.Windows.Forms.Control.MousePosition.Y - yD);
            }

            else
                s = 0;
        }

        /// <summary>
        /// While the left button is held, the first event only records the anchor point. After that
        /// the form moves on every second event, and the anchor is updated on every event.
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                if (isFirst == true) {
                    prevLeftClick = new Point(e.X, e.Y);
                    isFirst = false;
                }
                else {
                    // _blockMouseMove
                    if (toBlock == false) {
                        Location = new Point(Location.X + e.X - prevLeftClick.X, Location.Y + e.Y - prevLeftClick.Y);
                    }

                    prevLeftClick = new Point(e.X, e.Y);
                    toBlock = !toBlock;
                }
            }
            else
                isFirst = true;
        }

		#region Event OnXXXXX
		// 
		// Event Handler
		//
		//Event-handling methods can be overridden in derived classes to handle events without attaching delegates. 

		// A derived class should always call the base class method of an event-handling method to ensure that registered delegates receive the event.

		// Form overrides dispose to clean up the component list.
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) 
					components.Dispose();
			}

			base.Dispose( disposing );
		}

		protected override void OnPaint(PaintEventArgs e) {
			Graphics g2 = e.Graphics;
            g2.DrawImage(mapText, 0, 0);

            base.OnPaint(e);

			// line
			if (nFirst == 0) {
				nFirst = 1;
				int nX = Owner.Width - this.Size.Width - 20;
				
				this.Location = new Point(nX, 55);
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			// Closing the overlay also closes its owner whenever frmMain is set.
			if (frmMain != null)
				this.Owner.Close();

			base.OnClosing(e);
		}

		protected override void WndProc(ref Message m) {
			// The custom message is handled before base.WndProc, as the note below requires.
			if (m.Msg == WM_SETCORDINATES) {
				SetCoordinates(m.WParam, m.LParam);
			}

			/// function base.WndProc should be at the end , otheriwse timing is issue,
			/// crash of program
			base.WndProc(ref m); // VERY VERY very important, must have
		}

		//
		// MOVE
		//
		protected override void OnMove(EventArgs e) {
			// Keeps the overlay within the main form's client extent unless the main form is
			// minimised. At the bottom edge it may hang over by a caption height plus a 3D border.
			if (frmMain == null) {
				base.OnMove(e);
			}
			else {
				//
				// Check Minimize Window
				if (frmMain.WindowState == FormWindowState.Minimized) {
					base.OnMove(e);
				}
				else {

					//
					//Is it less than left boundary
					if (Location.X < frmMain.Location.X) {
						Point p = new Point(frmMain.Location.X, Location.Y);
						Location = p;
					}

					//
					//Is it less than Top boundary
					if (Location.Y < frmMain.Location.Y) {
						Point p = new Point(Location.X, frmMain.Location.Y);
						Location = p;
					}

					//
					//Check right  boundary
					if ((Location.X + this.ClientSize.Width) > (frmMain.Location.X + frmMain.ClientSize.Width)) {
						Point p = new Point(frmMain.Location.X + frmMain.ClientSize.Width - this.ClientSize.Width, Location.Y);
						Location = p;
					}

					//
					// Check bottom boundary
					//
					int nSize = System.Windows.Forms.SystemInformation.CaptionHeight + System.Windows.Forms.SystemInformation.Border3DSize.Width;
					if ((Location.Y + ClientSize.Height - nSize) > (frmMain.Location.Y + frmMain.ClientSize.Height)) {
						Point p = new Point(Location.X, frmMain.Location.Y + frmMain.ClientSize.Height - this.ClientSize.Height + nSize);
						Location = p;
					}

					base.OnMove(e);
				}
			}
		}
		#endregion


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		// ::
		//
		// Auto generated coded by Visual Studio 
		//
		//
		// ::
		private void InitializeComponent() {
			this.SuspendLayout();
			//
			// CCordinatesForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(122, 128);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CCordinatesForm";
			this.Opacity = 0.5;
			this.ShowInTaskbar = false;

			this.ResumeLayout(false);
		}
		#endregion
	}
}
