/*
 * Shows a three-point line graph over a canvas bitmap, with a start, a middle and an end control
 * point. The user can drag these points and the threshold markers with the mouse. The panel flags
 * "saturation" when any control point rises above the diagonal y = x + 24 in graph units. Between
 * calls the control points are kept in graph units, and cnv.TexasToIndiaWithZoom /
 * IndiaToTexasWithZoom convert them whenever they are drawn or read back from m_Graph's pixel
 * points. A mouse-up reloads the points from m_Graph, updates PanelLeft and reruns
 * DetectSaturation; CheckIfSaturationHasOccured then draws the resulting crossings into
 * m_Graph.mapMem, which OnPaint blits. The constructor only builds child controls and the context
 * menu, so InitailizeGraph must run, with PanelLeft already assigned, before any paint or mouse
 * input.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Drawing.Printing;


namespace DRCGUI
{
    /// <summary>
    /// Derives from Panel so it can override the paint and mouse handlers; the panel passes itself
    /// to cnv.Initialize, m_Graph.InitGraph and m_Threshholds.Initialize.
    /// </summary>
    class CRightPannel:Panel
    {
        /// <summary>
        /// Private window message value WM_USER (0x400) + 2, posted to frmCoordinate with the X and
        /// Y to display.
        /// </summary>
        public const int WM_SETCORDINATES = 0x402;

        /// <summary>
        /// Graph-unit position captured by a double-click on a blue pixel; while follow mode is on,
        /// every mouse move posts this fixed point rather than the cursor position.
        /// </summary>
        public System.Drawing.Point ptFollowPoint;
        /// <summary>
        /// Set to SetRect in InitailizeGraph and handed to m_Graph.InitGraph as a callback.
        /// </summary>
        public CDRCGraph.__SetRectDataType pFnSetRect;
        /// <summary>
        /// Created and shown in the constructor; it receives coordinates either through
        /// WM_SETCORDINATES posts or through direct SetCoordinates calls, and its Opacity is
        /// animated in follow mode.
        /// </summary>
        public CCordinatesForm frmCoordinate;
        public Canvas cnv;
        public CDRCGraph m_Graph;
        public CThreshhold m_Threshholds;
        public DownGraphFrm pThis1;
        /// <summary>
        /// Canvas geometry passed to cnv.Initialize; with the values set in InitailizeGraph the
        /// graph bitmap is 175 * 3 + 2 * 25 = 575 pixels square.
        /// </summary>
        public int nTexanWidth;
        public int nTexanHeight;
        public int nGridSpacing;
        public int nXYGraphOrign;
        public int nXTextOffset;
        public int nYTextOffset;
        /// <summary>
        /// Offset of the graph bitmap inside the panel; mouse positions have it subtracted before
        /// conversion to graph units. Both values are 0 after InitailizeGraph.
        /// </summary>
        public int xMargin;
        public int yMargin;
        public int nZoom;
        /// <summary>
        /// The three control points, held in graph units between calls; InitailizeGraph and
        /// ReInitGraph convert them to pixels only around m_Graph.InitGraph and then convert them
        /// back, and OnMouseUp reloads them from m_Graph.pt.
        /// </summary>
        public System.Drawing.Point controlPoint1StartBoundary;
        public System.Drawing.Point controlPoint1Location;
        public System.Drawing.Point controlPoint2EndBoundary;
        /// <summary>
        /// Height of the middle point above y = x in graph units (Y - X); the defaults -63,-53 give
        /// 10.
        /// </summary>
        public double dOffset1;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// left panel related declarations.
        /// </summary>
        public CLeftPanel PanelLeft;

        public MyFollowButton butFollow;
        public MyPictureBox pictureBox1;

        /// <summary>
        /// Opacity percentage for frmCoordinate in follow mode; it starts at 50 and moves by dx
        /// each time the cursor moves inside the follow rectangle.
        /// </summary>
        private double s;

        private int dx;

        /// <summary>
        /// Follow-mode flag, toggled by double-clicking a blue pixel and cleared by double-clicking
        /// anywhere else.
        /// </summary>
        private int nDutyFullyFollow;
        /// <summary>
        /// Toggled on each menu save so that the temp image alternates between DRC0.jpg and
        /// DRC1.jpg; it starts at 1, so the first save writes DRC0.jpg.
        /// </summary>
        private int nOddsAndEvens;

        /// <summary>
        /// Temp image path written by MenuClick and read back by onPrintPage and
        /// onPrintPreviewPage; a menu save must set it before either handler runs.
        /// </summary>
        private String strFile;

        /// <summary>
        /// Set to 1 when CheckIfSaturationHasOccured finds a point above the diagonal; OnPaint and
        /// MenuClick then add the warning text.
        /// </summary>
        private int iSSaturated;
     
        /// <summary>
        /// Diagonal crossing points in graph units; ptInter1 and ptInter2 are set by
        /// DetectSaturation and drawn by CheckIfSaturationHasOccured.
        /// </summary>
        System.Drawing.Point ptInter1,ptInter2,ptInter3,ptInter4;
        /// <summary>
        /// Polling thread for the Print dialog. nExit is its loop flag: it is set to 1 before
        /// Start, and set to 0 either by MenuClick once the dialog closes or by the thread itself
        /// when it finds the window.
        /// </summary>
        public Thread thread;
        private int nExit;

        /// <summary>
        /// The uint overload forwards to CCordinatesForm.PostMessage, and the double-lParam
        /// overload is the user32 import; calls with two uint arguments bind to the forwarder. A
        /// negative int cast to uint wraps, so X = -63 arrives as 4294967233 and the receiver gets
        /// the two's-complement bits.
        /// </summary>
        public static int PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam) { return CCordinatesForm.PostMessage(hWnd, Msg, wParam, lParam); }
        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, uint wParam, double lParam);
        // Managed equivalents over the open forms of this process; window titles are the form texts.
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        { foreach(Form f in new System.Collections.ArrayList(Application.OpenForms)) if(f.Text == lpWindowName) return f.Handle; return IntPtr.Zero; }
        /// <summary>
        /// Marshals the text change to the control's UI thread with BeginInvoke and returns 1
        /// without waiting, because it is called from the polling thread.
        /// </summary>
        public static int SetWindowText(IntPtr hWnd, string lpString)
        { Control c = Control.FromHandle(hWnd); c.BeginInvoke(new MethodInvoker(delegate { c.Text = lpString; })); return 1; }
        // Only WM_SETICON (0x80) is sent: lParam is the icon handle.
        public static int SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam)
        { Form f = (Form)Control.FromHandle(hWnd); f.Invoke(new MethodInvoker(delegate { f.Icon = Icon.FromHandle((IntPtr)lParam); })); return 0; }
        /// <summary>
        /// Returns 1 only when the handle belongs to a control of this process; Control.FromHandle
        /// gives null for IntPtr.Zero, so a failed FindWindow yields 0 here.
        /// </summary>
        public static int IsWindow(IntPtr hWnd) { return Control.FromHandle(hWnd) != null ? 1 : 0; }
        /// <summary>
        /// Expects a handle that IsWindow has already accepted; the &amp;&amp; order in the polling
        /// loop guarantees that.
        /// </summary>
        public static int IsWindowVisible(IntPtr hWnd) { return Control.FromHandle(hWnd).Visible ? 1 : 0; }
        /// <summary>
        /// Treats the owning form as the parent and returns IntPtr.Zero for anything that is not a
        /// form or has no owner.
        /// </summary>
        public static IntPtr GetParent(IntPtr hWnd)
        { Form f = Control.FromHandle(hWnd) as Form; return f != null && f.Owner != null ? f.Owner.Handle : IntPtr.Zero; }

        /// <summary>
        /// Runs on the thread started by MenuClick's Print branch. Every 100 ms it looks for an
        /// open, visible form titled "Print" that is owned by PanelLeft.CFrame. When it finds one,
        /// it appends PanelLeft.userTemplate to the title, gives the form the embedded PPS.ico icon
        /// and stops. The loop also ends when MenuClick sets nExit to 0 after the dialog closes.
        /// </summary>
        public void CallbackFunctionToChangeTextAndIcon()
        {
            // Loads PPS.ico as a manifest resource scoped to this type's namespace.
            Icon iconInstance = new System.Drawing.Icon(this.GetType(),  "PPS.ico");

            /* Polling for the visibility of the print window instead
             * of waiting for a message, as there is no window as yet
             * when this thread starts.
             */
            while(nExit!=0)
            {
                // FindWindow here compares form titles only, so the first open form titled exactly
                // "Print" is taken, and IntPtr.Zero is returned when there is none.
                IntPtr hW = FindWindow(null, "Print");
                // Visibility and ownership by PanelLeft.CFrame narrow the match to a form
                // belonging to this panel's frame.
                if (IsWindow(hW) == 1 &&
                    IsWindowVisible(hW) == 1 &&
                    GetParent(hW) == PanelLeft.CFrame.Handle
               )
                {
                    SetWindowText(hW, "Print - " + PanelLeft.userTemplate);
                    // 0x80 is WM_SETICON; the helper ignores wParam and sets Form.Icon from the
                    // lParam icon handle on the UI thread.
                    SendMessage(hW, 0x0080, 1, (uint)iconInstance.Handle);
                    
                    nExit = 0;
                    break;
                }else Thread.Sleep(100);
            }
            // Disposed once the loop ends, whether or not a window was found.
            iconInstance.Dispose();
        }

        /// <summary>
        /// Shared handler for both context-menu items; it picks the action from the item's Text. It
        /// first renders the same layers as OnPaint into an off-screen bitmap and saves that bitmap
        /// to a temp file, because the page handlers draw from the file, not from the live panel.
        /// </summary>
        private void MenuClick(Object obj,EventArgs ea)
        {
            MenuItem menuItem = (MenuItem)obj;
            string strMenu= menuItem.Text;
            
            // The extra 100 x 150 pixels leave room for the bottom-axis labels and the saturation
            // text, both of which fall outside cnv.rcCanvas.
            Bitmap image = new Bitmap(cnv.rcCanvas.Width +100,cnv.rcCanvas.Height+150);
            Graphics g = Graphics.FromImage(image);
            // Layer order matters: white background, then the canvas bitmap, then the graph
            // bitmap, then the threshold overlays. Unlike OnPaint, both bitmaps go at 0,0 with no
            // margins.
            g.Clear(Color.White);
            g.DrawImage(cnv.map, 0, 0);
            g.DrawImage(m_Graph.mapMem, 0, 0);

            m_Threshholds.DrawThreshholdLines(g);
            m_Threshholds.DrawThreshholdArrowAndText(g);
            m_Threshholds.DrawOffSetsArrowAndText(g);
            cnv.LabelBottomAxis(g);
            // Warning text position: graph point (-140,-170), converted to bitmap pixels with the
            // zoom.
            Point pt=new Point(-140,-170);
            cnv.TexasToIndiaWithZoom(ref pt);
            // Plaintext disposes g, so this must stay the last drawing on g before the save.
            if(iSSaturated==1) Plaintext(g,pt);
            
            // The name is toggled before it is appended, so one save writes DRC0.jpg and the next
            // DRC1.jpg. A save therefore never targets the file from the previous menu action,
            // which an earlier print or preview may still be reading.
            strFile = Path.Combine(Path.GetTempPath(), "DRC");


            if(nOddsAndEvens==1) nOddsAndEvens=0;
            else nOddsAndEvens=1;

            strFile += nOddsAndEvens.ToString();
            strFile += ".jpg";

            try
            {
                // A failure in either the delete or the save, such as the file still being in use,
                // lands in the catch, which shows a retry message and abandons the print or
                // preview.
                if (System.IO.File.Exists(strFile)) System.IO.File.Delete(strFile);

                image.Save(strFile);
            }
            catch (Exception )
            {
                string strMsg="\nPlease wait... \n" +
                    "The system has detected a clash of resources. This might have happend because \n" +
                    "an earlier print or the Print/preview functionality has not yet fully completed. \n" +
                    "You need to try the current operation once again. \n\n";
                System.Windows.Forms.MessageBox.Show(strMsg, "DRC-GUI");
                return;

            }

            // The polling thread starts before ShowDialog, because the dialog blocks this thread
            // until it closes; nExit is set to 1 first so that the loop condition holds when the
            // thread begins.
            if(strMenu=="Print")
            {
                PrintDocument pdPageToPrint=new PrintDocument();
                PrintDialog dlgPageToPrint=new PrintDialog();
                dlgPageToPrint.Document=pdPageToPrint;
                pdPageToPrint.DocumentName="DRCGraph";

                thread = new Thread(new ThreadStart(CallbackFunctionToChangeTextAndIcon));
                thread.Priority = ThreadPriority.BelowNormal;
                nExit = 1;
                thread.Start();
                
                if(dlgPageToPrint.ShowDialog()==DialogResult.OK)
                {
                    // Polling is stopped before printing, whether or not it has already found the
                    // dialog.
                    nExit = 0;
                  
                    // onPrintPage is attached only after OK, so a cancelled dialog prints nothing.
                    pdPageToPrint.PrintPage += new PrintPageEventHandler(this.onPrintPage);
                    pdPageToPrint.Print();
                }
                else
                {
                    nExit = 0;
                    return;
                }
            }
            // PrintPreviewDialog is itself a Form, so its icon and title are set directly instead
            // of by polling. Each page it renders calls onPrintPreviewPage on the same temp file.
            if(strMenu=="Print/Preview")
            {
                PrintDocument pdPageToPrint=new PrintDocument();
                PrintPreviewDialog dlgPageToPrint=new PrintPreviewDialog();
                pdPageToPrint.PrintPage +=new PrintPageEventHandler(this.onPrintPreviewPage);
                pdPageToPrint.DocumentName="DRCGraph";
                dlgPageToPrint.Document=pdPageToPrint;
                dlgPageToPrint.Icon = new Icon(this.GetType(),  "PPS.ico");
                dlgPageToPrint.Text= "Pure Path Studio Graphical Developement Environment" 
                    + " - " + PanelLeft.userTemplate;
                
                dlgPageToPrint.ShowDialog();
            }
        }

        /// <summary>
        /// Fits the saved image into the page margins, keeping its aspect ratio and centring it.
        /// The image size is turned into inches (pixels / dpi) and scaled by the smaller of the
        /// width and height ratios. Example: an 800 x 700 image at 96 dpi is 8.33 x 7.29 in; with
        /// 650 x 900 margin bounds the factors are 78 and 123.4, so the image is drawn 650 x
        /// 568.75, offset down by (900 - 568.75) / 2 = 165.6.
        /// </summary>
        void onPrintPage(object obj,PrintPageEventArgs ppea)
        {
            Graphics g=ppea.Graphics;
            // The printer Graphics origin is at the printable area, so the margin rectangle is
            // shifted back by half the unprintable border on each axis, treating that border as
            // equal on both sides.
            RectangleF rc =new RectangleF(ppea.MarginBounds.Left-(ppea.PageBounds.Width-g.VisibleClipBounds.Width)/2,
                                         ppea.MarginBounds.Top-(ppea.PageBounds.Height-g.VisibleClipBounds.Height)/2, 
                                         ppea.MarginBounds.Width,
                                         (float)ppea.MarginBounds.Height);
            // The file is loaded for each page and disposed at the end, so it is not held open
            // after the page is drawn.
            System.Drawing.Image image=Image.FromFile(strFile);
            SizeF size=new SizeF(image.Width/image.HorizontalResolution,image.Height/image.VerticalResolution);
     

            float magnificationFactor=(float)Math.Min(rc.Width/size.Width,rc.Height/size.Height);
            size.Width*=magnificationFactor;
            size.Height*=magnificationFactor;
            g.DrawImage(image,rc.X+(rc.Width-size.Width)/2,rc.Y+(rc.Height-size.Height)/2,size.Width,size.Height);
            image.Dispose();
        }

        /// <summary>
        /// Same fit-and-centre scaling as onPrintPage, used for the preview dialog.
        /// </summary>
        void onPrintPreviewPage(object obj,PrintPageEventArgs ppea)
        {
            Graphics g=ppea.Graphics;

            // MarginBounds is used unchanged here, without the hard-margin shift that onPrintPage
            // applies.
            RectangleF rc=ppea.MarginBounds ;

            System.Drawing.Image image=Image.FromFile(strFile);
            SizeF size=new SizeF(image.Width/image.HorizontalResolution,image.Height/image.VerticalResolution);

            float magnificationFactor=(float)Math.Min(rc.Width/size.Width,rc.Height/size.Height);
            size.Width*=magnificationFactor;
            size.Height*=magnificationFactor;
            g.DrawImage(image,rc.X+(rc.Width-size.Width)/2,rc.Y+(rc.Height-size.Height)/2,size.Width,size.Height);
            image.Dispose();
        }

        /// <summary>
        /// Toggles follow mode when the double-click hits a blue pixel of the graph. The first hit
        /// stores the point in graph units and shows butFollow; a second hit on blue turns follow
        /// mode off, and a double-click anywhere else always turns it off.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
          
            Graphics dc=this.CreateGraphics();
            Point point=new Point(e.X,e.Y);
            
            
            // The hit test reads the pixel under the cursor through a fresh screen Graphics, which
            // is disposed before returning.
            if(m_Graph.isBluePixel(dc,point)==1)
            {
                if(nDutyFullyFollow==0)
                {
                    nDutyFullyFollow=1;
                    butFollow.Visible=true;
                    ptFollowPoint=point;
                    // The margins are removed before conversion, because the canvas conversion
                    // works in bitmap pixels rather than panel pixels.
                    ptFollowPoint.X-=xMargin;
                    ptFollowPoint.Y-=yMargin;
                    cnv.IndiaToTexasWithZoom(ref ptFollowPoint);
                }else
                {
                    nDutyFullyFollow=0;
                    butFollow.Visible=false;
                }
            }else
            {
                nDutyFullyFollow=0;
                butFollow.Visible=false;
            }
            
            // Set to the same fixed value on every double-click, whether follow mode was turned on
            // or off.
            frmCoordinate.Opacity=0.54689;

            dc.Dispose();
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Draws the warning as five black copies, each stepped one pixel further down and right as
        /// a shadow, then a red-to-white gradient copy on top. The loop leaves x at 5, so the
        /// gradient text lands at pt + (5,5), over the last shadow copy. The brush runs vertically
        /// between absolute y values 0 and half the text height, not relative to pt, and repeats
        /// beyond that band with TileFlipX. Smoothing and pixel-offset modes are reset to None
        /// afterwards.
        /// </summary>
        public void BlockText(Graphics dc,Point pt)
        {
            Font font=new Font("Microsoft Sans Serif",21,FontStyle.Bold);
            int x;
           
                string strText="Saturation has Occurred";

                for(x=0;x<5;x++)
                {
                    dc.DrawString(strText,font,Brushes.Black,new PointF(pt.X+x,pt.Y+x));
                }
                SizeF szFont=dc.MeasureString(strText,font);
                Rectangle rect=new Rectangle(pt.X,pt.Y,(int)(szFont.Width+1),(int)(szFont.Height+1));
                LinearGradientBrush linearBrush = new LinearGradientBrush(
                    new Point(0,rect.Height/2),
                    new Point(0,0),Color.Red,Color.White
                    );
                linearBrush.WrapMode = WrapMode.TileFlipX;
                dc.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                dc.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                dc.DrawString(strText, font, linearBrush, new PointF(pt.X+x,pt.Y+x));
                dc.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.None;
                dc.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.None;

        }
        /// <summary>
        /// Draws the warning in red at pt with high-quality smoothing, resets both modes to None,
        /// and then disposes dc. Callers must not draw on that Graphics afterwards; MenuClick and
        /// OnPaint draw nothing further on it.
        /// </summary>
        public void Plaintext(Graphics dc,Point pt)
        {
            Font font=new Font("Microsoft Sans Serif",21,FontStyle.Bold);
            int x=pt.X;
            int y=pt.Y;
            string strText="Saturation has Occurred";

            dc.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            dc.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            dc.DrawString(strText, font, Brushes.Red, x, y);
            dc.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.None;
            dc.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.None;

            dc.Dispose();

        }

        /// <summary>
        /// Embossed variant: a gray copy, with a white copy two pixels up and to the left. It also
        /// disposes dc.
        /// </summary>
        public void EmBoss(Graphics dc,Point pt)
        {
            int nOffSet=2;
            Font font=new Font("Microsoft Sans Serif",21,FontStyle.Bold);
            int x=pt.X;
            int y=pt.Y;
            string strText="Saturation has Occurred";
            dc.DrawString(strText, font, Brushes.Gray,x,y);
            dc.DrawString(strText, font, Brushes.White,x-nOffSet,y-nOffSet);
            dc.Dispose();
            return ;


        }
      /// <summary>
      /// Moves the origin to pt with TranslateTransform and draws five black shadow copies stepped
      /// left and down, then a gradient copy at (-5,5). It then flips the Y axis with
      /// ScaleTransform(1,-1) and draws a mirrored copy whose box spans 0.59 to 1.59 text heights
      /// below pt. The state is saved after the translation, so Restore undoes only the flip and
      /// the translation stays on dc.
      /// </summary>
      public void ReflectedBLockText(Graphics dc,Point pt)
      {
          string strText="Saturation has Occurred";
          Font font=new Font("Microsoft Sans Serif",27,FontStyle.Bold);

          SizeF strfSize=dc.MeasureString(strText,font);
          StringFormat strFormat=StringFormat.GenericDefault;
          Rectangle rect=new Rectangle(pt.X,pt.Y,(int)(strfSize.Width+1),(int)(strfSize.Height+1));
          LinearGradientBrush linearBrush = new LinearGradientBrush(
                  new Point(0,rect.Height/4),
                    new Point(0,rect.Height/8),Color.Red,Color.White
                       );

          linearBrush.WrapMode = WrapMode.TileFlipX;

          dc.TranslateTransform(pt.X,pt.Y);
          GraphicsState state=dc.Save();
          int x;
          for(x=0;x<5;x++)dc.DrawString(strText, font, Brushes.Black,new PointF(-x,x));
          dc.DrawString(strText, font, linearBrush,-x,x,strFormat);
          
            dc.ScaleTransform(1F, (float) -1);
          
              dc.DrawString(strText, font, linearBrush,-x, (float)(-1.59*strfSize.Height),strFormat);
          
          dc.Restore(state);

      }
      
        /// <summary>
        /// Paints the graph bitmap at the margins with the threshold lines and arrows. It then
        /// excludes the canvas rectangle from the clip and whitens the rest of the client area,
        /// which wipes anything drawn outside the canvas. The bottom-axis labels are drawn through
        /// that clip, so they appear only outside the canvas.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics dc=e.Graphics;
            dc.DrawImage(m_Graph.mapMem,xMargin,yMargin);

            
            m_Threshholds.DrawThreshholdLines(dc);
            m_Threshholds.DrawThreshholdArrowAndText(dc);

            dc.ExcludeClip(cnv.rcCanvas);    
            dc.FillRectangle(Brushes.White,this.ClientRectangle);

            // A second surface, not bound by the paint clip, used for the offset arrows and the
            // saturation text.
            Graphics dcScreen=this.CreateGraphics();
            
            m_Threshholds.DrawOffSetsArrowAndText(dcScreen);
            cnv.LabelBottomAxis(dc);


            if(cnv!=null && m_Graph!=null)
            {
                if(iSSaturated==1)
                {
                    // Graph point (-155,-175) places the on-screen warning; MenuClick uses
                    // (-140,-170) for the printed image.
                    Point pt=new Point(-155,-175);
                    cnv.TexasToIndiaWithZoom(ref pt);
                    Plaintext(dcScreen,pt);
                }
            }
            dcScreen.Dispose();
            base.OnPaint(e);

        }



        /// <summary>
        /// Fills rc white, clips dc to the inscribed ellipse and fills it with a radial gradient
        /// from a white centre to green (isGreenRed == 1) or red (any other value). The clip and
        /// the high-quality modes remain set on dc after the call. The centre uses integer
        /// division: rc = (10,10,21,21) gives (20,20), not 20.5.
        /// </summary>
        public void DrawBall(Graphics dc,Rectangle rc,int isGreenRed)
        {
            dc.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            dc.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
  
            System.Drawing.Brush bgColor=new SolidBrush(Color.White);
            dc.FillRectangle(bgColor, rc);
            System.Drawing.Drawing2D.GraphicsPath path=new GraphicsPath();
            path.AddEllipse(rc);
            dc.SetClip(path);

            System.Drawing.Drawing2D.PathGradientBrush brush =
                new System.Drawing.Drawing2D.PathGradientBrush(path);
            brush.CenterPoint = new System.Drawing.PointF((rc.Left + rc.Right) / 2, (rc.Top + rc.Bottom) / 2);
            brush.CenterColor = Color.White;

            if(isGreenRed==1) brush.SurroundColors = new Color[]{Color.Green};
            else brush.SurroundColors = new Color[]{Color.Red};

            dc.FillEllipse(brush, rc);
            return ;
        }



        /// <summary>
        /// Chooses the cursor from what lies under point. Inside m_Graph.rcContainer and inside
        /// rcRect[1] or rcRect[2] gives a cross; otherwise a green or lesser-green pixel gives the
        /// east-west resize cursor and a blue pixel gives the hand. If nothing matches, the cursor
        /// is left as it was; e is not read.
        /// </summary>
        public void SetCursor(Graphics dc,Point point,MouseEventArgs e)
        {

           int m;

            // The margins are subtracted only inside the container, and that adjusted point is
            // also what the pixel tests below receive.
            if(m_Graph.rcContainer.Contains(point))
           {
             point.X-=xMargin;
             point.Y-=yMargin;
                for(m=1;m<3;m++)
               {
                    if(m_Graph.rcRect[m].Contains(point))
                    {
                        Cursor.Current = Cursors.Cross;
                        return ;
                    }
                }
            }

            
           if(m_Graph.isGreenPixel(dc,point)==1 ||
              m_Graph.isLesserGreenPixel(dc,point)==1	)
           {
                Cursor.Current = Cursors.SizeWE;
           }else
           {
              if(m_Graph.isBluePixel(dc,point)==1) Cursor.Current = Cursors.Hand;

           }

        }
       
        /// <summary>
        /// Only the left button starts a drag. The graph gets the press first through
        /// OnLButtonDown, and the thresholds check for a drag only when that call returns 0.
        /// isButtonDown pairs this press with OnMouseUp.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
           
           if(!(e.Button == MouseButtons.Left))
            {
                base.OnMouseDown(e);
                return ;
            }

          
            Graphics dc=this.CreateGraphics();


            Point point=new Point(e.X,e.Y);
            SetCursor(dc,point,e);

            if(m_Graph.OnLButtonDown(1,point)==0)
            m_Threshholds.DetectThreshholdMovement(point);

            dc.Dispose();
            
            isButtonDown=1;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Set by a left press in OnMouseDown and cleared by OnMouseUp, which skips all its update
        /// work when this is 0.
        /// </summary>
        private int isButtonDown=0;

        /// <summary>
        /// Each move converts the cursor to graph units and updates frmCoordinate, or animates it
        /// in follow mode. When no left button is held it also refreshes the cursor. The thresholds
        /// then get the move first; if they do not take it,
        /// ApplyMouseRestrictionForGraphAndThreshhold passes it on to the graph.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Graphics dc=this.CreateGraphics();

            Point point=new Point(e.X,e.Y);

            point.X-=xMargin;
            point.Y-=yMargin;

            cnv.IndiaToTexasWithZoom(ref point);


            if(nDutyFullyFollow==1)
            {
                // The follow rectangle spans the start and end boundary X values and graph Y 20 to
                // -140. It is converted to pixels, shrunk by 2.1 on each side and outlined in a
                // random colour on every move.
                Point p1=controlPoint1StartBoundary;
                Point p2=controlPoint2EndBoundary;
                p1.Y=20;
                p2.Y=-140;


                cnv.TexasToIndiaWithZoom(ref p1);
                cnv.TexasToIndiaWithZoom(ref p2);
                Rectangle rc=new Rectangle(p1.X,p1.Y,p2.X-p1.X,p2.Y-p1.Y);
                RectangleF  rcBound=(RectangleF)rc;
                rcBound.Inflate(-2.1F,-2.1F);
                System.Random rand=new Random();
                System.Drawing.Pen pen=new Pen(Color.FromArgb(rand.Next()%255,rand.Next()%255,rand.Next()%255),(float)cnv.AXIS_THICKNESS);
                dc.DrawRectangle(pen,rcBound.X,rcBound.Y,rcBound.Width,rcBound.Height);
                if(rc.Contains(e.Location))
                {
                    // With s = 50 and dx = 1, s reaches 100 after 50 moves inside the rectangle
                    // and dx flips to -1; s then falls to 30, where dx flips again, so Opacity
                    // swings between 0.30 and 1.00.
                    s+=dx;
                    if(s>=100) dx*=-1;
                    if(s<=30) dx*=-1;
                    frmCoordinate.Opacity = s / 100;
                }
                // Posts the stored follow point rather than the cursor, so the form keeps showing
                // the double-clicked position.
                PostMessage (frmCoordinate.Handle,WM_SETCORDINATES ,(uint)ptFollowPoint.X,(uint)ptFollowPoint.Y);
                
            }else
            {
                // The container is grown by one pixel on every side so that moves on its edge
                // still update the readout.
                Rectangle rcTmp=m_Graph.rcContainer;
                rcTmp.Inflate(1,1);

                Point pt=new Point(e.X,e.Y);
                pt.X-=xMargin;
                pt.Y-=yMargin;
               
                // The double overload keeps fractional graph units for the direct SetCoordinates
                // call; during a left-button drag the integer point is posted instead.
                double y=pt.Y;
                double x=pt.X;
                cnv.IndiaToTexasWithZoom(ref x,ref y);

               
                if(rcTmp.Contains(e.Location))
                {
                    if(e.Button == MouseButtons.Left)
                        PostMessage (frmCoordinate.Handle,WM_SETCORDINATES ,(uint)point.X,(uint)point.Y);
                    else frmCoordinate.SetCoordinates(x,y);
                }
            }
            // Passes the unadjusted e.Location, because SetCursor subtracts the margins itself
            // when the point lies in the container.
            if(e.Button != MouseButtons.Left)     SetCursor(dc,e.Location,e);


            // When a threshold takes the move, handling ends here, so the graph is not dragged at
            // the same time.
            if(m_Threshholds.MoveThreshholds(e.Location)==1) 
            {
                base.OnMouseMove(e);
                return ;
            }
            
            // A new Point from e is passed, so the graph gets panel pixels rather than the
            // converted graph units held in point.
            ApplyMouseRestrictionForGraphAndThreshhold(1,new Point(e.X,e.Y));
           if(e.Button == MouseButtons.Left)
           {
               // Offset by one canvas width: the white fill covers the same-sized area immediately
               // to the right of the canvas.
               Rectangle rect=cnv.rcCanvas;
               rect.Offset(rect.Width,0);

               dc.FillRectangle(Brushes.White,rect);
           }
            dc.Dispose();

                base.OnMouseMove(e);

        }

        /// <summary>
        /// Intersects the infinite line through ptLBeg and ptLEnd with the diagonal y = x + 24 and
        /// writes the rounded crossing to ptIntersect. The crossing is not limited to the segment,
        /// the 10000,10000 preset is always overwritten, and the return value is always 1. Callers
        /// deal with equal X values before calling, since the slope would divide by zero. Example:
        /// (0,0) to (10,40) gives m = 4, c = 0, x = 24 / 3 = 8, y = 32.
        /// </summary>
        public int DetectLineSegmentIntersection(Point ptLBeg, Point ptLEnd, ref Point ptIntersect)
    {
        ptIntersect.X=10000;
        ptIntersect.Y=10000;

            double x1=ptLBeg.X;
            double y1=ptLBeg.Y;

            double x2=ptLEnd.X;
            double y2=ptLEnd.Y;

         //y=mx+c;=(y2-y1)/(x2-x1)*x+c;

         double m=(y2-y1)/(x2-x1);
         double c=y1-m*x1;

         //now solve against the saturation line y=x+24
         //x+24=mx+c;
         //x=(24-c)/(m-1);

         double dX=(24-c)/(m-1);
         double dY=dX+24;

        ptIntersect=new Point((int)System.Math.Round(dX),(int)System.Math.Round(dY));
    

    return 1;
    }

    /// <summary>
    /// Strictly above: a point exactly on y = x + 24 does not count, so (-63,-39) gives false and
    /// (-63,-38) gives true.
    /// </summary>
    public static bool AboveSaturationDiagonal(Point p)
    {
        return p.Y>p.X+24;
    }

        /// <summary>
        /// Returns 1 when any of the three control points is strictly above the diagonal, and 0
        /// only when all three are on or below it. In each saturated case it fills ptInter1 and
        /// ptInter2 with the points where the start-middle and middle-end segments cross the
        /// diagonal, or with fixed fallbacks where no crossing is needed. Example: start
        /// (-140,-100) is above, while middle (-63,-53) and end (20,-40) are not; the start-middle
        /// line crosses at about (-98.9,-74.9), stored as (-99,-75) in ptInter2.
        /// </summary>
        public int DetectSaturation()
        {
            if(AboveSaturationDiagonal(controlPoint1StartBoundary))
            {
                if(AboveSaturationDiagonal(controlPoint2EndBoundary))
                {
                    // Start and end are above but the middle dips below, so both segments cross
                    // the diagonal. A vertical segment (equal X) puts its crossing on the diagonal
                    // at that X.
                    if(!AboveSaturationDiagonal(controlPoint1Location))
                    {
                        ptInter1=new Point(-140,-115);
                        ptInter2=new Point(controlPoint2EndBoundary.X,controlPoint2EndBoundary.X+24);

                        if(controlPoint1Location.X==controlPoint1StartBoundary.X) 
                        {
                            ptInter1=controlPoint1Location;
                            ptInter1.Y=controlPoint1Location.X+24;
                        }
                        else
                        {
                            DetectLineSegmentIntersection(
                                controlPoint1StartBoundary,
                                controlPoint1Location,
                                ref ptInter1);
                   
                        }

                        if(controlPoint1Location.X==controlPoint2EndBoundary.X) 
                        {
                            ptInter2=controlPoint1Location;
                            ptInter2.Y=controlPoint1Location.X+24;
                        }
                        else
                        {
                            DetectLineSegmentIntersection(
                                controlPoint1Location,
                                controlPoint2EndBoundary,
                                ref ptInter2);

                        }

                        return 1;
                    }
                    else
                    {
                        //that is above the saturation line

                        if(AboveSaturationDiagonal(controlPoint1Location))
                        {
                            // All three are above, so there is no crossing: the fixed left point
                            // and the diagonal at the end X are used.
                            ptInter1=new Point(-140,-115);
                            ptInter2=new Point(controlPoint2EndBoundary.X,controlPoint2EndBoundary.X+24);
                            return 1;

                        }

                    }
                }else
                {
                    //line start within satuation line;
                    //now there are two cases;
                    if(AboveSaturationDiagonal(controlPoint1Location))
                    {
                        // Start and middle are above and the end is below; only the middle-end
                        // segment crosses, and its crossing is stored in ptInter2.
                        ptInter1=new Point(-140,-115);
                        ptInter2=new Point(0,0);

                        if(controlPoint1Location.X==controlPoint2EndBoundary.X) 
                        {
                            ptInter2=controlPoint1Location;
                            ptInter2.Y=controlPoint1Location.X+24;
                        }
                        else
                        {
                            DetectLineSegmentIntersection(
                                controlPoint1Location,
                                controlPoint2EndBoundary,
                                ref ptInter2);
                        }
                                           

                        return 1;
                    }else
                    {
                        // Only the start is above. The start-middle crossing goes into ptInter2,
                        // with ptInter1 kept at the fixed left point, and the vertical test
                        // compares the middle X with -140.
                        ptInter1=new Point(-140,-115);
                        ptInter2=new Point(0,0);

                        if(controlPoint1Location.X==-140) 
                        {
                            ptInter2=controlPoint1Location;
                            ptInter2.Y=controlPoint1Location.X+24;
                        }
                        else
                            DetectLineSegmentIntersection(
                                controlPoint1StartBoundary,
                                controlPoint1Location,
                                ref ptInter2);

                        return 1;

                    }



                }
            }
            else
            {
            
                // Start is below and end is above; with the middle also above, ptInter1 is the
                // start-middle crossing.
                if(AboveSaturationDiagonal(controlPoint2EndBoundary))
                {
                    if(AboveSaturationDiagonal(controlPoint1Location))
                    {
                        ptInter1=new Point(-140,-115);
                        ptInter2=new Point(controlPoint2EndBoundary.X,controlPoint2EndBoundary.X+24);
                    
                          
                        if(controlPoint1Location.X==controlPoint1StartBoundary.X) 
                        {
                            ptInter1=controlPoint1Location;
                            ptInter1.Y=controlPoint1Location.X+24;
                        }
                        else
                        {
                            DetectLineSegmentIntersection(
                                controlPoint1StartBoundary,
                                controlPoint1Location,
                                ref ptInter1);
                   
                        }
                        //ptInter2 is already set for this case somewhere above this
                         return 1;
                    }else
                    {
                        // The middle is below as well, so the middle-end segment gives the
                        // crossing, stored in ptInter1; in the vertical case ptInter1 takes the
                        // end point with its Y moved onto the diagonal.
                        ptInter1=new Point(-140,-115);
                        ptInter2=new Point(controlPoint2EndBoundary.X,controlPoint2EndBoundary.X+24);

                            if(controlPoint1Location.X==controlPoint2EndBoundary.X) 
                            {
                                ptInter1=controlPoint2EndBoundary;
                                ptInter1.Y=controlPoint1Location.X+24;
                            }
                            else
                            {
                                DetectLineSegmentIntersection(
                                    controlPoint1Location,
                                    controlPoint2EndBoundary,
                                    ref ptInter1);

                            }

                        return 1;
                    }
                }else
                {

                    // Only the middle is above, so each segment crosses once.
                    if(AboveSaturationDiagonal(controlPoint1Location))
                    {

                        ptInter1=new Point(0,0);
                        ptInter2=new Point(0,0);
                        if(controlPoint1Location.X==controlPoint1StartBoundary.X) 
                        {
                            ptInter1=controlPoint1Location;
                            ptInter1.Y=controlPoint1Location.X+24;
                        }
                        else
                        {
                            DetectLineSegmentIntersection(
                                controlPoint1StartBoundary,
                                controlPoint1Location,
                                ref ptInter1);
                   
                        }

                                                
                           if(controlPoint1Location.X==controlPoint2EndBoundary.X) 			                        
                            {
                                ptInter2=controlPoint1Location;
                                ptInter2.Y=controlPoint1Location.X+24;
                            }
                            else
                            {
                                DetectLineSegmentIntersection(
                                    controlPoint1Location,
                                    controlPoint2EndBoundary,
                                    ref ptInter2);
                            }
                       
                        return 1;
                    }else
                    {
                        // No point is above the diagonal: not saturated, and ptInter1 and ptInter2
                        // keep their previous values.
                        return 0;
                    }



                }
            }

            return 0;

        }

        /// <summary>
        /// Reruns DetectSaturation and, when it reports saturation, redraws m_Graph.mapMem from the
        /// canvas. It adds grey pieces between crossings, blue graph segments, 7-pixel-radius red
        /// circles at crossings, 14-pixel squares at the start and end points, and the middle arc.
        /// PanelLeft.nGreenRed is set to 1 and cmdHelp disabled on entry. A saturated result puts
        /// them back to 0 and enabled and starts PanelLeft.timer, while an unsaturated one stops
        /// the timer. With the default points nothing is above the diagonal.
        /// </summary>
        public void CheckIfSaturationHasOccured()
        {
            PanelLeft.nGreenRed=1;
            PanelLeft.cmdHelp.Enabled=false;
            if(DetectSaturation()==1)
         {
                iSSaturated=1;
               // Drawing goes straight into the graph's memory bitmap, which OnPaint blits; every
               // exit from the saturated branch disposes this Graphics.
               Graphics g=Graphics.FromImage(m_Graph.mapMem);
               
              
               g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
               g.PixelOffsetMode=System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

               //Draw The Boundary.
               g.DrawImage(cnv.map,0,0);


               Pen bPen=new Pen(Color.FromArgb(200,200,200),2);
               

               Point pt;
               // Copies are converted to pixels, so the graph-unit fields and ptInter values stay
               // unchanged for later calls.
               Point ptBase=controlPoint1StartBoundary;
               Point ptRect1=ptInter1;
               Point ptRect2=ptInter2;
               Point ptRect3=ptInter3;
               Point ptRect4=ptInter4;
               Point p2Beg=controlPoint1StartBoundary;
               Point p2=controlPoint1Location;
               Point p2End=controlPoint2EndBoundary;
              
              

               cnv.TexasToIndiaWithZoom(ref ptBase);
               cnv.TexasToIndiaWithZoom(ref ptRect1);
                cnv.TexasToIndiaWithZoom(ref ptRect2);
                cnv.TexasToIndiaWithZoom(ref ptRect3);
                cnv.TexasToIndiaWithZoom(ref ptRect4);
                cnv.TexasToIndiaWithZoom(ref p2Beg);
                cnv.TexasToIndiaWithZoom(ref p2);
                cnv.TexasToIndiaWithZoom(ref p2End);

               // The branches mirror DetectSaturation, so each case draws the crossings computed
               // for it. The cases that return early finish themselves, and the others fall
               // through to the shared finishing block at the end.
               if(AboveSaturationDiagonal(controlPoint1StartBoundary))
               {
                   if(AboveSaturationDiagonal(controlPoint2EndBoundary))
                   {

                       if(!AboveSaturationDiagonal(controlPoint1Location))
                       {
                           Pen redPen=new Pen(System.Drawing.Brushes.Red,2);
              
                    
                           // Red circle at the fixed left point, then grey pieces from it to the
                           // first crossing and from the second crossing to the diagonal at the
                           // end X.
                           pt=new Point(-140,-115);
                           cnv.TexasToIndiaWithZoom(ref pt);

                           // Each circle is the 14 x 14 box centred on its point, so its radius is
                           // 7.
                           Rectangle rectTmp=new Rectangle(pt.X-7,pt.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           rectTmp=new Rectangle(ptRect1.X-7,ptRect1.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           rectTmp=new Rectangle(ptRect2.X-7,ptRect2.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           g.DrawLine(bPen,pt,ptRect1);

                           pt=new Point(controlPoint2EndBoundary.X,controlPoint2EndBoundary.X+24);
                           cnv.TexasToIndiaWithZoom(ref pt);
                           
                           g.DrawLine(bPen,ptRect2,pt);

                           rectTmp=new Rectangle(pt.X-7,pt.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           m_Graph.DrawArcAt(ref g, ref p2, 0);

                           // Blue graph only below the diagonal: first crossing to middle, then
                           // middle to second crossing.
                           g.DrawLine(m_Graph.penBlue,ptRect1,p2);
                           g.DrawLine(m_Graph.penBlue,p2,ptRect2);
                   

                           Point pTemp=ptBase;
                           Rectangle rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);

                           Pen penRect=new Pen(Color.FromArgb(140,40,100),1);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           pTemp=p2End;
                           rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           

                           // Saturated: the flags go back to 0, help is enabled and the timer is
                           // started before returning.
                           PanelLeft.nGreenRed=0;
                           PanelLeft.cmdHelp.Enabled=true;
                           g.Dispose();
                           PanelLeft.timer.Start();
                           PanelLeft.button1.Invalidate();
                           PanelLeft.Invalidate();

                           return ;

                       }else
                       {


                           // All three are above: only the grey piece between the two fixed points
                           // is drawn, plus the markers.
                           g.DrawLine(bPen,ptRect1,ptRect2);
                           m_Graph.DrawArcAt(ref g, ref p2, 0);

                           Pen redPen=new Pen(System.Drawing.Brushes.Red,2);

                           Rectangle rectTmp=new Rectangle(ptRect1.X-7,ptRect1.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           rectTmp=new Rectangle(ptRect2.X-7,ptRect2.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           Point pTemp=ptBase;
                           Rectangle rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);

                           Pen penRect=new Pen(Color.FromArgb(140,40,100),1);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           pTemp=p2End;
                           rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           PanelLeft.nGreenRed=0;
                           PanelLeft.cmdHelp.Enabled=true;
                           g.Dispose();
                            PanelLeft.timer.Start();
                           PanelLeft.button1.Invalidate();
                           PanelLeft.Invalidate();
                           return ;

                       }
       

                   }else
                   {
                       // Start above and end below: a grey diagonal piece, then the blue graph
                       // from the crossing onward; the finishing block adds the markers.
                       if(AboveSaturationDiagonal(controlPoint1Location)) 
                       {
                           g.DrawLine(bPen,ptRect1,ptRect2);
                           g.DrawLine(m_Graph.penBlue,ptRect2,p2End);

                       }else
                       {
                           g.DrawLine(bPen,ptRect1,ptRect2);
                           
                           g.DrawLine(m_Graph.penBlue,ptRect2,p2);
                           g.DrawLine(m_Graph.penBlue,p2,p2End);

                       }


                   }




               }else
               {
                   if(AboveSaturationDiagonal(controlPoint2EndBoundary))
                   {
                       if(AboveSaturationDiagonal(controlPoint1Location))
                       { 
                           
                           pt=new Point(-140,-115);
                           cnv.TexasToIndiaWithZoom(ref pt);

                           g.DrawLine(bPen,ptRect1,ptRect2);
                          
                           m_Graph.DrawArcAt(ref g, ref p2, 0);

                           g.DrawLine(m_Graph.penBlue,ptBase,ptRect1);

                           Pen redPen=new Pen(System.Drawing.Brushes.Red,2);

                           Rectangle rectTmp=new Rectangle(ptRect1.X-7,ptRect1.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           rectTmp=new Rectangle(ptRect2.X-7,ptRect2.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           Point pTemp=ptBase;
                           Rectangle rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);

                           Pen penRect=new Pen(Color.FromArgb(140,40,100),1);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           pTemp=p2End;
                           rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           PanelLeft.nGreenRed=0;
                           PanelLeft.cmdHelp.Enabled=true;
                           g.Dispose();
                            PanelLeft.timer.Start();
                           PanelLeft.button1.Invalidate();
                           PanelLeft.Invalidate();
                           
                            
                           return ;

                       }else
                       {
                           g.DrawLine(bPen,ptRect1,ptRect2);
                           g.DrawLine(m_Graph.penBlue,ptBase,p2);
                           g.DrawLine(m_Graph.penBlue,p2,ptRect1);

                           Pen redPen=new Pen(System.Drawing.Brushes.Red,2);

                           Rectangle rectTmp=new Rectangle(ptRect1.X-7,ptRect1.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           rectTmp=new Rectangle(ptRect2.X-7,ptRect2.Y-7,7+7,7+7);
                           g.DrawEllipse(redPen,rectTmp);

                           m_Graph.DrawArcAt(ref g, ref p2, 0);

                           Point pTemp=ptBase;
                           Rectangle rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);

                           Pen penRect=new Pen(Color.FromArgb(140,40,100),1);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           pTemp=p2End;
                           rectTorect=new Rectangle(pTemp.X-7,pTemp.Y-7,14,14);
                           g.DrawRectangle(penRect,rectTorect);
                           
                           PanelLeft.nGreenRed=0;
                           PanelLeft.cmdHelp.Enabled=true;
                           g.Dispose();
                            PanelLeft.timer.Start();
                           PanelLeft.button1.Invalidate();
                           PanelLeft.Invalidate();
                           return ;

                       }


                   }
                   else
                   { 

                       // Grey piece first; the blue outer segments, start to first crossing and
                       // second crossing to end, are drawn only when the middle is above.
                       g.DrawLine(bPen,ptRect1,ptRect2);
                       if(AboveSaturationDiagonal(controlPoint1Location)) 
                       {
                           g.DrawLine(m_Graph.penBlue,ptBase,ptRect1);
                           g.DrawLine(m_Graph.penBlue,ptRect2,p2End);

                       }
                   }
               }
                   
               // Shared finishing block: middle arc, start and end squares, crossing circles,
               // flags and timer.
               Pen penRedfin=new Pen(System.Drawing.Brushes.Red,2);
               m_Graph.DrawArcAt(ref g, ref p2, 0);
               Pen penRectfin=new Pen(Color.FromArgb(140,40,100),1);
               g.DrawRectangle(penRectfin,
                   new Rectangle(ptBase.X-7,ptBase.Y-7,14,14));
               g.DrawRectangle(penRectfin,
                   new Rectangle(p2End.X-7,p2End.Y-7,14,14)  );


               Rectangle rectTmpfin=new Rectangle(ptRect1.X-7,ptRect1.Y-7,7+7,7+7);
               g.DrawEllipse(penRedfin,rectTmpfin);

               rectTmpfin=new Rectangle(ptRect2.X-7,ptRect2.Y-7,7+7,7+7);
               g.DrawEllipse(penRedfin,rectTmpfin);
               PanelLeft.nGreenRed=0;
               PanelLeft.cmdHelp.Enabled=true;
               g.Dispose();
               PanelLeft.timer.Start();

           }else
           {
                // Unsaturated: the warning text is dropped and the timer stopped; mapMem is not
                // redrawn here.
                iSSaturated=0;
                PanelLeft.timer.Stop();
            
           }
           
           // The left panel and its button1 are repainted after either outcome so they pick up the
           // new flag and timer state.
           PanelLeft.button1.Invalidate();
           PanelLeft.Invalidate();
    }
      
        /// <summary>
        /// Ends a drag started by OnMouseDown. It releases the drag in the graph and the thresholds
        /// and reads the three pixel points back from m_Graph.pt into graph units. It then
        /// refreshes the overlays, the left panel and the saturation marking. The control points
        /// must be updated before CheckIfSaturationHasOccured, which reads them.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {

            if(isButtonDown==0)
            { 
                base.OnMouseUp(e);
                return ;
            }

            isButtonDown=0;
            m_Graph.OnLButtonUp(1,new Point(e.X,e.Y));
            m_Threshholds.ReleaseThreasholdMovement();

            

            // After the drag, m_Graph.pt holds the three points in pixels, in start, middle, end
            // order.
            Point ptStart=new Point(m_Graph.pt[0].X,m_Graph.pt[0].Y);
            Point ptMiddle=new Point(m_Graph.pt[1].X,m_Graph.pt[1].Y);
            Point ptEnd=new Point(m_Graph.pt[2].X,m_Graph.pt[2].Y);
            
            cnv.IndiaToTexasWithZoom(ref ptStart);
            cnv.IndiaToTexasWithZoom(ref ptMiddle);
            cnv.IndiaToTexasWithZoom(ref ptEnd);

            controlPoint1StartBoundary=ptStart;
            controlPoint1Location=ptMiddle;
            controlPoint2EndBoundary=ptEnd;

            // Height of the middle point above y = x; for example (-63,-53) gives 10.
            dOffset1=controlPoint1Location.Y-controlPoint1Location.X;
                        
            Graphics dc=this.CreateGraphics();
            m_Threshholds.DrawThreshholdLines(dc);
            dc.Dispose();
            
            Rectangle rc=cnv.rcCanvas;
            rc.Offset(rc.Width,0);
         
            // Invalidates the strip to the right of the canvas, which is where OnMouseMove whitens
            // during drags.
            this.Invalidate(rc);
            DrawALL();
            PanelLeft.fillLeftPanelDlg1(0);

            CheckIfSaturationHasOccured();
            // Full repaint last, so that OnPaint shows the mapMem just redrawn by the saturation
            // check.
            this.Invalidate();


            
            base.OnMouseUp(e);

        }
        /// <summary>
        /// Draws all three threshold overlays straight onto the screen without waiting for a paint.
        /// </summary>
        public void DrawALL()
        {
            Graphics dc=this.CreateGraphics();

            m_Threshholds.DrawThreshholdLines(dc);
            m_Threshholds.DrawThreshholdArrowAndText(dc);
            m_Threshholds.DrawOffSetsArrowAndText(dc);
            dc.Dispose();

        }
        /// <summary>
        /// Builds only the child controls, the coordinate form and the context menu. cnv, m_Graph
        /// and m_Threshholds stay null until InitailizeGraph, so the paint and mouse handlers need
        /// that call first. RepositionButton later replaces the positions given here to button1 and
        /// pictureBox1.
        /// </summary>
        public CRightPannel()
        {
            nExit = 0;
            iSSaturated=0;
            nDutyFullyFollow=0;
            nOddsAndEvens=1;

            // Follow-mode opacity animation starts at 50% and steps by 1.
            s=50;
            dx=1;

            pictureBox1=new MyPictureBox();
            this.pictureBox1.Location = new System.Drawing.Point(46, 321);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(204, 102);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.Controls.Add(this.pictureBox1);

            butFollow=new MyFollowButton();
            this.butFollow.Location = new System.Drawing.Point(107, 147);
            this.butFollow.Name = "butFollow";
            this.butFollow.Size = new System.Drawing.Size(87, 69);
            this.butFollow.TabIndex = 1;
            this.butFollow.Text = "button1";
            this.butFollow.UseVisualStyleBackColor = true;
            
            this.Controls.Add(this.butFollow);

            this.button1 = new System.Windows.Forms.Button();
            this.button1.Location = new System.Drawing.Point(171, 82);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(125, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Relative &Gain / Loss Graph";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.AutoSize = true;
            this.Controls.Add(this.button1);
            
      
            frmCoordinate=new CCordinatesForm();
            // Shown at once, before any graph exists, as a separate top-level form.
            frmCoordinate.Show();
            
            button1.Click += new EventHandler(button1_Click);

            // One handler serves both items, and MenuClick tells them apart by Text, so these
            // labels must stay equal to the strings compared there.
            EventHandler eventHandler = new EventHandler(MenuClick);
            MenuItem menuItemPrint=
                new MenuItem("Print",eventHandler);

            MenuItem menuItemPrintPreview=
                new MenuItem("Print/Preview",eventHandler);

           this.ContextMenu = new ContextMenu(new MenuItem[] {
                menuItemPrint, menuItemPrintPreview});
        }

        /// <summary>
        /// Each click creates a new DownGraphFrm and passes this panel to it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            pThis1 = new DownGraphFrm();
            pThis1.InitializeGraph(this);
        }
        /// <summary>
        /// Sets the canvas geometry, creates cnv, m_Graph and m_Threshholds, and draws the
        /// reference line y = x from (-140,-140) to (20,20) into the canvas. It also seeds the
        /// default control points. PanelLeft must already be assigned, because the last step copies
        /// the points into it and refreshes it.
        /// </summary>
        public void InitailizeGraph()
        {
            xMargin = 0;
            yMargin = 0;
            nZoom = 3;
            nTexanWidth = 175;
            nTexanHeight = 175;
            nGridSpacing = 25;
            nXYGraphOrign = 25;
            nXTextOffset = 5;
            nYTextOffset = 2;
            pFnSetRect = SetRect;

            cnv = new Canvas();
            m_Graph = new CDRCGraph();
            m_Threshholds = new CThreshhold();

            cnv.Initialize(this, nGridSpacing, nXYGraphOrign, nTexanWidth, nTexanHeight, nZoom
                , nXTextOffset, nYTextOffset);


            // The reference line is drawn once into the canvas memory surface; the saturation
            // diagonal lies 24 units above it.
            Point from, to;
            from = new Point(-140, -140);
            to = new Point(20, 20);
            cnv.TexasToIndiaWithZoom(ref from);
            cnv.TexasToIndiaWithZoom(ref to);
            Pen satLinePen = new Pen(Color.Black, (float)cnv.AXIS_THICKNESS);
            cnv.dcMem.DrawLine(satLinePen, from, to);

            // Defaults in graph units; all three lie below y = x + 24 (-129 < -116, -53 < -39, -40
            // < 44), so the graph starts unsaturated.
            controlPoint1StartBoundary = new Point(-140, -129);
            controlPoint1Location = new Point(-63, -53);
            controlPoint2EndBoundary = new Point(20, -40);
            dOffset1 = controlPoint1Location.Y - controlPoint1Location.X;
            cnv.TexasToIndiaWithZoom(ref controlPoint1StartBoundary);
            cnv.TexasToIndiaWithZoom(ref controlPoint2EndBoundary);
            cnv.TexasToIndiaWithZoom(ref controlPoint1Location);

            // 575 x 575 pixels: 175 graph units at zoom 3, plus a 25-pixel origin margin on both
            // sides.
            int ImageWidth = nTexanWidth * nZoom + 2 * nXYGraphOrign;
            int ImageHeight = nTexanHeight * nZoom + 2 * nXYGraphOrign;

            m_Graph.mapCanvas = new Bitmap(ImageWidth, ImageHeight);
            m_Graph.dcCanvas = Graphics.FromImage(m_Graph.mapCanvas);
            m_Graph.dcCanvas.DrawImage(cnv.map, 0, 0);


            // InitGraph receives the points in pixels, together with the SetRect callback.
            m_Graph.InitGraph(this, controlPoint1StartBoundary, controlPoint1Location, controlPoint2EndBoundary,
                ImageWidth, ImageHeight, xMargin, yMargin,
                nXYGraphOrign, 1, pFnSetRect);
            
            // Converted back, so the fields again hold graph units for DetectSaturation and
            // PanelLeft.
            cnv.IndiaToTexasWithZoom(ref controlPoint1StartBoundary);
            cnv.IndiaToTexasWithZoom(ref controlPoint2EndBoundary);
            cnv.IndiaToTexasWithZoom(ref controlPoint1Location);

            m_Threshholds.Initialize(this, ref m_Graph, ref cnv);

            RepositionButton();
            // The panel reaches 10 pixels past the picture box, which RepositionButton has just
            // placed below button1.
            this.Size = new Size(pictureBox1.Location.X + pictureBox1.Size.Width + 10
                , pictureBox1.Location.Y + pictureBox1.Size.Height + 10);

            // The readout starts at 0,0, and the left panel gets the graph-unit defaults, such as
            // start -140,-129.
            frmCoordinate.SetCoordinates(0.0, 0.0);
            PanelLeft.ptTexStX = controlPoint1StartBoundary.X;
            PanelLeft.ptTexStY = controlPoint1StartBoundary.Y;
            PanelLeft.ptTexThr1X = controlPoint1Location.X;
            PanelLeft.ptTexThr1Y = controlPoint1Location.Y;
            PanelLeft.ptTexEndX = controlPoint2EndBoundary.X;
            PanelLeft.ptTexEndY = controlPoint2EndBoundary.Y;
            PanelLeft.fillLeftPanelDlg1(0);
        }
        /// <summary>
        /// Rebuilds the canvas and graph bitmaps from the current geometry fields and control
        /// points. It then marks the middle point's X with a random-coloured vertical line across
        /// rcContainer in m_Graph.dcMem and reruns the saturation check. Returns 21 in every case.
        /// </summary>
        public int ReInitGraph(int wParam,int lParam)
        {
        
            cnv.Initialize(this, nGridSpacing, nXYGraphOrign, nTexanWidth, nTexanHeight, nZoom
                , nXTextOffset, nYTextOffset);

            Point from, to;
            from = new Point(-140, -140);
            to = new Point(20, 20);
            cnv.TexasToIndiaWithZoom(ref from);
            cnv.TexasToIndiaWithZoom(ref to);
            Pen satLinePen = new Pen(Color.Black, (float)cnv.AXIS_THICKNESS);
            cnv.dcMem.DrawLine(satLinePen, from, to);


            // dOffset1 is computed while the points are still in graph units, before the
            // conversion below.
            dOffset1 = controlPoint1Location.Y - controlPoint1Location.X;
            cnv.TexasToIndiaWithZoom(ref controlPoint1StartBoundary);
            cnv.TexasToIndiaWithZoom(ref controlPoint2EndBoundary);
            cnv.TexasToIndiaWithZoom(ref controlPoint1Location);

            int ImageWidth = nTexanWidth * nZoom + 2 * nXYGraphOrign;
            int ImageHeight = nTexanHeight * nZoom + 2 * nXYGraphOrign;

            // The old Graphics is disposed before the bitmap it draws on, and both are replaced at
            // the new size.
            m_Graph.dcCanvas.Dispose();
            m_Graph.mapCanvas.Dispose();
            m_Graph.mapCanvas = new Bitmap(ImageWidth, ImageHeight);
            m_Graph.dcCanvas = Graphics.FromImage(m_Graph.mapCanvas);
            m_Graph.dcCanvas.DrawImage(cnv.map, 0, 0);


            m_Graph.InitGraph(this, controlPoint1StartBoundary, controlPoint1Location, controlPoint2EndBoundary,
                ImageWidth, ImageHeight, xMargin, yMargin,
                nXYGraphOrign, 1, pFnSetRect);

            cnv.IndiaToTexasWithZoom(ref controlPoint1StartBoundary);
            cnv.IndiaToTexasWithZoom(ref controlPoint2EndBoundary);
            cnv.IndiaToTexasWithZoom(ref controlPoint1Location);
            
            Graphics g = this.CreateGraphics();
            Random r = new Random();
            Graphics gMem = m_Graph.dcMem;
            // r.Next()%255 gives 0 to 254 for each colour channel.
            Pen pen=new Pen(Color.FromArgb(r.Next()%255,r.Next()%255,r.Next()%255),(float)cnv.AXIS_THICKNESS);
            Point pt=controlPoint1Location;
            cnv.TexasToIndiaWithZoom(ref pt);
            // The top and bottom of rcContainer are panel coordinates, so yMargin is removed
            // before drawing into the memory bitmap.
            pt.Y = m_Graph.rcContainer.Top;
            pt.Y -= yMargin;
            Point pt1 = new Point(pt.X, pt.Y);

            pt.Y = m_Graph.rcContainer.Bottom;
            pt.Y -= yMargin;
            gMem.DrawLine(pen, pt1, pt);

            // Shown at once; the saturation check below may redraw mapMem again.
            g.DrawImage(m_Graph.mapMem,xMargin,yMargin);
            g.Dispose();

            RepositionButton();
            this.Size = new Size(pictureBox1.Location.X + pictureBox1.Size.Width + 10
                , pictureBox1.Location.Y + pictureBox1.Size.Height + 10);

            CheckIfSaturationHasOccured();
            return 21;
        }
        /// <summary>
        /// Callback for m_Graph: writes into rc the panel-pixel rectangle spanned by graph points
        /// (-140,20) and (20,-140), with the margins added. Width and height are the plain
        /// differences of the converted corners, so both are positive only when the conversion
        /// places graph Y 20 above graph Y -140.
        /// </summary>
        public void SetRect(ref Rectangle rc)
        {
            Point pt = new Point(-140, 20);
            Point pt1 = new Point(20, -140);
            cnv.TexasToIndiaWithZoom(ref pt);
            cnv.TexasToIndiaWithZoom(ref pt1);

            pt.X += xMargin;
            pt.Y += yMargin;
            pt1.X += xMargin;
            pt1.Y += yMargin;

            Size sz = new Size();
            sz.Width = pt1.X - pt.X;
            sz.Height = pt1.Y - pt.Y;

            rc.X = pt.X;
            rc.Y = pt.Y;
            rc.Width = sz.Width;
            rc.Height = sz.Height;
        }

        /// <summary>
        /// Forwards a drag move to m_Graph only while the cursor stays within a horizontal band
        /// chosen by m_Graph.ptBoneIndex, and outlines that band with a random colour and a width
        /// of 0 to 4. For index 1 the band runs from the start boundary to one graph unit before
        /// the end boundary. For index 2 it runs from one unit after the middle point to graph X
        /// 20, or to m_Graph's own end boundary X when this panel's end X is negative. Any other
        /// index is forwarded without limit; moves outside the band are dropped.
        /// </summary>
        public void ApplyMouseRestrictionForGraphAndThreshhold(int nFlags,Point point)
        {


             if(m_Graph.ptBoneIndex==1)
             {
                 Point start=controlPoint2EndBoundary;
                 Point end=controlPoint1StartBoundary;
                 start.X-=1;
                 cnv.TexasToIndiaWithZoom(ref start);
                 cnv.TexasToIndiaWithZoom(ref end);


                 Rectangle rc=m_Graph.rcContainer;
                 rc.X=end.X;
                 rc.Width=start.X-end.X;
                 if(rc.Contains(point))
                 {
                     m_Graph.OnMouseMove(nFlags,point);
                
                     Graphics g=this.CreateGraphics();
                     Random rand=new Random();
                     Pen pen=new Pen(Color.FromArgb(rand.Next()%255,rand.Next()%255,rand.Next()%255),(float)(rand.Next()%5));
                
                
                          g.DrawRectangle(pen,rc);
                          g.Dispose();
                     
                   }
                 

             }else
             {
                 if(m_Graph.ptBoneIndex==2)
                 {
                     Point start=controlPoint1Location;
                     Point end=new Point(20,0);

                     start.X+=1;
                     cnv.TexasToIndiaWithZoom(ref start);
                     cnv.TexasToIndiaWithZoom(ref end);

                     Rectangle rc=m_Graph.rcContainer;
                    rc.X=start.X+this.xMargin;
                   if(controlPoint2EndBoundary.X<0)
                        rc.Width=m_Graph.controlPoint2EndBoundary.X-rc.X;
                     else
                         rc.Width=end.X-rc.X;

                     if(rc.Contains(point))
                     {
                         m_Graph.OnMouseMove(nFlags,point);
                         
                         Graphics g=this.CreateGraphics();
                         Random rand=new Random();
                         Pen pen=new Pen(Color.FromArgb(rand.Next()%255,rand.Next()%255,rand.Next()%255),(float)(rand.Next()%5));
                         
                         
                         g.DrawRectangle(pen,rc);
                         g.Dispose();
                         
                         
                     }

                 }else
                        m_Graph.OnMouseMove(nFlags,point);
                
             
             }

          }

        /// <summary>
        /// Centres button1 on graph X -50, just under the canvas, then puts pictureBox1 25 pixels
        /// below the button, with its left edge 20 pixels right of graph X 0.
        /// </summary>
        public void RepositionButton()
        {
            Point pt=new Point(-50,-140);
            cnv.TexasToIndiaWithZoom(ref pt);
            // Half the button width is subtracted so the button is centred on that X.
            pt.X=pt.X-button1.Size.Width/2;

         
            // The top of the button sits on the bottom edge of the canvas.
            pt.Y=cnv.rcCanvas.Bottom;
            button1.Location=pt;

            // Only the X of this second conversion is used; the picture box Y comes from the
            // button.
            pt.X=0;
            cnv.TexasToIndiaWithZoom(ref pt);
            pictureBox1.Location = new Point(pt.X+20, button1.Location.Y + button1.Size.Height + 25);

        }




    }
}
