/*
 * Builds the main window: a split container holding a left panel of controls and a right panel
 * with the graph, with the two panels cross-linked and the right panel's coordinate form owned by
 * this window. The constructor finds a base directory from the assembly's location and fills the
 * template combo box from the *.DRC files in a ComponentCache subfolder, or from four fixed names.
 * It then loads the initial settings from the plug-in, or else from the "Easy Listening.DRC" file.
 * Move and resize handlers keep the coordinate form within the frame, and closing stops the
 * picture box thread and deletes temporary images.
 */
using System;
using System.Drawing ;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using System.Threading;

using CalteZa.Jaltetro;



namespace DRCGUI
{
	public class CMainFrame : System.Windows.Forms.Form
	{

		///////////////////////////////////////////

		public IntPtr hEventGLb;

		/// <summary>
		/// OnPaint draws dllObj.str, so this must be assigned before the form first paints.
		/// </summary>
		public JALTETROPlugIn dllObj = null;
		////////////////////////////////////////////

		private System.Windows.Forms.SplitContainer splitContainer1;
		private CRightPannel panelRight ;
		private CLeftPanel panelLeft;

		private System.ComponentModel.IContainer components = null;
		public IPropertyAccess propAccess;
		public string componentName;
		/// <summary>
		/// Static, so it is shared by every frame; OnClosed resets it to 0.
		/// </summary>
		public static int isRegister=0;
		public FilesAndPaths flPaths;
		public string baseDir, szUnZipFolderName;
		/// <summary>
		/// Holds the assembly folder's own name wrapped in backslashes, for example "\bin\" for an
		/// assembly in C:\a\b\bin.
		/// </summary>
		public string strVersionDependentDir;

		/// <summary>
		/// Prefixes the resource name with the type's namespace and a dot, so namespace DRCGUI and
		/// "x.bin" look up "DRCGUI.x.bin". A null namespace returns without writing, and a missing
		/// resource writes nothing. FileMode.CreateNew makes the call throw when the target file
		/// already exists.
		/// </summary>
		public static void SaveResourceToFile(Type type, string strResource, string strFileName)
		{
					
			string temp = type.Namespace;
			if(temp == null)
				return;
			if(temp != "")
				temp +=".";
			Stream stream = type.Module.Assembly.GetManifestResourceStream(temp + strResource);
			if(stream != null)
			{
				byte[] bytes = new byte[(int) stream.Length];
				stream.Read(bytes, 0, (int)stream.Length);
				FileStream fs = new FileStream(strFileName, FileMode.CreateNew);
				BinaryWriter writer = new BinaryWriter(fs);
				writer.Write(bytes, 0, bytes.Length);
				writer.Flush();
				writer.Close();
			}
		}

