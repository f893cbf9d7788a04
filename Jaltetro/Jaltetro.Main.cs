/*
 * Starts the program and holds the members of the main MDI form that its diagram windows and the
 * rest of the program call. Main finds the program folder and its ComponentCache folder, picks the
 * process flow to open from the command line and runs the form. On load the form reads its header
 * texts and saved options, loads devices and builds the component palette, and only then opens the
 * chosen file. Every diagram child is created by OpenDiagram or File New with DiagramForm_Closing
 * attached; that handler blocks closing in run mode, offers to save and unregisters device GUIs.
 * An idle handler keeps menu items, the property grid, the overview and the rulers on the active
 * diagram, and the options round-trip through an XML file in the user's application data folder
 * together with the recent-file list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Start of the program, the form's load code and the members the other parts of the main
    /// form and the rest of the program call.
    /// </summary>
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        #region Statics read across the program

        /// <summary>Unlocks symbol moving and the I2C sub-properties (Tools menu).</summary>
        public static bool DevlopmentMode = false;
        /// <summary>The open process flow may not be edited (device GUIs).</summary>
        public static bool readOnlyPfw = false;
        /// <summary>Deployment builds show no edit commands on the diagram menu.</summary>
        public static bool isDeployment = false;
        /// <summary>Set while PropertyAccess batches property updates.</summary>
        public static bool propertyUpdatesInProgress = false;
        /// <summary>Mute lines are kept in I2C command files written on disconnect.</summary>
        public static bool MuteOnDisconnect = false;
        /// <summary>DRC band of the last model that set it.</summary>
        public static CalteZa.Common.Enums.DRCBandType DRCBand = CalteZa.Common.Enums.DRCBandType.Normal;

        #endregion

        /// <summary>
        /// Full path of the process flow Main picked from the command line; Jaltetro_Load opens it
        /// once the palette exists, and null means the program starts with no diagram.
        /// </summary>
        private string pfwToOpen = null;

        #region Main

        /// <summary>
        /// The main entry point of the program: Jaltetro [file.pfw]
        /// </summary>
        [STAThread]
        static void Main(string[] argv)
        {
            // The parsed switches go into the static args field, which the rest of the form reads;
            // the loop below still scans the raw argv for a file name.
            args = new Arguments(argv);
            // CodeBase is a file URI, not a path, so it is turned into a local path through
            // Uri.LocalPath before its folder is taken; the component cache is the ComponentCache
            // folder beside the executable.
            jaltetroDir = Path.GetDirectoryName(new Uri(typeof(Jaltetro).Assembly.CodeBase).LocalPath);
            componentCacheDir = Path.Combine(jaltetroDir, "ComponentCache");

            // Visual styles have to be enabled before the first control is created, so this comes
            // before the form is constructed.
            Application.EnableVisualStyles();
            mainForm = new Jaltetro();
            // The switch syntax (/x:v) also takes a Unix absolute path for a switch, so an
            // argument naming an existing file is the process flow to open, else the first one.
            foreach (string arg in argv)
                if (mainForm.pfwToOpen == null && File.Exists(arg))
                    mainForm.pfwToOpen = Path.GetFullPath(arg);
            // When no argument names an existing file, the first argument is still taken, so
            // opening it on load reports the failure instead of silently starting empty; for argv
            // {"/d:1", "a.pfw"} with a.pfw present, a.pfw wins because the loop above found it
            // first.
            if (mainForm.pfwToOpen == null && argv.Length > 0)
                mainForm.pfwToOpen = Path.GetFullPath(argv[0]);
            // Runs the message loop; Jaltetro_Load runs from here, which is when pfwToOpen is
            // finally used.
            Application.Run(mainForm);
        }

        /// <summary>
        /// Returns the Jaltetro main form that owns the given form (itself or its MDI parent).
        /// </summary>
        public static Jaltetro FindMainForm(Form form)
        {
            // Climbs MdiParent first and Owner otherwise, so a dialog owned by a diagram child
            // reaches the main form in two steps: the dialog's Owner is the DiagramForm, whose
            // MdiParent is this form.
            while (form != null && !(form is Jaltetro))
                form = form.MdiParent ?? form.Owner;
            // A chain that ends without a Jaltetro leaves form null, which as-casts to null, so
            // the static mainForm is returned; callers therefore never get null once Main has run.
            return form as Jaltetro ?? mainForm;
        }

        #endregion

        #region Load

        private void Jaltetro_Load(object sender, EventArgs e)
        {
            // The title is always the application header followed by one mode header; SetMode
            // later rebuilds it from these stored strings when the mode changes.
            appHeaderText = resStringMgr.GetString("AppHeaderText");
            editModeHeaderText = resStringMgr.GetString("EditModeHeaderText");
            runModeHeaderText = resStringMgr.GetString("RunModeHeaderText");
            Text = appHeaderText + editModeHeaderText;
            // The order matters: options first, so gridSize and multiColumnPalette are known
            // before the palette display is set, and the palette before any file is opened.
            // LoadSettings also fills the recent-file list.
            LoadSettings();
            LoadDevices();
            BuildPalette();
            SetComponentPaletteDisplay();
            if (pfwToOpen != null)
                OpenDiagram(pfwToOpen);
        }

        /// <summary>
        /// Builds the component palette from the folders of the component cache. ProcessFlow
        /// drops every component that is not in SymbolModelTable, so this runs before any .pfw
        /// is opened.
        /// </summary>
        internal void BuildPalette()
        {
            // With no cache folder the palette stays empty, and a later File New reports that no
            // Framework component was found.
            if (componentCacheDir == null || !Directory.Exists(componentCacheDir))
            {
                PrintOutputWindowError(string.Format("Component cache {0} not found.\n", componentCacheDir));
                return;
            }
            symbolPaletteGroupBar.SuspendLayout();
            // A folder counts as a component only when it holds an XML file named after itself,
            // e.g. Mixer\Mixer.xml; its folder name is passed on as the component id.
            string[] dirs = Directory.GetDirectories(componentCacheDir);
            // Sorting case-insensitively makes the palette order independent of the order the file
            // system lists folders in.
            Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
            // Folders without a <name>.xml (e.g. data a PFC reads) hold no component.
            foreach (string dir in dirs)
                if (File.Exists(Path.Combine(dir, Path.GetFileName(dir) + ".xml")))
                    new JaltetroSymbolModel().CreateSymbolModel(Path.GetFileName(dir));
            // Layout stays suspended while the symbol models are created and is performed once
            // here, since ResumeLayout(true) runs the pending layout.
            symbolPaletteGroupBar.ResumeLayout(true);
            // The current view is only initialised when the group bar has at least one item, so an
            // empty cache leaves the bar untouched.
            if (symbolPaletteGroupBar.GroupBarItems.Count > 0)
                symbolPaletteGroupBar.InitializeCurrentView();
            // Resting the pointer on a palette item shows the component's description.
            foreach (Control view in symbolPaletteGroupBar.Controls)
                view.MouseMove += new MouseEventHandler(symbolPaletteGroupBar.cgv_MouseMove);
        }

        /// <summary>
        /// Opens a .pfw in a new MDI child that is registered with the closing handler and shown
        /// before the file is read. A failed open, either no file name afterwards or an exception,
        /// closes the child again, so no empty window is left, and only successful opens enter the
        /// recent-file list.
        /// </summary>
        private void OpenDiagram(string fileName)
        {
            DiagramForm child = new DiagramForm();
            child.MdiParent = this;
            child.Closing += new CancelEventHandler(this.DiagramForm_Closing);
            child.Show();
            try
            {
                // OpenFile shows its own message and returns without a file name when it cannot
                // open the file.
                child.OpenFile(fileName);
                // OpenFile does not throw on a file it cannot read, so HasFileName is the only
                // sign of that failure here.
                if (!child.HasFileName)
                {
                    child.Close();
                    return;
                }
                AddMRUEntry(fileName);
            }
            catch (Exception ex)
            {
                // Exceptions from opening are reported in red in the output pane with the file
                // name in front of the message.
                PrintOutputWindowError(string.Format("{0}: {1}\n", fileName, ex.Message));
                child.Close();
            }
        }

        /// <summary>
        /// Creates an untitled diagram child wired to the same closing handler as opened files and
        /// seeds it with a framework component.
        /// </summary>
        private void biFileNew_Click(object sender, EventArgs e)
        {
            DiagramForm child = new DiagramForm();
            child.MdiParent = this;
            child.Closing += new CancelEventHandler(this.DiagramForm_Closing);
            child.Show();
            InsertFramework(child.Diagram);
            // Inserting the framework goes through the diagram's controller; clearing Modified
            // afterwards means a diagram holding only that framework closes without the save
            // prompt in DiagramForm_Closing.
            child.Diagram.Model.Modified = false;
        }

        /// <summary>
        /// Every other component needs a Framework singleton in the diagram (JaltetroModel.
        /// CanInsertSymbol), so a new diagram starts with the first framework of the palette.
        /// </summary>
        private void InsertFramework(JaltetroDiagram diagram)
        {
            // The ids are sorted the same way as the palette folders, so "first" is the
            // case-insensitively lowest id; with both "ZFrame" and "aFrame" as frameworks,
            // "aFrame" is inserted.
            List<string> ids = new List<string>(symbolModelTable.Keys);
            ids.Sort(StringComparer.OrdinalIgnoreCase);
            foreach (string id in ids)
            {
                // Each id gets a fresh factory that builds its component description from the
                // cache only to read its Singleton kind; ids that are not frameworks are built and
                // then skipped.
                ComponentFactory factory = new ComponentFactory(componentCacheDir);
                factory.Build(id);
                if (factory.Component.Singleton != "Framework")
                    continue;
                JaltetroSymbol symbol = (JaltetroSymbol)symbolModelTable[id].CreateSymbol();
                // Marked as a drag-drop creation so the symbol is set up the way a palette drop
                // sets it up.
                symbol.CreationType = JaltetroSymbol.SymbolCreationType.DragDrop;
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                // Placed two grid steps from the origin, e.g. gridSize 10 gives (20, 20).
                command.Location = new PointF(gridSize * 2, gridSize * 2);
                diagram.Controller.ExecuteCommand(command);
                return;
            }
            // Reached only when no id, or none at all in an empty table, has the Singleton kind
            // "Framework"; the diagram is left empty and the error is shown in the output pane.
            ShowOutputWindow(true);
            PrintOutputWindowError("No Framework component found in the component cache.\n");
        }

        /// <summary>
        /// Runs for every diagram child before it closes: it refuses in run mode, asks to save a
        /// modified diagram, and finally unregisters the form from the loaded device GUIs. Every
        /// path that sets e.Cancel returns first, so a form that stays open stays registered.
        /// </summary>
        private void DiagramForm_Closing(object sender, CancelEventArgs e)
        {
            DiagramForm child = sender as DiagramForm;
            if (child == null)
                return;
            // Only the active diagram is tied to the target in run mode; other diagrams may still
            // close while connected.
            if (CurrentRunEditMode == RunEditModeType.RunMode && child.Diagram == ActiveDiagram)
            {
                ShowOutputWindow(true);
                PrintOutputWindowError("Please disconnect from the target before saving or closing the diagram.\n");
                e.Cancel = true;
                return;
            }
            // Read-only process flows and NUnit test runs skip the prompt, so their changes are
            // discarded on close.
            if (child.Diagram.Model.Modified && !readOnlyPfw && !nunitTesting)
            {
                DialogResult result = MessageBox.Show(this, string.Format("Save changes to {0}?", child.Text),
                    "Jaltetro", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    if (child.HasFileName)
                        child.SaveFile();
                    else
                    {
                        // An untitled diagram needs a file name first; cancelling the Save As
                        // dialog cancels the close, so nothing is lost.
                        SaveAsFileDialog dlg = new SaveAsFileDialog();
                        if (dlg.ShowDialog(this) != DialogResult.OK)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // The root directory chosen in the dialog becomes the process flow root
                        // option, which SaveSettings writes out.
                        ProcessFlowRootDir = dlg.RootDirectory;
                        child.SaveAsFile(dlg.FileName);
                        AddMRUEntry(dlg.FileName);
                    }
                }
            }
            // A Dictionary must not change while it is enumerated, so the loop breaks at once
            // after removing the one entry whose form is this child.
            foreach (KeyValuePair<string, Form> item in JaltetroConstants.allLoadedDeviceGUIs)
            {
                if (item.Value == child)
                {
                    JaltetroConstants.allLoadedDeviceGUIs.Remove(item.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// Options are saved only when the close has not been cancelled by the time this runs, and
        /// never in NUnit test runs, so tests leave the user's settings file alone.
        /// </summary>
        private void Jaltetro_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!e.Cancel && !nunitTesting)
                SaveSettings();
        }

        /// <summary>
        /// Enables the commands that need a diagram and keeps the property grid on the active
        /// diagram's selection.
        /// </summary>
        private void OnIdle(object sender, EventArgs e)
        {
            // Application.Idle is a static event and would keep calling a disposed form; a new
            // delegate for the same target and method compares equal, so this removes the original
            // subscription.
            if (IsDisposed)
            {
                Application.Idle -= new EventHandler(this.OnIdle);
                return;
            }
            bool hasDiagram = ActiveDiagramForm != null;
            biFileClose.Enabled = hasDiagram;
            biFileSave.Enabled = hasDiagram;
            biFileSaveAs.Enabled = hasDiagram;
            biPageSetup.Enabled = hasDiagram;
            biPrintPreview.Enabled = hasDiagram;
            biFilePrint.Enabled = hasDiagram;
            barItemWriteSSFormat.Enabled = hasDiagram;
            // The recent-file menu follows the mode, not the active diagram: it is usable only in
            // edit mode.
            biFileMRU.Enabled = runMode == RunEditModeType.EditMode;

            // Property grid target: exactly one selected node shows that node, no selection shows
            // the diagram's model, and several selected nodes or no diagram give null, which
            // clears the grid.
            object selected = null;
            if (hasDiagram)
            {
                JaltetroDiagram diagram = ActiveDiagram;
                if (diagram.Controller.SelectionList.Count == 1)
                    selected = diagram.Controller.SelectionList[0];
                else if (diagram.Controller.SelectionList.Count == 0)
                    selected = diagram.Model;
            }
            // This runs on every idle pass, so the grid is only reassigned when its object
            // actually changes, which keeps it from being rebuilt over and over.
            if (propertyEditor.PropertyGrid.SelectedObject != selected)
                propertyEditor.PropertyGrid.SelectedObject = selected;
            if (overviewControl1.Diagram != ActiveDiagram)
                overviewControl1.Diagram = ActiveDiagram;
            // Both are called on every idle pass, also with a null diagram or selection.
            ShowRulers(ActiveDiagram);
            ShowLocation(selected);
        }

        #endregion

        #region Windows, panes and status

        /// <summary>
        /// Null when there is no MDI child or when the active child is some other kind of form.
        /// </summary>
        public DiagramForm ActiveDiagramForm
        {
            get { return ActiveMdiChild as DiagramForm; }
        }

        /// <summary>
        /// Null whenever ActiveDiagramForm is null, so callers check this before using the model or
        /// view.
        /// </summary>
        public JaltetroDiagram ActiveDiagram
        {
            get { DiagramForm form = ActiveDiagramForm; return form == null ? null : form.Diagram; }
        }

        public RichTextBox OutputWindow
        {
            get { return outputWindow; }
        }

        public PropertyEditor PropertyEditor
        {
            get { return propertyEditor; }
        }

        public GridDataBoundGrid DelayWindow
        {
            get { return delayWindow; }
        }

        public DelaySupport DelaySupport
        {
            get { return delaySupport; }
        }

        public Dictionary<string, SymbolModel> SymbolModelTable
        {
            get { return symbolModelTable; }
        }

        public JaltetroPaletteGroupBar SymbolPaletteGroupBar
        {
            get { return symbolPaletteGroupBar; }
        }

        /// <summary>
        /// Set by tests; while true, DiagramForm_Closing skips the save prompt and
        /// Jaltetro_FormClosing skips saving options.
        /// </summary>
        public bool NunitTesting
        {
            get { return nunitTesting; }
            set { nunitTesting = value; }
        }

        /// <summary>
        /// Shows the output pane; activate also brings it in front of the panes docked with it.
        /// </summary>
        public void ShowOutputWindow(bool activate)
        {
            ShowPane(outputWindow, barItemOutput, activate);
        }

        public void ShowResourceWindow(bool activate)
        {
            ShowPane(resourceWindow, barItemResources, activate);
        }

        public void ShowPropertyWindow(object sender, EventArgs e)
        {
            ShowPane(propertyEditor, barItemViewProperties, true);
        }

        /// <summary>
        /// Makes the docked pane visible and checks its View menu item so both agree; activate also
        /// gives the pane focus within its dock group.
        /// </summary>
        private void ShowPane(Control pane, BarItem item, bool activate)
        {
            dockingManager.SetDockVisibility(pane, true);
            item.Checked = true;
            if (activate)
                dockingManager.ActivateControl(pane);
        }

        public void PrintOutputWindowMessage(string message)
        {
            AppendText(outputWindow, message, SystemColors.WindowText);
        }

        public void PrintOutputWindowError(string message)
        {
            AppendText(outputWindow, message, Color.Red);
        }

        public void ClearOutputWindow()
        {
            outputWindow.Clear();
        }

        public void PrintResourceWindowMessage(string message)
        {
            AppendText(resourceWindow, message, SystemColors.WindowText);
        }

        public void PrintResourceWindowError(string message)
        {
            AppendText(resourceWindow, message, Color.Red);
        }

        public void ClearResourceWindow()
        {
            resourceWindow.Clear();
        }

        /// <summary>
        /// Appends coloured text: moving the caret to the end with an empty selection makes
        /// SelectionColor apply to the text appended next. Null or empty text returns before the
        /// selection is touched.
        /// </summary>
        private static void AppendText(RichTextBox box, string text, Color color)
        {
            if (string.IsNullOrEmpty(text))
                return;
            box.SelectionStart = box.TextLength;
            box.SelectionLength = 0;
            box.SelectionColor = color;
            box.AppendText(text);
            // Resetting the colour afterwards keeps the next message that is appended from
            // inheriting the red of an error.
            box.SelectionColor = box.ForeColor;
            // Scrolls so the newest message is always in view.
            box.ScrollToCaret();
        }

        public void DisplayStatusMessage(string message)
        {
            statusLabelPopup.Text = message;
        }

        public void ClearStatusMessage()
        {
            statusLabelPopup.Text = string.Empty;
        }

        private void copyContextOutpuMenu_Click(object sender, EventArgs e)
        {
            outputWindow.Copy();
        }

        private void selectContextOutputMenu_Click(object sender, EventArgs e)
        {
            outputWindow.SelectAll();
        }

        private void clearContextOutputMenu_Click(object sender, EventArgs e)
        {
            ClearOutputWindow();
        }

        private void hexDisplayContextPropertyMenu_Click(object sender, EventArgs e)
        {
            // Going through the property also refreshes the property grid, so the values are
            // redrawn in the new format at once.
            IntegerHexDisplay = !IntegerHexDisplay;
        }

        private void fixedPtDisplayPropertyMenu_Click(object sender, EventArgs e)
        {
            FixedPtHexDisplay = !FixedPtHexDisplay;
        }

        private void contextPropertyMenu_Opening(object sender, CancelEventArgs e)
        {
            // The check marks are read from the fields every time the menu opens, so they match
            // options changed elsewhere, such as by LoadSettings.
            hexDisplayContextPropertyMenu.Checked = integerHexDisplay;
            fixedPtDisplayPropertyMenu.Checked = fixedPtHexDisplay;
        }

        /// <summary>
        /// Shows the components of the palette in several columns (small icons) or in one
        /// column with large icons.
        /// </summary>
        public void SetComponentPaletteDisplay()
        {
            // True sets small images, which lay the items out in several columns, and false shows
            // large icons in one column; child controls that are not PaletteGroupView are left
            // alone.
            foreach (Control c in symbolPaletteGroupBar.Controls)
            {
                PaletteGroupView view = c as PaletteGroupView;
                if (view != null)
                    view.SmallImageView = multiColumnPalette;
            }
        }

        private void barItemAbout_Click(object sender, EventArgs e)
        {
            using (About about = new About())
                about.ShowDialog(this);
        }

        /// <summary>
        /// Shows the DAP source code the build generated next to the active process flow.
        /// </summary>
        private void barItemDapSourceCode_Click(object sender, EventArgs e)
        {
            // The generated file is looked for as DSP_main.asm in the folder of the active .pfw;
            // an untitled diagram or no diagram gives null, and both cases end in the same error
            // message.
            DiagramForm form = ActiveDiagramForm;
            string source = form == null || !form.HasFileName ? null
                : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(form.FileName)), "DSP_main.asm");
            if (source == null || !File.Exists(source))
            {
                ShowOutputWindow(true);
                PrintOutputWindowError("There is no generated DAP source code for this process flow; generate code first.\n");
                return;
            }
            // Any earlier code window is disposed first, so at most one is open and it always
            // shows the latest file.
            if (codeWindow != null)
                codeWindow.Dispose();
            codeWindow = new CodeView(source);
            codeWindow.Show(this);
        }

        public void ProbePoints_Click(object sender, EventArgs e)
        {
            // The dialog is reused while it exists and created again once it has been disposed,
            // e.g. after the user closes it; Activate brings an already visible dialog to the
            // front.
            if (probePointsDlg == null || probePointsDlg.IsDisposed)
                probePointsDlg = new ProbePointsDialog(new ProbePointList());
            probePointsDlg.Show(this);
            probePointsDlg.Activate();
        }

        #endregion

        #region Run and edit mode

        public RunEditModeType CurrentRunEditMode
        {
            get { return runMode; }
        }

        public void SetRunMode()
        {
            SetMode(RunEditModeType.RunMode, runModeHeaderText);
        }

        public void SetEditMode()
        {
            SetMode(RunEditModeType.EditMode, editModeHeaderText);
        }

        /// <summary>
        /// Stores the mode, rebuilds the title from the stored header texts and checks the Run
        /// item. Only the active diagram gets the run or edit background colour; other open
        /// diagrams keep theirs. The property grid is refreshed after every mode change.
        /// </summary>
        private void SetMode(RunEditModeType mode, string header)
        {
            runMode = mode;
            Text = appHeaderText + header;
            barItemRun.Checked = mode == RunEditModeType.RunMode;
            JaltetroDiagram diagram = ActiveDiagram;
            if (diagram != null)
            {
                diagram.Model.BackgroundStyle.Color = mode == RunEditModeType.RunMode
                    ? diagram.Model.BackgroundColors.RunMode : diagram.Model.BackgroundColors.EditMode;
                diagram.Refresh();
            }
            propertyEditor.PropertyGrid.Refresh();
        }

        /// <summary>
        /// A device GUI's .pfw carries its own model settings, so the device's settings are put
        /// back on the model once the file has loaded.
        /// </summary>
        public void SetPostPfwDeviceSpecificSettings(string deviceType)
        {
            CalteZa.Common.Enums.DeviceType device;
            // deviceType must not be null because it is trimmed first; names are matched ignoring
            // case, and an unknown name or no active diagram leaves the model unchanged.
            if (ActiveDiagram != null && Enum.TryParse(deviceType.Trim(), true, out device))
                ActiveDiagram.Model.setDeviceSpecificSettings(device);
        }

        #endregion

        #region Printing

        /// <summary>
        /// A new document for each preview and print: Mono's preview leaves its own print
        /// controller on the document it shows.
        /// </summary>
        private PrintDocument PrintDocument
        {
            get
            {
                // Each read of this property builds a fresh document with its own PrintPage
                // handler and takes its page settings from the active diagram's view, so changes
                // made in PageSetup apply to it.
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
                if (ActiveDiagram != null)
                {
                    printDocument.DefaultPageSettings = ActiveDiagram.View.PageSettings;
                    printDocument.DocumentName = ActiveDiagramForm.Text;
                }
                return printDocument;
            }
        }

        /// <summary>
        /// Prints the active diagram as it is drawn, scaled into the margins of one page.
        /// </summary>
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            JaltetroDiagram diagram = ActiveDiagram;
            if (diagram == null)
                return;
            // The bitmap has the diagram control's size and holds what DrawToBitmap draws of the
            // control.
            using (Bitmap bmp = new Bitmap(diagram.Width, diagram.Height))
            {
                diagram.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height));
                // One scale for both axes keeps the aspect ratio: margins 650×900 and a 1300×600
                // bitmap give min(0.5, 1.5) = 0.5, so it prints at 650×300; a small diagram is
                // scaled up.
                float scale = Math.Min((float)e.MarginBounds.Width / bmp.Width, (float)e.MarginBounds.Height / bmp.Height);
                e.Graphics.DrawImage(bmp, e.MarginBounds.X, e.MarginBounds.Y, bmp.Width * scale, bmp.Height * scale);
            }
            // The output is always exactly one page.
            e.HasMorePages = false;
        }

        public void PageSetup()
        {
            if (ActiveDiagram == null)
                return;
            using (PageSetupDialog dlg = new PageSetupDialog())
            {
                // The dialog edits the view's own PageSettings object, which the PrintDocument
                // property later hands to preview and print.
                dlg.PageSettings = ActiveDiagram.View.PageSettings;
                dlg.ShowDialog(this);
            }
        }

        public void PrintPreview()
        {
            if (ActiveDiagram == null)
                return;
            using (PrintPreviewDialog dlg = new PrintPreviewDialog())
            {
                dlg.Document = PrintDocument;
                dlg.ShowDialog(this);
            }
        }

        public void Print()
        {
            if (ActiveDiagram == null)
                return;
            using (PrintDialog dlg = new PrintDialog())
            {
                dlg.Document = PrintDocument;
                // Printing starts only on OK, using the same fresh document, which now carries the
                // printer the user chose.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    dlg.Document.Print();
            }
        }

        #endregion

        #region Recent files

        /// <summary>
        /// Puts the file at the top of the recent files, once, keeping at most maxMruEntries.
        /// </summary>
        public void AddMRUEntry(string fileName)
        {
            // Null or empty names are ignored. For captions {B, a.pfw, C}, adding A.PFW removes
            // a.pfw because the match ignores case and puts A.PFW first: {A.PFW, B, C}. The loop
            // runs backwards so RemoveAt skips no entries, and any overflow beyond maxMruEntries
            // is cut from the bottom.
            if (string.IsNullOrEmpty(fileName))
                return;
            for (int i = biFileMRU.ChildCaptions.Count - 1; i >= 0; i--)
            {
                if (string.Compare(biFileMRU.ChildCaptions[i] as string, fileName, true) == 0)
                    biFileMRU.ChildCaptions.RemoveAt(i);
            }
            biFileMRU.ChildCaptions.Insert(0, fileName);
            while (biFileMRU.ChildCaptions.Count > maxMruEntries)
                biFileMRU.ChildCaptions.RemoveAt(biFileMRU.ChildCaptions.Count - 1);
        }

        #endregion

        #region Options

        public int GridSize
        {
            get { return gridSize; }
            set
            {
                // The new size goes to every open diagram child: its grid spacing and nudge
                // increment, so arrow-key moves step one grid cell, followed by a redraw.
                gridSize = value;
                foreach (Form child in MdiChildren)
                {
                    DiagramForm form = child as DiagramForm;
                    if (form != null)
                    {
                        form.Diagram.View.Grid.HorizontalSpacing = gridSize;
                        form.Diagram.View.Grid.VerticalSpacing = gridSize;
                        form.Diagram.NudgeIncrement = gridSize;
                        form.Diagram.Refresh();
                    }
                }
            }
        }

        public bool MultiColumnPalette
        {
            get { return multiColumnPalette; }
            set { multiColumnPalette = value; }
        }

        public string KeilCompilerPath
        {
            get { return keilCompilerPath; }
            set { keilCompilerPath = value; }
        }

        public PortMessageType InputPortMsg
        {
            get { return inputPortMsg; }
            set { inputPortMsg = value; }
        }

        public PortMessageType OutputPortMsg
        {
            get { return outputPortMsg; }
            set { outputPortMsg = value; }
        }

        public bool VerifyEPROM
        {
            get { return verifyEPROM; }
            set { verifyEPROM = value; }
        }

        public bool VerifyI2C
        {
            get { return verifyI2C; }
            set { verifyI2C = value; }
        }

        public int EpromSize
        {
            get { return epromSize; }
            set { epromSize = value; }
        }

        public bool Static8051Framework
        {
            get { return static8051Framework; }
            set { static8051Framework = value; }
        }

        public string DspAsmOptions
        {
            get { return dspAsmOptions; }
            set { dspAsmOptions = value; }
        }

        public string ImageBuilderOptions
        {
            get { return imageBuilderOptions; }
            set { imageBuilderOptions = value; }
        }

        public byte OptionsPeekPokeI2CRegister
        {
            get { return optionsPeekPokeI2CRegister; }
            set { optionsPeekPokeI2CRegister = value; }
        }

        public byte OptionsDynamicSampleRateChangeRegister
        {
            get { return optionsDynamicSampleRateChangeRegister; }
            set { optionsDynamicSampleRateChangeRegister = value; }
        }

        /// <summary>
        /// Integer values in the property grid are shown in hex.
        /// </summary>
        public bool IntegerHexDisplay
        {
            get { return integerHexDisplay; }
            set { integerHexDisplay = value; propertyEditor.PropertyGrid.Refresh(); }
        }

        /// <summary>
        /// Fixed-point values in the property grid are shown as raw hex.
        /// </summary>
        public bool FixedPtHexDisplay
        {
            get { return fixedPtHexDisplay; }
            set { fixedPtHexDisplay = value; propertyEditor.PropertyGrid.Refresh(); }
        }

        public bool OptionsOptimizeDSPAssembler
        {
            get { return optionsOptimizeDSPAssembler; }
            set { optionsOptimizeDSPAssembler = value; }
        }

        public bool OptionsShowDSPAssemblerWarnings
        {
            get { return optionsShowDSPAssemblerWarnings; }
            set { optionsShowDSPAssemblerWarnings = value; }
        }

        public string ProcessFlowRootDir
        {
            get { return processFlowsRootDir; }
            set { processFlowsRootDir = value; }
        }

        #endregion

        #region User settings

        /// <summary>
        /// The path is worked out on each read, under the current user's application data folder in
        /// a Jaltetro subfolder.
        /// </summary>
        private static string SettingsFile
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Jaltetro"), "Settings.xml");
            }
        }

        /// <summary>
        /// Reads the options saved by SaveSettings; a missing file or value keeps the default.
        /// </summary>
        private void LoadSettings()
        {
            // A missing file or malformed XML returns early, leaving every option at its default.
            if (!File.Exists(SettingsFile))
                return;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(SettingsFile);
            }
            catch (XmlException)
            {
                return;
            }
            Dictionary<string, string> s = new Dictionary<string, string>();
            // Element names map to their text, and a repeated name keeps its last value. MRU is
            // left out here because its File children are read separately below.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                if (node is XmlElement && node.Name != "MRU")
                    s[node.Name] = node.InnerText;

            // Each GetSetting keeps the field's current value when the tag is missing or its text
            // does not parse, e.g. a grid size text of "abc" keeps the default.
            gridSize = GetSetting(s, gridSizeTag, gridSize);
            multiColumnPalette = GetSetting(s, paletteTag, multiColumnPalette);
            showTipOfDayOnStartup = GetSetting(s, tipTag, showTipOfDayOnStartup);
            currentTip = GetSetting(s, currentTipTag, currentTip);
            if (s.ContainsKey(keilCompilerTag)) keilCompilerPath = s[keilCompilerTag];
            // Enum.TryParse writes its out value even when parsing fails, so an unrecognised name
            // sets the field to the enum's default value rather than keeping the current one.
            if (s.ContainsKey(inputPortMsgTag)) Enum.TryParse(s[inputPortMsgTag], out inputPortMsg);
            if (s.ContainsKey(outputPortMsgTag)) Enum.TryParse(s[outputPortMsgTag], out outputPortMsg);
            verifyEPROM = GetSetting(s, verifyEPROMTag, verifyEPROM);
            verifyI2C = GetSetting(s, verifyI2CTag, verifyI2C);
            epromSize = GetSetting(s, epromSizeTag, epromSize);
            barItemViewRuler.Checked = GetSetting(s, showRulerTag, barItemViewRuler.Checked);
            evmMaster = GetSetting(s, evmMasterTag, evmMaster);
            if (s.ContainsKey(activeCommandFileTag)) activeCommandFile = s[activeCommandFileTag];
            executeCommandOnReset = GetSetting(s, executeCommandTag, executeCommandOnReset);
            static8051Framework = GetSetting(s, static8051FrameworkTag, static8051Framework);
            if (s.ContainsKey(dspAsmOptionsTag)) dspAsmOptions = s[dspAsmOptionsTag];
            if (s.ContainsKey(imageBuilderOptionsTag)) imageBuilderOptions = s[imageBuilderOptionsTag];
            // Register values are read through the int overload and cast to byte; the unchecked
            // cast keeps only the low 8 bits, so a stored 300 becomes 44.
            optionsPeekPokeI2CRegister = (byte)GetSetting(s, optionsPeekPokeAddressTag, (int)optionsPeekPokeI2CRegister);
            optionsDynamicSampleRateChangeRegister = (byte)GetSetting(s, optionsDynamicSampleRateAddressTag, (int)optionsDynamicSampleRateChangeRegister);
            integerHexDisplay = GetSetting(s, integerHexDisplayTag, integerHexDisplay);
            fixedPtHexDisplay = GetSetting(s, fixedPtHexDisplayTag, fixedPtHexDisplay);
            optionsOptimizeDSPAssembler = GetSetting(s, optimizeDSPAssembler, optionsOptimizeDSPAssembler);
            optionsShowDSPAssemblerWarnings = GetSetting(s, showDSPAssemblerWarnings, optionsShowDSPAssemblerWarnings);
            if (s.ContainsKey(ProcessFlowDirTag)) processFlowsRootDir = s[ProcessFlowDirTag];

            XmlNodeList mru = doc.DocumentElement.SelectNodes("MRU/File");
            // AddMRUEntry inserts at the top, so the files are added from last to first to keep
            // the saved order: a saved X, Y, Z is added as Z, Y, X and ends up as X, Y, Z.
            for (int i = mru.Count - 1; i >= 0; i--)
                AddMRUEntry(mru[i].InnerText);
        }

        private static int GetSetting(Dictionary<string, string> s, string tag, int value)
        {
            int result;
            return s.ContainsKey(tag) && int.TryParse(s[tag], out result) ? result : value;
        }

        private static bool GetSetting(Dictionary<string, string> s, string tag, bool value)
        {
            bool result;
            // bool.TryParse accepts "True" and "False" in any case, which matches what
            // Convert.ToString writes in SaveSettings.
            return s.ContainsKey(tag) && bool.TryParse(s[tag], out result) ? result : value;
        }

        private void SaveSettings()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("JaltetroSettings");
            doc.AppendChild(root);
            // A flat list of pairs: each even index is an element name and the next one is its
            // value. Adding an option means adding both here, in that order, and a matching read
            // in LoadSettings. Enums are written by name and bytes as decimal numbers, matching
            // the way they are read back.
            object[] values = {
                gridSizeTag, gridSize, paletteTag, multiColumnPalette, tipTag, showTipOfDayOnStartup,
                currentTipTag, currentTip, keilCompilerTag, keilCompilerPath, inputPortMsgTag, inputPortMsg,
                outputPortMsgTag, outputPortMsg, verifyEPROMTag, verifyEPROM, verifyI2CTag, verifyI2C,
                epromSizeTag, epromSize, showRulerTag, barItemViewRuler.Checked, evmMasterTag, evmMaster,
                activeCommandFileTag, activeCommandFile, executeCommandTag, executeCommandOnReset,
                static8051FrameworkTag, static8051Framework, dspAsmOptionsTag, dspAsmOptions,
                imageBuilderOptionsTag, imageBuilderOptions, optionsPeekPokeAddressTag, optionsPeekPokeI2CRegister,
                optionsDynamicSampleRateAddressTag, optionsDynamicSampleRateChangeRegister,
                integerHexDisplayTag, integerHexDisplay, fixedPtHexDisplayTag, fixedPtHexDisplay,
                optimizeDSPAssembler, optionsOptimizeDSPAssembler, showDSPAssemblerWarnings, optionsShowDSPAssemblerWarnings,
                ProcessFlowDirTag, processFlowsRootDir };
            for (int i = 0; i < values.Length; i += 2)
            {
                string value = Convert.ToString(values[i + 1]);
                // Convert.ToString turns null into an empty string, so null and empty values write
                // no element at all, and on the next start LoadSettings keeps the default for
                // them.
                if (value.Length > 0)
                    root.AppendChild(doc.CreateElement((string)values[i])).InnerText = value;
            }
            XmlElement mru = doc.CreateElement("MRU");
            root.AppendChild(mru);
            // Recent files are written top first, in the order LoadSettings expects.
            foreach (object file in biFileMRU.ChildCaptions)
                mru.AppendChild(doc.CreateElement("File")).InnerText = (string)file;
            try
            {
                // CreateDirectory also works when the folder already exists; a failure to write
                // goes only to the debug output, and closing continues.
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                doc.Save(SettingsFile);
            }
            catch (Exception ex)
            {
                SDS_Debug.Print("Settings not saved: {0}", ex.Message);
            }
        }

        #endregion
    }
}
