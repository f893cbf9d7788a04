using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

using CalteZa.Jaltetro;

namespace DRCGUI
{
	/// <summary>
	/// Left control panel of the DRC editor: the template combo with the .DRC presets, the curve
	/// and time-constant fields, the saturation lamp, and all reads and writes of the component's
	/// DRC properties. The curve in the right panel and the fields here always show one setting:
	/// threshold point (T, T + O), constant gain O below the threshold, and the straight line from
	/// the threshold point to the end point above it.
	/// Written values (per component): T1_input = T and O1_input = O in dB (25.23, DapLong text),
	/// k1 = slope above the threshold - 1 (5.23, DapShort text), and for each time constant tau the
	/// one-pole pair a = 1 - exp(-1/(48000 tau)) and 1 - a (ae/1_ae energy, aa/1_aa attack, ad/1_ad
	/// decay, eae/1_eae enhanced energy where the component has it).
	/// </summary>
	public class CLeftPanel : System.Windows.Forms.Panel
	{
		public CMainFrame CFrame;
		internal CRightPannel PanelRight;
		public ComboBox CmbTemplate;
		public string strTitle = "";
		public string userTemplate = "";
		/// <summary>1 shows the lamp green; 0 (saturation) lets the timer blink it red.</summary>
		public int nGreenRed = 1;
		public Button cmdHelp;
		public System.Windows.Forms.Timer timer;
		public Button button1;
		public int ptTexStX, ptTexStY, ptTexThr1X, ptTexThr1Y, ptTexEndX, ptTexEndY;

		public const double SampleRate = 48000.0;
		private TextBox txtThreshold, txtOffset, txtEndLevel, txtEnergy, txtAttack, txtDecay, txtEnhance;
		private Button cmdApply;
		private int nBlink = 0;
		// Set once the first setting is shown; from then on every change is written to the host.
		private bool isLive = false;
		private bool isFilling = false;
		private DecimalToFormatToDecimal d25 = new DecimalToFormatToDecimal(25, 23);
		private DecimalToFormatToDecimal d5 = new DecimalToFormatToDecimal(5, 23);

		public CLeftPanel(CMainFrame frame)
		{
			CFrame = frame;
			AddLabel(this, "Template", 5, 5);
			CmbTemplate = new ComboBox();
			CmbTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
			CmbTemplate.SetBounds(5, 22, 140, 21);
			CmbTemplate.SelectedIndexChanged += new EventHandler(CmbTemplate_SelectedIndexChanged);
			Controls.Add(CmbTemplate);

			GroupBox grpCurve = AddGroup("DRC curve (dB)", 80, 100);
			txtThreshold = AddField(grpCurve, "Threshold", 0);
			txtOffset = AddField(grpCurve, "Offset", 1);
			txtEndLevel = AddField(grpCurve, "Out at 20 dB", 2);
			GroupBox grpTime = AddGroup("Time constants (ms)", 185, 125);
			txtEnergy = AddField(grpTime, "Energy", 0);
			txtAttack = AddField(grpTime, "Attack", 1);
			txtDecay = AddField(grpTime, "Decay", 2);
			txtEnhance = AddField(grpTime, "Enh. energy", 3);

			cmdApply = AddButton(this, "&Apply", 5, 315, 140, new EventHandler(cmdApply_Click));
			button1 = AddButton(this, "", 5, 345, 30, null);
			button1.Height = 30;
			button1.Paint += new PaintEventHandler(button1_Paint);
			cmdHelp = AddButton(this, "Saturation &Help", 40, 348, 105, new EventHandler(cmdHelp_Click));
			cmdHelp.Enabled = false;

			timer = new System.Windows.Forms.Timer();
			timer.Interval = 500;
			timer.Tick += new EventHandler(timer_Tick);
		}

		private static void AddLabel(Control parent, string text, int x, int y)
		{
			Label lbl = new Label();
			lbl.Text = text;
			lbl.SetBounds(x, y, 75, 16);
			parent.Controls.Add(lbl);
		}

