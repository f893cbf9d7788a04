/*
 * Hosts one JaltetroDiagram inside an MDI child window, with two toolbars (view tools and text
 * formatting) managed by a ChildFrameBarManager. OpenFile reads a ProcessFlowStructure from XML
 * and hands it to ProcessFlow.LoadPfsXml to fill the diagram. SaveFile checks the current path and
 * either rewrites it through SaveAsFile or asks for a new one; SaveAsFile writes via
 * ProcessFlow.GeneratePfsXml, clears the model's Modified flag and writes a listing file beside
 * the output. Controller events (tool activation, selection change) and the bar items' UpdateUI
 * events keep the toolbar buttons in step with the controller's TextFormatter. Toolbar layout is
 * loaded from isolated storage on Load and written back on Closing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.IO.IsolatedStorage;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Diagram.Controls;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Summary description for DiagramForm.
    /// </summary>
    public class DiagramForm : Form
    {
        #region Member variables

        /// <summary>
        /// Created in InitializeComponent; the constructor, Dispose and every handler dereference
        /// it, so nothing may touch it before InitializeComponent runs.
        /// </summary>
        private JaltetroDiagram diagramComponent;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        /// 
        #region TOOL BARS & ITEMS
        //
        // CAT_INDEX (integer values)
        //
        // 0: View Tools
        // 1: Text Formatting
        //

        // VIEW TOOLS
        private Syncfusion.Windows.Forms.Tools.XPMenus.ChildFrameBarManager childFrameBarManager;
        /// <summary>
        /// ImageIndex values set on the bar items (0 to 61) index into this list, so reordering its
        /// images changes every button icon.
        /// </summary>
        private System.Windows.Forms.ImageList smBarItemImages;
        private Syncfusion.Windows.Forms.Tools.XPMenus.Bar barView;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemSelect;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemShowGrid;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemZoom;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemPan;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem comboBoxBarItemMagnification;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemImage;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemRichText;

        // TEXT FORMATTING
        private Syncfusion.Windows.Forms.Tools.XPMenus.Bar barFormat;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemBoldText;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemAlignTextLeft;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemCenterText;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemAlignTextRight;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem comboBoxBarItemFontFamily;
        private Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem comboBoxBarItemPointSize;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemItalicText;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemUnderlineText;
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem barItemTextColor;

        #endregion

        /// <summary>
        /// Designer container; owns the image list and is disposed first in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BarItem barItemSuperscript;
        private BarItem barItemSubscript;

        /// <summary>
        /// Caption text for the diagram, first copied from the form Text and later from
        /// Diagram.Text whenever FileName is set.
        /// </summary>
        private String displayText;
        /// <summary>
        /// Null until OpenFile succeeds or SaveAsFile runs; HasFileName treats null and empty the
        /// same, and SaveFile refuses to run while it is unset.
        /// </summary>
        private String fileName = null;
        public String tabName = "";

        /// <summary>
        /// InitializeComponent must come first because it creates diagramComponent and the bar
        /// items that the later steps use.
        /// </summary>
        public DiagramForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Keep model unchanged till first modification
            diagramComponent.Model.Modified = false;

            // These handlers are removed in Dispose with delegates built the same way; delegates
            // with the same target and method compare equal, so the -= calls detach these exact
            // subscriptions.
            DiagramController theController = diagramComponent.Controller;
            theController.ToolActivate += new DiagramController.ToolEventHandler(OnDiagramToolActivate);
            theController.ToolDeactivate += new DiagramController.ToolEventHandler(OnDiagramToolDeactivate);

            // Catch selection changes events to update the properties editor.
            ((Syncfusion.Windows.Forms.Diagram.Controller)theController).SelectionChanged += new Syncfusion.Windows.Forms.Diagram.NodeCollectionEventHandler(OnSelectionChanged);
            // Must run before any selection change, because UpdateUITextFormatting walks the font
            // ListBox that is created here.
            LoadFontSelections();

            // At this point Text is the designer value "Diagram".
            DisplayText = this.Text;
        }
        #endregion

        /// <summary>
        /// Releases designer components, then detaches the controller handlers so the controller no
        /// longer calls into a disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();

                DiagramController theController = diagramComponent.Controller;
                // The controller may be null here, in which case no unhooking is attempted.
                if (theController != null)
                {
                    theController.ToolActivate -= new DiagramController.ToolEventHandler(OnDiagramToolActivate);
                    theController.ToolDeactivate -= new DiagramController.ToolEventHandler(OnDiagramToolDeactivate);
                    ((Syncfusion.Windows.Forms.Diagram.Controller)theController).SelectionChanged -= new NodeCollectionEventHandler(OnSelectionChanged);
                }
            }
            base.Dispose(disposing);
        }

        #region Properties
        /// <summary>
        /// Returns the main Diagram
        /// </summary>
        public JaltetroDiagram Diagram
        {
            get { return diagramComponent; }
        }

        public String DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }

        /// <summary>
        /// Setting the path also renames the window; for example "C:\flows\Main.xml" gives the
        /// caption "Main". DisplayText is then taken from the diagram control's Text, not the
        /// form's.
        /// </summary>
        public String FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                this.Text = Path.GetFileNameWithoutExtension(fileName);
                DisplayText = Diagram.Text;
            }
        }

        public bool HasFileName
        {
            // An empty string counts as no file name, so SaveFile throws for it just as for null.
            get { return fileName != null && fileName.Length > 0; }
        }

        /// <summary>
        /// Lets handlers reach the shared property editor through the parent form without holding
        /// their own reference.
        /// </summary>
        public PropertyEditor PropertyEditor
        {
            get
            {
                // Returns null when the form is not hosted in a Jaltetro MDI parent.
                if (MdiParent != null)
                {
                    Jaltetro parent = MdiParent as Jaltetro;
                    if (parent != null)
                    {
                        return parent.PropertyEditor;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Mirrors the toolbar check state; DiagramForm_Load and barItemShowGrid_Click keep it
        /// equal to View.Grid.Visible.
        /// </summary>
        public bool ShowGrid
        {
            get { return barItemShowGrid.Checked; }
        }
        #endregion

        #region Public function
        /// <summary>
        /// Open existing JIL Diagram session file
        /// </summary>
        /// <param name="fName">The complete file path (path and name) of the file to open</param>
        public void OpenFile(string fName)
        {
            // Opens read-only when the file attribute says so, otherwise read/write. If opening
            // fails, the message box is the only effect: FileName and the diagram stay as they
            // were.
            FileStream JGAPfs;

            // Make sure we can access this file
            try
            {
                if ((File.GetAttributes(fName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    JGAPfs = new FileStream(fName, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    JGAPfs = new FileStream(fName, FileMode.Open, FileAccess.ReadWrite);
                }
            }
            catch (System.Exception ex)
            {

                MessageBox.Show(ex.Message, "File Open Error");
                return;
            }

            ProcessFlowStructure processFlowStructure;
            
            try
            {
                var xmlReader = new XmlSerializer(typeof(ProcessFlowStructure));
                var xmlTextReader = new XmlTextReader(JGAPfs);
                // With a null resolver the reader does not fetch external DTDs or entities named
                // in the file.
                xmlTextReader.XmlResolver = null;
                processFlowStructure = (ProcessFlowStructure)xmlReader.Deserialize(xmlTextReader);
            }
            catch (InvalidOperationException xmlerr)
            {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
                // with the detail in InnerException. Both go to the main form's output window
                // before an IOException is thrown, so callers see the failure and FileName is not
                // updated. Other exception types propagate unchanged.
                var errorMsg = "There was an error reading " + fName + "\n";
                Jaltetro.mainForm.ShowOutputWindow(true);
                Jaltetro.mainForm.PrintOutputWindowError(errorMsg);
                if (xmlerr.InnerException != null)
                {
                    Jaltetro.mainForm.PrintOutputWindowError(xmlerr.InnerException.Message + "\n");
                }
                throw new IOException(errorMsg);
            }
            finally
            {
                JGAPfs.Close();
            }
            JGAPfs.Close();

            // Reached only after deserialization succeeded, so the window is renamed only for a
            // file that was actually read.
            FileName = fName;

            // LoadPfsXml builds the nodes and links of Diagram from the deserialized structure.
            ProcessFlow pfs = new ProcessFlow();
            pfs.LoadPfsXml(Diagram, processFlowStructure);
        }

        /// <summary>
        /// Save the diagram to the existing filename
        /// </summary>
        public void SaveFile()
        {
            // MDI children are expected to have a valid filename
            //   and thus will never call SaveFile directly, rather
            //   they will call SaveAsFile.  If you hit this exception
            //   then you need to look at your flow
            if (!HasFileName)
            {
                // Precondition: callers must use SaveAsFile for a diagram that has never been
                // given a path.
                throw new InvalidOperationException();
            }

            // A bare file name gives an empty directory, which skips the existence check and goes
            // straight to the read-only test.
            System.String dirPath = Path.GetDirectoryName(FileName);
            if (dirPath != String.Empty && !Directory.Exists(dirPath))
            {
                MessageBox.Show(String.Format("Directory {0} does not exist.\n {1} must be saved to a new file.\n", Path.GetDirectoryName(FileName), Path.GetFileName(FileName)),
                                "File Save", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                // On OK, the chosen root directory is stored on the main form before writing, and
                // the new path becomes FileName through SaveAsFile. On Cancel, nothing is written
                // and only a note appears in the output window.
                SaveAsFileDialog saveFileDialog = new SaveAsFileDialog();
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Jaltetro.mainForm.ProcessFlowRootDir = saveFileDialog.RootDirectory;

                    SaveAsFile(saveFileDialog.FileName);
                    return;
                }
                else
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(String.Format("Directory {0} does not exist.\n", Path.GetDirectoryName(FileName)));
                    return;
                }
            }


            // Same prompt-and-redirect flow as the missing-directory case, so a read-only file is
            // never overwritten in place.
            if ((File.GetAttributes(FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                MessageBox.Show(FileName + " is read only and must be saved to a new file.",
                                "File Save", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                var saveFileDialog = new SaveAsFileDialog();
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    Jaltetro.mainForm.ProcessFlowRootDir = saveFileDialog.RootDirectory;
                    SaveAsFile(saveFileDialog.FileName);
                }
                else
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowMessage(String.Format("File {0} is read only.\n", Path.GetDirectoryName(FileName)));
                }
            }
            else
            {
                // Normal case: rewrite the current file through the same path used for Save As.
                SaveAsFile(fileName);
            }
        }

        /// <summary>
        /// Save the diagram to a new filename
        /// </summary>
        public void SaveAsFile(string fName)
        {
            FileStream fs;

            // Any missing directory on the path is created before the file, so saving into a new
            // folder works in one step.
            string dirPath = Path.GetDirectoryName(fName);
            try
            {
                if (dirPath != null && "" != dirPath)
                {
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fName));

                    }
                }
                
                // FileMode.Create truncates an existing file, so from this point the old contents
                // are gone even if serialization later fails.
                fs = new FileStream(fName, FileMode.Create);
            }
              
            catch (Exception ex)
            {
                // Leaving fs null skips the write block below; the failure is reported only
                // through the message box.
                fs = null;
                MessageBox.Show(string.Format("Error creating {0} - {1}", fName, ex.Message), "Error saving file");
            }

            if (fs != null)
            {
                try
                {
                    // Assigned before generation so that GeneratePfsXml and the window caption use
                    // the new path; a later exception does not restore the previous value.
                    FileName = fName;
                    var pfsGen = new ProcessFlow();
                    pfsGen.GeneratePfsXml(FileName, fs, this);

                    // Keep model unchanged till after first modification
                    Diagram.Model.Modified = false;
                    // Records where the flow now lives, taken from the file actually written.
                    Diagram.Model.ProcessFlowDir = Path.GetDirectoryName(FileName);
                    
                    // Writes the delay-pointer listing beside the saved file. If dirPath is empty,
                    // Path.Combine returns just "ProcessFlowListing.txt", which resolves against
                    // the current directory.
                    SDS_FileUtils.WriteToFile(Path.Combine(dirPath, "ProcessFlowListing.txt"), 
                        Jaltetro.mainForm.DelaySupport.DelayPtrListing());
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(String.Format("Serialization error - {0}", ex.Message));
                }
                finally
                {
                    // Closes the stream whether or not generation or the listing write threw.
                    fs.Close();
                }
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagramForm));
            this.childFrameBarManager = new Syncfusion.Windows.Forms.Tools.XPMenus.ChildFrameBarManager(this);
            this.barView = new Syncfusion.Windows.Forms.Tools.XPMenus.Bar(this.childFrameBarManager, "View");
            this.barItemSelect = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.smBarItemImages = new System.Windows.Forms.ImageList(this.components);
            this.barItemPan = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemShowGrid = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemZoom = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.comboBoxBarItemMagnification = new Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem();
            this.barItemRichText = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemImage = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barFormat = new Syncfusion.Windows.Forms.Tools.XPMenus.Bar(this.childFrameBarManager, "Text Formatting");
            this.comboBoxBarItemFontFamily = new Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem();
            this.comboBoxBarItemPointSize = new Syncfusion.Windows.Forms.Tools.XPMenus.ComboBoxBarItem();
            this.barItemBoldText = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemItalicText = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemUnderlineText = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemAlignTextLeft = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemCenterText = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemAlignTextRight = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemTextColor = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemSubscript = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.barItemSuperscript = new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem();
            this.diagramComponent = new JaltetroDiagram();
            ((System.ComponentModel.ISupportInitialize)(this.childFrameBarManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramComponent)).BeginInit();
            this.SuspendLayout();
            // 
            // childFrameBarManager
            // 
            this.childFrameBarManager.EnableCustomizing = false;
            this.childFrameBarManager.BarPositionInfo = ((System.IO.MemoryStream)(resources.GetObject("childFrameBarManager.BarPositionInfo")));
            this.childFrameBarManager.Categories.Add("View Tools");
            this.childFrameBarManager.Categories.Add("Text Formatting");
            this.childFrameBarManager.CurrentBaseFormType = "System.Windows.Forms.Form";
            this.childFrameBarManager.Form = this;
            this.childFrameBarManager.ImageList = null;
            this.childFrameBarManager.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItemBoldText,
            this.barItemItalicText,
            this.barItemUnderlineText,
            this.barItemAlignTextLeft,
            this.barItemCenterText,
            this.barItemSelect,
            this.barItemAlignTextRight,
            this.barItemSuperscript,
            this.barItemSubscript,
            this.comboBoxBarItemFontFamily,
            this.comboBoxBarItemPointSize,
            this.barItemRichText,
            this.barItemTextColor,
            this.barItemImage,
            this.barItemPan,
            this.barItemShowGrid,
            this.barItemZoom,
            this.comboBoxBarItemMagnification});
            this.childFrameBarManager.LargeImageList = null;
            this.childFrameBarManager.Style = Syncfusion.Windows.Forms.VisualStyle.Office2003;
            // 
            // barView
            // 
            this.barView.BarName = "View";
            this.barView.BarStyle = (Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle)9;
            this.barView.Caption = "View";
            this.barView.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.barItemSelect,
            this.barItemPan,
            this.barItemShowGrid,
            this.barItemZoom,
            this.comboBoxBarItemMagnification,
            this.barItemRichText,
            this.barItemImage});
            this.barView.Manager = this.childFrameBarManager;
            // 
            // barItemSelect
            // 
            this.barItemSelect.CategoryIndex = 0;
            this.barItemSelect.ID = "Pointer";
            this.barItemSelect.ImageIndex = 0;
            this.barItemSelect.ImageList = this.smBarItemImages;
            this.barItemSelect.Tag = "SelectTool";
            this.barItemSelect.Text = "Select";
            this.barItemSelect.Tooltip = "Select";
            this.barItemSelect.Click += new System.EventHandler(this.toolActivate);
            // 
            // smBarItemImages
            // 
            this.smBarItemImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smBarItemImages.ImageStream")));
            this.smBarItemImages.TransparentColor = System.Drawing.Color.Fuchsia;
            this.smBarItemImages.Images.SetKeyName(0, "");
            this.smBarItemImages.Images.SetKeyName(1, "");
            this.smBarItemImages.Images.SetKeyName(2, "");
            this.smBarItemImages.Images.SetKeyName(3, "");
            this.smBarItemImages.Images.SetKeyName(4, "");
            this.smBarItemImages.Images.SetKeyName(5, "");
            this.smBarItemImages.Images.SetKeyName(6, "");
            this.smBarItemImages.Images.SetKeyName(7, "");
            this.smBarItemImages.Images.SetKeyName(8, "");
            this.smBarItemImages.Images.SetKeyName(9, "");
            this.smBarItemImages.Images.SetKeyName(10, "");
            this.smBarItemImages.Images.SetKeyName(11, "");
            this.smBarItemImages.Images.SetKeyName(12, "");
            this.smBarItemImages.Images.SetKeyName(13, "");
            this.smBarItemImages.Images.SetKeyName(14, "");
            this.smBarItemImages.Images.SetKeyName(15, "");
            this.smBarItemImages.Images.SetKeyName(16, "");
            this.smBarItemImages.Images.SetKeyName(17, "");
            this.smBarItemImages.Images.SetKeyName(18, "");
            this.smBarItemImages.Images.SetKeyName(19, "");
            this.smBarItemImages.Images.SetKeyName(20, "");
            this.smBarItemImages.Images.SetKeyName(21, "");
            this.smBarItemImages.Images.SetKeyName(22, "");
            this.smBarItemImages.Images.SetKeyName(23, "");
            this.smBarItemImages.Images.SetKeyName(24, "");
            this.smBarItemImages.Images.SetKeyName(25, "");
            this.smBarItemImages.Images.SetKeyName(26, "");
            this.smBarItemImages.Images.SetKeyName(27, "");
            this.smBarItemImages.Images.SetKeyName(28, "");
            this.smBarItemImages.Images.SetKeyName(29, "");
            this.smBarItemImages.Images.SetKeyName(30, "");
            this.smBarItemImages.Images.SetKeyName(31, "");
            this.smBarItemImages.Images.SetKeyName(32, "");
            this.smBarItemImages.Images.SetKeyName(33, "");
            this.smBarItemImages.Images.SetKeyName(34, "");
            this.smBarItemImages.Images.SetKeyName(35, "");
            this.smBarItemImages.Images.SetKeyName(36, "");
            this.smBarItemImages.Images.SetKeyName(37, "");
            this.smBarItemImages.Images.SetKeyName(38, "");
            this.smBarItemImages.Images.SetKeyName(39, "");
            this.smBarItemImages.Images.SetKeyName(40, "");
            this.smBarItemImages.Images.SetKeyName(41, "");
            this.smBarItemImages.Images.SetKeyName(42, "");
            this.smBarItemImages.Images.SetKeyName(43, "");
            this.smBarItemImages.Images.SetKeyName(44, "");
            this.smBarItemImages.Images.SetKeyName(45, "");
            this.smBarItemImages.Images.SetKeyName(46, "");
            this.smBarItemImages.Images.SetKeyName(47, "");
            this.smBarItemImages.Images.SetKeyName(48, "");
            this.smBarItemImages.Images.SetKeyName(49, "");
            this.smBarItemImages.Images.SetKeyName(50, "");
            this.smBarItemImages.Images.SetKeyName(51, "");
            this.smBarItemImages.Images.SetKeyName(52, "");
            this.smBarItemImages.Images.SetKeyName(53, "");
            this.smBarItemImages.Images.SetKeyName(54, "");
            this.smBarItemImages.Images.SetKeyName(55, "");
            this.smBarItemImages.Images.SetKeyName(56, "");
            this.smBarItemImages.Images.SetKeyName(57, "");
            this.smBarItemImages.Images.SetKeyName(58, "");
            this.smBarItemImages.Images.SetKeyName(59, "");
            this.smBarItemImages.Images.SetKeyName(60, "");
            this.smBarItemImages.Images.SetKeyName(61, "");
            // 
            // barItemPan
            // 
            this.barItemPan.CategoryIndex = 0;
            this.barItemPan.ID = "Pan";
            this.barItemPan.ImageIndex = 16;
            this.barItemPan.ImageList = this.smBarItemImages;
            this.barItemPan.Tag = "PanTool";
            this.barItemPan.Text = "Pan";
            this.barItemPan.Tooltip = "Pan";
            this.barItemPan.Click += new System.EventHandler(this.toolActivate);
            // 
            // barItemShowGrid
            // 
            this.barItemShowGrid.CategoryIndex = 0;
            this.barItemShowGrid.ID = "Show Grid";
            this.barItemShowGrid.ImageIndex = 18;
            this.barItemShowGrid.ImageList = this.smBarItemImages;
            this.barItemShowGrid.Text = "Show Grid";
            this.barItemShowGrid.Tooltip = "Show Grid";
            this.barItemShowGrid.Click += new System.EventHandler(this.barItemShowGrid_Click);
            // 
            // barItemZoom
            // 
            this.barItemZoom.CategoryIndex = 0;
            this.barItemZoom.ID = "Zoom";
            this.barItemZoom.ImageIndex = 17;
            this.barItemZoom.ImageList = this.smBarItemImages;
            this.barItemZoom.Tag = "ZoomTool";
            this.barItemZoom.Text = "Zoom";
            this.barItemZoom.Tooltip = "Zoom";
            this.barItemZoom.Click += new System.EventHandler(this.toolActivate);
            // 
            // comboBoxBarItemMagnification
            // 
            this.comboBoxBarItemMagnification.CategoryIndex = 0;
            this.comboBoxBarItemMagnification.ChoiceList.AddRange(new string[] {
            "25%",
            "50%",
            "75%",
            "100%",
            "125%",
            "150%",
            "175%",
            "200%"});
            this.comboBoxBarItemMagnification.Editable = false;
            this.comboBoxBarItemMagnification.ID = "Magnification";
            this.comboBoxBarItemMagnification.Text = "Magnification";
            this.comboBoxBarItemMagnification.Tooltip = "Magnification";
            this.comboBoxBarItemMagnification.Click += new System.EventHandler(this.comboBoxBarItemMagnification_Click);
            // 
            // barItemRichText
            // 
            this.barItemRichText.CategoryIndex = 0;
            this.barItemRichText.ID = "Rich Text";
            this.barItemRichText.ImageIndex = 48;
            this.barItemRichText.ImageList = this.smBarItemImages;
            this.barItemRichText.Tag = "RichTextTool";
            this.barItemRichText.Text = "Rich Text";
            this.barItemRichText.Tooltip = "Rich Text";
            this.barItemRichText.Click += new System.EventHandler(this.toolActivate);
            // 
            // barItemImage
            // 
            this.barItemImage.CategoryIndex = 0;
            this.barItemImage.ID = "Image";
            this.barItemImage.ImageIndex = 11;
            this.barItemImage.ImageList = this.smBarItemImages;
            this.barItemImage.Tag = "ImageTool";
            this.barItemImage.Text = "Image";
            this.barItemImage.Tooltip = "Image";
            this.barItemImage.Click += new System.EventHandler(this.barItemImage_Click);
            // 
            // barFormat
            // 
            this.barFormat.BarName = "Text Formatting";
            this.barFormat.BarStyle = (Syncfusion.Windows.Forms.Tools.XPMenus.BarStyle)9;
            this.barFormat.Caption = "Text Formatting";
            this.barFormat.Items.AddRange(new Syncfusion.Windows.Forms.Tools.XPMenus.BarItem[] {
            this.comboBoxBarItemFontFamily,
            this.comboBoxBarItemPointSize,
            this.barItemBoldText,
            this.barItemItalicText,
            this.barItemUnderlineText,
            this.barItemAlignTextLeft,
            this.barItemCenterText,
            this.barItemAlignTextRight,
            this.barItemTextColor,
            this.barItemSubscript,
            this.barItemSuperscript});
            this.barFormat.Manager = this.childFrameBarManager;
            // 
            // comboBoxBarItemFontFamily
            // 
            this.comboBoxBarItemFontFamily.CategoryIndex = 1;
            this.comboBoxBarItemFontFamily.Editable = false;
            this.comboBoxBarItemFontFamily.ID = "Font Family";
            this.comboBoxBarItemFontFamily.MinWidth = 120;
            this.comboBoxBarItemFontFamily.Text = "Font Family";
            this.comboBoxBarItemFontFamily.TextBoxValue = "Tahoma";
            this.comboBoxBarItemFontFamily.Tooltip = "Font Family";
            this.comboBoxBarItemFontFamily.UpdateUIOnAppIdle = true;
            this.comboBoxBarItemFontFamily.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // comboBoxBarItemPointSize
            // 
            this.comboBoxBarItemPointSize.CategoryIndex = 1;
            this.comboBoxBarItemPointSize.ID = "Point Size";
            this.comboBoxBarItemPointSize.Text = "Point Size";
            this.comboBoxBarItemPointSize.TextBoxValue = "10";
            this.comboBoxBarItemPointSize.UpdateUIOnAppIdle = true;
            this.comboBoxBarItemPointSize.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemBoldText
            // 
            this.barItemBoldText.CategoryIndex = 1;
            this.barItemBoldText.ID = "Bold";
            this.barItemBoldText.ImageIndex = 49;
            this.barItemBoldText.ImageList = this.smBarItemImages;
            this.barItemBoldText.Text = "Bold";
            this.barItemBoldText.Tooltip = "Bold";
            this.barItemBoldText.UpdateUIOnAppIdle = true;
            this.barItemBoldText.Click += new System.EventHandler(this.barItemBoldText_Click);
            this.barItemBoldText.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemItalicText
            // 
            this.barItemItalicText.CategoryIndex = 1;
            this.barItemItalicText.ID = "Italic";
            this.barItemItalicText.ImageIndex = 50;
            this.barItemItalicText.ImageList = this.smBarItemImages;
            this.barItemItalicText.Text = "Italic";
            this.barItemItalicText.Tooltip = "Italic";
            this.barItemItalicText.UpdateUIOnAppIdle = true;
            this.barItemItalicText.Click += new System.EventHandler(this.barItemItalicText_Click);
            this.barItemItalicText.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemUnderlineText
            // 
            this.barItemUnderlineText.CategoryIndex = 1;
            this.barItemUnderlineText.ID = "Underline";
            this.barItemUnderlineText.ImageIndex = 51;
            this.barItemUnderlineText.ImageList = this.smBarItemImages;
            this.barItemUnderlineText.Text = "Underline";
            this.barItemUnderlineText.Tooltip = "Underline";
            this.barItemUnderlineText.UpdateUIOnAppIdle = true;
            this.barItemUnderlineText.Click += new System.EventHandler(this.barItemUnderlineText_Click);
            this.barItemUnderlineText.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemAlignTextLeft
            // 
            this.barItemAlignTextLeft.CategoryIndex = 1;
            this.barItemAlignTextLeft.ID = "Align Text Left";
            this.barItemAlignTextLeft.ImageIndex = 52;
            this.barItemAlignTextLeft.ImageList = this.smBarItemImages;
            this.barItemAlignTextLeft.Text = "Align Text Left";
            this.barItemAlignTextLeft.Tooltip = "Align Text Left";
            this.barItemAlignTextLeft.UpdateUIOnAppIdle = true;
            this.barItemAlignTextLeft.Click += new System.EventHandler(this.barItemAlignTextLeft_Click);
            this.barItemAlignTextLeft.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemCenterText
            // 
            this.barItemCenterText.CategoryIndex = 1;
            this.barItemCenterText.ID = "Center Text";
            this.barItemCenterText.ImageIndex = 53;
            this.barItemCenterText.ImageList = this.smBarItemImages;
            this.barItemCenterText.Text = "Center Text";
            this.barItemCenterText.Tooltip = "Center Text";
            this.barItemCenterText.UpdateUIOnAppIdle = true;
            this.barItemCenterText.Click += new System.EventHandler(this.barItemCenterText_Click);
            this.barItemCenterText.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemAlignTextRight
            // 
            this.barItemAlignTextRight.CategoryIndex = 1;
            this.barItemAlignTextRight.ID = "Align Text Right";
            this.barItemAlignTextRight.ImageIndex = 54;
            this.barItemAlignTextRight.ImageList = this.smBarItemImages;
            this.barItemAlignTextRight.Text = "Align Text Right";
            this.barItemAlignTextRight.Tooltip = "Align Text Right";
            this.barItemAlignTextRight.UpdateUIOnAppIdle = true;
            this.barItemAlignTextRight.Click += new System.EventHandler(this.barItemAlignTextRight_Click);
            this.barItemAlignTextRight.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemTextColor
            // 
            this.barItemTextColor.CategoryIndex = 1;
            this.barItemTextColor.ID = "Text Color";
            this.barItemTextColor.ImageIndex = 55;
            this.barItemTextColor.ImageList = this.smBarItemImages;
            this.barItemTextColor.Text = "Text Color";
            this.barItemTextColor.Tooltip = "Text Color";
            this.barItemTextColor.UpdateUIOnAppIdle = true;
            this.barItemTextColor.Click += new System.EventHandler(this.barItemTextColor_Click);
            this.barItemTextColor.UpdateUI += new System.EventHandler(this.DiagramForm_UpdateUI);
            // 
            // barItemSubscript
            // 
            this.barItemSubscript.CategoryIndex = 1;
            this.barItemSubscript.ID = "Subscript";
            this.barItemSubscript.ImageIndex = 61;
            this.barItemSubscript.ImageList = this.smBarItemImages;
            this.barItemSubscript.Text = "Subscript";
            this.barItemSubscript.Tooltip = "Subscript";
            this.barItemSubscript.Click += new System.EventHandler(this.barItemSubscript_Click);
            // 
            // barItemSuperscript
            // 
            this.barItemSuperscript.CategoryIndex = 1;
            this.barItemSuperscript.ID = "Superscript";
            this.barItemSuperscript.ImageIndex = 60;
            this.barItemSuperscript.ImageList = this.smBarItemImages;
            this.barItemSuperscript.Text = "Superscript";
            this.barItemSuperscript.Tooltip = "Superscript";
            this.barItemSuperscript.Click += new System.EventHandler(this.barItemSuperscript_Click);
            // 
            // diagramComponent
            // 
            this.diagramComponent.AllowDrop = true;
            this.diagramComponent.Controller.MaxHistory = 256;
            this.diagramComponent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagramComponent.HScroll = true;
            this.diagramComponent.LayoutManager = null;
            this.diagramComponent.Location = new System.Drawing.Point(0, 0);
            this.diagramComponent.Name = "diagramComponent";
            this.diagramComponent.NudgeIncrement = 12F;
            this.diagramComponent.Size = new System.Drawing.Size(613, 406);
            this.diagramComponent.SmartSizeBox = false;
            this.diagramComponent.TabIndex = 0;
            this.diagramComponent.Tag = "";
            this.diagramComponent.View.BackgroundColor = System.Drawing.Color.SteelBlue;
            this.diagramComponent.View.Grid.Color = System.Drawing.Color.LightBlue;
            this.diagramComponent.View.Grid.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.diagramComponent.View.Grid.GridStyle = (Syncfusion.Windows.Forms.Diagram.GridStyle)0;
            this.diagramComponent.View.HorizontalRuler.Visible = true;
            this.diagramComponent.View.VerticalRuler.Visible = true;
            this.diagramComponent.View.MagnificationChanged += new ViewMagnificationEventHandler(this.diagramComponent_View_MagnificationChanged);
            this.diagramComponent.VScroll = true;
            // 
            // DiagramForm
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(613, 406);
            this.Controls.Add(this.diagramComponent);
            this.Name = "DiagramForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Diagram";
            this.Load += new System.EventHandler(this.DiagramForm_Load);
            this.Activated += new System.EventHandler(this.DiagramForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DiagramForm_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.childFrameBarManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramComponent)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Functions
        #region DiagramForm stuff
        /// <summary>
        /// Restores the toolbar layout from user and assembly isolated storage under
        /// "SyncfusionToolsStateInfo", the same key and scope DiagramForm_Closing writes to.
        /// </summary>
        void DiagramForm_Load(object sender, EventArgs e)
        {
            // Load ToolBars Information
            var stateSerializer = new AppStateSerializer(SerializeMode.IsolatedStorage, "SyncfusionToolsStateInfo", IsolatedStorageScope.User | IsolatedStorageScope.Assembly);
            childFrameBarManager.MainFrameBarManager.LoadBarState(stateSerializer);

            // Initialize the GUI elements
            barItemShowGrid.Checked = diagramComponent.View.Grid.Visible;
            // Syncs the grid button and magnification combo with the view's current state, since
            // the designer does not set them from the view.
            UpdateMagnificationComboBox();

            // Updatge the Link Factory to use a diagram link that uses the JALTETRO link model
            Syncfusion.Windows.Forms.Diagram.Tool tool = diagramComponent.Controller.GetTool("LinkTool");
            // The exact type test excludes subclasses of LinkTool. Only a plain LinkTool gets the
            // JaltetroLink factory.
            if (tool != null && tool.GetType() == typeof(Syncfusion.Windows.Forms.Diagram.LinkTool))
            {
                ((Syncfusion.Windows.Forms.Diagram.LinkTool)tool).LinkFactory = new LinkFactory(CreateLink);
            }

            // Add link layer (since nodes can be added to the back without having a layer)
            diagramComponent.Model.Layers.Insert(0, "LinkLayer");
            // Inserting at 0, 1 and 2 leaves LinkLayer, ImageLayer and RichTextLayer in that order
            // ahead of any existing layers.
            diagramComponent.Model.Layers.Insert(1, "ImageLayer");
            diagramComponent.Model.Layers.Insert(2, "RichTextLayer");

            // Gives keyboard input to the diagram rather than to the toolbar.
            diagramComponent.Focus();
        }

        /// <summary>
        /// PersistNow forces the bar layout to storage immediately instead of waiting for the
        /// serializer to flush on its own.
        /// </summary>
        void DiagramForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Save ToolBar Information
            var stateSerializer = new AppStateSerializer(SerializeMode.IsolatedStorage, "SyncfusionToolsStateInfo", IsolatedStorageScope.User | IsolatedStorageScope.Assembly);
            childFrameBarManager.MainFrameBarManager.SaveBarState(stateSerializer);
            stateSerializer.PersistNow();
        }

        /// <summary>
        /// Clearing the selection on activation raises SelectionChanged, which also refreshes the
        /// formatting buttons.
        /// </summary>
        void DiagramForm_Activated(object sender, System.EventArgs e)
        {
            // Clear all selections - the parent that contains
            //  all the MdiChildren will handle updating the
            //  property editor node and control
            Diagram.SelectionList.Clear();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The delay pointers live on the main form and are shared, so closing any diagram
            // window clears them and redraws the delay display.
            Jaltetro.mainForm.DelaySupport.ClearDelayPtrs();
            Jaltetro.mainForm.DelaySupport.UpdateDelayDisplay();
        }

        /// <summary>
        /// Shared click handler for the Select, Pan, Zoom and Rich Text buttons, whose Tag holds
        /// the controller's tool name. Clicking the button of an active tool deactivates it, so
        /// each button acts as a toggle.
        /// </summary>
        void toolActivate(System.Object sender, System.EventArgs e)
        {
            // Inquire the tag to get the name of the tool.            
            Syncfusion.Windows.Forms.Tools.XPMenus.BarItem senderItem = sender as Syncfusion.Windows.Forms.Tools.XPMenus.BarItem;

            if (senderItem != null)
            {
                // The cast assumes a string Tag; items without a tool Tag, such as Show Grid and
                // Image, are wired to their own handlers instead.
                string toolName = (string)senderItem.Tag;

                Syncfusion.Windows.Forms.Diagram.Tool toolSelected = diagramComponent.Controller.GetTool(toolName);
                if (toolSelected != null)
                {
                    if (toolSelected.Active)
                        diagramComponent.Controller.DeactivateTool(toolSelected);
                    else
                    {
                        diagramComponent.Controller.ActivateTool(toolSelected);
                        if (toolSelected.Name == "RichTextTool")
                        {
                            var richTextNode = toolSelected as Syncfusion.Windows.Forms.Diagram.RichTextTool;
                            // Set after activation, so each newly placed rich text node starts
                            // with this minimal RTF document as its text.
                            if (richTextNode != null) richTextNode.DefaultText = "{\\rtf1 Insert text here.}";
                        }
                    }
                }
            }
        }

        private void UpdateMagnificationComboBox()
        {
            // Initialize it with the current magnification.
            Size magnification = diagramComponent.View.Magnification;
            // Only the width is shown, so a magnification of 150 by 150 appears as "150%"; unequal
            // scales would show the width alone.
            comboBoxBarItemMagnification.TextBoxValue = magnification.Width + "%";
        }

        void OnSelectionChanged(object sender, NodeCollectionEventArgs evtArgs)
        {
            // Reloads the formatting buttons from the TextFormatter whenever the selection
            // changes.
            UpdateUITextFormatting();
        }

        // TOOLBAR VIEW ITEMS

        void barItemShowGrid_Click(object sender, EventArgs e)
        {
            // The button state is flipped first and then copied to the view, so the two always
            // match after a click.
            barItemShowGrid.Checked = !barItemShowGrid.Checked;
            diagramComponent.View.Grid.Visible = barItemShowGrid.Checked;
        }

        void comboBoxBarItemMagnification_Click(object sender, EventArgs e)
        {
            // Control nodes are deactivated and the view redrawn before the scale changes, so none
            // are left drawn at the old scale.
            diagramComponent.Model.DeactivateControlNodes();
            diagramComponent.Refresh();

            // Initialize the magnification from the text box value
            string magnificationText = comboBoxBarItemMagnification.TextBoxValue;

            // Remove the % sign from the end.
            int sign = magnificationText.IndexOf('%');
            // Strips one '%' sign; for example "150%" becomes "150", giving Size(150, 150). The
            // combo is not editable, so the text comes from the fixed 25% to 200% list.
            if (sign >= 0)
            {
                magnificationText = magnificationText.Remove(sign, 1);
            }
            int scale = Convert.ToInt32(magnificationText);
            diagramComponent.View.Magnification = new Size(scale, scale);
            diagramComponent.Refresh();

            Syncfusion.Windows.Forms.Diagram.Tool zoomTool =
                 diagramComponent.Controller.GetTool((string)barItemZoom.Tag);

            // Control nodes are turned back on only when the zoom tool is not active.
            if (!zoomTool.Active)
            {
                // Activate the magnification nodes 
                diagramComponent.Model.ActivateControlNodes();
            }
        }

        void diagramComponent_View_MagnificationChanged(object sender, ViewMagnificationEventArgs evtArgs)
        {
            // Keeps the combo text right when the scale changes elsewhere, for example through the
            // zoom tool.
            UpdateMagnificationComboBox();
        }

        void barItemImage_Click(object sender, EventArgs e)
        {
            // Make sure the pan/zoom tool is deactivate is active.  
            Syncfusion.Windows.Forms.Diagram.Tool zoomTool =
                diagramComponent.Controller.GetTool((string)barItemZoom.Tag);
            // Zoom is switched off before inserting, so the image insert does not run alongside
            // the zoom tool.
            if (zoomTool.Active)
            {
                diagramComponent.Controller.DeactivateTool(zoomTool);
            }

            // Call the insert image function.
            diagramComponent.InsertImage();
        }

        // TEXT FORMATING
        private void LoadFontSelections()
        {
            // Initialize the Font Family list box with
            // the system's font collection.
            comboBoxBarItemFontFamily.ListBox = new ListBox();

            // Lists every installed font family by name; UpdateUITextFormatting later matches the
            // formatter's family against these exact strings.
            foreach (FontFamily afamily in FontFamily.Families)
            {
                comboBoxBarItemFontFamily.ListBox.Items.Add(afamily.Name);
            }

            // Subscribed only after the list is filled, so loading the names does not push a font
            // onto the formatter.
            comboBoxBarItemFontFamily.ListBox.SelectedIndexChanged += new EventHandler(FontFamily_SelectedIndexChanged);

            // Initialize the point size list box with a predefined set of sizes.
            ListBox listBoxPointSize = new ListBox();
            // Stored as boxed ints, which PointSize_SelectedIndexChanged unboxes with an (int)
            // cast; items of any other type would fail that cast.
            int[] pointSizes = new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
            foreach (int pointSize in pointSizes)
            {
                listBoxPointSize.Items.Add(pointSize);
            }

            comboBoxBarItemPointSize.ListBox = listBoxPointSize;
            comboBoxBarItemPointSize.ListBox.SelectedIndexChanged += new EventHandler(PointSize_SelectedIndexChanged);
        }

        void FontFamily_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the selected one from the list.
            int selectedIndex = comboBoxBarItemFontFamily.ListBox.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and the formatter is then left
            // unchanged.
            if (selectedIndex >= 0)
            {
                string fontFamilyName = (string)comboBoxBarItemFontFamily.ListBox.Items[selectedIndex];
                diagramComponent.Controller.TextFormatter.FontFamily = fontFamilyName;
            }
        }

        void PointSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Get the selected one from the list.
            int selectedIndex = comboBoxBarItemPointSize.ListBox.SelectedIndex;
            if (selectedIndex >= 0)
            {
                // The unboxing cast relies on the list holding ints, as filled by
                // LoadFontSelections.
                int pointSize = (int)comboBoxBarItemPointSize.ListBox.Items[selectedIndex];
                diagramComponent.Controller.TextFormatter.PointSize = pointSize;
            }
        }

        // Update the status of the buttons based on the seltected node's
        //   text formating.
        private void UpdateUITextFormatting()
        {
            // Pulls the current formatting from the controller's TextFormatter into the toolbar;
            // it only reads the formatter.
            DiagramController theController = diagramComponent.Controller;

            // Update font family
            string theFontFamily = theController.TextFormatter.FontFamily;
            if (theFontFamily != null && theFontFamily.Length > 0)
            {
                bool found = false;
                // Linear search that stops at the first exact, case-sensitive name match; if the
                // family is not installed, the combo keeps its previous value.
                for (int i = 0; !found && i < comboBoxBarItemFontFamily.ListBox.Items.Count; ++i)
                {
                    String fontFamilyFromLst = (string)comboBoxBarItemFontFamily.ListBox.Items[i];

                    if (fontFamilyFromLst == theFontFamily)
                    {
                        comboBoxBarItemFontFamily.ListBox.SelectedIndex = i;
                        comboBoxBarItemFontFamily.TextBoxValue = theFontFamily;

                        found = true;
                    }
                }
            }

            barItemBoldText.Checked = theController.TextFormatter.Bold;
            barItemItalicText.Checked = theController.TextFormatter.Italic;
            barItemUnderlineText.Checked = theController.TextFormatter.Underline;

            // Update Point size
            float pointSize = theController.TextFormatter.PointSize;
            // Shown with float formatting, so 10 displays as "10" and 10.5 as "10.5".
            comboBoxBarItemPointSize.TextBoxValue = pointSize.ToString();

            // Update text alignment and tab buttons
            StringAlignment alignment = theController.TextFormatter.HorizontalAlignment;
            // The three alignment buttons are kept mutually exclusive; a value outside Near,
            // Center and Far leaves them as they were.
            if (alignment == StringAlignment.Near)
            {
                barItemAlignTextLeft.Checked = true;
                barItemCenterText.Checked = false;
                barItemAlignTextRight.Checked = false;
            }
            else if (alignment == StringAlignment.Center)
            {
                barItemAlignTextLeft.Checked = false;
                barItemCenterText.Checked = true;
                barItemAlignTextRight.Checked = false;
            }
            else if (alignment == StringAlignment.Far)
            {
                barItemAlignTextLeft.Checked = false;
                barItemCenterText.Checked = false;
                barItemAlignTextRight.Checked = true;
            }
        }

        void barItemBoldText_Click(object sender, EventArgs e)
        {
            // The new state comes from the formatter, not the button, so the button follows
            // whatever the formatter last reported. The same pattern is used for italic,
            // underline, subscript and superscript.
            bool isBold = !diagramComponent.Controller.TextFormatter.Bold;
            diagramComponent.Controller.TextFormatter.Bold = isBold;
            barItemBoldText.Checked = isBold;
        }

        void barItemItalicText_Click(object sender, EventArgs e)
        {
            bool isItalic = !diagramComponent.Controller.TextFormatter.Italic;
            diagramComponent.Controller.TextFormatter.Italic = isItalic;
            barItemItalicText.Checked = isItalic;
        }

        void barItemUnderlineText_Click(object sender, EventArgs e)
        {
            bool isUnderline = !diagramComponent.Controller.TextFormatter.Underline;
            diagramComponent.Controller.TextFormatter.Underline = isUnderline;
            barItemUnderlineText.Checked = isUnderline;
        }

        void barItemTextColor_Click(object sender, EventArgs e)
        {
            ColorDialog toolColor = new ColorDialog();
            toolColor.Color = diagramComponent.Controller.TextFormatter.TextColor;

            // Cancelling the dialog leaves the text color unchanged.
            if (toolColor.ShowDialog(this) == DialogResult.OK)
            {
                diagramComponent.Controller.TextFormatter.TextColor = toolColor.Color;
            }
        }

        void barItemAlignTextLeft_Click(object sender, EventArgs e)
        {
            // Near maps to left alignment; the button checks are set by hand to match.
            diagramComponent.Controller.TextFormatter.HorizontalAlignment = StringAlignment.Near;

            barItemAlignTextLeft.Checked = true;
            barItemCenterText.Checked = false;
            barItemAlignTextRight.Checked = false;
        }

        void barItemCenterText_Click(object sender, EventArgs e)
        {
            diagramComponent.Controller.TextFormatter.HorizontalAlignment = StringAlignment.Center;

            barItemCenterText.Checked = true;
            barItemAlignTextLeft.Checked = false;
            barItemAlignTextRight.Checked = false;
        }

        void barItemAlignTextRight_Click(object sender, EventArgs e)
        {
            diagramComponent.Controller.TextFormatter.HorizontalAlignment = StringAlignment.Far;

            barItemAlignTextRight.Checked = true;
            barItemAlignTextLeft.Checked = false;
            barItemCenterText.Checked = false;
        }

        void barItemSubscript_Click(object sender, EventArgs e)
        {
            // Subscript and superscript toggle independently; turning one on does not clear the
            // other here.
            bool isSubscript = !diagramComponent.Controller.TextFormatter.Subscript;
            diagramComponent.Controller.TextFormatter.Subscript = isSubscript;
            barItemSubscript.Checked = isSubscript;
        }

        void barItemSuperscript_Click(object sender, EventArgs e)
        {
            bool isSuperscript = !diagramComponent.Controller.TextFormatter.Superscript;
            diagramComponent.Controller.TextFormatter.Superscript = isSuperscript;
            barItemSuperscript.Checked = isSuperscript;
        }

        private void OnDiagramToolActivate(object sender, DiagramController.ToolEventArgs evtArgs)
        {
            // Reduces the tool's string form to the text after its last dot before comparing it
            // with tool names.
            string toolQualifiedName = GetToolQualifiedName(evtArgs.Tool.ToString());

            // In run mode, only the select, zoom, pan and control-node tools keep their own names;
            // any other tool is passed on as "SelectTool".
            if(Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode)
            {
                switch (toolQualifiedName)
                {
                    case "SelectTool":
                    case "ZoomTool":
                    case "PanTool":
                    case "ControlNodeTool":
                        UpdateToolBars(toolQualifiedName);
                        break;
                    default:
                        UpdateToolBars("SelectTool");
                        break;
                }
            }

            UpdateToolBars(toolQualifiedName);
        }

        private void OnDiagramToolDeactivate(object sender, DiagramController.ToolEventArgs evtArgs)
        {
        }

        // TOOL BAR UPDATE FUNCTIONS
        private string GetToolQualifiedName(string strToolFullQuialifiedName)
        {
            // Splits on literal dots; "Syncfusion.Windows.Forms.Diagram.ZoomTool" yields
            // "ZoomTool". A string without dots is returned whole, and an empty string returns
            // empty.
            Regex reg = new Regex(@"\.");
            string[] arrName = reg.Split(strToolFullQuialifiedName);
            return arrName[arrName.Length - 1];
        }

        private void UpdateToolBars(string strTool)
        {
        }

        /// <summary>
        /// Installed as the LinkTool's factory in DiagramForm_Load.
        /// </summary>
        protected Syncfusion.Windows.Forms.Diagram.Link CreateLink(PointF[] pts)
        {
            // LinkTool calls this factory with the drawn points, so interactively drawn links are
            // JaltetroLink instances.
            var link = new JaltetroLink(pts);
            return link;
        }

        // Update the UI for nodes that aren't on the diagram
        private void DiagramForm_UpdateUI(object sender, EventArgs e)
        {
            // Enables the eleven formatting items only when exactly one node is selected and it is
            // a RichTextNode; no selection, several nodes or any other node type disables them
            // all. Subscript and superscript raise no UpdateUI themselves but are set here
            // whenever the other items raise it.
            if (Diagram.SelectionList.Count == 1 && (Diagram.SelectionList[0] as Syncfusion.Windows.Forms.Diagram.RichTextNode) != null)
            {
                barItemBoldText.Enabled = true;
                barItemItalicText.Enabled = true;
                barItemUnderlineText.Enabled = true;
                barItemAlignTextLeft.Enabled = true;
                barItemAlignTextRight.Enabled = true;
                barItemCenterText.Enabled = true;
                comboBoxBarItemFontFamily.Enabled = true;
                comboBoxBarItemPointSize.Enabled = true;
                barItemTextColor.Enabled = true;
                barItemSubscript.Enabled = true;
                barItemSuperscript.Enabled = true;
            }
            else
            {
                barItemBoldText.Enabled = false;
                barItemItalicText.Enabled = false;
                barItemUnderlineText.Enabled = false;
                barItemAlignTextLeft.Enabled = false;
                barItemAlignTextRight.Enabled = false;
                barItemCenterText.Enabled = false;
                comboBoxBarItemFontFamily.Enabled = false;
                comboBoxBarItemPointSize.Enabled = false;
                barItemTextColor.Enabled = false;
                barItemSubscript.Enabled = false;
                barItemSuperscript.Enabled = false;
            }
        }
        #endregion use
        #endregion
    }
}
