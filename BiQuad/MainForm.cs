/*
 * Builds the three-tab form with its charts, context menus and print documents, and wires control
 * events to handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Syncfusion.Windows.Forms.Editors;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Chart;
using System.Resources;
using System.Text;


namespace BiQuad
{
	public partial class MainForm : System.Windows.Forms.Form
	{
          /// <summary>
          /// Layout is suspended while controls are added and configured, then resumed once at the
          /// end.
          /// </summary>
          private void InitializeComponent()
          {
               this.components = new System.ComponentModel.Container();
               System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
               this.contextMenu2 = new System.Windows.Forms.ContextMenu();
               this.FilterDataPrintMenu = new System.Windows.Forms.MenuItem();
               this.mnuFilterDataPrintPreview = new System.Windows.Forms.MenuItem();
               this.mnuFilterDataPrint = new System.Windows.Forms.MenuItem();
               this.mnuFilterDataHelp = new System.Windows.Forms.MenuItem();
               this.contextMenu1 = new System.Windows.Forms.ContextMenu();
               this.mnuEditFrequencyResponseXAxis = new System.Windows.Forms.MenuItem();
               this.mnuEditFrequencyResponseYAxis = new System.Windows.Forms.MenuItem();
               this.mnuFrequencyGraphPrint = new System.Windows.Forms.MenuItem();
               this.mnuFrequencyResponsePrintPreview = new System.Windows.Forms.MenuItem();
               this.mnuFrequencyResponsePrint = new System.Windows.Forms.MenuItem();
               this.mnuFrequencyLogScale = new System.Windows.Forms.MenuItem();
               this.mnuZoom = new System.Windows.Forms.MenuItem();
               this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
               this.btnBiQuadOk = new System.Windows.Forms.Button();
               this.btnBiQuadCancel = new System.Windows.Forms.Button();
               this.btnBiQuadApply = new System.Windows.Forms.Button();
               this.btnFileSave = new System.Windows.Forms.Button();
               this.btnFileLoadData = new System.Windows.Forms.Button();
               this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
               this.tabFilterData = new System.Windows.Forms.TabPage();
               this.panel1 = new System.Windows.Forms.Panel();
               this.chkCheckAllStatus = new System.Windows.Forms.CheckBox();
               this.lblFilterName = new System.Windows.Forms.Label();
               this.label3 = new System.Windows.Forms.Label();
               this.panel2 = new System.Windows.Forms.Panel();
               this.lblType = new System.Windows.Forms.Label();
               this.lblGraph = new System.Windows.Forms.Label();
               this.lblSubType = new System.Windows.Forms.Label();
               this.lblQ = new System.Windows.Forms.Label();
               this.lblBw = new System.Windows.Forms.Label();
               this.lblGain = new System.Windows.Forms.Label();
               this.lblFc = new System.Windows.Forms.Label();
               this.pictureBox1 = new System.Windows.Forms.PictureBox();
               this.filterLabel = new System.Windows.Forms.Label();
               this.tabFrequencyResponse = new System.Windows.Forms.TabPage();
               this.lblGraphGain = new System.Windows.Forms.Label();
               this.lblGraphFrequency = new System.Windows.Forms.Label();
               this.txtGraphQ = new System.Windows.Forms.TextBox();
               this.txtGraphBW = new System.Windows.Forms.TextBox();
               this.lblGraphQ = new System.Windows.Forms.Label();
               this.lblGraphBW = new System.Windows.Forms.Label();
               this.cboGraphFilterSubType = new System.Windows.Forms.ComboBox();
               this.lblGraphFilterSubType = new System.Windows.Forms.Label();
               this.cboGraphFilterType = new System.Windows.Forms.ComboBox();
               this.lblGraphFilterType = new System.Windows.Forms.Label();
               this.lblGraphFilterNumber = new System.Windows.Forms.Label();
               this.lblGraphFilterNo = new System.Windows.Forms.Label();
               this.chklstCheckedListBox1 = new System.Windows.Forms.CheckedListBox();
               this.pictureBox2 = new System.Windows.Forms.PictureBox();
               this.btnFrequencyResponseApply = new System.Windows.Forms.Button();
               this.txtGraphGain = new System.Windows.Forms.TextBox();
               this.txtGraphFrequency = new System.Windows.Forms.TextBox();
               this.chartControl1 = new Syncfusion.Windows.Forms.Chart.ChartControl();
               this.chartControl3 = new Syncfusion.Windows.Forms.Chart.ChartControl();
               this.tabPhaseResponse = new System.Windows.Forms.TabPage();
               this.chkcheckedListBox2 = new System.Windows.Forms.CheckedListBox();
               this.pictureBox3 = new System.Windows.Forms.PictureBox();
               this.chartControl2 = new Syncfusion.Windows.Forms.Chart.ChartControl();
               this.tabControl1 = new System.Windows.Forms.TabControl();
               this.printDialog1 = new System.Windows.Forms.PrintDialog();
               this.printPreviewDocument = new System.Drawing.Printing.PrintDocument();
               this.printDocument1 = new System.Drawing.Printing.PrintDocument();
               this.tabFilterData.SuspendLayout();
               this.panel1.SuspendLayout();
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
               this.tabFrequencyResponse.SuspendLayout();
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
               this.tabPhaseResponse.SuspendLayout();
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
               this.tabControl1.SuspendLayout();
               this.SuspendLayout();
               // 
               // contextMenu2
               // 
               this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.FilterDataPrintMenu,
            this.mnuFilterDataHelp});
               // 
               // FilterDataPrintMenu
               // 
               this.FilterDataPrintMenu.Index = 0;
               this.FilterDataPrintMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFilterDataPrintPreview,
            this.mnuFilterDataPrint});
               resources.ApplyResources(this.FilterDataPrintMenu, "FilterDataPrintMenu");
               // 
               // mnuFilterDataPrintPreview
               // 
               this.mnuFilterDataPrintPreview.Index = 0;
               resources.ApplyResources(this.mnuFilterDataPrintPreview, "mnuFilterDataPrintPreview");
               this.mnuFilterDataPrintPreview.Click += new System.EventHandler(this.OnFilterDataPrintPreview);
               // 
               // mnuFilterDataPrint
               // 
               this.mnuFilterDataPrint.Index = 1;
               resources.ApplyResources(this.mnuFilterDataPrint, "mnuFilterDataPrint");
               this.mnuFilterDataPrint.Click += new System.EventHandler(this.OnFilterDataPrint);
               // 
               // mnuFilterDataHelp
               // 
               this.mnuFilterDataHelp.Index = 1;
               resources.ApplyResources(this.mnuFilterDataHelp, "mnuFilterDataHelp");
               this.mnuFilterDataHelp.Click += new System.EventHandler(this.OnFilterDataHelp);
               // 
               // contextMenu1
               // 
               this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuEditFrequencyResponseXAxis,
            this.mnuEditFrequencyResponseYAxis,
            this.mnuFrequencyGraphPrint,
            this.mnuFrequencyLogScale,
            this.mnuZoom});
               // 
               // mnuEditFrequencyResponseXAxis
               // 
               resources.ApplyResources(this.mnuEditFrequencyResponseXAxis, "mnuEditFrequencyResponseXAxis");
               this.mnuEditFrequencyResponseXAxis.Index = 0;
               this.mnuEditFrequencyResponseXAxis.Click += new System.EventHandler(this.OnEditFrequencyResponseXAxis);
               // 
               // mnuEditFrequencyResponseYAxis
               // 
               resources.ApplyResources(this.mnuEditFrequencyResponseYAxis, "mnuEditFrequencyResponseYAxis");
               this.mnuEditFrequencyResponseYAxis.Index = 1;
               this.mnuEditFrequencyResponseYAxis.Click += new System.EventHandler(this.OnEditFrequencyResponseYAxis);
               // 
               // mnuFrequencyGraphPrint
               // 
               this.mnuFrequencyGraphPrint.Index = 2;
               this.mnuFrequencyGraphPrint.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuFrequencyResponsePrintPreview,
            this.mnuFrequencyResponsePrint});
               resources.ApplyResources(this.mnuFrequencyGraphPrint, "mnuFrequencyGraphPrint");
               // 
               // mnuFrequencyResponsePrintPreview
               // 
               this.mnuFrequencyResponsePrintPreview.Index = 0;
               resources.ApplyResources(this.mnuFrequencyResponsePrintPreview, "mnuFrequencyResponsePrintPreview");
               this.mnuFrequencyResponsePrintPreview.Click += new System.EventHandler(this.OnFilterDataPrintPreview);
               // 
               // mnuFrequencyResponsePrint
               // 
               this.mnuFrequencyResponsePrint.Index = 1;
               resources.ApplyResources(this.mnuFrequencyResponsePrint, "mnuFrequencyResponsePrint");
               this.mnuFrequencyResponsePrint.Click += new System.EventHandler(this.OnFilterDataPrint);
               // 
               // mnuFrequencyLogScale
               // 
               this.mnuFrequencyLogScale.Checked = true;
               this.mnuFrequencyLogScale.Index = 3;
               resources.ApplyResources(this.mnuFrequencyLogScale, "mnuFrequencyLogScale");
               this.mnuFrequencyLogScale.Click += new System.EventHandler(this.OnFrequencyLogScale);
               // 
               // mnuZoom
               // 
               this.mnuZoom.Index = 4;
               resources.ApplyResources(this.mnuZoom, "mnuZoom");
               this.mnuZoom.Click += new System.EventHandler(this.Zoom_Clicked);
               // 
               // btnBiQuadOk
               // 
               this.btnBiQuadOk.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this.btnBiQuadOk, "btnBiQuadOk");
               this.btnBiQuadOk.Name = "btnBiQuadOk";
               this.toolTip1.SetToolTip(this.btnBiQuadOk, resources.GetString("btnBiQuadOk.ToolTip"));
               this.btnBiQuadOk.UseVisualStyleBackColor = false;
               this.btnBiQuadOk.Click += new System.EventHandler(this.OnFilterDataOk);
               // 
               // btnBiQuadCancel
               // 
               this.btnBiQuadCancel.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this.btnBiQuadCancel, "btnBiQuadCancel");
               this.btnBiQuadCancel.Name = "btnBiQuadCancel";
               this.toolTip1.SetToolTip(this.btnBiQuadCancel, resources.GetString("btnBiQuadCancel.ToolTip"));
               this.btnBiQuadCancel.UseVisualStyleBackColor = false;
               this.btnBiQuadCancel.Click += new System.EventHandler(this.OnFilterDataCancel);
               // 
               // btnBiQuadApply
               // 
               this.btnBiQuadApply.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this.btnBiQuadApply, "btnBiQuadApply");
               this.btnBiQuadApply.Name = "btnBiQuadApply";
               this.toolTip1.SetToolTip(this.btnBiQuadApply, resources.GetString("btnBiQuadApply.ToolTip"));
               this.btnBiQuadApply.UseVisualStyleBackColor = false;
               this.btnBiQuadApply.Click += new System.EventHandler(this.OnFilterDataApply);
               // 
               // btnFileSave
               // 
               this.btnFileSave.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this.btnFileSave, "btnFileSave");
               this.btnFileSave.Name = "btnFileSave";
               this.toolTip1.SetToolTip(this.btnFileSave, resources.GetString("btnFileSave.ToolTip"));
               this.btnFileSave.UseVisualStyleBackColor = false;
               this.btnFileSave.Click += new System.EventHandler(this.OnFilterDataSave);
               // 
               // btnFileLoadData
               // 
               this.btnFileLoadData.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this.btnFileLoadData, "btnFileLoadData");
               this.btnFileLoadData.Name = "btnFileLoadData";
               this.toolTip1.SetToolTip(this.btnFileLoadData, resources.GetString("btnFileLoadData.ToolTip"));
               this.btnFileLoadData.UseVisualStyleBackColor = false;
               this.btnFileLoadData.Click += new System.EventHandler(this.OnFilterDataLoad);
               // 
               // printPreviewDialog1
               // 
               resources.ApplyResources(this.printPreviewDialog1, "printPreviewDialog1");
               this.printPreviewDialog1.Name = "printPreviewDialog1";
               // 
               // tabFilterData
               // 
               this.tabFilterData.AllowDrop = true;
               this.tabFilterData.BackColor = System.Drawing.SystemColors.Control;
               this.tabFilterData.ContextMenu = this.contextMenu2;
               this.tabFilterData.Controls.Add(this.panel1);
               this.tabFilterData.ForeColor = System.Drawing.SystemColors.ControlText;
               resources.ApplyResources(this.tabFilterData, "tabFilterData");
               this.tabFilterData.Name = "tabFilterData";
               // 
               // panel1
               // 
               this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(221)))), ((int)(((byte)(215)))));
               this.panel1.Controls.Add(this.chkCheckAllStatus);
               this.panel1.Controls.Add(this.lblFilterName);
               this.panel1.Controls.Add(this.label3);
               this.panel1.Controls.Add(this.panel2);
               this.panel1.Controls.Add(this.lblType);
               this.panel1.Controls.Add(this.lblGraph);
               this.panel1.Controls.Add(this.lblSubType);
               this.panel1.Controls.Add(this.lblQ);
               this.panel1.Controls.Add(this.lblBw);
               this.panel1.Controls.Add(this.lblGain);
               this.panel1.Controls.Add(this.lblFc);
               this.panel1.Controls.Add(this.btnBiQuadOk);
               this.panel1.Controls.Add(this.btnBiQuadCancel);
               this.panel1.Controls.Add(this.btnBiQuadApply);
               this.panel1.Controls.Add(this.btnFileSave);
               this.panel1.Controls.Add(this.btnFileLoadData);
               this.panel1.Controls.Add(this.pictureBox1);
               this.panel1.Controls.Add(this.filterLabel);
               resources.ApplyResources(this.panel1, "panel1");
               this.panel1.Name = "panel1";
               // 
               // chkCheckAllStatus
               // 
               this.chkCheckAllStatus.Checked = true;
               this.chkCheckAllStatus.CheckState = System.Windows.Forms.CheckState.Checked;
               resources.ApplyResources(this.chkCheckAllStatus, "chkCheckAllStatus");
               this.chkCheckAllStatus.Name = "chkCheckAllStatus";
               this.chkCheckAllStatus.CheckedChanged += new System.EventHandler(this.OnchkCheckAllStatusChanged);
               // 
               // lblFilterName
               // 
               resources.ApplyResources(this.lblFilterName, "lblFilterName");
               this.lblFilterName.Name = "lblFilterName";
               // 
               // label3
               // 
               resources.ApplyResources(this.label3, "label3");
               this.label3.Name = "label3";
               // 
               // panel2
               // 
               resources.ApplyResources(this.panel2, "panel2");
               this.panel2.BackColor = System.Drawing.Color.Transparent;
               this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
               this.panel2.Name = "panel2";
               // 
               // lblType
               // 
               resources.ApplyResources(this.lblType, "lblType");
               this.lblType.Name = "lblType";
               // 
               // lblGraph
               // 
               resources.ApplyResources(this.lblGraph, "lblGraph");
               this.lblGraph.Name = "lblGraph";
               // 
               // lblSubType
               // 
               resources.ApplyResources(this.lblSubType, "lblSubType");
               this.lblSubType.Name = "lblSubType";
               // 
               // lblQ
               // 
               resources.ApplyResources(this.lblQ, "lblQ");
               this.lblQ.Name = "lblQ";
               // 
               // lblBw
               // 
               resources.ApplyResources(this.lblBw, "lblBw");
               this.lblBw.Name = "lblBw";
               // 
               // lblGain
               // 
               resources.ApplyResources(this.lblGain, "lblGain");
               this.lblGain.Name = "lblGain";
               // 
               // lblFc
               // 
               resources.ApplyResources(this.lblFc, "lblFc");
               this.lblFc.Name = "lblFc";
               // 
               // pictureBox1
               // 
               resources.ApplyResources(this.pictureBox1, "pictureBox1");
               this.pictureBox1.Name = "pictureBox1";
               this.pictureBox1.TabStop = false;
               // 
               // filterLabel
               // 
               resources.ApplyResources(this.filterLabel, "filterLabel");
               this.filterLabel.Name = "filterLabel";
               // 
               // tabFrequencyResponse
               // 
               this.tabFrequencyResponse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(221)))), ((int)(((byte)(215)))));
               this.tabFrequencyResponse.ContextMenu = this.contextMenu1;
               this.tabFrequencyResponse.Controls.Add(this.lblGraphGain);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphFrequency);
               this.tabFrequencyResponse.Controls.Add(this.txtGraphQ);
               this.tabFrequencyResponse.Controls.Add(this.txtGraphBW);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphQ);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphBW);
               this.tabFrequencyResponse.Controls.Add(this.cboGraphFilterSubType);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphFilterSubType);
               this.tabFrequencyResponse.Controls.Add(this.cboGraphFilterType);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphFilterType);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphFilterNumber);
               this.tabFrequencyResponse.Controls.Add(this.lblGraphFilterNo);
               this.tabFrequencyResponse.Controls.Add(this.chklstCheckedListBox1);
               this.tabFrequencyResponse.Controls.Add(this.pictureBox2);
               this.tabFrequencyResponse.Controls.Add(this.btnFrequencyResponseApply);
               this.tabFrequencyResponse.Controls.Add(this.txtGraphGain);
               this.tabFrequencyResponse.Controls.Add(this.txtGraphFrequency);
               this.tabFrequencyResponse.Controls.Add(this.chartControl1);
               this.tabFrequencyResponse.Controls.Add(this.chartControl3);
               resources.ApplyResources(this.tabFrequencyResponse, "tabFrequencyResponse");
               this.tabFrequencyResponse.Name = "tabFrequencyResponse";
               // 
               // lblGraphGain
               // 
               resources.ApplyResources(this.lblGraphGain, "lblGraphGain");
               this.lblGraphGain.Name = "lblGraphGain";
               // 
               // lblGraphFrequency
               // 
               resources.ApplyResources(this.lblGraphFrequency, "lblGraphFrequency");
               this.lblGraphFrequency.Name = "lblGraphFrequency";
               // 
               // txtGraphQ
               // 
               resources.ApplyResources(this.txtGraphQ, "txtGraphQ");
               this.txtGraphQ.Name = "txtGraphQ";
               this.txtGraphQ.Validating += new System.ComponentModel.CancelEventHandler(this.GraphQText_Validating);
               // 
               // txtGraphBW
               // 
               resources.ApplyResources(this.txtGraphBW, "txtGraphBW");
               this.txtGraphBW.Name = "txtGraphBW";
               this.txtGraphBW.Validating += new System.ComponentModel.CancelEventHandler(this.GraphBandWidthText_Validating);
               // 
               // lblGraphQ
               // 
               resources.ApplyResources(this.lblGraphQ, "lblGraphQ");
               this.lblGraphQ.Name = "lblGraphQ";
               // 
               // lblGraphBW
               // 
               resources.ApplyResources(this.lblGraphBW, "lblGraphBW");
               this.lblGraphBW.Name = "lblGraphBW";
               // 
               // cboGraphFilterSubType
               // 
               resources.ApplyResources(this.cboGraphFilterSubType, "cboGraphFilterSubType");
               this.cboGraphFilterSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
               this.cboGraphFilterSubType.Items.AddRange(new object[] {
            resources.GetString("cboGraphFilterSubType.Items"),
            resources.GetString("cboGraphFilterSubType.Items1"),
            resources.GetString("cboGraphFilterSubType.Items2"),
            resources.GetString("cboGraphFilterSubType.Items3"),
            resources.GetString("cboGraphFilterSubType.Items4")});
               this.cboGraphFilterSubType.Name = "cboGraphFilterSubType";
               this.cboGraphFilterSubType.SelectedIndexChanged += new System.EventHandler(this.OnGraphFilterSubTypeChanged);
               // 
               // lblGraphFilterSubType
               // 
               resources.ApplyResources(this.lblGraphFilterSubType, "lblGraphFilterSubType");
               this.lblGraphFilterSubType.Name = "lblGraphFilterSubType";
               // 
               // cboGraphFilterType
               // 
               resources.ApplyResources(this.cboGraphFilterType, "cboGraphFilterType");
               this.cboGraphFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
               this.cboGraphFilterType.Items.AddRange(new object[] {
            resources.GetString("cboGraphFilterType.Items"),
            resources.GetString("cboGraphFilterType.Items1"),
            resources.GetString("cboGraphFilterType.Items2"),
            resources.GetString("cboGraphFilterType.Items3"),
            resources.GetString("cboGraphFilterType.Items4"),
            resources.GetString("cboGraphFilterType.Items5"),
            resources.GetString("cboGraphFilterType.Items6"),
            resources.GetString("cboGraphFilterType.Items7")});
               this.cboGraphFilterType.Name = "cboGraphFilterType";
               this.cboGraphFilterType.SelectedIndexChanged += new System.EventHandler(this.OnGraphFilterTypeChanged);
               // 
               // lblGraphFilterType
               // 
               resources.ApplyResources(this.lblGraphFilterType, "lblGraphFilterType");
               this.lblGraphFilterType.Name = "lblGraphFilterType";
               // 
               // lblGraphFilterNumber
               // 
               resources.ApplyResources(this.lblGraphFilterNumber, "lblGraphFilterNumber");
               this.lblGraphFilterNumber.Name = "lblGraphFilterNumber";
               // 
               // lblGraphFilterNo
               // 
               resources.ApplyResources(this.lblGraphFilterNo, "lblGraphFilterNo");
               this.lblGraphFilterNo.Name = "lblGraphFilterNo";
               // 
               // chklstCheckedListBox1
               // 
               resources.ApplyResources(this.chklstCheckedListBox1, "chklstCheckedListBox1");
               this.chklstCheckedListBox1.Name = "chklstCheckedListBox1";
               this.chklstCheckedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chklstCheckedListBox1_ItemCheckChanged);
               // 
               // pictureBox2
               // 
               resources.ApplyResources(this.pictureBox2, "pictureBox2");
               this.pictureBox2.Name = "pictureBox2";
               this.pictureBox2.TabStop = false;
               // 
               // btnFrequencyResponseApply
               // 
               resources.ApplyResources(this.btnFrequencyResponseApply, "btnFrequencyResponseApply");
               this.btnFrequencyResponseApply.BackColor = System.Drawing.SystemColors.Control;
               this.btnFrequencyResponseApply.Name = "btnFrequencyResponseApply";
               this.btnFrequencyResponseApply.UseVisualStyleBackColor = false;
               this.btnFrequencyResponseApply.Click += new System.EventHandler(this.btnFrequencyResponseApply_Click);
               // 
               // txtGraphGain
               // 
               resources.ApplyResources(this.txtGraphGain, "txtGraphGain");
               this.txtGraphGain.Name = "txtGraphGain";
               this.txtGraphGain.Validating += new System.ComponentModel.CancelEventHandler(this.GraphGainText_Validating);
               // 
               // txtGraphFrequency
               // 
               resources.ApplyResources(this.txtGraphFrequency, "txtGraphFrequency");
               this.txtGraphFrequency.Name = "txtGraphFrequency";
               this.txtGraphFrequency.Validating += new System.ComponentModel.CancelEventHandler(this.GraphFrequencyText_Validating);
               // 
               // chartControl1
               // 
               resources.ApplyResources(this.chartControl1, "chartControl1");
               this.chartControl1.BackColor = System.Drawing.Color.Black;
               this.chartControl1.ChartArea.BackColor = System.Drawing.Color.Black;
               this.chartControl1.ChartArea.ChartAreaMargins.Bottom = 1;
               this.chartControl1.ChartArea.ChartAreaMargins.Left = 1;
               this.chartControl1.ChartArea.ChartAreaMargins.Right = 30;
               this.chartControl1.ChartArea.ChartPlotAreaMargins.Bottom = 5;
               this.chartControl1.ChartArea.ChartPlotAreaMargins.Left = 5;
               this.chartControl1.ChartArea.ChartPlotAreaMargins.Right = 5;
               this.chartControl1.ChartArea.ChartPlotAreaMargins.Top = 5;
               this.chartControl1.ChartInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.None, System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(220))))), System.Drawing.Color.Black);
               this.chartControl1.ContextMenu = this.contextMenu1;
               this.chartControl1.ForeColor = System.Drawing.SystemColors.ControlText;
               this.chartControl1.Legend.BackColor = System.Drawing.Color.Black;
               this.chartControl1.Legend.Font = ((System.Drawing.Font)(resources.GetObject("chartControl1.Legend.Font")));
               this.chartControl1.Legend.ItemsShadowColor = System.Drawing.Color.Gray;
               this.chartControl1.Legend.Location = ((System.Drawing.Point)(resources.GetObject("chartControl1.Legend.Location")));
               this.chartControl1.Legend.Name = "";
               this.chartControl1.Legend.Orientation = Syncfusion.Windows.Forms.Chart.ChartOrientation.Horizontal;
               this.chartControl1.Legend.TabIndex = ((int)(resources.GetObject("chartControl1.Legend.TabIndex")));
               this.chartControl1.Legend.Visible = ((bool)(resources.GetObject("chartControl1.Legend.Visible")));
               this.chartControl1.LegendPosition = Syncfusion.Windows.Forms.Chart.ChartDock.Top;
               this.chartControl1.Name = "chartControl1";
               this.chartControl1.PrimaryXAxis.DrawGrid = false;
               this.chartControl1.PrimaryXAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl1.PrimaryXAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl1.PrimaryXAxis.GridLineType.BackColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryXAxis.GridLineType.ForeColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryXAxis.LabelAligment = System.Drawing.StringAlignment.Center;
               this.chartControl1.PrimaryXAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryXAxis.LineType.Width = 2F;
               this.chartControl1.PrimaryXAxis.Orientation = Syncfusion.Windows.Forms.Chart.ChartOrientation.Horizontal;
               this.chartControl1.PrimaryXAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0D, 5D, 1D);
               this.chartControl1.PrimaryXAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl1.PrimaryXAxis.Title = "Frequency(Hz)";
               this.chartControl1.PrimaryXAxis.ValueType = Syncfusion.Windows.Forms.Chart.ChartValueType.Logarithmic;
               this.chartControl1.PrimaryYAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl1.PrimaryYAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl1.PrimaryYAxis.GridLineType.BackColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryYAxis.GridLineType.ForeColor = System.Drawing.Color.Gray;
               this.chartControl1.PrimaryYAxis.LabelAligment = System.Drawing.StringAlignment.Center;
               this.chartControl1.PrimaryYAxis.LineType.BackColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryYAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl1.PrimaryYAxis.LineType.Width = 2F;
               this.chartControl1.PrimaryYAxis.Origin = -60D;
               this.chartControl1.PrimaryYAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(-60D, 30D, 10D);
               this.chartControl1.PrimaryYAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl1.PrimaryYAxis.SmallTickSize = new System.Drawing.Size(5, 1);
               this.chartControl1.PrimaryYAxis.SmallTicksPerInterval = 5;
               this.chartControl1.PrimaryYAxis.TickColor = System.Drawing.SystemColors.Window;
               this.chartControl1.PrimaryYAxis.TickSize = new System.Drawing.Size(3, 1);
               this.chartControl1.PrimaryYAxis.Title = "Gain(dB)";
               this.chartControl1.ShowLegend = false;
               this.chartControl1.ToolBar.Location = new System.Drawing.Point(0, 0);
               this.chartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chartControl1_KeyDown);
               this.chartControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseUp);
               this.chartControl1.ChartAreaPaint += new System.Windows.Forms.PaintEventHandler(this.chartControl1_ChartAreaPaint);
               this.chartControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseMove);
               this.chartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chartControl1_MouseDown);
               // 
               // chartControl3
               // 
               resources.ApplyResources(this.chartControl3, "chartControl3");
               this.chartControl3.BackColor = System.Drawing.Color.Black;
               this.chartControl3.ChartArea.BackColor = System.Drawing.Color.Black;
               this.chartControl3.ChartArea.ChartAreaMargins.Left = 5;
               this.chartControl3.ChartArea.ChartAreaMargins.Right = 35;
               this.chartControl3.ChartInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.None, System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(220))))), System.Drawing.Color.Black);
               this.chartControl3.Legend.BackColor = System.Drawing.Color.Black;
               this.chartControl3.Legend.Font = ((System.Drawing.Font)(resources.GetObject("chartControl3.Legend.Font")));
               this.chartControl3.Legend.ItemsShadowColor = System.Drawing.Color.Gray;
               this.chartControl3.Legend.Location = ((System.Drawing.Point)(resources.GetObject("chartControl3.Legend.Location")));
               this.chartControl3.Legend.Name = "";
               this.chartControl3.Legend.TabIndex = ((int)(resources.GetObject("chartControl3.Legend.TabIndex")));
               this.chartControl3.Legend.Visible = ((bool)(resources.GetObject("chartControl3.Legend.Visible")));
               this.chartControl3.LegendPosition = Syncfusion.Windows.Forms.Chart.ChartDock.Floating;
               this.chartControl3.Name = "chartControl3";
               this.chartControl3.PrimaryXAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl3.PrimaryXAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl3.PrimaryXAxis.GridLineType.BackColor = System.Drawing.Color.White;
               this.chartControl3.PrimaryXAxis.GridLineType.ForeColor = System.Drawing.Color.Gray;
               this.chartControl3.PrimaryXAxis.LabelAligment = System.Drawing.StringAlignment.Far;
               this.chartControl3.PrimaryXAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl3.PrimaryXAxis.Orientation = Syncfusion.Windows.Forms.Chart.ChartOrientation.Horizontal;
               this.chartControl3.PrimaryXAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0D, 24000D, 1000D);
               this.chartControl3.PrimaryXAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl3.PrimaryXAxis.Title = "Frequency(Hz)";
               this.chartControl3.PrimaryYAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl3.PrimaryYAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl3.PrimaryYAxis.GridLineType.BackColor = System.Drawing.Color.White;
               this.chartControl3.PrimaryYAxis.GridLineType.ForeColor = System.Drawing.Color.Gray;
               this.chartControl3.PrimaryYAxis.LabelAligment = System.Drawing.StringAlignment.Center;
               this.chartControl3.PrimaryYAxis.LabelRotate = true;
               this.chartControl3.PrimaryYAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl3.PrimaryYAxis.Origin = -60D;
               this.chartControl3.PrimaryYAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(-60D, 30D, 10D);
               this.chartControl3.PrimaryYAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl3.PrimaryYAxis.SmallTickSize = new System.Drawing.Size(5, 1);
               this.chartControl3.PrimaryYAxis.SmallTicksPerInterval = 5;
               this.chartControl3.PrimaryYAxis.TickColor = System.Drawing.SystemColors.Window;
               this.chartControl3.PrimaryYAxis.TickSize = new System.Drawing.Size(3, 1);
               this.chartControl3.PrimaryYAxis.Title = "Gain(dB)";
               this.chartControl3.ShowLegend = false;
               this.chartControl3.ToolBar.Location = new System.Drawing.Point(0, 0);
               this.chartControl3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chartControl1_KeyDown);
               this.chartControl3.ChartAreaPaint += new System.Windows.Forms.PaintEventHandler(this.chartControl3_ChartAreaPaint);
               // 
               // tabPhaseResponse
               // 
               this.tabPhaseResponse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(221)))), ((int)(((byte)(215)))));
               this.tabPhaseResponse.Controls.Add(this.chkcheckedListBox2);
               this.tabPhaseResponse.Controls.Add(this.pictureBox3);
               this.tabPhaseResponse.Controls.Add(this.chartControl2);
               resources.ApplyResources(this.tabPhaseResponse, "tabPhaseResponse");
               this.tabPhaseResponse.Name = "tabPhaseResponse";
               // 
               // chkcheckedListBox2
               // 
               resources.ApplyResources(this.chkcheckedListBox2, "chkcheckedListBox2");
               this.chkcheckedListBox2.Name = "chkcheckedListBox2";
               this.chkcheckedListBox2.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckedListBox2_ItemCheckChanged);
               // 
               // pictureBox3
               // 
               resources.ApplyResources(this.pictureBox3, "pictureBox3");
               this.pictureBox3.Name = "pictureBox3";
               this.pictureBox3.TabStop = false;
               // 
               // chartControl2
               // 
               resources.ApplyResources(this.chartControl2, "chartControl2");
               this.chartControl2.BackColor = System.Drawing.Color.Black;
               this.chartControl2.ChartArea.BackColor = System.Drawing.Color.Black;
               this.chartControl2.ChartArea.ChartAreaMargins.Bottom = 1;
               this.chartControl2.ChartArea.ChartAreaMargins.Left = 1;
               this.chartControl2.ChartArea.ChartAreaMargins.Right = 25;
               this.chartControl2.ChartInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.None, System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(220))))), System.Drawing.Color.Black);
               this.chartControl2.ContextMenu = this.contextMenu1;
               this.chartControl2.ForeColor = System.Drawing.Color.Black;
               this.chartControl2.Legend.BackColor = System.Drawing.Color.Black;
               this.chartControl2.Legend.Font = ((System.Drawing.Font)(resources.GetObject("chartControl2.Legend.Font")));
               this.chartControl2.Legend.ItemsShadowColor = System.Drawing.Color.Gray;
               this.chartControl2.Legend.Location = ((System.Drawing.Point)(resources.GetObject("chartControl2.Legend.Location")));
               this.chartControl2.Legend.Name = "";
               this.chartControl2.Legend.TabIndex = ((int)(resources.GetObject("chartControl2.Legend.TabIndex")));
               this.chartControl2.Legend.Visible = ((bool)(resources.GetObject("chartControl2.Legend.Visible")));
               this.chartControl2.LegendPosition = Syncfusion.Windows.Forms.Chart.ChartDock.Floating;
               this.chartControl2.Name = "chartControl2";
               this.chartControl2.PrimaryXAxis.DrawGrid = false;
               this.chartControl2.PrimaryXAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl2.PrimaryXAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl2.PrimaryXAxis.GridLineType.ForeColor = System.Drawing.Color.Gray;
               this.chartControl2.PrimaryXAxis.LabelAligment = System.Drawing.StringAlignment.Center;
               this.chartControl2.PrimaryXAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl2.PrimaryXAxis.Orientation = Syncfusion.Windows.Forms.Chart.ChartOrientation.Horizontal;
               this.chartControl2.PrimaryXAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0D, 5D, 1D);
               this.chartControl2.PrimaryXAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl2.PrimaryXAxis.Title = "Frequency(Hz)";
               this.chartControl2.PrimaryXAxis.ValueType = Syncfusion.Windows.Forms.Chart.ChartValueType.Logarithmic;
               this.chartControl2.PrimaryYAxis.Font = new System.Drawing.Font("Tahoma", 9.75F);
               this.chartControl2.PrimaryYAxis.ForeColor = System.Drawing.SystemColors.Window;
               this.chartControl2.PrimaryYAxis.GridLineType.ForeColor = System.Drawing.Color.Gray;
               this.chartControl2.PrimaryYAxis.LabelAligment = System.Drawing.StringAlignment.Center;
               this.chartControl2.PrimaryYAxis.LineType.BackColor = System.Drawing.Color.White;
               this.chartControl2.PrimaryYAxis.LineType.ForeColor = System.Drawing.Color.White;
               this.chartControl2.PrimaryYAxis.Origin = -180D;
               this.chartControl2.PrimaryYAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(-180D, 180D, 45D);
               this.chartControl2.PrimaryYAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.Set;
               this.chartControl2.PrimaryYAxis.SmallTickSize = new System.Drawing.Size(5, 1);
               this.chartControl2.PrimaryYAxis.SmallTicksPerInterval = 5;
               this.chartControl2.PrimaryYAxis.TickColor = System.Drawing.SystemColors.Window;
               this.chartControl2.PrimaryYAxis.Title = "Degrees";
               this.chartControl2.ShowLegend = false;
               this.chartControl2.ToolBar.Location = new System.Drawing.Point(0, 0);
               this.chartControl2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chartControl1_KeyDown);
               this.chartControl2.ChartAreaPaint += new System.Windows.Forms.PaintEventHandler(this.chartControl2_ChartAreaPaint);
               this.chartControl2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chartControl2_MouseDown);
               // 
               // tabControl1
               // 
               this.tabControl1.Controls.Add(this.tabFilterData);
               this.tabControl1.Controls.Add(this.tabFrequencyResponse);
               this.tabControl1.Controls.Add(this.tabPhaseResponse);
               resources.ApplyResources(this.tabControl1, "tabControl1");
               this.tabControl1.Name = "tabControl1";
               this.tabControl1.SelectedIndex = 0;
               this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
               // 
               // printPreviewDocument
               // 
               this.printPreviewDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
               this.printPreviewDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
               // 
               // printDocument1
               // 
               this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
               this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
               // 
               // MainForm
               // 
               this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
               this.BackColor = System.Drawing.SystemColors.Control;
               resources.ApplyResources(this, "$this");
               this.Controls.Add(this.tabControl1);
               this.Name = "MainForm";
               this.Load += new System.EventHandler(this.Form1_Load);
               this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnFormPaint);
               this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
               this.Move += new System.EventHandler(this.OnFormMove);
               this.tabFilterData.ResumeLayout(false);
               this.panel1.ResumeLayout(false);
               this.panel1.PerformLayout();
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
               this.tabFrequencyResponse.ResumeLayout(false);
               this.tabFrequencyResponse.PerformLayout();
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
               this.tabPhaseResponse.ResumeLayout(false);
               ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
               this.tabControl1.ResumeLayout(false);
               this.ResumeLayout(false);

          }
	}
}