		private static Button AddButton(Control parent, string text, int x, int y, int width, EventHandler click)
		{
			Button cmd = new Button();
			cmd.Text = text;
			cmd.SetBounds(x, y, width, 23);
			if(click != null) cmd.Click += click;
			parent.Controls.Add(cmd);
			return cmd;
		}

		private GroupBox AddGroup(string text, int y, int height)
		{
			GroupBox grp = new GroupBox();
			grp.Text = text;
			grp.SetBounds(5, y, 140, height);
			Controls.Add(grp);
			return grp;
		}

		/// <summary>A labelled text box in row nRow of a group; Enter applies the fields.</summary>
		private TextBox AddField(GroupBox grp, string text, int nRow)
		{
			AddLabel(grp, text, 5, 20 + nRow * 25);
			TextBox txt = new TextBox();
			txt.SetBounds(80, 17 + nRow * 25, 55, 20);
			txt.KeyDown += new KeyEventHandler(txt_KeyDown);
			grp.Controls.Add(txt);
			return txt;
		}

		private string PresetDir
		{
			get { return Path.Combine(Path.Combine(CFrame.baseDir, "ComponentCache"), CFrame.szUnZipFolderName.Trim('\\')); }
		}

		private static string Text1(double d)
		{
			return d.ToString("0.###", CultureInfo.InvariantCulture);
		}

