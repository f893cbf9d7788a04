/*
 * Tests that drive the main window the way its menus and dialogs would, by calling its non-public
 * click handlers through reflection, then check what reached the board through the lines UsbHid
 * appends to the EVM_LOG file, along with files the program writes and the text of its output
 * window. Each test gets a fresh window and a temporary folder holding the log from SetUp, and
 * TearDown undoes both. Modal and non-modal dialogs are worked from a WinForms timer (OnDialogs)
 * that is started before the click that opens them, because the click itself does not return until
 * a modal dialog is closed. The fixture runs in an STA apartment because WinForms needs one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>Menu jobs of the main window that end in a dialog or on the board stand-in (read from its EVM_LOG).</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class BoardTests
    {
        /// <summary>
        /// Finds both public and non-public instance members, so the form's private handlers and
        /// dialog fields can be reached by name.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// One folder shared by every test; Stop deletes it with everything in it, the log
        /// included.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "BoardTests");
        private string log;
        private MainForm form;

        /// <summary>
        /// The log path is put in EVM_LOG before the window starts, so every board write from then
        /// on adds a line to it. UsbHid reads the variable again on each write.
        /// </summary>
        [SetUp]
        public void Start()
        {
            Directory.CreateDirectory(dir);
            log = Path.Combine(dir, "evm.log");
            Environment.SetEnvironmentVariable("EVM_LOG", log);
            form = MainWindow.Start();
        }

        [TearDown]
        public void Stop()
        {
            // Cleared first so that whatever the window writes while shutting down is not logged
            // into a folder that is about to be deleted.
            Environment.SetEnvironmentVariable("EVM_LOG", null);
            // Run mode is left before the window stops, because some tests end while still in it.
            if (form.CurrentRunEditMode == MainForm.RunEditModeType.RunMode)
                form.SetEditMode();
            MainWindow.Stop(form);
            // The list is static, so it is emptied here to keep one test's loaded devices out of
            // the next test.
            JaltetroConstants.allLoadedDeviceGUIs.Clear();
            Directory.Delete(dir, true);
        }

        private void Click(string handler, object sender = null)
        {
            // The handler is called with the usual (sender, EventArgs) pair, and the form is the
            // sender unless a menu item is passed in.
            typeof(MainForm).GetMethod(handler, Any).Invoke(form, new object[] { sender ?? form, EventArgs.Empty });
        }

        private string[] Log()
        {
            // A missing log yields no lines. Tests delete the log to start counting again, and any
            // later write creates it anew.
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        /// <summary>Devices > TAS571x EVM > the device's EVM (TAS5715 unless named).</summary>
        private void OpenDevice(string device = "TAS5715")
        {
            BarItem item = new BarItem();
            // The flow file is device + ".pfw", so passing a path without its extension, as the
            // broken-flow test does, opens <dir>/broken.pfw.
            item.ID = "TAS571x EVM|1|" + device + ".pfw|" + device + " EVM|" + device;
            Click("barItem_Format_Click", item);
        }

        /// <summary>An empty process flow saved in the test folder.</summary>
        private string NewSavedFlow()
        {
            Click("biFileNew_Click");
            string pfw = Path.Combine(dir, "flow.pfw");
            // Saved inside the test folder, so files derived from its name, such as the .image
            // file for a download, sit next to it and are deleted in Stop.
            form.ActiveDiagramForm.SaveAsFile(pfw);
            return pfw;
        }

        /// <summary>The data of each write to the register, in order.</summary>
        private string[] Writes(string reg)
        {
            // Only register lines contain " reg=". With "0x05" the pattern " reg=0x05 " skips
            // EEPROM lines and registers like 0x050, and data= is followed by the space-separated
            // bytes.
            return Log().Where(l => l.Contains(" reg=" + reg + " ")).Select(l => l.Substring(l.IndexOf("data=") + 5)).ToArray();
        }

        /// <summary>Sets the symbol's property as the property grid does.</summary>
        private void Set(string symbol, string property, string value)
        {
            object sym = form.ActiveDiagram.Model.Nodes.GetNodeByName(symbol);
            // Setting the value through its PropertyDescriptor runs the same path as an edit in
            // the property grid, which in run mode sends the change to the board.
            TypeDescriptor.GetProperties(sym)[property].SetValue(sym, value);
        }

        [Test]
        public void RunFiresEveryPfcThenEachGridEditReachesTheBoardUntilEditMode()
        {
            OpenDevice();
            Click("barItemRun_Click");
            Assert.AreEqual(MainForm.RunEditModeType.RunMode, form.CurrentRunEditMode);
            // Log lines are joined with "\n", so the pattern can match any one of them, wherever
            // it falls.
            StringAssert.Contains("reg=0x25 len=4 data=00 01 23 00", string.Join("\n", Log()), "OutMux fired on entering run mode");

            JaltetroSymbol master = null;
            foreach (object node in form.ActiveDiagram.Model.Nodes)
                if (node is JaltetroSymbol && ((JaltetroSymbol)node).InstanceId == "Master")
                    master = (JaltetroSymbol)node;
            PropertyDescriptor volume = TypeDescriptor.GetProperties(master)["Volume"];
            volume.SetValue(master, "-10");
            // The last log line has to be the volume write, so the change produces no other write
            // after it.
            StringAssert.EndsWith("reg=0x0C len=1 data=44", Log()[Log().Length - 1], "-10 dB on the TAS5715");

            // The second Run click toggles back to edit mode.
            Click("barItemRun_Click");
            Assert.AreEqual(MainForm.RunEditModeType.EditMode, form.CurrentRunEditMode);
            // Counting lines before the edit shows that the edit adds none at all in edit mode.
            int lines = Log().Length;
            volume.SetValue(master, "-20");
            Assert.AreEqual(lines, Log().Length, "edit mode writes nothing");
        }

        [Test]
        public void TheFrameworksOutputSwitchesLeaveShutdownAndUnmute()
        {
            OpenDevice();
            Click("barItemRun_Click");
            // The headphone init and the way out of shutdown: the shutdown bit 0x40 is cleared first.
            Assert.AreEqual("40 00 00 00 10 10 40 00 00 00 10 10", string.Join(" ", Writes("0x05")));
            // Deleting the log here limits the next Writes call to the lines that this one
            // property change produces.
            File.Delete(log);
            Set("TAS57xxEVM", "HP_Init_Shutdown_AUDIO", "1");
            // Single() fails if the change writes register 0x05 more than once, or not at all.
            Assert.AreEqual("11", Writes("0x05").Single(), "the init bit set, the other bits of 0x05 kept");
            // Two bands under a model without two-band DRC: no compression word of the output switches fits.
            Set("TAS57xxEVM", "DRCBand", "2");
            foreach (string output in new[] { "1", "0" })   // speaker, then headphone
            {
                // Cleared for each output, so the checks that follow see only the writes of that
                // output switch.
                File.Delete(log);
                Set("TAS57xxEVM", "PWM_OUT_AUDIO", output);
                Assert.AreEqual("00 00 00 00", Writes("0x46").Single(), "output " + output);
                // Register 0x07 may be written several times, so only its final value is checked.
                Assert.AreEqual("00 C0", Writes("0x07").Last(), "output " + output + " ends unmuted, at 0 dB");
            }
            // The log holds only the writes of the last pass, the headphone one.
            Assert.AreEqual("40 00 01 03 13 13", string.Join(" ", Writes("0x05")), "headphone");
        }

        [Test]
        public void ADrcChangeWithCoefficientBankingWritesTheDrcWordsAfterTheLastBank()
        {
            OpenDevice("TAS5727");
            // Banking is turned on before Run, so the writes that entering run mode fires already
            // use it.
            form.ActiveDiagram.Model.CoefBanking = CalteZa.Common.Enums.CoefBankingType.Enabled;
            Click("barItemRun_Click");
            File.Delete(log);
            Set("DRC1", "ae", "0.5");
            // Three writes of 0x3A after a single property change: one for each bank.
            Assert.AreEqual(3, Writes("0x3A").Length, "one pass a bank");
            StringAssert.EndsWith("reg=0x40 len=4 data=F1 00 00 00\nW dev=0x36 reg=0x41 len=4 data=FF C0 00 00\nW dev=0x36 reg=0x42 len=4 data=00 00 00 00\nW dev=0x36 reg=0x46 len=4 data=00 00 00 03", string.Join("\n", Log()));
        }

        [Test]
        public void TheTwoGainsOfMix51AreWrittenWithAZeroThirdWord()
        {
            // The TAS5719 flow, with its mixers named as a flow with those two registers names them.
            string pfw = Path.Combine(dir, "mix51.pfw");
            // The shipped TAS5719 flow is copied with two symbols renamed, then opened in place of
            // the device menu entry.
            File.WriteAllText(pfw, File.ReadAllText(Path.Combine(MainForm.jaltetroDir, "TAS5719.pfw")).Replace("Mix53_1_0", "Mix51_1_0").Replace("Mix53_3_2", "Mix54"));
            // OpenDiagram is not public and takes the path as its only argument.
            form.GetType().GetMethod("OpenDiagram", Any).Invoke(form, new object[] { pfw });
            Click("barItemRun_Click");
            Set("Mix54", "Mixer_1", "0.5");
            // 0.5 in 5.23 format is 0.5 × 2^23 = 0x400000, which is written as 00 40 00 00 in the
            // second of the four words.
            StringAssert.EndsWith("reg=0x54 len=16 data=00 00 00 00 00 00 00 00 00 40 00 00 00 80 00 00", Log().Last());
            Set("Mix51_1_0", "Mixer_0", "0.25");
            // 0.25 × 2^23 = 0x200000, written as 00 20 00 00 in the second of the three words.
            StringAssert.EndsWith("reg=0x51 len=12 data=00 00 00 00 00 20 00 00 00 00 00 00", Log().Last());
        }

        [Test]
        public void ADeviceFlowThatFailsToLoadIsNamedAndLeavesNoDeviceWindow()
        {
            // The XML stops after its opening tags, so the flow cannot be read.
            File.WriteAllText(Path.Combine(dir, "broken.pfw"), "<process_flow><symbols>");
            OpenDevice(Path.Combine(dir, "broken"));
            StringAssert.Contains(Path.Combine(dir, "broken.pfw") + ": There was an error reading", form.OutputWindow.Text);
            Assert.AreEqual(0, form.MdiChildren.Length);
            // The device list has to be empty again after the failure, otherwise the same device
            // could not be opened a second time.
            Assert.IsEmpty(JaltetroConstants.allLoadedDeviceGUIs, "so it can be loaded again");
        }

        /// <summary>Hands each dialog the next clicks open, newest first, to the next step, one a tick.</summary>
        private void OnDialogs(params Action<Form>[] steps)
        {
            // A Forms timer ticks on the UI thread, so it runs even while a modal dialog's message
            // loop is blocking the click that opened it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            Form last = null;
            int step = 0;
            timer.Interval = 300;
            timer.Tick += delegate
            {
                Form f = null;
                // Application.OpenForms is in opening order, so the last visible form is the
                // newest one.
                foreach (Form open in Application.OpenForms)
                    if (open.Visible)
                        f = open;
                // The main window, or a dialog that has already been handed to a step, is skipped
                // until a new dialog shows up.
                if (f == form || f == last)
                    return;
                last = f;
                // The step is queued with BeginInvoke instead of being run inside the tick, so the
                // tick returns before the step's own clicks can open further dialogs.
                f.BeginInvoke(steps[step++], f);
                // The timer keeps ticking until every step has been given a dialog, and only then
                // disposes itself.
                if (step == steps.Length)
                    timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>Types text (unless null) into the dialog's editable box and presses the button of that caption.</summary>
        private static void Press(Form f, string text, string button)
        {
            // With text set, it goes into every editable TextBox and every plain ComboBox with an
            // editable drop-down, such as the file-name box of a file dialog.
            foreach (Control c in f.Controls)
                if (text != null && (c is TextBox && !((TextBox)c).ReadOnly || c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown))
                    c.Text = text;
            // Every button whose caption matches exactly is clicked.
            foreach (Control c in f.Controls)
                if (c is Button && c.Text == button)
                    ((Button)c).PerformClick();
        }

        /// <summary>Opens the symbol's popup as a double-click does; act works its dialog, which is then closed.</summary>
        private void Popup(string symbol, Action<Form> act)
        {
            bool done = false;
            OnDialogs(f =>
            {
                // The dialog is closed and done is set even when act throws, so the wait loop
                // below does not run for its full length.
                try { act(f); }
                finally { f.Close(); done = true; }
            });
            JaltetroSymbol sym = (JaltetroSymbol)form.ActiveDiagram.Model.Nodes.Cast<object>().First(n => n is JaltetroSymbol && ((JaltetroSymbol)n).InstanceId == symbol);
            typeof(JaltetroDiagram).GetMethod("OpenPopUpGui", Any).Invoke(form.ActiveDiagram, new object[] { sym });
            // At most 100 × 50 ms, so the wait ends after about five seconds. DoEvents keeps the
            // UI thread pumping, so the timer can reach a non-modal editor.
            for (int i = 0; i < 100 && !done; i++)   // the DRC editor is not modal
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        private static T Field<T>(object o, string name)
        {
            // Looks up a field on the object's runtime type and reads it, which is how the tests
            // reach a dialog's private controls by name.
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        [Test]
        public void PopupAppliesReachTheBoardInRunMode()
        {
            // EQ 1 kHz +6 dB Q 1 at 48 kHz in 5.23: b0, b1, b2, a1, a2 (audio-EQ cookbook, worked out by hand).
            const string eq = "data=00 85 A0 41 FF 0D 66 21 00 6F 11 86 00 F2 99 DF FF 8B 4E 39";
            OpenDevice("TAS5713");
            Click("barItemRun_Click");
            Popup("BQ1", f =>
            {
                // Filter 2: the TAS5713 holds filter 1 (0x29) at pass-through while BassBoost is off.
                Field<CheckBox[]>(f, "chkFilterStatus")[1].Checked = true;
                Field<ComboBox[]>(f, "cboFilterType")[1].SelectedItem = "EQ";
                Field<TextBox[]>(f, "arrFcText")[1].Text = "1000";
                Field<TextBox[]>(f, "arrGainText")[1].Text = "6";
                Field<TextBox[]>(f, "arrQText")[1].Text = "1";
                Field<Button>(f, "btnBiQuadApply").PerformClick();
            });
            StringAssert.Contains("reg=0x2A len=20 " + eq, string.Join("\n", Log()), "BiQuad designer Apply");

            // The second click toggles back to edit mode, and Modified = false marks the TAS5713
            // flow as unchanged before the next device is opened.
            Click("barItemRun_Click");   // back to Edit mode; the TAS5713 flow closes unsaved
            form.ActiveDiagram.Model.Modified = false;
            OpenDevice();
            Click("barItemRun_Click");
            Popup("PEQ", f =>
            {
                Field<CheckBox[]>(f, "chkOn")[0].Checked = true;
                Field<TextBox[]>(f, "txtFc")[0].Text = "1000";
                Field<TextBox[]>(f, "txtGain")[0].Text = "6";
                Field<TextBox[]>(f, "txtQ")[0].Text = "1";
                Field<Button>(f, "btnApply").PerformClick();
            });
            StringAssert.Contains("reg=0x29 len=20 " + eq, string.Join("\n", Log()), "PEQ Apply");
            // The other enabled rates get their own coefficients (b0 at 32 and 96 kHz).
            PropertyAccess pa = form.ActiveDiagram.Model.PropertyAccess;
            // Values read from the flow's model, not from the log, which shows that coefficients
            // are kept for the 32 kHz and 96 kHz rates as well.
            Assert.AreEqual("1.0642898713", pa.GetPropertyValue("PEQ", "Inst1_B0:Rate32"));
            Assert.AreEqual("1.0225198963", pa.GetPropertyValue("PEQ", "Inst1_B0:Rate96"));
        }

        [Test]
        public void DrcPresetAndDragReachTheBoardInRunMode()
        {
            string title = null;
            OpenDevice("TAS5727");
            Click("barItemRun_Click");
            Popup("DRC1", f =>
            {
                title = f.Text;
                // The editor's first control is a split container: the preset combo box sits in
                // its left panel and the curve graph in its right.
                SplitContainer split = (SplitContainer)f.Controls[0];
                Field<ComboBox>(split.Panel1.Controls[0], "CmbTemplate").SelectedItem = "Midnight Mode";
                // Drag the threshold handle from (-60 dB, -48 dB) to (-45, -43).
                Control graph = split.Panel2.Controls[0];
                object cnv = Field<object>(graph, "cnv");
                string[] steps = { "OnMouseDown", "OnMouseMove", "OnMouseUp" };
                for (int i = 0; i < 3; i++)
                {
                    object[] at = { i == 0 ? new Point(-60, -48) : new Point(-45, -43) };
                    // The point is passed by reference, so reflection writes the converted screen
                    // position back into at[0], and the mouse event below reads it from there.
                    cnv.GetType().GetMethod("TexasToIndiaWithZoom", new[] { typeof(Point).MakeByRefType() }).Invoke(cnv, at);
                    // Mouse down at the first point, then move and release at the second, make up
                    // one drag.
                    typeof(Control).GetMethod(steps[i], Any).Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, ((Point)at[0]).X, ((Point)at[0]).Y, 0) });
                }
            });
            // The title is captured inside the dialog step, because the dialog has been closed by
            // the time the assertions run.
            StringAssert.EndsWith("Current Settings", title, "DRC1's stored curve is read, not a preset");
            // Midnight Mode: threshold -60 dB and offset 12 dB in 9.23, slope (-30 - -48) / (20 - -60) - 1 in 5.23.
            string written = string.Join("\n", Log());
            // Contains, not EndsWith: the preset's writes are followed in the log by the writes of
            // the drag.
            StringAssert.Contains("reg=0x40 len=4 data=E2 00 00 00\nW dev=0x36 reg=0x41 len=4 data=FF 9C CC CD\nW dev=0x36 reg=0x42 len=4 data=06 00 00 00\nW dev=0x36 reg=0x46 len=4 data=00 00 00 03", written);
            // The drag: threshold -45 dB, offset -43 - -45 = 2 dB, slope (-30 - -43) / (20 - -45) - 1 = -0.8.
            PropertyAccess pa = form.ActiveDiagram.Model.PropertyAccess;
            Assert.AreEqual("-45", pa.GetPropertyValue("DRC1", "T1_input"));
            // The slope is -0.8 after a round trip through the fixed-point format, so it is stored
            // as -0.799999952.
            Assert.AreEqual("-0.799999952", pa.GetPropertyValue("DRC1", "k1"));
            StringAssert.EndsWith("reg=0x40 len=4 data=E9 80 00 00\nW dev=0x36 reg=0x41 len=4 data=FF 99 99 9A\nW dev=0x36 reg=0x42 len=4 data=01 00 00 00\nW dev=0x36 reg=0x46 len=4 data=00 00 00 03", written);
        }

        [Test]
        public void MdrcThresholdSliderReachesTheBoardInRunMode()
        {
            OpenDevice();   // its COMMONBAND is the one MDRC band of the shipped flows
            Click("barItemRun_Click");
            string byKey = null;
            Popup("COMMONBAND", f =>
            {
                TrackBar threshold = Field<TrackBar>(f, "trackThreshold");
                // PageDown moves a track bar as the arrows do, and its release writes the value too.
                threshold.Value = 0x28;
                typeof(Control).GetMethod("OnKeyUp", Any).Invoke(threshold, new object[] { new KeyEventArgs(Keys.PageDown) });
                // Read inside the dialog, straight after the key release, before the mouse release
                // appends the next write.
                byKey = Log()[Log().Length - 1];
                threshold.Value = 0x30;
                typeof(Control).GetMethod("OnMouseUp", Any).Invoke(threshold, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            });
            StringAssert.EndsWith("reg=0x40 len=8 data=00 28 00 00 00 27 FF FF", byKey);
            // Threshold 0x00300000, release threshold one less, both at I2CAddress1 (0x40).
            Assert.AreEqual("3145727", form.ActiveDiagram.Model.PropertyAccess.GetPropertyValue("COMMONBAND", "ReleaseThreshold"));
            StringAssert.EndsWith("reg=0x40 len=8 data=00 30 00 00 00 2F FF FF", Log()[Log().Length - 1]);
        }

        [Test]
        public void AutoEqFiltersReachTheBoardInRunMode()
        {
            string oldCwd = Environment.CurrentDirectory, spk = Path.Combine(dir, "speaker.csv"), tgt = Path.Combine(dir, "target.csv"), filters = null;
            // A speaker 6 dB low around 1 kHz against a flat target: the first filter must boost.
            File.WriteAllLines(spk, new[] { "100, 0", "500, 0", "1000, -6", "2000, 0", "10000, 0" });
            File.WriteAllLines(tgt, new[] { "80, 0", "200, 0", "512, 0", "1280, 0", "3200, 0", "8000, 0", "20000, 0" });
            // amspkeq reads registeraddress.cfg from its current folder, so the working directory
            // has to hold that file while the optimiser runs.
            Environment.CurrentDirectory = MainForm.jaltetroDir;   // the optimiser amspkeq.exe runs from here, as in the start command
            try
            {
                OpenDevice("TAS5719");
                Click("barItemRun_Click");
                Popup("AutoEQ", f =>
                {
                    // Queued before the browse click opens the file dialog: the path is typed in
                    // and Open is pressed.
                    OnDialogs(d => Press(d, spk, "Open"));
                    Field<Button>(f, "browseSpekaerButton").PerformClick();
                    OnDialogs(d => Press(d, tgt, "Open"));
                    Field<Button>(f, "browseTargetButton").PerformClick();
                    Field<Button>(f, "drawButton").PerformClick();
                    filters = Field<TextBox>(f, "filtersTextBox").Text;
                    // Pressing OK on the dialog that the write click opens.
                    OnDialogs(d => Press(d, null, "OK"));
                    Field<Button>(f, "writeButton").PerformClick();
                });
            }
            finally
            {
                // Put back even if the popup fails, because the working directory is shared by the
                // whole process.
                Environment.CurrentDirectory = oldCwd;
            }
            // Each line is "0xNN " followed by 20 bytes, so characters 5 to 15 are the first word,
            // "00 80 00 00" for a B0 of 1.0. With the spaces removed and parsed as hex, a value
            // above 0x800000 means a boost.
            Assert.Greater(Convert.ToInt32(filters.Substring(5, 11).Replace(" ", ""), 16), 0x800000, "B0 of filter 1 above 1.0");
            // Each filter line of the optimiser ("0x29 <20 bytes>", up to 0x2F) reaches the board.
            string written = string.Join("\n", Log());
            // Trim removes the line ends left after splitting on '\n'. The first four characters
            // are the register and the rest is the byte data as the board log writes it.
            foreach (string line in filters.Trim().Split('\n'))
                StringAssert.Contains("reg=" + line.Substring(0, 4) + " len=20 data=" + line.Substring(5).Trim(), written);
        }

        [Test]
        public void I2CLoggingAndAChangedDeviceAddressShowInTheWrites()
        {
            string oldCwd = Environment.CurrentDirectory, i2c = Path.Combine(dir, "run.i2c");
            // The device address file is written in the current folder, so changing the address
            // here keeps that file inside the test folder.
            Environment.CurrentDirectory = dir;   // where the device address file is kept
            try
            {
                OnDialogs(f => Press(f, i2c, "Save"));
                Click("i2CLoggingBarItem_Click");
                // Four dialogs in turn: the new address 3A is typed in and Change pressed, then
                // Yes, then OK, then Close.
                OnDialogs(f => Press(f, "3A", "Change"), f => Press(f, null, "Yes"), f => Press(f, null, "OK"), f => Press(f, null, "Close"));
                Click("barItemChangeDeviceAddress_Click");
                OpenDevice();
                Click("barItemRun_Click");
                // After the change, the OutMux write of entering run mode goes to device 0x3A.
                StringAssert.Contains("W dev=0x3A reg=0x25 len=4 data=00 01 23 00", string.Join("\n", Log()));
                StringAssert.Contains("X25 00  01  23  00 ", File.ReadAllText(i2c));
                // Write SS Format while logging: its writes go to its own file, and logging goes on.
                OnDialogs(f => Press(f, Path.Combine(dir, "ss.cfg"), "Save"));
                Click("barItemWriteSSFormat_Click");
                Click("barItemRun_Click");
                // Splitting on the logged OutMux line gives one more piece than it has
                // occurrences, so exactly two are expected after the second Run click.
                Assert.AreEqual(2, File.ReadAllText(i2c).Split(new[] { "X25 00  01  23  00 " }, StringSplitOptions.None).Length - 1);
            }
            finally
            {
                // Logging is turned off only if it is still on, because the handler toggles it.
                if (CalteZa.Common.I2C.IsI2CLogging)
                    Click("i2CLoggingBarItem_Click");
                // Deleted while the working directory is still the test folder, since the path is
                // relative. Reloading afterwards drops the changed address before the next test.
                File.Delete("evm.address");
                CalteZa.Common.I2C.GetDeviceAddress(true);
                Environment.CurrentDirectory = oldCwd;
            }
        }

        [Test]
        public void DownloadWritesTheImageRecordsToTheEepromAndVerifies()
        {
            string pfw = NewSavedFlow();
            File.WriteAllText(Path.ChangeExtension(pfw, ".image"),
                ":020000040000FA\n:0401000012345678E7\n:10002000000102030405060708090A0B0C0D0E0F58\n:00000001FF\n");
            form.VerifyEPROM = true;
            Click("barItemDownloadCode_Click");
            string[] lines = Log();
            // The two EEPROM writes are the last two log lines, one for each data record, in file
            // order: 4 + 16 = 20 bytes.
            StringAssert.EndsWith("addr=0x0100 len=4 data=12 34 56 78", lines[lines.Length - 2]);
            StringAssert.EndsWith("addr=0x0020 len=16 data=00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F", lines[lines.Length - 1]);
            StringAssert.Contains("20 bytes written and verified", form.OutputWindow.Text);

            // The same record with checksum E8 instead of E7, so the checksum check rejects it.
            File.WriteAllText(Path.ChangeExtension(pfw, ".image"), ":0401000012345678E8\n");
            Click("barItemDownloadCode_Click");
            StringAssert.Contains("Download failed: line 1: bad record length or checksum", form.OutputWindow.Text);

            File.Delete(Path.ChangeExtension(pfw, ".image"));
            Click("barItemDownloadCode_Click");
            StringAssert.Contains("Download: no image file " + Path.ChangeExtension(pfw, ".image"), form.OutputWindow.Text);
            // Neither the bad image nor the missing one adds a line to the board log.
            Assert.AreEqual(lines.Length, Log().Length);
        }

        [Test]
        public void WriteSSFormatWritesTheFlowsPfcWritesInFourByteWords()
        {
            string cfg = Path.Combine(dir, "ss.cfg");
            OpenDevice();
            OnDialogs(f => Press(f, cfg, "Save"));
            Click("barItemWriteSSFormat_Click");
            string[] lines = File.ReadAllLines(cfg);
            // The 20 bytes of biquad 0x29 are five words: one after its register, four after 0xFE.
            int biquad = Array.IndexOf(lines, "Addr 0x29 Data 0x00800000");
            // Lines biquad+1 to biquad+4 carry the remaining four words under address 0xFE, and
            // the next biquad, 0x2A, follows straight after.
            Assert.AreEqual("Addr 0xFE Data 0x00000000", lines[biquad + 4]);
            Assert.AreEqual("Addr 0x2A Data 0x00800000", lines[biquad + 5]);
            Assert.AreEqual("Addr 0x25 Data 0x00012300", lines[lines.Length - 1], "the OutMux's last write");
            Assert.IsEmpty(Log(), "the writes go to the file, not to the board");
        }

        [Test]
        public void SSFormatKeepsTheBytesAfterTheLastWordAndNoLineOfAFailedRun()
        {
            // ProcessFileSSFormat is static and is called with the device name, a reader of the
            // logged writes, the output path and two false flags.
            MethodInfo process = typeof(MainForm).Assembly.GetType("CalteZa.Jaltetro.PostProcess").GetMethod("ProcessFileSSFormat");
            string cfg = Path.Combine(dir, "ss.cfg");
            // The target is a folder, so the writer throws.
            Assert.Throws<TargetInvocationException>(() => process.Invoke(null, new object[] { "TAS5713", new StringReader("X21 01 02"), dir, false, false }));
            process.Invoke(null, new object[] { "TAS5713", new StringReader("X20 11 22 33 44 55 66"), cfg, false, false });
            // Six bytes give one full word plus a two-byte remainder under 0xFE, followed by the
            // header and trailer lines. Nothing is left over from the failed call.
            CollectionAssert.AreEqual(new[] { "! I2C Configuration file for TAS5713x", "Addr 0x20 Data 0x11223344", "Addr 0xFE Data 0x5566", "Addr 0x07 Data 0xFF" }, File.ReadAllLines(cfg));
        }

        [Test]
        public void PrintPreviewDrawsTheDiagramOnAPage()
        {
            // Without a printer the test is marked inconclusive rather than failed.
            Assume.That(System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count, Is.GreaterThan(0), "printing needs a printer (cups-pdf)");
            Click("biFileNew_Click");
            int pages = 0;
            bool drawn = false;
            OnDialogs(f =>
            {
                // The page images are read from the preview control's private page_infos field.
                System.Drawing.Printing.PreviewPageInfo[] infos = (System.Drawing.Printing.PreviewPageInfo[])typeof(PrintPreviewControl).GetField("page_infos", Any).GetValue(((PrintPreviewDialog)f).PrintPreviewControl);
                System.Drawing.Bitmap page = (System.Drawing.Bitmap)infos[0].Image;
                pages = infos.Length;
                // A pixel a tenth of the way down the middle of the page that differs from the
                // corner pixel counts as the diagram being drawn.
                drawn = page.GetPixel(0, 0) != page.GetPixel(page.Width / 2, page.Height / 10);
                f.Close();
            });
            Click("biPrintPreview_Click");
            Assert.AreEqual(1, pages);
            Assert.IsTrue(drawn, "the diagram is drawn inside the margins");
        }

        [Test]
        public void GenerateCodeEndsAtTheLicenceGate()
        {
            // The flow is saved first, so code generation gets as far as the licence check.
            NewSavedFlow();
            Click("GenerateCode_Click");
            StringAssert.Contains("Error: No licence file", form.OutputWindow.Text);
            StringAssert.Contains("Code generation was terminated.", form.OutputWindow.Text);
        }
    }
}