		public CMainFrame(string strCompname, IPropertyAccess propAccesTmp)
		{
			componentName = strCompname;
			propAccess = propAccesTmp;

			// CodeBase is a URI string; its local path names the assembly file. Two further
			// directory steps take the base directory up two levels from the assembly folder.
			string szPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			szPath = Path.GetDirectoryName(szPath);
			szPath = Path.GetDirectoryName(szPath);

			// If the path still holds "ile:\", keep only the text after it; 5 is the length of
			// that marker.
			int last = szPath.IndexOf(@"ile:\");
			if(last != -1)
			{
				last = last + 5;
				szPath = szPath.Substring(last);
			}

			baseDir = szPath;
			
			string temp_strDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

			strVersionDependentDir = "\\";
			strVersionDependentDir += Path.GetFileName(temp_strDir);
			strVersionDependentDir += "\\";
			szUnZipFolderName = strVersionDependentDir;

			// For an assembly in C:\a\b\bin this yields "C:\a\ComponentCache\bin\", the folder
			// scanned for templates and holding the default file.
			string str = baseDir;
			str += "\\ComponentCache"; 
			str += szUnZipFolderName;


			// Must run first, because the panels used below are created there.
			InitializeComponent();

			splitContainer1.BorderStyle = BorderStyle.Fixed3D;
			
			panelRight.frmCoordinate.frmMain = this;
			panelRight.PanelLeft = panelLeft;
			panelLeft.PanelRight = panelRight;

			panelRight.frmCoordinate.Owner = this;
			
	
			
			panelLeft.CFrame = this;


			flPaths = new FilesAndPaths();
			flPaths.GetAllFiles(str, "*.DRC");
			// An nNumber of -1 gets the four fixed template names; otherwise "Browse" plus one
			// entry per file found.
			if(   flPaths.nNumber == -1)
			{
				panelLeft.CmbTemplate.Items.AddRange(new System.Object[] { 
				    "Easy Listening",
					"Browse",
					"Midnight Mode",
					"Anti-clipping"});
			}

			else
			{
				panelLeft.CmbTemplate.Items.Add("Browse");
				for(int i = 0; i <  flPaths.nNumber; i++)
				{
					string strTemp = flPaths.strFileWithoutPaths[i];
					// Keeps the text before the first dot, so "Easy Listening.DRC" becomes "Easy
					// Listening" and "a.b.DRC" becomes "a".
					strTemp = strTemp.Split('.')[0];
					panelLeft.CmbTemplate.Items.Add(strTemp);
				}
			}
			// Sorting orders every entry alphabetically, "Browse" included.
			panelLeft.CmbTemplate.Sorted = true;
			

			Icon = new Icon(this.GetType(),"ALE.ico");
			
			panelRight.InitailizeGraph();
			panelRight.butFollow.Visible = false;

			try
			{
				SetTitle(strCompname);
				// A return of 1 counts as a successful load, and only then are the control values
				// calculated and validated. If loading from the plug-in fails, the default
				// template file is tried instead. Any exception is shown in a message box and
				// construction still completes.
				if( 1 == panelLeft.LoadInitiallyFromJALTETRO())
				{
					panelLeft.CalulateAndvalidateDataFromControls();							
				}
				else
				{                                                              
					if(1 == panelLeft.LoadInitiallyFromFile(baseDir + "\\ComponentCache" + szUnZipFolderName + "Easy Listening.DRC","Easy Listening.DRC"))
					panelLeft.CalulateAndvalidateDataFromControls();							
				}
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message,"DRC-GUI");
			}


		}
		protected override void OnLoad(EventArgs e)
		{
			WindowState = FormWindowState.Maximized;	
			base.OnLoad(e);
		}
		protected override void OnShown(EventArgs e)
		{
			// The coordinate form was shown before this window; raises it above its owner where no
			// window manager keeps owned forms on top (X11 without one).
			panelRight.frmCoordinate.BringToFront();
			base.OnShown(e);
		}

		public IPropertyAccess PropAccess
		{
			get
			{
				return propAccess;
			}		
			set
			{
				propAccess = value;
			}
		}
		
		public string ComponentName
		{
			get
			{
				return componentName;
			}
			set
			{
				componentName = value;		
			}
		}


		

