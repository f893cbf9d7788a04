using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace DRCGUI
{
       //---------------------------------------------------------------
       // A simple Button control for a runtime created ball onto Control
       //---------------------------------------------------------------
       internal class MyFollowButton : Button
       {
              //------
              // Data
              //------
              private Bitmap map ;
              /// <summary>
              /// Colour at the centre of the ball. A default Color is transparent black until
              /// OnMove sets one.
              /// </summary>
              private Color clr ;

              //---------------
              // Ctor
              //---------------
              public MyFollowButton() 
              {
                     clr = new Color();
                     //This is introduce for using bitmap as Follow button
                     map = new System.Drawing.Bitmap(this.GetType(), "Follow.bmp");
              }

              //-----------------------------------------------------
              // To manage resize event and make the ball respond to it
              //-----------------------------------------------------

              protected override void OnResize(EventArgs e) 
              {
                     base.OnResize(e);

                     // The size is always forced back to the bitmap size, and the clickable region
                     // is rebuilt from its black pixels.
                     this.ClientSize = new Size(map.Width, map.Height);
                     this.Region = GetRegionFromBitmap(map); 
              }

              //----------------------------------------
              // Need to carry this operation out, once
              // If Need to repaint, better to store a bitmap on
              // Memory Device Context
              //-----------------------------------------
              public void DrawBallGreen(Graphics dc) 
              {
                     dc.SmoothingMode = SmoothingMode.HighQuality;
                     dc.PixelOffsetMode = PixelOffsetMode.HighQuality ;
                     GraphicsPath path = new GraphicsPath();

                     Rectangle rcClient = this.ClientRectangle;
                     path.AddEllipse(rcClient);
                     PathGradientBrush brush = new PathGradientBrush(path);
                     // Integer division puts the centre on a whole pixel, which can be half a
                     // pixel off for even sizes.
                     brush.CenterPoint = new PointF((rcClient.Left + rcClient.Right) / 2, (rcClient.Top + rcClient.Bottom) / 2);
                     brush.CenterColor = clr ;
                     brush.SurroundColors = new Color[] { Color.White };

                     dc.FillRectangle(brush, rcClient);
              }
              /* Converts a bitmap to a region:
              all pixels with black"(0,0,0)" value are converted into 
              click-able region */
              public static Region GetRegionFromBitmap( Bitmap map )
              {
                     GraphicsPath path = new GraphicsPath();

                     Color black = Color.FromArgb(0,0,0);

                     for( int j = 0 ; j < map.Height ; j ++ )
                     {
                            int spj = 0 ;
                            for( int i = spj ; i < map.Width ; i ++ )
                            {
                                   int spi = -1 ;int wd = 0 ;
                                   for( ; i < map.Width ;)
                                   {
                                          // Compares the full ARGB value, so black with any alpha
                                          // other than 255 is not counted.
                                          if(map.GetPixel(i,j)==black)
                                          {
                                                 if( spi == -1) spi = i ;
                                                 wd ++;                        
                                          }
                                          else
                                          {
                                                 break ;
                                          }
                                          i ++;
                                   }
                                   if( wd > 0)
                                   {
                                          //1 is given at last to make the region more elevated for region respond
                                          path.AddRectangle(new Rectangle(spi,j,wd,1));
                                          spj = i-1 ;
                                   }
                            }
                     }
                     return new Region (path);
              }
              //------------------
              // Ownerdraw routine
              //------------------
              protected override void OnPaint(PaintEventArgs pevent)
              {
                     Graphics grfx = pevent.Graphics;
                     DrawBallGreen(grfx);
              }

              //---------------
              // Picks a new random ball colour whenever the button moves
              //---------------
              protected override void OnMove(EventArgs e)
              {
                     Random rand = new Random();
                     // % 255 keeps each channel in 0..254. A new Random per move is seeded from
                     // the clock, so moves close in time can give the same colour.
                     clr = Color.FromArgb(rand.Next() % 255,rand.Next() % 255,rand.Next() % 255);
                     base.OnMove(e);
              }
       }
}
