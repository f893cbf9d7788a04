/*
 * Animates a pulsing colored glow over an embedded logo image in a picture box. The first paint
 * starts a below-normal-priority worker thread that calls TimerOnTick about every 200 ms. Each
 * tick grows or shrinks a radius and has CircleOfLight redraw the logo into mapTmp, brighten rings
 * around its center and draw the result straight onto the control. Writing any value other than 1
 * to stopThread ends the loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace DRCGUI {
    /// MyPictureBox
    /// 
	/// 
	/// <summary>
	/// Summary description for MyPictureBox.
	/// </summary>
	class MyPictureBox : System.Windows.Forms.PictureBox {
		//
		// BEGIN: Data Member
		private int nCntlPosH;
		private int nCntlPosV;
		private Bitmap mapTmp;
		private Bitmap map;
		private int nWd;
		private int nHt;
        private int nRad;
        private int nD;
		private int nMaxima;
		private int nColor;


        public Thread thread;
        /// <summary>
        /// Starts at 0; the worker sets it to 1 and keeps running while it stays 1.
        /// </summary>
        public volatile int stopThread;

        public delegate void __TimerOnTick();

        public MyPictureBox() {
            nMaxima = 0;
            nColor = 0;
            nD = 5;
            nRad = 10;
            nCntlPosH = 0;
            nCntlPosV = 0;

            // Loads the logo from a manifest resource named relative to this type's namespace.
            map = new Bitmap(this.GetType(), "logo1.JPG");


            nWd = map.Width;
            nHt = map.Height;
            mapTmp = new Bitmap(nWd, nHt);

            Graphics g1 = Graphics.FromImage(mapTmp);

            g1.DrawImage(map, 0, 0, nWd, nHt);


            thread = new Thread(new ThreadStart(MyCallbackFunction));
            thread.Priority = ThreadPriority.BelowNormal;

        }

		// END: Data Member
		//

		protected override void OnPaint(PaintEventArgs pea) {
			base.OnPaint(pea);

            // Starts the worker only once, on the first paint, while it is still unstarted and
            // stopThread is 0.
            if (stopThread == 0 && thread != null && (thread.ThreadState & System.Threading.ThreadState.Unstarted) != 0) {
                thread.Start();
            }

            // With a worker present, the picture appears only through CircleOfLight's direct
            // drawing.
            if (thread == null) {
                Graphics screenGraphics = pea.Graphics;
                if (mapTmp != null) {
                    screenGraphics.DrawImage(mapTmp, 0, 0, this.Size.Width, this.Size.Height);
                }
            }
		}


        private void Ticker() {
            TimerOnTick(this);

        }

        public void MyCallbackFunction() {
            stopThread = 1;
            while (stopThread == 1) {
                Ticker();
                System.Threading.Thread.Sleep(200);
            }
        }


		private void TimerOnTick(System.Object obj) {

			if (mapTmp == null)
				return;

			// The radius moves by 5 per tick until it exceeds the control height, then shrinks
			// until it falls below 5. nColor advances (0 to 3, then wraps) only when the shrink
			// follows a maximum, once per full pulse.
			if (nRad > this.Size.Height) {
				nD = -nD;
				nMaxima = 1;
			}

			else if (nRad < 5) {
				if (nMaxima == 1) {
					nMaxima = 0;
					nColor++;

					if (nColor > 3)
						nColor = 0;
				}

				nD = -nD;
			}

			nRad += nD;

			Point p = new Point(0, 0);
			p.X = mapTmp.Width/2;
			p.Y = mapTmp.Height/2;

			CircleOfLight(nColor, nRad, obj, p);

		}

		public void CircleOfLight(int nWhichColor, int nRadius, object sender, Point p) {
			Graphics g = Graphics.FromImage(mapTmp);

			g.DrawImage(map, 0, 0, mapTmp.Width, mapTmp.Height);

			Point pntCenter = new Point(0, 0);
			pntCenter.X = p.X;
			pntCenter.Y = p.Y;

			int nH = pntCenter.X + nCntlPosH;
			int nV = pntCenter.Y + nCntlPosV;

			// Draws rings outward: ring k covers squared distances in [nOuterRad², nDelta²), with
			// nDelta growing 2 per ring and brightness nInnerRad falling 2 per ring. For nRadius
			// 10, six rings add 10, 8, 6, 4, 2 and 0 out to radius 12.
			int nInnerRad = nRadius, nOuterRad = 0;
			int nDelta = 2, nJdotSize = 2;

			int nWhile = 1;
			int nDeltaColor = nInnerRad;

			for (; nWhile == 1; ) {
				for (int h = nH - nDelta; h <= nH + nDelta; h++) {
					for (int v = nV - nDelta; v <= nV + nDelta; v++) {
						if ((h - nH) * (h - nH) + (v - nV) * (v - nV) < nDelta * nDelta && (h - nH) * (h - nH) + (v - nV) * (v - nV) >= nOuterRad * nOuterRad) {
							if (h >= 0 && h < mapTmp.Width && v >= 0 && v < mapTmp.Height) {
								Color c = mapTmp.GetPixel(h, v);

								int mR = c.R;
								int mG = c.G;
								int mB = c.B;

								// _adjust value of color pixels
								mR += nInnerRad;
								mG += nInnerRad;
								mB += nInnerRad;

								switch (nWhichColor) {
									case 0:
										mR += nDeltaColor;
										break;
									case 1:
										mB += nDeltaColor;
										break;
									case 2:
										mG += nDeltaColor;
										break;
									case 3:
										mR += nInnerRad;
										mG += nInnerRad;
										mB += nInnerRad;
										break;
								}

								// Clamp channels at 255 so Color.FromArgb accepts them.
								if (mR > 255)
									mR = 255;

								if (mG > 255)
									mG = 255;

								if (mB > 255)
									mB = 255;

								mapTmp.SetPixel(h - nCntlPosH, v - nCntlPosV, Color.FromArgb(mR, mG, mB));
							}
						}
					}
				}

				nInnerRad -= nJdotSize;
				nDeltaColor -= nJdotSize;

				if (nDeltaColor <= 0)
					nDeltaColor = 0;

				if (nInnerRad < 0) {
					break;
				}

				nOuterRad = nDelta;
				nDelta += nJdotSize;
			}


			// Paints the scaled bitmap directly rather than waiting for OnPaint, skipping once the
			// control is disposed.
			if (!this.IsDisposed) {
				Graphics gScreen = this.CreateGraphics();
				gScreen.DrawImage(mapTmp, 0, 0, this.Size.Width, this.Size.Height);
				gScreen.Dispose();
			}
		}
	}
}
