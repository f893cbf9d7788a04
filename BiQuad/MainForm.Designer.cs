namespace BiQuad
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using System.Drawing;
    using Syncfusion.Windows.Forms.Chart;
    using ComplexLibrary;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Tools;
    using CalteZa.Jaltetro;

    //**************************************************************
    //MainForm class :
    //1.Constructors
    //2.Form events
    //3.Menu Click events
    //4.Button Click Events
    //5.File -> Load and save
    //6.Validations
    //7.helper routines
    //**************************************************************

    public partial class MainForm : Form
    {
        #region Variable Declarations
        private Syncfusion.Windows.Forms.Chart.ChartSeries series1;
        private Syncfusion.Windows.Forms.Chart.ChartSeries series2;
        private Syncfusion.Windows.Forms.Chart.ChartSeries series3;
        private Syncfusion.Windows.Forms.Chart.ChartSeriesCollection DisplayFrequencySeries;
        private Syncfusion.Windows.Forms.Chart.ChartSeriesCollection DisplayLinearFrequencySeries;
        private Syncfusion.Windows.Forms.Chart.ChartSeriesCollection DisplayPhaseSeries;

        private int intNoOfFilters; 
        private Label[] lblFilterNum;
        private CheckBox[] chkFilterStatus;
        private ComboBox[] cboFilterType;
        private ComboBox[] cboFilterSubType;
        private TextBox[] arrFcText;
        private TextBox[] arrGainText;
        private TextBox[] arrBWText;
        private TextBox[] arrQText;
        private TextBox[] arrPbrText;
        private ContextMenu contextMenu1;
        private ToolTip toolTip1;
        private ContextMenu contextMenu2;
        private System.ComponentModel.IContainer components;
        private PrintDialog printDialog1;
        private bool[] arrFilterCheckedStatus;
        private bool blnCloseFocused;
        private MenuItem mnuEditFrequencyResponseXAxis;
        private MenuItem mnuEditFrequencyResponseYAxis;
        private System.Drawing.Printing.PrintDocument printPreviewDocument;
        private PrintPreviewDialog printPreviewDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private AxisEditForm frmEditForm;
        private MenuItem FilterDataPrintMenu;
        private double[,,] arrFilterCoefficientsA;
        private double[,,] arrFilterCoefficientsB;
        private string strBiQuadComponentName;
        private bool[] arrSamplingFrequencyStatus;  
        private double[] arrSamplingFrequency;
        private string[] arrRateComponents;
        private WaitDialog waitDialog;
        private bool blnParameterStatus;
        private int intMinSampleFrequencyIndex;
        private bool blnFileLoaded;
        private System.Array arrFrequencyValidity;
        private System.Array arrBandwidthValidity;
        private System.Array arrGainValidity;
        private System.Array arrQValidity;
        private bool blnMadechangestoFilterDatainGraph;
        private System.Array arrPBRValidity;
        private System.Array arrCheckedFilters;
        private bool[] arrRecalculateFilter;
        private bool blnOkOrApplyClicked;
        private Complex[] arrGraphGainValues = null;
        private double[] arrGraphFreqencyValues = null;
        private Complex[] arrCompositeGraphGainValues = null;
        private int intCurrentRateIndex;
        private ChartCustomPointCollection cpCollection;
        private int intcpSelectedIndex;
        private static ManualResetEvent updateJALTETROThreadEvent;
        private bool[] arrFilterPrevCheckedStatus;
        private ChartPoint CurrentPoint;
        private bool blnMouseUpEventStatus;
        private Mutex UpdateJALTETROMutex;
        private int intFilterCheckCount;
        private bool blnGraphFrequencyValidity=true;
        private bool blnGraphBandwidthValidity=true;
        private bool blnGraphGainValidity=true;
        private bool blnGraphQvalidity=true;
        private bool blnReCalculate;
        private CalteZa.Jaltetro.IPropertyAccess propAccess;
        private double dblCurrentSampleFrequency;
        private bool blnFilterDataEdit;
        private bool blnZoomingChecked;
        private int intPrevPtSelIndex=-1;
        private int intInc=15;
        private int intCustomPointSelected;
        private int intFilterCount;
        private int intPrevTabSelection;
        private bool blnInitializedListCheckBoxes;
        private bool[] arrFilterChanged;
        private bool[] arrFilterCheckedStatusChanged;
        private bool[] checkedListBox1checkedStatus;
        private bool[] checkedListBox2checkedStatus;
        private ChartCustomPointCollection cpCollectionBackUp;

        #region Delegates
        public MyDelegate m_UpdateJALTETRO;
        public DrawGraph m_GraphDelegate;
        #endregion

        #region WindowsControls
        private System.Windows.Forms.CheckBox chkCheckAllStatus;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnFrequencyResponseApply;
        private Syncfusion.Windows.Forms.Chart.ChartControl chartControl1;
        private Syncfusion.Windows.Forms.Chart.ChartControl chartControl3;
        private Syncfusion.Windows.Forms.Chart.ChartControl chartControl2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private Label filterLabel;
        private TextBox txtGraphFrequency;
        private TextBox txtGraphGain;
        #endregion

        #region TabControl
        private TabPage tabFilterData;
        private TabPage tabFrequencyResponse;
        private TabPage tabPhaseResponse;
        private Label lblGraph;
        private Label lblType;
        private Label lblSubType;
        private Label lblFc;
        private Label lblBw;
        private Label lblGain;
        private Label lblQ;
        #endregion
         #region MenuControls
        private MenuItem mnuFilterDataPrintPreview;
        private MenuItem mnuFilterDataPrint;
        private MenuItem mnuFilterDataHelp;
        private MenuItem mnuFrequencyResponsePrintPreview;
        private MenuItem mnuFrequencyResponsePrint;
        private MenuItem mnuFrequencyLogScale;
        private MenuItem mnuFrequencyGraphPrint;
        private MenuItem mnuZoom; 
        #endregion
        #region ButtonControls
        private System.Windows.Forms.Button btnBiQuadCancel;
        private System.Windows.Forms.Button btnFileSave;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnFileLoadData;
        private System.Windows.Forms.Button btnBiQuadOk;
        private System.Windows.Forms.Button btnBiQuadApply;
        #endregion
        #region LabelsTexts
        private System.Windows.Forms.Label lblFilterName;
        private System.Windows.Forms.CheckedListBox chklstCheckedListBox1;
        private System.Windows.Forms.CheckedListBox chkcheckedListBox2;
        #endregion



        #region CultureVariables
        private System.Globalization.CultureInfo ci;
        private bool blnKeyPressExpiry;
        private int intPageCount;
        private Label lblGraphFilterNo;
        private Label lblGraphFilterNumber;
        private Label lblGraphFilterType;
        private ComboBox cboGraphFilterType;
        private Label lblGraphFilterSubType;
        private ComboBox cboGraphFilterSubType;
        private Label lblGraphBW;
        private Label lblGraphQ;
        private TextBox txtGraphBW;
        private TextBox txtGraphQ;
        private Label lblGraphFrequency;
        private Label lblGraphGain;
        private bool blnPrintedLinear;
        private bool blnGraphAllPassSelected;
        #endregion
       
        #endregion

        #region PropertyAccess

        public CalteZa.Jaltetro.IPropertyAccess PropAccess
        {
            get { return this.propAccess; }
            set { this.propAccess = value; }
        }

        public string ComponentName
        {
            get { return this.strBiQuadComponentName; }
            set { this.strBiQuadComponentName = value; }
        }

        public string LabelText
        {
            get { return this.lblFilterName.Text; }
            set { this.lblFilterName.Text = value; }
        }

        #endregion
        #region Constructors

        #region Constructor1
        //Constructor1 : for calling from external assembly. Some chart settings are 
        //not done. Some number formatting based on culture is handled. 
        //Dynamically Controls Added to Panel
        //Variables initialisations and checking,chart initializations are done
        
        public MainForm(int noOfFormFilters)
        {
            ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            switch (ci.LCID)
            {
                case 0X406:  //Denmark
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("da-DK");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("da-DK");
                    break;
                case 0X407:  //German
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
                    break;

                case 0X409:  //English-US
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    break;

                case 0X411:  //Japanese
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ja-JP");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ja-JP");
                    break;

                case 0X412:  //Korean
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ko-KR");
                    break;

                case 0X804:  //Chinese
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
                    break;
                default:
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    break;


            }

            intNoOfFilters = noOfFormFilters;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
           
            blnParameterStatus = true;
            //sampling frequency related
            arrSamplingFrequencyStatus = new bool[11];
            arrSamplingFrequency = new double[11];
            arrRateComponents = new string[11];
            //File operations Complete
            blnFileLoaded = false;
            //Evaluate parameters true for all bi-Quads
            arrFrequencyValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrBandwidthValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrGainValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrQValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrPBRValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrCheckedFilters = Array.CreateInstance(typeof(System.String), intNoOfFilters + 1);

            for (int c = 0; c < intNoOfFilters; c++)
            {
                arrFrequencyValidity.SetValue(true, c);
                arrFrequencyValidity.SetValue(true, c);
                arrBandwidthValidity.SetValue(true, c);
                arrGainValidity.SetValue(true, c);
                arrQValidity.SetValue(true, c);
                arrPBRValidity.SetValue(true, c);
            }
            //Applying Clicked
            blnOkOrApplyClicked = false;
            // recalculate filter false 
            arrRecalculateFilter = new bool[intNoOfFilters];

            arrSamplingFrequency[0] = 8000;
            arrSamplingFrequency[1] = 12000;
            arrSamplingFrequency[2] = 16000;
            arrSamplingFrequency[3] = 24000;
            arrSamplingFrequency[4] = 32000;
            arrSamplingFrequency[5] = 44100;
            arrSamplingFrequency[6] = 48000;
            arrSamplingFrequency[7] = 88200;
            arrSamplingFrequency[8] = 96000;
            arrSamplingFrequency[9] = 176400;
            arrSamplingFrequency[10] = 192000;
            arrFilterCheckedStatus = new bool[intNoOfFilters];

            this.chartControl1.Font = new System.Drawing.Font("Verdana", 9.75f);
            this.chartControl2.Font = new System.Drawing.Font("Verdana", 9.75f);
            this.chartControl3.Font = new System.Drawing.Font("Verdana", 9.75f);
            this.chartControl3.Visible = false;

            lblFilterNum = new Label[intNoOfFilters];
            chkFilterStatus = new CheckBox[intNoOfFilters];
            cboFilterType = new ComboBox[intNoOfFilters];
            cboFilterSubType = new ComboBox[intNoOfFilters];
            arrFcText = new TextBox[intNoOfFilters];
            arrBWText = new TextBox[intNoOfFilters];
            arrGainText = new TextBox[intNoOfFilters];
            arrQText = new TextBox[intNoOfFilters];
            arrPbrText = new TextBox[intNoOfFilters];
            arrFilterChanged = new bool[intNoOfFilters];
            arrFilterCheckedStatusChanged = new bool[intNoOfFilters];
            checkedListBox1checkedStatus = new bool[intNoOfFilters];                
            checkedListBox2checkedStatus = new bool[intNoOfFilters];
            for (int i = 0; i < this.intNoOfFilters; i++)
            {
                checkedListBox1checkedStatus[i] = false;
                checkedListBox2checkedStatus[i] = false;
                
            }
            InitializeDynamicComponents();


            arrFilterCoefficientsA = new double[intNoOfFilters, 11, 3];
            arrFilterCoefficientsB = new double[intNoOfFilters, 11, 3];

            AxisEditForm.myEvent += new AxisEditForm.FormEvent(AxisEditForm_myEvent); 
            cpCollection = new ChartCustomPointCollection(chartControl1.ChartArea);
            cpCollectionBackUp = new ChartCustomPointCollection(chartControl1.ChartArea);

            updateJALTETROThreadEvent=new ManualResetEvent(false);   
            arrFilterPrevCheckedStatus=new bool[intNoOfFilters];
            for(int i=0;i<intNoOfFilters;i++)
            {
                arrFilterPrevCheckedStatus[i]=false;                    
            }
            blnMouseUpEventStatus=false;
            UpdateJALTETROMutex=new Mutex();
            
            m_UpdateJALTETRO=new MyDelegate(FrmCallback);
            
            intCustomPointSelected = -1;
        }
        #endregion
        #region CCS
        //Constructor2 : for calling from external assembly. Some chart settings are 
        //not done. 
        //Variables initialisations and checking,chart initializations are done
        public MainForm(int noOfFormFilters,string lblfilterName)
        {
            intNoOfFilters = noOfFormFilters;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            lblFilterName.Text = lblfilterName;
            //sampling frequency related
            arrSamplingFrequencyStatus = new bool[11];
            arrSamplingFrequency = new double[11];
            arrRateComponents = new string[11];
            //File operations Complete
            blnFileLoaded = false;
            //Evaluate parameters true for all bi-Quads
            arrFrequencyValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrBandwidthValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrGainValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrQValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);
            arrPBRValidity = Array.CreateInstance(typeof(System.Boolean), intNoOfFilters);

            for (int c = 0; c < intNoOfFilters; c++)
            {
                arrFrequencyValidity.SetValue(true, c);
                arrBandwidthValidity.SetValue(true, c);
                arrGainValidity.SetValue(true, c);
                arrQValidity.SetValue(true, c);
                arrPBRValidity.SetValue(true, c);
            }
            //Applying Clicked
            blnOkOrApplyClicked = false;
            // recalculate filter false 
            arrRecalculateFilter = new bool[intNoOfFilters];

            arrFilterCheckedStatus = new bool[intNoOfFilters];

            this.chartControl3.Visible = false;

            lblFilterNum = new Label[intNoOfFilters];
            chkFilterStatus = new CheckBox[intNoOfFilters];
            cboFilterType = new ComboBox[intNoOfFilters];
            cboFilterSubType = new ComboBox[intNoOfFilters];
            arrFcText = new TextBox[intNoOfFilters];
            arrBWText = new TextBox[intNoOfFilters];
            arrGainText = new TextBox[intNoOfFilters];
            arrQText = new TextBox[intNoOfFilters];
            arrPbrText = new TextBox[intNoOfFilters];
            arrFilterCoefficientsA = new double[intNoOfFilters, 7, 3];
            arrFilterCoefficientsB = new double[intNoOfFilters, 7, 3];

            AxisEditForm.myEvent += new AxisEditForm.FormEvent(AxisEditForm_myEvent);
            cpCollection = new ChartCustomPointCollection(chartControl1.ChartArea);
            InitializeDynamicComponents();

            updateJALTETROThreadEvent = new ManualResetEvent(false);

            arrFilterPrevCheckedStatus = new bool[intNoOfFilters];
            for (int i = 0; i < intNoOfFilters; i++)
            {
                arrFilterPrevCheckedStatus[i] = false;
            }
            blnMouseUpEventStatus = false;
            blnFilterDataEdit = false;
        }
        #endregion
        #endregion
        #region DynamicComponentsInitialization
        //Adding Dynamic Controls to panel
        private void InitializeDynamicComponents()
        {
            int intX=4;
            int intY=10;
            for (int i = 0; i < intNoOfFilters; i++)
            {
                this.lblFilterNum[i] = new Label();
                this.lblFilterNum[i].Name = "filterNum" + i;
                this.lblFilterNum[i].Text = (i + 1).ToString();
                this.lblFilterNum[i].Location = new System.Drawing.Point(intX, intY);
                this.lblFilterNum[i].Size = new System.Drawing.Size(24, 20);
                this.lblFilterNum[i].TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.panel2.Controls.Add(this.lblFilterNum[i]);
                intX = intX + this.lblFilterNum[i].Size.Width ;

                this.chkFilterStatus[i] = new CheckBox();
                this.chkFilterStatus[i].Name = "filterStatus" + i;
                this.chkFilterStatus[i].Location = new System.Drawing.Point(intX, intY);
                this.chkFilterStatus[i].Size = new System.Drawing.Size(45, 20);
                this.chkFilterStatus[i].CheckAlign = System.Drawing.ContentAlignment.BottomCenter;
                this.toolTip1.SetToolTip(this.chkFilterStatus[i], "Check To Graph");
                this.chkFilterStatus[i].CheckedChanged += new System.EventHandler(this.OnFilterCheckedStatusChanged);
                this.chkFilterStatus[i].Checked = true;
                this.panel2.Controls.Add(this.chkFilterStatus[i]);
                intX = intX + this.chkFilterStatus[i].Size.Width + 15;

                this.cboFilterType[i] = new ComboBox();
                this.cboFilterType[i].Name = "filterType" + i;
                this.cboFilterType[i].Location = new System.Drawing.Point(intX, intY);
                this.cboFilterType[i].Size = new System.Drawing.Size(96, 20);
                this.cboFilterType[i].Items.AddRange(new object[] { "AllPass","High Pass", 
													"Low Pass", "EQ", "Phase Shift", "Notch","Treble Shelf","Bass Shelf"});
                this.cboFilterType[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.cboFilterType[i].SelectedIndex = 0;
                this.cboFilterType[i].SelectedIndexChanged += new System.EventHandler(this.OnFilterTypeChanged);
                this.panel2.Controls.Add(this.cboFilterType[i]);
                intX = intX + this.cboFilterType[i].Size.Width + 32;

                this.cboFilterSubType[i] = new ComboBox();
                this.cboFilterSubType[i].Name = "filterSubType" + i;
                this.cboFilterSubType[i].Location = new System.Drawing.Point(intX, intY);
                this.cboFilterSubType[i].Size = new System.Drawing.Size(96, 20);
                this.cboFilterSubType[i].Items.AddRange(new object[] { "Butterworth 1", 
													"Butterworth 2", "Bessel 2", "Linkwitz Riley 2","Variable Q 2"});
                this.cboFilterSubType[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.cboFilterSubType[i].Enabled = false;
                this.cboFilterSubType[i].SelectedIndexChanged += new System.EventHandler(this.OnFilterSubTypeChanged);
                this.panel2.Controls.Add(this.cboFilterSubType[i]);
                intX = intX + this.cboFilterSubType[i].Size.Width + 30;

                this.arrFcText[i] = new TextBox();
                this.arrFcText[i].Name = "fcText" + i;
                this.arrFcText[i].Location = new System.Drawing.Point(intX, intY);
                this.arrFcText[i].Size = new System.Drawing.Size(96, 20);
                this.arrFcText[i].Text = "";
                this.arrFcText[i].Enabled = false;
                this.arrFcText[i].Validating += new System.ComponentModel.CancelEventHandler(this.FrequencyText_Validating);
                this.arrFcText[i].TextChanged += new System.EventHandler(this.Frequency_TextChanged);
                this.panel2.Controls.Add(this.arrFcText[i]);
                intX = intX + this.arrFcText[i].Size.Width + 30;

                this.arrGainText[i] = new TextBox();
                this.arrGainText[i].Name = "gainText" + i;
                this.arrGainText[i].Location = new System.Drawing.Point(intX, intY);
                this.arrGainText[i].Size = new System.Drawing.Size(96, 20);
                this.arrGainText[i].Text = "";
                this.arrGainText[i].Enabled = false;
                this.arrGainText[i].Validating += new System.ComponentModel.CancelEventHandler(this.GainText_Validating);
                this.arrGainText[i].TextChanged += new System.EventHandler(this.Gain_TextChanged);
                this.panel2.Controls.Add(this.arrGainText[i]);
                intX = intX + this.arrGainText[i].Size.Width + 32;

                this.arrBWText[i] = new TextBox();
                this.arrBWText[i].Name = "bwText" + i;
                this.arrBWText[i].Location = new System.Drawing.Point(intX, intY);
                this.arrBWText[i].Size = new System.Drawing.Size(96, 20);
                this.arrBWText[i].Text = "";
                this.arrBWText[i].Enabled = false;
                this.arrBWText[i].Validating += new System.ComponentModel.CancelEventHandler(this.BandWidthText_Validating);
                this.arrBWText[i].TextChanged += new System.EventHandler(this.Bandwidth_TextChanged);
                this.panel2.Controls.Add(this.arrBWText[i]);
                intX = intX + this.arrBWText[i].Size.Width + 32;

                this.arrQText[i] = new TextBox();
                this.arrQText[i].Name = "qText" + i;
                this.arrQText[i].Location = new System.Drawing.Point(intX, intY);
                this.arrQText[i].Size = new System.Drawing.Size(96, 20);
                this.arrQText[i].Text = "";
                this.arrQText[i].Enabled = false;
                this.arrQText[i].Validating += new System.ComponentModel.CancelEventHandler(this.QText_Validating);
                this.arrQText[i].TextChanged += new System.EventHandler(this.Q_TextChanged);
                this.panel2.Controls.Add(this.arrQText[i]);
                intX = intX + this.arrQText[i].Size.Width + 25;

                this.arrPbrText[i] = new TextBox();
                this.arrPbrText[i].Name = "pbrText" + i;
                this.arrPbrText[i].Location = new System.Drawing.Point(intX, intY);
                this.arrPbrText[i].Size = new System.Drawing.Size(96, 20);
                this.arrPbrText[i].Text = "";
                this.arrPbrText[i].Enabled = false;
                this.arrPbrText[i].Validating += new System.ComponentModel.CancelEventHandler(this.PassBandRipple_Validating);
                this.arrPbrText[i].TextChanged += new System.EventHandler(this.PBR_TextChanged);
                this.panel2.Controls.Add(this.arrPbrText[i]);
                intX = intX + this.arrPbrText[i].Size.Width +15;
                this.arrPbrText[i].Visible = false;

                intX = 4;
                intY = intY + 30;
            }
        }
        
        
        #endregion
        #region disposeResources
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
