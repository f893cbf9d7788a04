/*
 * Shows a modal window with the relative gain/loss graph, which a CanvasDown object draws into its
 * bitmap, and prints or previews that graph. InitializeGraph must run first: it copies the layout
 * settings from the owning CRightPannel, builds the canvas, sizes the window and then blocks in
 * ShowDialog. While the window is open, mouse moves over the graph send converted coordinates to
 * the coordinate window. The context menu saves the graph to a temporary JPEG, and the print
 * handlers read it back from that file. A background thread retitles the print dialog and sets its
 * icon.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using System.Drawing.Printing;
using System.IO;

namespace DRCGUI
{
    public class DownGraphFrm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button OK;
        
        private System.ComponentModel.Container components = null;
        public Bitmap bmpImages=null;
        public CanvasDown CnvDown=null;
        public int nTexanWidthDown;
        public int nTexanHeightDown;
        public int nGridSpacingDown;
        public int nZoomDown;
        private CRightPannel pThisForm2;
        public Bitmap map=null;
        public Graphics dcMem=null;
        public int nXYDownGraphOrigin;
        public int nBorderSize;
        public int nCaptionSize;
        /// <summary>
        /// Custom message ID posted to the coordinate window; 0x402 is WM_USER + 2.
        /// </summary>
        public int WM_SETCORDINATES;
        /// <summary>
        /// Toggles between 0 and 1 so each save picks the other of two temporary file names.
        /// </summary>
        private int nOddsAndEvens;
        /// <summary>
        /// Path of the last saved JPEG, which onPrintPage and onPrintPreviewPage load when they
        /// draw a page.
        /// </summary>
        private string strFile=null;
        public Thread thread=null;
        /// <summary>
        /// Shared between the UI thread and the polling thread: a nonzero value keeps
        /// CallbackFunctionToChangeTextAndIcon polling, and zero stops it.
        /// </summary>
        private int nExit;

        public DownGraphFrm()
        {
            InitializeComponent();
            nExit=0;
            nOddsAndEvens=1;
            nXYDownGraphOrigin=25;
            this.Icon=new Icon(this.GetType(),"ALE.ico");
            bmpImages=new Bitmap(this.GetType(),"Down.JPG");

            EventHandler menuClick =new EventHandler(MenuClick);
            MenuItem[] menuItems= new MenuItem[]{ new MenuItem("Print",menuClick),new MenuItem("Print/Preview",menuClick)};
            ContextMenu=new ContextMenu(menuItems);
            WM_SETCORDINATES=0x402;
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            Point point=new Point(e.X,e.Y);
            // Only points inside the graph rectangle are converted and reported. Points on the
            // legend or border are ignored.
            if(CnvDown.rcGraph.Contains(point)==true)
            {
                CnvDown.IndiaToTexasWithZoom(ref point);
                // PostMessage queues the message without waiting, so the X and Y values travel as
                // the wParam and lParam.
                CCordinatesForm.PostMessage(pThisForm2.frmCoordinate.Handle,WM_SETCORDINATES,(uint)point.X,(uint)point.Y);
            }
            base.OnMouseMove(e);
        }

        public void InitializeGraph(Object pThisForm1)
        {
            pThisForm2=(CRightPannel)pThisForm1;
            CnvDown=new CanvasDown();
            nBorderSize=SystemInformation.HorizontalResizeBorderThickness;
            nCaptionSize=SystemInformation.CaptionHeight;

            // Window size comes from the graph size plus margins. For example, width 600, origin
            // 25 and border 4 give 600 + 350 + 64 = 1014 pixels wide.
            this.SetBounds(0,0,pThisForm2.nTexanWidth+(pThisForm2.nXYGraphOrign*14)+(16*nBorderSize),(pThisForm2.nTexanHeight*2)+nCaptionSize+(16*nBorderSize));
            CnvDown.Initialize(this,pThisForm2.nGridSpacing,pThisForm2.nXYGraphOrign,pThisForm2.nTexanWidth,pThisForm2.nTexanHeight,pThisForm2.nZoom,pThisForm2.controlPoint1Location,pThisForm2.nXTextOffset,pThisForm2.nYTextOffset,pThisForm2.controlPoint1StartBoundary,pThisForm2.controlPoint2EndBoundary);
            int nValX=((pThisForm2.nTexanWidth+(pThisForm2.nXYGraphOrign*14)+(16*nBorderSize))/2);
            int nValY=((pThisForm2.nTexanHeight*2)+nCaptionSize+(16*nBorderSize))/2;
            OK.Location=new Point(nValY,nValX+80);

            ShowDialog();
        }

        public void CallbackFunctionToChangeTextAndIcon()
        {
            Icon smallPPS=new Icon(this.GetType(),"PPS.ico");
            while(nExit!=0)
            {
                // Polls every 100 ms for a top-level window titled "Print". The owner check makes
                // sure the window found is the dialog this form opened.
                IntPtr  windowImg=CRightPannel.FindWindow(null,"Print");
                if(CRightPannel.IsWindow(windowImg)==1 && CRightPannel.IsWindowVisible(windowImg)==1 && CRightPannel.GetParent(windowImg)==Handle)
                {
                    CRightPannel.SetWindowText(windowImg,"Print - "+pThisForm2.PanelLeft.userTemplate);
                    // 0x80 is WM_SETICON, and wParam 1 selects the large icon.
                    CRightPannel.SendMessage(windowImg,0x80,1,(uint)(int)(smallPPS.Handle));
                    nExit=0;
                    break;
                }
                Thread.Sleep(100);
            }
            smallPPS.Dispose();
        }

        private void MenuClick(Object obj,EventArgs ea)
        {
            MenuItem mi=(MenuItem)obj;
            string str=mi.Text;
            // Copies the graph onto a white bitmap 100 pixels wider and 50 taller, so the saved
            // image has blank space to its right and below it.
            Bitmap tmpBmp=new Bitmap(CnvDown.map.Width+100,CnvDown.map.Height+50);
            Graphics tmpGraphics=Graphics.FromImage(tmpBmp);
            tmpGraphics.Clear(Color.White);
            tmpGraphics.DrawImage(CnvDown.map,0,0);

            strFile=Path.Combine(Path.GetTempPath(),"DRC");
            // The first call flips 1 to 0 and writes DRC0.jpg, and the next writes DRC1.jpg. A new
            // save therefore targets the file that the previous print or preview did not use.
            if(nOddsAndEvens==1)
                nOddsAndEvens=0;
            else
                nOddsAndEvens=1;
            strFile+=nOddsAndEvens+".jpg";
            try
            {
                if(File.Exists(strFile)==true)
                    File.Delete(strFile);
                tmpBmp.Save(strFile);
            }
            catch(Exception)
            {
                string strMessage="\nPlease wait... \nThe system has detected a clash of resources. This might have happend because \nan earlier print or the Print/preview functionality has not yet fully completed. \nYou need to try the current operation once again. \n\n";
                MessageBox.Show(strMessage,"DRC-GUI");
                return;
            }
            if(str=="Print")
            {
                PrintDocument pDoc=new PrintDocument();
                PrintDialog printDlg=new PrintDialog();
                printDlg.Document=pDoc;
                pDoc.DocumentName="DRCGraph";
                thread=new Thread(new ThreadStart(CallbackFunctionToChangeTextAndIcon));
                thread.Priority=ThreadPriority.BelowNormal;
                // Set before the thread starts so its loop runs. It is cleared after the dialog
                // closes, whichever button was pressed, which ends polling that never found the
                // dialog.
                nExit=1;
                thread.Start();
            
                if(printDlg.ShowDialog()==DialogResult.OK)
                {
                    pDoc.PrintPage +=new PrintPageEventHandler(onPrintPage);
                    pDoc.Print();
                    nExit=0;
                }
                else
                {
                    nExit=0;
                    return;
                }
            }
            if(str=="Print/Preview")
            {
                PrintDocument pDoc=new PrintDocument();
                PrintPreviewDialog pPreview=new PrintPreviewDialog();
                pDoc.PrintPage +=new PrintPageEventHandler(onPrintPreviewPage);
                pDoc.DocumentName="Relative Gain/Loss Graph";
                pPreview.Document=pDoc;
                pPreview.Icon=new Icon(this.GetType(),"PPS.ico");
                pPreview.Text="Pure Path Studio Graphical Developement Environment - "+pThisForm2.PanelLeft.userTemplate;
                pPreview.ShowDialog();
            }
        }

        private void onPrintPage(Object obj,PrintPageEventArgs ppea)
        {
            Graphics gfx=ppea.Graphics;
            // Moves the margin rectangle back by half the difference between the page size and the
            // printable area, so the image lines up with the physical margins.
            RectangleF bounds=new RectangleF(ppea.MarginBounds.Left-(ppea.PageBounds.Width-gfx.VisibleClipBounds.Width)/2,ppea.MarginBounds.Top-(ppea.PageBounds.Height-gfx.VisibleClipBounds.Height)/2,ppea.MarginBounds.Width,ppea.MarginBounds.Height);
            Image img=Image.FromFile(strFile);
            // Converts pixels to inches. For example, 1000×800 pixels at 100 dpi gives 10×8
            // inches, and margins of 650×900 hundredths of an inch give a ratio of min(65, 112.5)
            // = 65, so the image is drawn at 650×520 and centred.
            SizeF imgSize=new SizeF(img.Width/img.HorizontalResolution,img.Height/img.VerticalResolution);
            float nRatio=(float)Math.Min(bounds.Width/imgSize.Width,bounds.Height/imgSize.Height);
            imgSize.Width*=nRatio;
            imgSize.Height*=nRatio;
            gfx.DrawImage(img,bounds.X+(bounds.Width-imgSize.Width)/2,bounds.Y+(bounds.Height-imgSize.Height)/2,imgSize.Width,imgSize.Height);
            img.Dispose();
        }

        private void onPrintPreviewPage(Object obj,PrintPageEventArgs ppea)
        {
            Graphics gfx=ppea.Graphics;
            // The preview uses the margin bounds unchanged. Otherwise the scaling and centring
            // work as in onPrintPage.
            RectangleF bounds=ppea.MarginBounds;
            Image img=Image.FromFile(strFile);
            SizeF imgSize=new SizeF(img.Width/img.HorizontalResolution,img.Height/img.VerticalResolution);
            float nRatio=(float)Math.Min(bounds.Width/imgSize.Width,bounds.Height/imgSize.Height);
            imgSize.Width*=nRatio;
            imgSize.Height*=nRatio;
            gfx.DrawImage(img,bounds.X+(bounds.Width-imgSize.Width)/2,bounds.Y+(bounds.Height-imgSize.Height)/2,imgSize.Width,imgSize.Height);
            img.Dispose();
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g=e.Graphics;

            g.DrawImage(CnvDown.map,0,0);
            // Draws the legend picture 25 pixels below the bottom of the graph rectangle.
            g.DrawImage(bmpImages,0,CnvDown.rcGraph.Bottom+25);
            base.OnPaint(e);
        }

        private void OK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.OK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(114, 90);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(75, 23);
			this.OK.TabIndex = 0;
			this.OK.Text = "OK";
			this.OK.UseVisualStyleBackColor = true;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// DownGraphFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(400, 184);
			this.Controls.Add(this.OK);
			this.MaximizeBox = false;
			this.Name = "DownGraphFrm";
			this.Text = "Relative Gain / Loss Graph";
			this.ResumeLayout(false);

		}
	}
}
