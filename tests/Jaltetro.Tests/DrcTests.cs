using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalteZa.Jaltetro;
using NUnit.Framework;

namespace Jaltetro.Tests
{
    /// <summary>
    /// The DRC (006, DRCGUI.dll) and MDRC (025, MDRCGUI.dll) popups, opened the way the host's
    /// JaltetroDiagram.OpenPopUpGui opens them, against a recording property access.
    /// </summary>
    [TestFixture]
    public class DrcTests
    {
        private class RecordingPropertyAccess : IPropertyAccess
        {
            public Dictionary<string, string> Values = new Dictionary<string, string>();
            public List<string> Sets = new List<string>();
            public string GetPropertyValue(string c, string p) { return Values[c + "." + p]; }
            public void SetPropertyValue(string c, string p, string v) { Values[c + "." + p] = v; Sets.Add(p + "=" + v); }
            public int GetEnumValue(string c, string p) { return 0; }
            public bool HasProperty(string c, string p) { return Values.ContainsKey(c + "." + p); }
            public void BeginUpdate() { }
            public void EndUpdate() { }
            public void EndUpdate(string c) { Sets.Add("EndUpdate(" + c + ")"); }
        }

        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly string Bin = Path.GetDirectoryName(typeof(DrcTests).Assembly.Location);

        private static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        private static void Pump(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        /// <summary>JaltetroDiagram.cs OpenPopUpGui: every IPopUp type, Register, ShowPopUp.</summary>
        private static List<IPopUp> Open(string dll, string comp, IPropertyAccess pa)
        {
            Assembly asm = Assembly.LoadFrom(dll);
            List<IPopUp> popups = new List<IPopUp>();
            foreach (Type t in asm.GetTypes())
                if (t.GetInterface("IPopUp") != null)
                {
                    IPopUp popup = asm.CreateInstance(t.FullName) as IPopUp;
                    popup.Register(comp, pa, null);
                    popup.ShowPopUp();
                    popups.Add(popup);
                }
            return popups;
        }

        /// <summary>The DRC DLL in a ComponentCache/DRC folder with the shipped .DRC presets.</summary>
        private static string DrcDll()
        {
            string dir = Path.Combine(Path.Combine(Path.GetTempPath(), "drctest"), Path.Combine("ComponentCache", "DRC"));
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Bin, "DRCGUI.dll"), Path.Combine(dir, "DRCGUI.dll"), true);
            foreach (string f in Directory.GetFiles(Path.Combine(Bin, "../006_DRCGUI/Presets"), "*.DRC"))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
            return Path.Combine(dir, "DRCGUI.dll");
        }

        private static RecordingPropertyAccess DrcComponent()
        {
            RecordingPropertyAccess pa = new RecordingPropertyAccess();
            foreach (string p in new[] { "T1_input", "O1_input", "k1", "ae", "1_ae", "aa", "1_aa", "ad", "1_ad" })
                pa.Values["DRC1." + p] = "0";
            return pa;
        }

        private static Point Pixel(object panel, Point graph)
        {
            object cnv = Field(panel, "cnv");
            object[] a = { graph };
            cnv.GetType().GetMethod("TexasToIndiaWithZoom", new[] { typeof(Point).MakeByRefType() }).Invoke(cnv, a);
            return (Point)a[0];
        }

        private static void Mouse(object panel, string what, Point p)
        {
            typeof(Control).GetMethod("On" + what, All).Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
            Pump(50);
        }

        [Test]
        public void Drc_ChoosePresetThenDragThreshold_WritesTheCurveToTheComponent()
        {
            RecordingPropertyAccess pa = DrcComponent();
            IPopUp popup = Open(DrcDll(), "DRC1", pa).Single();
            Form frame = (Form)Field(popup, "frmMain");
            try
            {
                Pump(300);
                SplitContainer split = (SplitContainer)frame.Controls[0];
                object right = split.Panel2.Controls[0];
                // No usable setting on the component: the Easy Listening preset is loaded and written.
                Assert.AreEqual("-50", pa.Values["DRC1.T1_input"]);

                pa.Sets.Clear();
                ((ComboBox)Field(split.Panel1.Controls[0], "CmbTemplate")).SelectedItem = "Midnight Mode";
                Assert.AreEqual("-60", pa.Values["DRC1.T1_input"]);
                Assert.AreEqual("12", pa.Values["DRC1.O1_input"]);
                Assert.AreEqual("-0.774999976", pa.Values["DRC1.k1"]);   // (-30 - -48) / (20 - -60) - 1 in 5.23
                Assert.AreEqual("0.004157901", pa.Values["DRC1.aa"]);    // 1 - exp(-1 / (48000 * 5 ms))
                Assert.AreEqual("EndUpdate(DRC1)", pa.Sets.Last());

                // Drag the threshold handle from (-60, -48) to (-45, -43).
                Point from = Pixel(right, new Point(-60, -48)), to = Pixel(right, new Point(-45, -43));
                Mouse(right, "MouseDown", from);
                Mouse(right, "MouseMove", to);
                Mouse(right, "MouseUp", to);
                Assert.AreEqual("-45", pa.Values["DRC1.T1_input"]);
                Assert.AreEqual("2", pa.Values["DRC1.O1_input"]);
                Assert.AreEqual("-0.799999952", pa.Values["DRC1.k1"]);
            }
            finally
            {
                frame.Close();
                Pump(300);
            }
        }