		private static double Parse(string s)
		{
			return double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		/// <summary>One-pole coefficient of a time constant in ms, and back.</summary>
		private static double AlphaFromMs(double ms)
		{
			return 1 - Math.Exp(-1.0 / (SampleRate * ms / 1000.0));
		}

		private static double MsFromAlpha(double alpha)
		{
			return -1000.0 / (SampleRate * Math.Log(1 - alpha));
		}

		/// <summary>
		/// The property text of a value as the device word holds it: the value goes through the
		/// 25.23 or 5.23 hex word and back.
		/// </summary>
		private static string Fixed(DecimalToFormatToDecimal d, double value)
		{
			return d.FromHexToDecimal(d.FromDecimalTo25Or5_23HexString(value)).ToString("0.#########", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Copies the curve points of the right panel into the fields. nFromTemplate 0 means the
		/// curve was edited by hand: the setting becomes "User Defined" and, once the panel is
		/// live, is applied and written at once.
		/// </summary>
		public void fillLeftPanelDlg1(int nFromTemplate)
		{
			ptTexStX = PanelRight.controlPoint1StartBoundary.X;
			ptTexStY = PanelRight.controlPoint1StartBoundary.Y;
			ptTexThr1X = PanelRight.controlPoint1Location.X;
			ptTexThr1Y = PanelRight.controlPoint1Location.Y;
			ptTexEndX = PanelRight.controlPoint2EndBoundary.X;
			ptTexEndY = PanelRight.controlPoint2EndBoundary.Y;
			txtThreshold.Text = ptTexThr1X.ToString();
			txtOffset.Text = (ptTexThr1Y - ptTexThr1X).ToString();
			txtEndLevel.Text = ptTexEndY.ToString();
			if(nFromTemplate == 0 && isLive)
			{
				userTemplate = "User Defined";
				CalulateAndvalidateDataFromControls();
			}
		}

		/// <summary>
		/// Reads the component's DRC properties into the fields. Returns 1 when a complete
		/// setting was read, 0 when the component has none (then a preset is loaded instead).
		/// </summary>
		public int LoadInitiallyFromJALTETRO()
		{
			IPropertyAccess pa = CFrame.propAccess;
			string comp = CFrame.componentName;
			if(CMainFrame.isRegister != 1 || pa == null || !pa.HasProperty(comp, "T1_input"))
				return 0;
			try
			{
				// Read as the PFC reads them: decimal or "0x" raw text, in 25.23 and 5.23.
				double dThr = new CalteZa.Common.DapLongFixed(pa.GetPropertyValue(comp, "T1_input")).ToDouble();
				double dOff = new CalteZa.Common.DapLongFixed(pa.GetPropertyValue(comp, "O1_input")).ToDouble();
				double dK = new CalteZa.Common.DapShortFixed(pa.GetPropertyValue(comp, "k1")).ToDouble();
				double ae = new CalteZa.Common.DapShortFixed(pa.GetPropertyValue(comp, "ae")).ToDouble();
				double aa = new CalteZa.Common.DapShortFixed(pa.GetPropertyValue(comp, "aa")).ToDouble();
				double ad = new CalteZa.Common.DapShortFixed(pa.GetPropertyValue(comp, "ad")).ToDouble();
				// A coefficient outside (0, 1) has no time constant: the setting is not usable.
				if(ae <= 0 || ae >= 1 || aa <= 0 || aa >= 1 || ad <= 0 || ad >= 1)
					return 0;
				double eae = ae;
				if(pa.HasProperty(comp, "eae"))
				{
					eae = new CalteZa.Common.DapShortFixed(pa.GetPropertyValue(comp, "eae")).ToDouble();
					if(eae <= 0 || eae >= 1) eae = ae;
				}
				SetFields(dThr, dOff, dK, MsFromAlpha(ae), MsFromAlpha(aa), MsFromAlpha(ad), MsFromAlpha(eae));
			}
			catch(FormatException)
			{
				return 0;
			}
			userTemplate = "Current Settings";
			return 1;
		}

		private void SetFields(double dThr, double dOff, double dK, double msEnergy, double msAttack, double msDecay, double msEnhance)
		{
			int nEndX = PanelRight.controlPoint2EndBoundary.X;
			txtThreshold.Text = Text1(Math.Round(dThr));
			txtOffset.Text = Text1(Math.Round(dOff));
			txtEndLevel.Text = Text1(Math.Round(nEndX + dOff + dK * (nEndX - dThr)));
			txtEnergy.Text = Text1(msEnergy);
			txtAttack.Text = Text1(msAttack);
			txtDecay.Text = Text1(msDecay);
			txtEnhance.Text = Text1(msEnhance);
		}

		/// <summary>
		/// Loads a .DRC preset (an XML SavedState). Returns 1 when loaded, 0 when the file does
		/// not exist.
		/// </summary>
		public int LoadInitiallyFromFile(string strPath, string strName)
		{
			if(!File.Exists(strPath))
				return 0;
			SavedState st;
			using(StreamReader reader = new StreamReader(strPath))
				st = (SavedState)new XmlSerializer(typeof(SavedState)).Deserialize(reader);
			SetFields(d25.FromHexToDecimal(st.wrThresh1File), d25.FromHexToDecimal(st.wrOffset1File),
				d5.FromHexToDecimal(st.wrregion1File), Parse(st.wrenergy), Parse(st.wrattack),
				Parse(st.wrdecay), Parse(st.wrenhance_energy));
			userTemplate = Path.GetFileNameWithoutExtension(strName);
			isFilling = true;
			CmbTemplate.SelectedItem = userTemplate;
			isFilling = false;
			return 1;
		}

		/// <summary>
		/// Checks the fields, moves the curve to them, and writes the setting to the component.
		/// On a bad value it says so and puts the curve's values back into the fields.
		/// </summary>
		public void CalulateAndvalidateDataFromControls()
		{
			double dThr, dOff, dEnd, msEnergy, msAttack, msDecay, msEnhance;
			int nEndX = PanelRight.controlPoint2EndBoundary.X;
			try
			{
				dThr = Math.Round(Parse(txtThreshold.Text));
				dOff = Math.Round(Parse(txtOffset.Text));
				dEnd = Math.Round(Parse(txtEndLevel.Text));
				msEnergy = Parse(txtEnergy.Text);
				msAttack = Parse(txtAttack.Text);
				msDecay = Parse(txtDecay.Text);
				msEnhance = Parse(txtEnhance.Text);
				if(dThr <= -140 || dThr >= nEndX || dThr + dOff < -140 || dThr + dOff > 20 || dEnd < -140 || dEnd > 20)
					throw new FormatException("The threshold must lie inside the graph, left of the end point.");
				if(msEnergy <= 0 || msAttack <= 0 || msDecay <= 0 || msEnhance <= 0)
					throw new FormatException("Time constants must be greater than 0 ms.");
			}
			catch(FormatException ex)
			{
				MessageBox.Show("Invalid value entered.\n" + ex.Message, "DRC-GUI");
				fillLeftPanelDlg1(1);
				return;
			}

			PanelRight.controlPoint1Location = new Point((int)dThr, (int)(dThr + dOff));
			PanelRight.controlPoint1StartBoundary = new Point(-140, (int)Math.Max(-140, Math.Min(20, -140 + dOff)));
			PanelRight.controlPoint2EndBoundary = new Point(nEndX, (int)dEnd);
			PanelRight.ReInitGraph(0, 0);
			PanelRight.Invalidate();
			fillLeftPanelDlg1(1);

			double dK = (dEnd - (dThr + dOff)) / (nEndX - dThr) - 1;
			string[] names = { "T1_input", "O1_input", "k1", "ae", "1_ae", "aa", "1_aa", "ad", "1_ad", "eae", "1_eae" };
			double ae = AlphaFromMs(msEnergy), aa = AlphaFromMs(msAttack), ad = AlphaFromMs(msDecay), eae = AlphaFromMs(msEnhance);
			string[] values = { Fixed(d25, dThr), Fixed(d25, dOff), Fixed(d5, dK), Fixed(d5, ae), Fixed(d5, 1 - ae),
				Fixed(d5, aa), Fixed(d5, 1 - aa), Fixed(d5, ad), Fixed(d5, 1 - ad), Fixed(d5, eae), Fixed(d5, 1 - eae) };
			WriteToJALTETRO(names, values);
			CFrame.Text = strTitle + userTemplate;
			isLive = true;
		}

		/// <summary>
		/// Sets the values on the component in one update. eae/1_eae go only to a component that
		/// has them (the second DRC).
		/// </summary>
		private void WriteToJALTETRO(string[] names, string[] values)
		{
			IPropertyAccess pa = CFrame.propAccess;
			string comp = CFrame.componentName;
			if(pa == null)
				return;
			bool hasEnhanced = pa.HasProperty(comp, "eae");
			pa.BeginUpdate();
			for(int i = 0; i < names.Length; i++)
				if(hasEnhanced || !names[i].EndsWith("eae"))
					pa.SetPropertyValue(comp, names[i], values[i]);
			pa.EndUpdate(comp);
		}

		private void CmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(isFilling || CmbTemplate.SelectedItem == null)
				return;
			string strName = CmbTemplate.SelectedItem.ToString();
			string strPath = Path.Combine(PresetDir, strName + ".DRC");
			if(strName == "Browse")
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "DRC templates (*.DRC)|*.DRC";
				if(Directory.Exists(PresetDir)) dlg.InitialDirectory = PresetDir;
				if(dlg.ShowDialog(CFrame) != DialogResult.OK)
					return;
				strPath = dlg.FileName;
				strName = Path.GetFileName(strPath);
			}
			if(LoadInitiallyFromFile(strPath, strName) == 1)
				CalulateAndvalidateDataFromControls();
			else
				MessageBox.Show("Template file " + strPath + " not found.", "DRC-GUI");
		}

		private void cmdApply_Click(object sender, EventArgs e)
		{
			userTemplate = "User Defined";
			CalulateAndvalidateDataFromControls();
		}

		private void txt_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter)
				cmdApply_Click(sender, e);
		}

		private void cmdHelp_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Saturation has occurred: part of the DRC curve lies above the saturation line "
				+ "(output = input + 24 dB), marked red on the graph.\nLower the offset or the threshold, or "
				+ "the output at 20 dB, until the lamp turns green.", "DRC-GUI");
		}

		/// <summary>While saturated, the lamp alternates red and green on each tick.</summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			nBlink ^= 1;
			button1.Invalidate();
		}

		private void button1_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rc = button1.ClientRectangle;
			rc.Inflate(-3, -3);
			PanelRight.DrawBall(e.Graphics, rc, nGreenRed == 1 ? 1 : nBlink);
		}
	}
}
