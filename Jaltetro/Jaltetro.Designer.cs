using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace CalteZa.Jaltetro
{
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the menus, the tool bar, the docked panes (symbol palette, properties,
        /// pan/zoom overview, output, resources, delay memory) and the status bar of the main
        /// window.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            // The MDI client is created first, so the docked panes are laid out around it.
            this.IsMdiContainer = true;
            this.openDiagramDialog = new OpenFileDialog();
            this.saveDiagramDialog = new SaveFileDialog();
            this.openImageDialog = new OpenFileDialog();
            this.symbolModelTable = new System.Collections.Generic.Dictionary<string, SymbolModel>();
            this.mainFrameBarManager = new MainFrameBarManager(this.components, this);
            this.mainMenuBar = new Bar(this.mainFrameBarManager, "MainMenu");
            this.standardToolbar = new Bar(this.mainFrameBarManager, "Standard");
            this.parentBarItemFile = new ParentBarItem();
            this.biFileNew = new BarItem();
            this.biFileOpen = new BarItem();
            this.biFileClose = new BarItem();
            this.biFileSave = new BarItem();
            this.biFileSaveAs = new BarItem();
            this.biPageSetup = new BarItem();
            this.biPrintPreview = new BarItem();
            this.biFilePrint = new BarItem();
            this.biFileRecentFiles = new ParentBarItem();
            this.biFileMRU = new ListBarItem();
            this.biFileExit = new BarItem();
            this.parentBarItemEdit = new ParentBarItem();
            this.barItemEditUndo = new BarItem();
            this.barItemEditRedo = new BarItem();
            this.barItemEditCut = new BarItem();
            this.barItemEditCopy = new BarItem();
            this.barItemEditPaste = new BarItem();
            this.barItemDelete = new BarItem();
            this.barItemEditSelectAll = new BarItem();
            this.parentBarItemView = new ParentBarItem();
            this.barItemViewSymbolPalette = new BarItem();
            this.barItemViewProperties = new BarItem();
            this.barItemPanZoom = new BarItem();
            this.barItemOutput = new BarItem();
            this.barItemResources = new BarItem();
            this.barItemViewDelay = new BarItem();
            this.barItemViewRuler = new BarItem();
            this.toolsParentBarItemOptions = new ParentBarItem();
            this.barItemToolOptions = new BarItem();
            this.barItemDevelopmentMode = new BarItem();
            this.i2CLoggingBarItem = new BarItem();
            this.i2CCommandbarItem = new BarItem();
            this.probePointsBarItem = new BarItem();
            this.barItemWriteSSFormat = new BarItem();
            this.barItemChangeDeviceAddress = new BarItem();
            this.parentBarItemBuild = new ParentBarItem();
            this.barItemGenerateCode = new BarItem();
            this.barItemDownloadCode = new BarItem();
            this.barItemRun = new BarItem();
            this.barItemDapSourceCode = new BarItem();
            this.parentBarItemDevices = new ParentBarItem();
            this.parentBarItemHelp = new ParentBarItem();
            this.barItemAbout = new BarItem();
            this.dockingManager = new DockingManager(this.components);
            this.symbolPaletteGroupBar = new JaltetroPaletteGroupBar();
            this.propertyEditor = new PropertyEditor();
            this.overviewControl1 = new OverviewControl();
            this.outputWindow = new RichTextBox();
            this.resourceWindow = new RichTextBox();
            this.delayWindow = new GridDataBoundGrid();
            this.contextOutputMenu = new ContextMenuStrip(this.components);
            this.copyContextOutpuMenu = new ToolStripMenuItem();
            this.selectContextOutputMenu = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.clearContextOutputMenu = new ToolStripMenuItem();
            this.contextPropertyMenu = new ContextMenuStrip(this.components);
            this.hexDisplayContextPropertyMenu = new ToolStripMenuItem();
            this.fixedPtDisplayPropertyMenu = new ToolStripMenuItem();
            this.statusStrip = new StatusStrip();
            this.statusLabelPopup = new ToolStripStatusLabel();
            this.statusLabelLocation = new ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).BeginInit();
            this.SuspendLayout();
            //
            // file dialogs
            //
            this.openDiagramDialog.DefaultExt = "pfw";
            this.openDiagramDialog.Filter = "Process Flow Files (*.pfw)|*.pfw|All files (*.*)|*.*";
            this.openDiagramDialog.Title = "Open Process Flow";
            this.saveDiagramDialog.DefaultExt = "pfw";
            this.saveDiagramDialog.Filter = "Process Flow Files (*.pfw)|*.pfw|All files (*.*)|*.*";
            this.openImageDialog.Filter = "Image Files (*.bmp;*.gif;*.jpg;*.png)|*.bmp;*.gif;*.jpg;*.png|All files (*.*)|*.*";
            //
            // mainFrameBarManager
            //
            this.mainFrameBarManager.EnableCustomizing = false;
            this.mainFrameBarManager.Items.AddRange(new BarItem[] {
            this.biFileNew, this.biFileOpen, this.biFileClose, this.biFileSave, this.biFileSaveAs,
            this.biPageSetup, this.biPrintPreview, this.biFilePrint, this.biFileMRU, this.biFileExit,
            this.barItemEditUndo, this.barItemEditRedo, this.barItemEditCut, this.barItemEditCopy,
            this.barItemEditPaste, this.barItemDelete, this.barItemEditSelectAll,
            this.barItemViewSymbolPalette, this.barItemViewProperties, this.barItemPanZoom, this.barItemOutput,
            this.barItemResources, this.barItemViewDelay, this.barItemViewRuler,
            this.barItemToolOptions, this.barItemDevelopmentMode, this.i2CLoggingBarItem,
            this.i2CCommandbarItem, this.probePointsBarItem, this.barItemWriteSSFormat, this.barItemChangeDeviceAddress,
            this.barItemGenerateCode, this.barItemDownloadCode, this.barItemRun, this.barItemDapSourceCode,
            this.barItemAbout});
            //
            // mainMenuBar
            //
            this.mainMenuBar.BarName = "MainMenu";
            this.mainMenuBar.Caption = "MainMenu";
            this.mainMenuBar.BarStyle = BarStyle.IsMainMenu;
            this.mainMenuBar.Items.AddRange(new BarItem[] {
            this.parentBarItemFile, this.parentBarItemEdit, this.parentBarItemView, this.toolsParentBarItemOptions,
            this.parentBarItemBuild, this.parentBarItemDevices, this.parentBarItemHelp});
            //
            // standardToolbar
            //
            this.standardToolbar.BarName = "Standard";
            this.standardToolbar.Caption = "Standard";
            this.standardToolbar.Items.AddRange(new BarItem[] {
            this.biFileNew, this.biFileOpen, this.biFileSave, this.barItemEditCut, this.barItemEditCopy,
            this.barItemEditPaste, this.barItemEditUndo, this.barItemEditRedo, this.barItemGenerateCode});
            //
            // File
            //
            this.parentBarItemFile.Text = "&File";
            this.parentBarItemFile.Items.AddRange(new BarItem[] {
            this.biFileNew, this.biFileOpen, this.biFileClose, this.biFileSave, this.biFileSaveAs,
            this.biPageSetup, this.biPrintPreview, this.biFilePrint, this.biFileRecentFiles, this.biFileExit});
            this.biFileNew.Text = "&New";
            this.biFileNew.Tooltip = "New process flow";
            this.biFileNew.Shortcut = Shortcut.CtrlN;
            this.biFileNew.Click += new EventHandler(this.biFileNew_Click);
            this.biFileOpen.Text = "&Open...";
            this.biFileOpen.Tooltip = "Open process flow";
            this.biFileOpen.Shortcut = Shortcut.CtrlO;
            this.biFileOpen.Click += new EventHandler(this.biFileOpen_Click);
            this.biFileClose.Text = "&Close";
            this.biFileClose.Click += new EventHandler(this.biFileClose_Click);
            this.biFileSave.Text = "&Save";
            this.biFileSave.Tooltip = "Save process flow";
            this.biFileSave.Shortcut = Shortcut.CtrlS;
            this.biFileSave.Click += new EventHandler(this.biFileSave_Click);
            this.biFileSaveAs.Text = "Save &As...";
            this.biFileSaveAs.Click += new EventHandler(this.biFileSaveAs_Click);
            this.biPageSetup.Text = "Page Set&up...";
            this.biPageSetup.Click += new EventHandler(this.biPageSetup_Click);
            this.biPrintPreview.Text = "Print Pre&view...";
            this.biPrintPreview.Click += new EventHandler(this.biPrintPreview_Click);
            this.biFilePrint.Text = "&Print...";
            this.biFilePrint.Shortcut = Shortcut.CtrlP;
            this.biFilePrint.Click += new EventHandler(this.biFilePrint_Click);
            this.biFileRecentFiles.Text = "Recent &Files";
            this.biFileRecentFiles.Items.Add(this.biFileMRU);
            this.biFileMRU.Text = "Recent Files";
            this.biFileMRU.Click += new EventHandler(this.biFileMRU_Click);
            this.biFileExit.Text = "E&xit";
            this.biFileExit.Click += new EventHandler(this.biFileExit_Click);
            //
            // Edit
            //
            this.parentBarItemEdit.Text = "&Edit";
            this.parentBarItemEdit.Items.AddRange(new BarItem[] {
            this.barItemEditUndo, this.barItemEditRedo, this.barItemEditCut, this.barItemEditCopy,
            this.barItemEditPaste, this.barItemDelete, this.barItemEditSelectAll});
            this.parentBarItemEdit.Popup += new EventHandler(this.parentBarItemEdit_Popup);
            this.barItemEditUndo.Text = "&Undo";
            this.barItemEditUndo.Shortcut = Shortcut.CtrlZ;
            this.barItemEditUndo.Click += new EventHandler(this.barItemEditUndo_Click);
            this.barItemEditRedo.Text = "&Redo";
            this.barItemEditRedo.Shortcut = Shortcut.CtrlY;
            this.barItemEditRedo.Click += new EventHandler(this.barItemEditRedo_Click);
            this.barItemEditCut.Text = "Cu&t";
            this.barItemEditCut.Shortcut = Shortcut.CtrlX;
            this.barItemEditCut.Click += new EventHandler(this.barItemEditCut_Click);
            this.barItemEditCopy.Text = "&Copy";
            this.barItemEditCopy.Shortcut = Shortcut.CtrlC;
            this.barItemEditCopy.Click += new EventHandler(this.barItemEditCopy_Click);
            this.barItemEditPaste.Text = "&Paste";
            this.barItemEditPaste.Shortcut = Shortcut.CtrlV;
            this.barItemEditPaste.Click += new EventHandler(this.barItemEditPaste_Click);
            this.barItemDelete.Text = "&Delete";
            this.barItemDelete.Click += new EventHandler(this.barItemDelete_Click);
            this.barItemEditSelectAll.Text = "Select &All";
            this.barItemEditSelectAll.Shortcut = Shortcut.CtrlA;
            this.barItemEditSelectAll.Click += new EventHandler(this.barItemEditSelectAll_Click);
            //
            // View
            //
            this.parentBarItemView.Text = "&View";
            this.parentBarItemView.Items.AddRange(new BarItem[] {
            this.barItemViewSymbolPalette, this.barItemViewProperties, this.barItemPanZoom, this.barItemOutput,
            this.barItemResources, this.barItemViewDelay, this.barItemViewRuler});
            this.parentBarItemView.Popup += new EventHandler(this.parentBarItemView_Popup);
            this.barItemViewSymbolPalette.Text = "&Symbol Palette";
            this.barItemViewSymbolPalette.Checked = true;
            this.barItemViewSymbolPalette.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemViewProperties.Text = "&Properties";
            this.barItemViewProperties.Checked = true;
            this.barItemViewProperties.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemPanZoom.Text = "Pan/&Zoom";
            this.barItemPanZoom.Checked = true;
            this.barItemPanZoom.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemOutput.Text = "&Output";
            this.barItemOutput.Checked = true;
            this.barItemOutput.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemResources.Text = "&Resources";
            this.barItemResources.Checked = true;
            this.barItemResources.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemViewDelay.Text = "&Delay Memory";
            this.barItemViewDelay.Checked = true;
            this.barItemViewDelay.Click += new EventHandler(this.barItemViewPane_Click);
            this.barItemViewRuler.Text = "R&uler";
            this.barItemViewRuler.Checked = true;
            this.barItemViewRuler.Click += new EventHandler(this.barItemViewRuler_Click);
            //
            // Tools
            //
            this.toolsParentBarItemOptions.Text = "&Tools";
            this.toolsParentBarItemOptions.Items.AddRange(new BarItem[] {
            this.barItemToolOptions, this.barItemDevelopmentMode, this.i2CLoggingBarItem,
            this.i2CCommandbarItem, this.probePointsBarItem, this.barItemWriteSSFormat, this.barItemChangeDeviceAddress});
            this.barItemToolOptions.Text = "&Options...";
            this.barItemToolOptions.Click += new EventHandler(this.barItemToolOptions_Click);
            this.barItemDevelopmentMode.Text = "&Development Mode";
            this.barItemDevelopmentMode.Click += new EventHandler(this.barItemDevelopmentMode_Click);
            this.i2CLoggingBarItem.Text = "I²C &Logging";
            this.i2CLoggingBarItem.Click += new EventHandler(this.i2CLoggingBarItem_Click);
            this.i2CCommandbarItem.Text = "I²C &Command...";
            this.i2CCommandbarItem.Click += new EventHandler(this.i2CCommandbarItem_Click);
            this.probePointsBarItem.Text = "&Probe Points...";
            this.probePointsBarItem.Click += new EventHandler(this.ProbePoints_Click);
            this.barItemWriteSSFormat.Text = "&Write SS Format...";
            this.barItemWriteSSFormat.Click += new EventHandler(this.barItemWriteSSFormat_Click);
            this.barItemChangeDeviceAddress.Text = "Change Device &Address...";
            this.barItemChangeDeviceAddress.Click += new EventHandler(this.barItemChangeDeviceAddress_Click);
            //
            // Build
            //
            this.parentBarItemBuild.Text = "&Build";
            this.parentBarItemBuild.Items.AddRange(new BarItem[] {
            this.barItemGenerateCode, this.barItemDownloadCode, this.barItemRun, this.barItemDapSourceCode});
            this.parentBarItemBuild.Popup += new EventHandler(this.parentBarItemBuild_Popup);
            this.barItemGenerateCode.Text = "&Generate Code";
            this.barItemGenerateCode.Tooltip = "Generate code";
            this.barItemGenerateCode.Shortcut = Shortcut.F7;
            this.barItemGenerateCode.Click += new EventHandler(this.GenerateCode_Click);
            this.barItemDownloadCode.Text = "&Download";
            this.barItemDownloadCode.Click += new EventHandler(this.barItemDownloadCode_Click);
            this.barItemRun.Text = "&Run";
            this.barItemRun.Click += new EventHandler(this.barItemRun_Click);
            this.barItemDapSourceCode.Text = "DAP &Source Code";
            this.barItemDapSourceCode.Click += new EventHandler(this.barItemDapSourceCode_Click);
            //
            // Devices, Help
            //
            this.parentBarItemDevices.Text = "&Devices";
            this.parentBarItemHelp.Text = "&Help";
            this.parentBarItemHelp.Items.Add(this.barItemAbout);
            this.barItemAbout.Text = "&About Jaltetro...";
            this.barItemAbout.Click += new EventHandler(this.barItemAbout_Click);
            //
            // symbolPaletteGroupBar
            //
            this.symbolPaletteGroupBar.Name = "symbolPaletteGroupBar";
            //
            // propertyEditor
            //
            this.propertyEditor.Name = "propertyEditor";
            // Mono's PropertyGrid brings its own ContextMenu (Reset/Description), which would win
            // over the ContextMenuStrip.
            this.propertyEditor.PropertyGrid.ContextMenu = null;
            this.propertyEditor.PropertyGrid.ContextMenuStrip = this.contextPropertyMenu;
            //
            // overviewControl1
            //
            this.overviewControl1.Name = "overviewControl1";
            //
            // outputWindow
            //
            this.outputWindow.Name = "outputWindow";
            this.outputWindow.ReadOnly = true;
            this.outputWindow.BackColor = SystemColors.Window;
            this.outputWindow.ContextMenuStrip = this.contextOutputMenu;
            this.outputWindow.Font = new Font(FontFamily.GenericMonospace, 9F);
            //
            // resourceWindow
            //
            this.resourceWindow.Name = "resourceWindow";
            this.resourceWindow.ReadOnly = true;
            this.resourceWindow.BackColor = SystemColors.Window;
            this.resourceWindow.Font = new Font(FontFamily.GenericMonospace, 9F);
            //
            // delayWindow
            //
            this.delayWindow.Name = "delayWindow";
            //
            // contextOutputMenu
            //
            this.contextOutputMenu.Items.AddRange(new ToolStripItem[] {
            this.copyContextOutpuMenu, this.selectContextOutputMenu, this.toolStripSeparator1, this.clearContextOutputMenu});
            this.copyContextOutpuMenu.Text = "&Copy";
            this.copyContextOutpuMenu.Click += new EventHandler(this.copyContextOutpuMenu_Click);
            this.selectContextOutputMenu.Text = "Select &All";
            this.selectContextOutputMenu.Click += new EventHandler(this.selectContextOutputMenu_Click);
            this.clearContextOutputMenu.Text = "C&lear";
            this.clearContextOutputMenu.Click += new EventHandler(this.clearContextOutputMenu_Click);
            //
            // contextPropertyMenu
            //
            this.contextPropertyMenu.Items.AddRange(new ToolStripItem[] {
            this.hexDisplayContextPropertyMenu, this.fixedPtDisplayPropertyMenu});
            this.contextPropertyMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextPropertyMenu_Opening);
            this.hexDisplayContextPropertyMenu.Text = "&Hex Integer Display";
            this.hexDisplayContextPropertyMenu.Click += new EventHandler(this.hexDisplayContextPropertyMenu_Click);
            this.fixedPtDisplayPropertyMenu.Text = "Hex &Fixed-Point Display";
            this.fixedPtDisplayPropertyMenu.Click += new EventHandler(this.fixedPtDisplayPropertyMenu_Click);
            //
            // dockingManager
            //
            this.dockingManager.HostControl = this;
            this.dockingManager.DockControl(this.symbolPaletteGroupBar, this, DockingStyle.Left, 190);
            this.dockingManager.DockControl(this.propertyEditor, this, DockingStyle.Right, 260);
            this.dockingManager.DockControl(this.overviewControl1, this.propertyEditor, DockingStyle.Right, 260);
            this.dockingManager.DockControl(this.outputWindow, this, DockingStyle.Bottom, 150);
            this.dockingManager.DockControl(this.resourceWindow, this.outputWindow, DockingStyle.Bottom, 150);
            this.dockingManager.DockControl(this.delayWindow, this.outputWindow, DockingStyle.Bottom, 150);
            this.dockingManager.SetDockLabel(this.symbolPaletteGroupBar, "Symbol Palette");
            this.dockingManager.SetDockLabel(this.propertyEditor, "Properties");
            this.dockingManager.SetDockLabel(this.overviewControl1, "Pan/Zoom");
            this.dockingManager.SetDockLabel(this.outputWindow, "Output");
            this.dockingManager.SetDockLabel(this.resourceWindow, "Resources");
            this.dockingManager.SetDockLabel(this.delayWindow, "Delay Memory");
            //
            // statusStrip
            //
            this.statusStrip.Items.AddRange(new ToolStripItem[] { this.statusLabelPopup, this.statusLabelLocation });
            this.statusLabelPopup.Spring = true;
            this.statusLabelPopup.TextAlign = ContentAlignment.MiddleLeft;
            this.statusLabelLocation.AutoSize = true;
            //
            // Jaltetro
            //
            this.ClientSize = new Size(1200, 850);
            this.Controls.Add(this.statusStrip);
            this.Name = "Jaltetro";
            this.Text = "Jaltetro";
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            this.Load += new EventHandler(this.Jaltetro_Load);
            this.FormClosing += new FormClosingEventHandler(this.Jaltetro_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.mainFrameBarManager)).EndInit();
            this.delaySupport = new DelaySupport(this);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// View menu: each pane's item is checked while the pane is shown, as a pane's close box
        /// hides it without the menu.
        /// </summary>
        private void parentBarItemView_Popup(object sender, EventArgs e)
        {
            barItemViewSymbolPalette.Checked = symbolPaletteGroupBar.Visible;
            barItemViewProperties.Checked = propertyEditor.Visible;
            barItemPanZoom.Checked = overviewControl1.Visible;
            barItemOutput.Checked = outputWindow.Visible;
            barItemResources.Checked = resourceWindow.Visible;
            barItemViewDelay.Checked = delayWindow.Visible;
        }

        /// <summary>
        /// View menu: shows or hides the pane of the clicked item.
        /// </summary>
        private void barItemViewPane_Click(object sender, EventArgs e)
        {
            BarItem item = (BarItem)sender;
            Control pane = item == barItemViewSymbolPalette ? symbolPaletteGroupBar
                : item == barItemViewProperties ? propertyEditor
                : item == barItemPanZoom ? overviewControl1
                : item == barItemOutput ? outputWindow
                : item == barItemResources ? (Control)resourceWindow : delayWindow;
            item.Checked = !item.Checked;
            dockingManager.SetDockVisibility(pane, item.Checked);
        }
    }
}
