/*
 * Tests drive the real main window on an STA thread. Each starts it through MainWindow.Start and
 * reaches private handlers and fields by reflection with the Any flags. Most make a new flow
 * through the File > New handler, then check the diagram, its controls, the output window's text
 * or the recent-file list. TearDown calls MainWindow.Stop, which clears Modified on every diagram
 * so closing does not ask to save, and then deletes the temporary folder. One test builds a
 * private component cache there from copies of shipped folders plus its own component XML.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The start of the main window (load code, palette), File > New and the recent files, under Xvfb.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class StartTests
    {
        /// <summary>
        /// Needed because the menu handlers and the recent-files item are not public.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Set by each Start and disposed in TearDown; a test that restarts the window disposes the
        /// first one itself.
        /// </summary>
        private MainForm form;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "StartTests");

        /// <summary>Starts the main window as Main does, with pfw as the file named on the command line.</summary>
        private void Start(string pfw, string cache = null)
        {
            form = MainWindow.Start(pfw, cache);
        }

        [TearDown]
        public void Stop()
        {
            MainWindow.Stop(form);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// Fails unless the flow holds exactly one node; in a fresh flow that node is the framework
        /// symbol.
        /// </summary>
        private static JaltetroSymbol OnlySymbol(DiagramForm diagram)
        {
            Assert.AreEqual(1, diagram.Diagram.Model.Nodes.Count);
            return (JaltetroSymbol)diagram.Diagram.Model.Nodes[0];
        }

        [Test]
        public void FileNewStartsWithTheFrameworkAndTheSavedFileReopensAtStart()
        {
            Start(null);
            // The handler is called directly, with the window as sender, instead of clicking the
            // menu.
            typeof(MainForm).GetMethod("biFileNew_Click", Any).Invoke(form, new object[] { form, EventArgs.Empty });
            DiagramForm created = form.ActiveDiagramForm;
            Assert.AreEqual("Framework", OnlySymbol(created).Component.Singleton);
            // A new flow already holds the framework, yet it counts as unmodified.
            Assert.IsFalse(created.Diagram.Model.Modified);

            string pfw = Path.Combine(Directory.CreateDirectory(dir).FullName, "new.pfw");
            created.SaveAsFile(pfw);
            // The first window is disposed before the restart; form is then replaced, and TearDown
            // disposes only the second.
            form.Dispose();

            // The palette is built before the file opens, else ProcessFlow drops its symbols.
            Start(pfw);
            Assert.AreEqual(pfw, form.ActiveDiagramForm.FileName);
            Assert.AreEqual("Framework", OnlySymbol(form.ActiveDiagramForm).Component.Singleton);
        }

        /// <summary>A component whose Gain has a slider (steps of GainStep) and whose Taps has an up-down box.</summary>
        private const string GainXml = @"<component><component_id>Gain_TI_v1</component_id><component_name>Gain</component_name>
  <target_types><target_type>TAS3108</target_type></target_types><custom>true</custom>
  <design_properties><design_property><name>GainStep</name><type>Float</type><hidden>true</hidden><values><value rate='None'>0.5</value></values></design_property></design_properties>
  <runtime_properties>
    <runtime_property><name>Gain</name><type>Float</type><low_float_val>-20</low_float_val><high_float_val>10</high_float_val><values><value rate='None'>-5</value></values></runtime_property>
    <runtime_property><name>Taps</name><type>Int</type><low_int_val>1</low_int_val><high_int_val>64</high_int_val><values><value rate='None'>8</value></values></runtime_property>
  </runtime_properties>
  <controls><control_item><type>VSlider</type><property>Gain</property><label>Gain</label></control_item>
    <control_item><type>NumericUpDown</type><property>Taps</property><label>Taps</label></control_item></controls></component>";

        [Test]
        public void SliderAndSpinControlsShowAndWriteTheirProperty()
        {
            string cache = Path.Combine(dir, "cache");
            // The private cache gets copies of these two shipped component folders, plus the Gain
            // component written next, and nothing else.
            foreach (string id in new[] { "Singletons", "AudioApp3108_TI_v1" })
            {
                Directory.CreateDirectory(Path.Combine(cache, id));
                foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "ComponentCache", id)))
                    File.Copy(file, Path.Combine(cache, id, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(cache, "Gain_TI_v1")).FullName, "Gain_TI_v1.xml"), GainXml);
            Start(null, cache);
            typeof(MainForm).GetMethod("biFileNew_Click", Any).Invoke(form, new object[] { form, EventArgs.Empty });
            JaltetroDiagram diagram = form.ActiveDiagram;
            InsertNodesCmd insert = new InsertNodesCmd();
            // The palette's model table is keyed by component id.
            insert.Nodes.Add(form.SymbolModelTable["Gain_TI_v1"].CreateSymbol());
            insert.Location = new System.Drawing.PointF(150, 60);
            Assert.IsTrue(diagram.Controller.ExecuteCommand(insert));

            SliderControl slider = null;
            SpinControl spin = null;
            // Keeps the last slider and the last spin box among the diagram's child controls; ??
            // keeps the earlier find when c is neither.
            foreach (Control c in diagram.Controls)
            {
                slider = c as SliderControl ?? slider;
                spin = c as SpinControl ?? spin;
            }
            // Gain runs from -20 in steps of GainStep 0.5, so the default -5 sits at (-5 - -20) /
            // 0.5 = 30 steps.
            Assert.AreEqual(30, slider.Value, "(20 + -5) / 0.5 steps above the minimum");
            Assert.AreEqual(8, spin.Value);
            // 34 steps gives -20 + 34 × 0.5 = -3, which is checked below.
            slider.Value = 34;
            spin.Value = 12;
            PropertyAccess pa = diagram.Model.PropertyAccess;
            // The value is parsed with the invariant culture so the check does not depend on the
            // machine's number format.
            Assert.AreEqual(-3.0, double.Parse(pa.GetPropertyValue("Gain_1", "Gain"), System.Globalization.CultureInfo.InvariantCulture));
            // The test expects the first Gain symbol placed to be named Gain_1.
            Assert.AreEqual("12", pa.GetPropertyValue("Gain_1", "Taps"));
        }

        /// <summary>A left-button drag on the diagram from one port to another, as the user draws a link.</summary>
        private static void Drag(JaltetroDiagram diagram, JaltetroSymbol from, string fromPort, JaltetroSymbol to, string toPort)
        {
            // A press on the source port and a release on the target port, with no move events
            // between them.
            Press(diagram, "OnMouseDown", from, fromPort);
            Press(diagram, "OnMouseUp", to, toPort);
        }

        private static void Press(JaltetroDiagram diagram, string what, JaltetroSymbol symbol, string port)
        {
            // Scans the diagram every 2 pixels for a point where the view reports the named port
            // of this symbol, then raises the protected mouse handler at that point.
            for (int x = 0; x < diagram.Width; x += 2)
                for (int y = 0; y < diagram.Height; y += 2)
                {
                    Port p = diagram.View.GetPortAt(new System.Drawing.Point(x, y), PortTypeFlag.All);
                    if (p != null && p.Container == symbol && p.Name == port)
                    {
                        typeof(Control).GetMethod(what, Any).Invoke(diagram, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
                        return;
                    }
                }
            // Reached only when no scanned point lies on the port.
            Assert.Fail(port + " not on the diagram");
        }

        [Test]
        public void ASecondLinkOnAUsedPortIsRefused()
        {
            Start(null);
            typeof(MainForm).GetMethod("biFileNew_Click", Any).Invoke(form, new object[] { form, EventArgs.Empty });
            JaltetroDiagram diagram = form.ActiveDiagram;
            JaltetroSymbol sapIn = (JaltetroSymbol)form.SymbolModelTable["SAPIn3108_TI_v1"].CreateSymbol(), sapOut = (JaltetroSymbol)form.SymbolModelTable["SAPOut3108_TI_v1"].CreateSymbol();
            foreach (JaltetroSymbol symbol in new[] { sapIn, sapOut })
            {
                InsertNodesCmd insert = new InsertNodesCmd();
                insert.Nodes.Add(symbol);
                // The two symbols are placed apart on the same row.
                insert.Location = new System.Drawing.PointF(symbol == sapIn ? 100 : 300, 200);
                Assert.IsTrue(diagram.Controller.ExecuteCommand(insert));
            }
            Drag(diagram, sapIn, "Ch2_Out", sapOut, "Ch2_In");
            // PortsUsed gives the link held by a port, or null when the port has none.
            Assert.IsNotNull(sapOut.PortsUsed["Ch2_In"]);
            // This drag ends on Ch2_In, which already carries the first link.
            Drag(diagram, sapIn, "Ch1_Out", sapOut, "Ch2_In");
            // The refused link leaves Ch1_Out unused.
            Assert.IsNull(sapIn.PortsUsed["Ch1_Out"]);
            Assert.AreEqual(4, diagram.Model.Nodes.Count, "the framework, the two symbols and the first link");
            StringAssert.Contains("Ports can only have one link connected to them", form.OutputWindow.Text);
        }

        [Test]
        public void AMissingFileAtStartIsNamedAndLeavesNoWindowNorRecentFile()
        {
            string missing = Path.Combine(dir, "missing.pfw"), shown = null;
            // A box shown while Start runs would block it. So a UI-thread timer looks every 200 ms
            // for the "File Open Error" form, keeps its private text and closes it, letting Start
            // return.
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Text == "File Open Error")
                    {
                        shown = (string)f.GetType().GetField("msgbox_text", Any).GetValue(f);
                        f.Close();
                        break;
                    }
            };
            answer.Start();
            Start(missing);
            // The timer is disposed once Start returns, so it cannot close boxes in later tests.
            answer.Dispose();
            StringAssert.Contains(missing, shown);
            // No child window opens for the missing file.
            Assert.AreEqual(0, form.MdiChildren.Length);
            CollectionAssert.DoesNotContain(((ListBarItem)typeof(MainForm).GetField("biFileMRU", Any).GetValue(form)).ChildCaptions, missing);
        }

        [Test]
        public void ARecentFileThatFailsToLoadLeavesTheOpenWindowsAsTheyWere()
        {
            string broken = Path.Combine(Directory.CreateDirectory(dir).FullName, "broken.pfw");
            // The document is truncated XML, so reading it fails.
            File.WriteAllText(broken, "<process_flow><symbols>");
            Start(null);
            typeof(MainForm).GetMethod("biFileNew_Click", Any).Invoke(form, new object[] { form, EventArgs.Empty });
            DiagramForm created = form.ActiveDiagramForm;
            form.AddMRUEntry(broken);
            // The event arguments' constructor is not public; index 0 selects the first recent
            // entry, which is the broken file just added.
            object click = Activator.CreateInstance(typeof(ListBarItemClickedEventArgs), Any, null, new object[] { 0 }, null);
            typeof(MainForm).GetMethod("biFileMRU_Click", Any).Invoke(form, new object[] { form, click });
            StringAssert.Contains("There was an error reading " + broken, form.OutputWindow.Text);
            // The failed load closes nothing and opens nothing, so only the flow from File > New
            // remains.
            CollectionAssert.AreEqual(new[] { created }, form.MdiChildren, "the new, empty flow stays open");
            // The file that failed to load stays in the recent list.
            CollectionAssert.AreEqual(new[] { broken }, ((ListBarItem)typeof(MainForm).GetField("biFileMRU", Any).GetValue(form)).ChildCaptions);
        }

        [Test]
        public void RecentFilesKeepTheLatestFourOnceEach()
        {
            Start(null);
            // Whether or not A.PFW replaces a.pfw, the newest-first list capped at four ends as e,
            // A.PFW, d, c, and b drops out.
            foreach (string f in new[] { "a.pfw", "b.pfw", "c.pfw", "d.pfw", "A.PFW", "e.pfw" })
                form.AddMRUEntry(f);
            ListBarItem mru = (ListBarItem)typeof(MainForm).GetField("biFileMRU", Any).GetValue(form);
            CollectionAssert.AreEqual(new[] { "e.pfw", "A.PFW", "d.pfw", "c.pfw" }, mru.ChildCaptions);
        }
    }
}