        [Test]
        public void Drc_Open_ReadsTheComponentsSettingInsteadOfThePreset()
        {
            RecordingPropertyAccess pa = DrcComponent();
            pa.Values["DRC1.T1_input"] = "-30";
            pa.Values["DRC1.O1_input"] = "4";
            pa.Values["DRC1.k1"] = "-0.5";
            pa.Values["DRC1.ae"] = pa.Values["DRC1.aa"] = "0.004157782";
            pa.Values["DRC1.ad"] = "0.000103951";
            IPopUp popup = Open(DrcDll(), "DRC1", pa).Single();
            Form frame = (Form)Field(popup, "frmMain");
            try
            {
                Pump(300);
                object right = ((SplitContainer)frame.Controls[0]).Panel2.Controls[0];
                Assert.AreEqual(new Point(-30, -26), Field(right, "controlPoint1Location"));
                Assert.AreEqual(new Point(20, -1), Field(right, "controlPoint2EndBoundary"));   // 20 + 4 - 0.5 * 50
                Assert.AreEqual("-30", pa.Values["DRC1.T1_input"]);
                StringAssert.EndsWith("Current Settings", frame.Text);
            }
            finally
            {
                frame.Close();
                Pump(300);
            }
        }

        private static RecordingPropertyAccess MdrcComponent(string comp, string band)
        {
            RecordingPropertyAccess pa = new RecordingPropertyAccess();
            string[] names = { "Threshold", "SofteningFilter", "Attack", "Release", "RateSliders", "I2CAddress1", "I2CAddress2", "I2CAddress3", "ReleaseThreshold", "SofteningFilterLower" };
            string[] values = { "3145728", "1000", "2000", "-300", "On", "64", "65", "66", "0", "0" };
            for (int i = 0; i < names.Length; i++)
                pa.Values[comp + "." + names[i]] = values[i];
            pa.Values["Model.DRCBand"] = band;
            pa.Values["Model.CurrentDevice"] = "TAS5711";
            return pa;
        }

        /// <summary>Runs act on the first open form other than those open now, then closes it.</summary>
        private static Timer OnDialog(Action<Form> act)
        {
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            Timer t = new Timer();
            t.Interval = 500;
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !before.Contains(x));
                if (f == null) return;
                t.Stop();
                act(f);
                f.Close();
            };
            t.Start();
            return t;
        }

        [Test]
        public void Mdrc_ThresholdAndReleaseSliders_WriteTheRegisterWords()
        {
            RecordingPropertyAccess pa = MdrcComponent("UPPERBAND", "TwoBandDRC");
            string opened = null;
            OnDialog(f =>
            {
                opened = f.GetType().Name;
                TrackBar threshold = (TrackBar)f.Controls.Find("trackThreshold", true)[0];
                threshold.Value = 0x40;
                typeof(Control).GetMethod("OnMouseUp", All).Invoke(threshold, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                TrackBar release = (TrackBar)f.Controls.Find("timeSliderReleaseRate", true)[0];
                release.Value = 16;
                typeof(Control).GetMethod("OnMouseUp", All).Invoke(release, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            });
            Open(Path.Combine(Bin, "MDRCGUI.dll"), "UPPERBAND", pa);
            Assert.AreEqual("frmMDRCSlider", opened);
            Assert.AreEqual("0x00400000", pa.Values["UPPERBAND.Threshold"]);
            Assert.AreEqual("0x003FFFFF", pa.Values["UPPERBAND.ReleaseThreshold"]);
            Assert.AreEqual("0xFFFFFFF0", pa.Values["UPPERBAND.Release"]);
        }

        [Test]
        public void Mdrc_LowerBandUnderOneBandDrc_ShowsTheNoticeInsteadOfTheForm()
        {
            RecordingPropertyAccess pa = MdrcComponent("LOWERBAND", "OneBandDRC");
            string shown = null;
            OnDialog(f => shown = f.Text);
            Open(Path.Combine(Bin, "MDRCGUI.dll"), "LOWERBAND", pa);
            Assert.AreEqual("Notification", shown);
            Assert.IsEmpty(pa.Sets);
        }
    }
}
