/*
 * Declares part of the main Windows Forms window class: its state, its startup and teardown, and
 * the constant tag strings for its options. The constructor builds the designer controls, binds a
 * tabbed MDI manager to the form, loads the string resource manager and hooks the application's
 * idle event. The fields hold menu and toolbar items, docking and editing panes, option values
 * with their defaults, and device lists. Several fields are static, so every part of the process
 * reads and writes the same values no matter which instance touches them.
 */
using ComponentModel = Syncfusion.Windows.Forms.Diagram.ComponentModel;
using Runtime = System.Runtime.Serialization;
using Forms = System.Windows.Forms;
using SFSF = Syncfusion.Windows.Forms;
using Resources = System.Resources;
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using System.Drawing;
using System.Security.Permissions;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Application = System.Windows.Forms.Application;
using TextBox = System.Windows.Forms.TextBox;
using Keys = System.Windows.Forms.Keys;
using Syncfusion.Windows.Forms.Grid.Grouping;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    #region Jaltetro class

    /// <summary>
    /// Main form for Jaltetro application.
    /// </summary>
    public partial class Jaltetro : Form
    {
        /// <summary>
        /// Backing field for Devices; it stays null until a caller assigns a list.
        /// </summary>
        private XmlNodeList _devices = null;
        /// <summary>
        /// Static, so a single value is shared across every instance.
        /// </summary>
        private static Arguments args;

        /// <summary>
        /// Static, so the process holds one slot shared by all code; a second Jaltetro instance would
        /// share it rather than get its own.
        /// </summary>
        public static Jaltetro mainForm;
        /// <summary>
        /// Both directory strings are static and start as null.
        /// </summary>
        public static string jaltetroDir;
        public static string componentCacheDir;

        /// <summary>
        /// Xml listing all of the Devices supported by this tool.
        /// </summary>
        public XmlNodeList Devices
        {
            // The getter returns the stored XmlNodeList reference itself, so every caller works
            // with the same list object.
            get { return _devices; } set { _devices = value; }
        }

        private XmlNodeList _defaultDevices = null;

        /// <summary>
        /// Xml listing all of the default Devices supported by this tool.
        /// </summary>
        public XmlNodeList DefaultDevices
        {
            get { return _defaultDevices; } set { _defaultDevices = value; }
        }
        private XmlNodeList _disableMenus = null;

        /// <summary>
        /// Xml listing all of the Menus to Disable by this tool.
        /// </summary>
        public XmlNodeList DisableMenus
        {
            get { return _disableMenus; } set { _disableMenus = value; }
        }

        /// <summary>
        /// Starts null; code that reads it before a list is assigned must allow for that.
        /// </summary>
        private List<ParentBarItem> _parentDevices = null;

        // unit tests
        private bool nunitTesting = false;
        private const int maxMruEntries = 4; // currently, only the 4 latest recent files shows up in menu          

        /// <summary>
        /// Public, so other classes can read or change the mode; each window starts in EditMode.
        /// </summary>
        public RunEditModeType runMode = RunEditModeType.EditMode;
        private CodeView codeWindow = null;

        /// <summary>
        /// Default values below hold until something assigns new ones.
        /// </summary>
        private int gridSize = 12;
        private bool multiColumnPalette = false;
        private bool showTipOfDayOnStartup = true;
        /// <summary>
        /// Input and output port messages both default to Warning.
        /// </summary>
        private PortMessageType inputPortMsg = PortMessageType.Warning;
        private PortMessageType outputPortMsg = PortMessageType.Warning;
        private bool verifyEPROM = false;
        private bool verifyI2C = false;
        /// <summary>
        /// 65536 bytes is 64 KiB.
        /// </summary>
        private int epromSize = 65536;
        private bool evmMaster = false;
        private string activeCommandFile = string.Empty;
        private bool static8051Framework = true;
        private string dspAsmOptions = string.Empty;
        /// <summary>
        /// Byte-typed, so any value set here must fit in 0 to 255.
        /// </summary>
        private byte optionsPeekPokeI2CRegister = 6;
        private byte optionsDynamicSampleRateChangeRegister = 14;
        private bool optionsOptimizeDSPAssembler = false;
        private bool optionsShowDSPAssemblerWarnings = true;
        private string imageBuilderOptions = string.Empty;
        private bool executeCommandOnReset = false;
        /// <summary>
        /// Integer values default to hex display, while fixed-point values (fixedPtHexDisplay
        /// further down) default to non-hex display.
        /// </summary>
        private bool integerHexDisplay = true;
        /// <summary>
        /// Starts false; its role lies outside these lines.
        /// </summary>
        private bool flag = false;

        private Syncfusion.Windows.Forms.Diagram.Controls.Diagram downloadedDiagram;
        /// <summary>
        /// Dictionary keyed by string: looking up a missing key with the indexer throws, and adding
        /// a duplicate key with Add throws.
        /// </summary>
        private Dictionary<string, SymbolModel> symbolModelTable;
        /// <summary>
        /// Public, so other classes can reach the docking panes directly.
        /// </summary>
        public DockingManager dockingManager;
        private JaltetroTabbedMDIManager tabbedMDIManager;
        private OpenFileDialog openDiagramDialog;
        private SaveFileDialog saveDiagramDialog;
        private OpenFileDialog openImageDialog;
        private JaltetroPaletteGroupBar symbolPaletteGroupBar;
        private MainFrameBarManager mainFrameBarManager;
        private Bar mainMenuBar;
        private ParentBarItem parentBarItemFile;
        private BarItem biFileNew;
        private BarItem biFileOpen;
        private BarItem biFileSave;
        private BarItem biFileSaveAs;
        private BarItem biPageSetup;
        private BarItem biPrintPreview;
        private BarItem biFilePrint;
        private BarItem biFileExit;
        private ParentBarItem parentBarItemEdit;
        private BarItem barItemEditUndo;
        private BarItem barItemEditRedo;
        private BarItem barItemEditSelectAll;
        private BarItem barItemEditCut;
        private BarItem barItemEditCopy;
        private BarItem barItemEditPaste;
        private BarItem barItemDelete;
        private ParentBarItem parentBarItemView;
        private BarItem barItemViewSymbolPalette;
        /// <summary>
        /// Public, unlike the other menu items, so code outside this class can reach this one item.
        /// </summary>
        public BarItem barItemViewProperties;
        private BarItem barItemPanZoom;
        private BarItem barItemOutput;
        private BarItem barItemResources;
        private BarItem barItemViewRuler;
        private ParentBarItem toolsParentBarItemOptions;
        private BarItem barItemToolOptions;
        private BarItem barItemFactoryDefault;
        private BarItem barItemDevelopmentMode;
        private BarItem barItemWriteSSFormat;
        private BarItem barItemMOD;
        private ParentBarItem parentBarItemHelp;
        private BarItem barItemAbout;
        private ParentBarItem parentBarItemDevices;
        /// <summary>
        /// Public, so other classes can drive the property editor.
        /// </summary>
        public PropertyEditor propertyEditor;
        private RichTextBox outputWindow;
        private RichTextBox resourceWindow;
        private Syncfusion.Windows.Forms.Tools.XPMenus.Bar standardToolbar;
        private ImageList smallImageList;
        private Resources.ResourceManager resStringMgr;
        private Syncfusion.Windows.Forms.Diagram.Controls.OverviewControl overviewControl1;
        private System.ComponentModel.IContainer components;
        private BarItem barItemGenerateCode;
        private BarItem barItemDownloadCode;
        private BarItem barItem3;
        private ParentBarItem parentBarItemBuild;
        private BarItem barItemRun;
        /// <summary>
        /// Window title parts: a base title plus a text for each run mode.
        /// </summary>
        private string appHeaderText;
        private string editModeHeaderText;
        private string runModeHeaderText;
        private BarItem barItemDapSourceCode;
        private BarItem biFileClose;
        private BarItem barItemHelpReleaseNotes;
        private ParentBarItem biFileRecentFiles;
        private ListBarItem biFileMRU;
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool saveModified = false;
        /// <summary>
        /// Stays null until a value is assigned.
        /// </summary>
        string keilCompilerPath = null;
        /// <summary>
        /// Win32 WM_SETREDRAW (0x000B): a wParam of 0 suspends a window's repainting and 1 resumes
        /// it.
        /// </summary>
        private const int WM_SETREDRAW = 11;
        /// <summary>
        /// Win32 WM_COPYDATA (0x004A) carries a block of data from one window to another, including
        /// across processes.
        /// </summary>
        private const int WM_COPYDATA = 74;
        private BarItem i2COverviewBarItem;
        private BarItem i2CLoggingBarItem;
        private BarItem i2CCommandbarItem;
        /// <summary>
        /// Null until set.
        /// </summary>
        string processFlowsRootDir = null;

        private BarItem probePointsBarItem;
        private BarItem barMemoryTool;

        #region Runs EVM C# UI using the same process

        /// <summary>
        /// Sends messages between processes.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <param name="msg">Message.</param>
        /// <param name="wParam">Wparam.</param>
        /// <param name="lParam">Lparam.</param>
        /// <returns>Status</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        #endregion

        #region Main constructor and best practices 

        /// <summary>
        /// Constructor for the Jaltetro form.
        /// </summary>
        public Jaltetro()
        {
            // Runs first so the designer-built controls and the components container exist before
            // any later step uses them.
            InitializeComponent();

            // The MDI manager is bound only after InitializeComponent, so the form it attaches to
            // is already fully built.
            tabbedMDIManager = new JaltetroTabbedMDIManager();
            tabbedMDIManager.AttachToMdiContainer(this);            

            // Finds the embedded CalteZa.Jaltetro.Strings resources in this class's own assembly.
            // Resources are loaded on first lookup, so a missing resource shows up as an exception
            // at that point and not here.
            resStringMgr = new Resources.ResourceManager("CalteZa.Jaltetro.Strings", typeof(Jaltetro).Assembly);

            // Application.Idle fires each time the message loop has emptied its queue. Because the
            // event is static, it keeps a reference to this form for as long as the handler stays
            // attached.
            Forms.Application.Idle += new EventHandler(this.OnIdle);

        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call. Only then are the managed
            // components disposed; a finalizer call skips them.
            if (disposing)
            {
                // components can be null when the designer created no components that need
                // disposing.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always called, whichever branch ran, so the base Form frees its own window
            // resources.
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Context menu for the output pane; its items are copy, select, clear and a separator.
        /// </summary>
        private ContextMenuStrip contextOutputMenu;
        private ToolStripMenuItem copyContextOutpuMenu;
        private ToolStripMenuItem selectContextOutputMenu;
        private ToolStripMenuItem clearContextOutputMenu;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Context menu for the property editor, which switches between hex and fixed-point
        /// display.
        /// </summary>
        private ContextMenuStrip contextPropertyMenu;
        private ToolStripMenuItem hexDisplayContextPropertyMenu;
        private ToolStripMenuItem fixedPtDisplayPropertyMenu;
        /// <summary>
        /// Default false, the opposite of integerHexDisplay.
        /// </summary>
        private bool fixedPtHexDisplay = false;
        private StatusStrip statusStrip;
        internal ToolStripStatusLabel statusLabelPopup;
        /// <summary>
        /// Grid and its support object for the delay view, toggled by barItemViewDelay.
        /// </summary>
        GridDataBoundGrid delayWindow;
        DelaySupport delaySupport;
        private BarItem barItemViewDelay;
        private PictureBox picLogo;
        private BarItem barItemTipOfTheDay;
        ProbePointsDialog probePointsDlg;
        private ToolStripStatusLabel statusLabelLocation;
        /// <summary>
        /// Defaults to 0 until a stored value replaces it.
        /// </summary>
        private int currentTip;

        #region Tip Of Day node
        /// <summary>
        /// Each tag is a constant key string matching an option field above. The key text does not
        /// always match the field name: epromSize uses "EEPROMSize" and evmMaster uses
        /// "MasterMode".
        /// </summary>
        private const string gridSizeTag = "GridSize";          // for auto-layout
        private const string paletteTag = "MultiColumnPalette";
        private const string tipTag = "TipOfDay";
        private const string keilCompilerTag = "keilCompiler"; 
        private const string inputPortMsgTag = "InputPortMsg";  // for highlighting the Ports of symbols
        private const string outputPortMsgTag = "OutputPortMsg";// for highlighting the Ports of symbols
        private const string verifyEPROMTag = "VerifyEPROM";   // Control if verify download
        private const string verifyI2CTag = "VerifyI2C";
        private const string epromSizeTag = "EEPROMSize";
        private const string showRulerTag = "ShowRuler";        // Control Canvas
        private const string evmMasterTag = "MasterMode";
        private const string activeCommandFileTag = "ActiveCommandFile";
        private const string executeCommandTag = "ExecuteCommandOnReset";
        private const string static8051FrameworkTag = "Static8051Framework";
        private const string dspAsmOptionsTag = "DspAsmOptions"; // DSP ASM Options

        /// <summary>
        /// Key for the imageBuilderOptions string, which starts empty.
        /// </summary>
        private const string imageBuilderOptionsTag = "ImageBuilderOptions";    // Image Builder Serialization

        // Peek Poke Options
        private const string optionsPeekPokeAddressTag = "PeekPokeAddress";
        /// <summary>
        /// The address keys map to optionsPeekPokeI2CRegister and
        /// optionsDynamicSampleRateChangeRegister, even though the key text says Address.
        /// </summary>
        private const string optionsDynamicSampleRateAddressTag = "DynamicSampleRateAddress";

        // Hex Display format for Outputwindow
        private const string integerHexDisplayTag = "IntegerHexDisplay";
        /// <summary>
        /// One key for each of the two hex-display flags, integerHexDisplay and fixedPtHexDisplay.
        /// </summary>
        private const string fixedPtHexDisplayTag = "FixedPtHexDisplay";

        // DSP Assembler options
        private const string optimizeDSPAssembler = "OptimizeDSPAssembler";
        /// <summary>
        /// These two key names have no Tag suffix but hold key strings like the others. Their
        /// fields are optionsOptimizeDSPAssembler and optionsShowDSPAssemblerWarnings.
        /// </summary>
        private const string showDSPAssemblerWarnings = "ShowDSPAssemblerWarnings";

        /// <summary>
        /// Key for currentTip, the tip-of-the-day position.
        /// </summary>
        private const string currentTipTag = "CurrentTip";
        /// <summary>
        /// Key named after the process-flow folder, beside the processFlowsRootDir field.
        /// </summary>
        private const string ProcessFlowDirTag = "ProcessFlowDir";
 
        #endregion


    }

    #endregion
}