		public void SetTitle(string strCompName)
		{
			panelLeft.strTitle =
			"DRC Customization Tool (" + strCompName + "): ";
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(Brushes.Green, ClientRectangle);
			g.DrawString(dllObj.str, this.Font, Brushes.Yellow, 10,10);
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			
			// If there is no coordinate form yet, only the base resize handling runs.
			if(panelRight.frmCoordinate == null)
			{
				base.OnResize(e);
				return;
			}
			CheckMovement();
			// Example: with a 300x200 coordinate form and a 700-pixel-wide client, 700 < 800 sets
			// MinimumSize to 400x300.
			if(ClientSize.Width < panelRight.frmCoordinate.ClientSize.Width + 500)
				this.MinimumSize = new System.Drawing.Size(panelRight.frmCoordinate.ClientSize.Width + 100, 
							panelRight.frmCoordinate.ClientSize.Height + 100);
			if(ClientSize.Height < panelRight.frmCoordinate.ClientSize.Height + 10)
				this.MinimumSize = new System.Drawing.Size(panelRight.frmCoordinate.ClientSize.Width + 100, 
												    panelRight.frmCoordinate.ClientSize.Height + 100);
			base.OnResize(e);
		}
		/// <summary>
		/// Compares the coordinate form's Location with this frame's Location and ClientSize. A
		/// left or top overflow snaps straight to the frame edge. A right or bottom overflow moves
		/// the form only one pixel per call, so repeated move or resize events walk it back.
		/// Example: a frame at X 100 with width 800 and a 100-wide form at X 850 gives 950 &gt;
		/// 900, so X becomes 849.
		/// </summary>
		public void CheckMovement()
		{
			Point pt;
			if(panelRight.frmCoordinate.Location.X < Location.X)
			{
				pt = new Point(Location.X, panelRight.frmCoordinate.Location.Y);
				panelRight.frmCoordinate.Location = pt;
			}
			
			if(panelRight.frmCoordinate.Location.Y < Location.Y)
			{
				pt = new Point(panelRight.frmCoordinate.Location.X, Location.Y);
				panelRight.frmCoordinate.Location = pt;
			}
			
			if(panelRight.frmCoordinate.Location.X + panelRight.frmCoordinate.ClientSize.Width > Location.X + ClientSize.Width)
			{
				pt = new Point(panelRight.frmCoordinate.Location.X - 1, panelRight.frmCoordinate.Location.Y);
				panelRight.frmCoordinate.Location = pt;

			}
			if(panelRight.frmCoordinate.Location.Y + panelRight.frmCoordinate.ClientSize.Height > Location.Y + ClientSize.Height)
			{
				pt = new Point(panelRight.frmCoordinate.Location.X, panelRight.frmCoordinate.Location.Y - 1);
				panelRight.frmCoordinate.Location = pt;

			}

		}
		protected override void OnMove(EventArgs e)
		{
			CheckMovement();
			base.OnMove(e);
		}
		protected override void OnClosed(EventArgs e)
		{
			if(hEventGLb != IntPtr.Zero)
			{

				JALTETROPlugIn.CloseHandle(hEventGLb);
			}

			isRegister = 0;

			// A stopThread value of 1 marks the picture box thread as running; clearing it and
			// then joining makes closing wait for that thread to end.
			if(panelRight.pictureBox1.stopThread == 1)
			{
				panelRight.pictureBox1.stopThread = 0;
				if(panelRight.pictureBox1.thread != null)
					panelRight.pictureBox1.thread.Join();
			}	
			
			// Two pauses delay the temp-file cleanup by 400 ms in total.
			Thread.Sleep(200);
			Thread.Sleep(200);

			if(File.Exists(Path.Combine(Path.GetTempPath(), "DRC0.jpg")))
				File.Delete(Path.Combine(Path.GetTempPath(), "DRC0.jpg"));
			if(File.Exists(Path.Combine(Path.GetTempPath(), "DRC1.jpg")))
				File.Delete(Path.Combine(Path.GetTempPath(), "DRC1.jpg"));

			base.OnClosed(e);
		}
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
						
			// 256 and 260 are the Windows key-down and system-key-down messages. Escape closes the
			// form, but the key is still passed to the base handler.
			if (msg.Msg == 256 | msg.Msg == 260)
			{
				if (keyData == Keys.Escape)
					Close();					
			}
			
			return base.ProcessCmdKey(ref msg, keyData);
		
		}

		protected override void Dispose( bool disposing )
		{
			 if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
		 base.Dispose( disposing );
		}
		

		

		/// <summary>
		/// Panel2 is fixed, so the right panel keeps its width while the left panel takes any
		/// resize. The left panel receives this frame through its constructor.
		/// </summary>
		private void InitializeComponent()
		{
			splitContainer1 = new System.Windows.Forms.SplitContainer();
			panelLeft = new CLeftPanel(this); 
			panelRight = new CRightPannel();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			SuspendLayout();
			splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			splitContainer1.Location = new System.Drawing.Point(0, 0);
			splitContainer1.Margin = new System.Windows.Forms.Padding(2);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Panel1.AutoScroll = true;
			splitContainer1.Panel1.Controls.Add(panelLeft);
			splitContainer1.Panel2.Controls.Add(panelRight);
			splitContainer1.Size = new System.Drawing.Size(878, 0);
			splitContainer1.SplitterDistance = 155;
			splitContainer1.SplitterWidth = 4;
			splitContainer1.TabIndex = 0;
			splitContainer1.Panel2.AutoScroll = true;
			splitContainer1.Panel2.BackColor = System.Drawing.Color.White;
			
			panelLeft.AutoScroll = true;
			panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			panelLeft.Location = new System.Drawing.Point(0, 0);
			panelLeft.Margin = new System.Windows.Forms.Padding(2);
			panelLeft.Name = "panelLeft";
			panelLeft.Size = new System.Drawing.Size(205, 664);
			panelLeft.TabIndex = 0;
			
			panelRight.Location = new System.Drawing.Point(0, 0);
			panelRight.Margin = new System.Windows.Forms.Padding(2);
			panelRight.Name = "panelRight";
			panelRight.Size = new System.Drawing.Size(651, 664);
			panelRight.TabIndex = 0;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(871, 664);
			Controls.Add(splitContainer1);
			Margin = new System.Windows.Forms.Padding(2);
			Name = "CMainFrame";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "DRC-GUI";
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
