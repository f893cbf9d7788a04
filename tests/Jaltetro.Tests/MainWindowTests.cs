/*
 * Drives the main window's menu and dialog handlers by invoking their methods through reflection,
 * as a click would, then checks the diagram, grid and settings they change. Each test starts a new
 * window with XDG_CONFIG_HOME pointed at a temp folder, so saved settings land there. TearDown
 * closes the window, clears the static development-mode flag and removes that folder. Diagram
 * tests first open TAS5715.pfw from the program folder or start a new diagram, since the handlers
 * act on the active diagram.
 */
using System;
using System.Collections;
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
    /// <summary>The View, Edit and Tools menus of the main window, under Xvfb.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MainWindowTests
    {
        /// <summary>
        /// Reaches private as well as public instance members, since the handlers and fields called
        /// here are not all public.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly string config = Path.Combine(Path.GetTempPath(), "MainWindowTests");
        private string oldConfig;
        private MainForm form;

        [SetUp]
        public void Start()
        {
            // The settings file lives under the XDG config folder; keep the user's own file out of it.
            oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            form = MainWindow.Start();
        }

        [TearDown]
        public void Stop()
        {
            MainWindow.Stop(form);
            // DevlopmentMode is static, so without this reset one test's setting would carry over
            // into the next window.
            MainForm.DevlopmentMode = false;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            if (Directory.Exists(config))
                Directory.Delete(config, true);
        }

        private void Call(object target, string method)
        {
            // Passes a null sender and empty EventArgs as an event handler's two arguments. A
            // misspelled name gives a null method and a NullReferenceException here.
            target.GetType().GetMethod(method, Any).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        [Test]
        public void OptionsGridSizeIsKeptInTheSettingsFileForTheNextRun()
        {
            using (OptionsDlg dlg = new OptionsDlg())
            {
                dlg.Show();
                ((ComboBox)typeof(OptionsDlg).GetField("gridComboBox", Any).GetValue(dlg)).SelectedItem = "6";
                Call(dlg, "btnOk_Click");
            }
            Assert.AreEqual(6, form.GridSize);
            // Saving, disposing and starting a new window shows the size came back from the
            // settings file in the temp config folder. The new window replaces form, so TearDown
            // stops that one.
            form.GetType().GetMethod("SaveSettings", Any).Invoke(form, null);
            form.Dispose();
            form = MainWindow.Start();
            Assert.AreEqual(6, form.GridSize);
        }

        /// <summary>Clicks the View menu item of that field as the menu does, then runs the idle handler as Application.Run would.</summary>
        private void View(string item)
        {
            // OnClick is not public, so it is invoked on the BarItem held in the named field of
            // the main window.
            typeof(BarItem).GetMethod("OnClick", Any).Invoke(typeof(MainForm).GetField(item, Any).GetValue(form), new object[] { EventArgs.Empty });
            Call(form, "OnIdle");
        }

        [Test]
        public void ViewHidesAndShowsTheOutputPaneAndTheRulers()
        {
            // The rulers belong to the active diagram's view, so a diagram must exist first;
            // clicking each item twice toggles it back.
            Call(form, "biFileNew_Click");
            View("barItemOutput");
            View("barItemViewRuler");
            Assert.IsFalse(form.OutputWindow.Visible);
            Assert.IsFalse(form.ActiveDiagram.View.HorizontalRuler.Visible);
            View("barItemOutput");
            View("barItemViewRuler");
            Assert.IsTrue(form.OutputWindow.Visible);
            Assert.IsTrue(form.ActiveDiagram.View.VerticalRuler.Visible);
        }

        [Test]
        public void DevelopmentModeUnlocksMovingTheSymbolsOfOpenDiagrams()
        {
            Call(form, "biFileNew_Click");
            // The first node of a new diagram is the framework symbol, which cannot be moved until
            // development mode is on.
            JaltetroSymbol framework = (JaltetroSymbol)form.ActiveDiagram.Model.Nodes[0];
            Assert.IsFalse(framework.EditStyle.AllowMove);
            Call(form, "barItemDevelopmentMode_Click");
            Assert.IsTrue(MainForm.DevlopmentMode);
            Assert.IsTrue(framework.EditStyle.AllowMove);
        }

        [Test]
        public void ProbePointTypedIntoTheNewRowIsKeptWhenTheDialogIsReopened()
        {
            Call(form, "ProbePoints_Click");
            ProbePointsDialog dlg = (ProbePointsDialog)typeof(MainForm).GetField("probePointsDlg", Any).GetValue(form);
            DataGridView grid = (DataGridView)typeof(ProbePointsDialog).GetField("grid", Any).GetValue(dlg);
            // In an empty list row 0 is the new row. Return sent through ProcessDialogKey commits
            // the edit as the Enter key would.
            grid.CurrentCell = grid.Rows[0].Cells["Name"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "in1";
            typeof(DataGridView).GetMethod("ProcessDialogKey", Any).Invoke(grid, new object[] { Keys.Return });
            Call(dlg, "close_Click");
            Call(form, "ProbePoints_Click");
            // dlg is the instance fetched before closing, so these checks pass only if reopening
            // shows that same dialog with the list it kept.
            ProbePointList points = (ProbePointList)typeof(ProbePointsDialog).GetField("probePoints", Any).GetValue(dlg);
            Assert.AreEqual(1, points.Count);
            Assert.AreEqual("in1", points[0].Name);
            Assert.AreEqual("in1", grid.Rows[0].Cells["Name"].Value);
        }

        [Test]
        public void UndoOfSelectAllDeleteGivesBackTheWholeFlowAndRedoRemovesIt()
        {
            form.GetType().GetMethod("OpenDiagram", Any).Invoke(form, new object[] { Path.Combine(MainForm.jaltetroDir, "TAS5715.pfw") });
            NodeCollection nodes = form.ActiveDiagram.Model.Nodes;
            // flow keeps the node objects and links keeps their joins as text, so after undo both
            // the symbols and how they are joined can be compared.
            ArrayList flow = new ArrayList(nodes), links = Links(nodes);
            Assert.AreEqual(10, links.Count, "five links, both ends joined");
            Call(form, "barItemEditSelectAll_Click");
            Call(form, "barItemDelete_Click");
            Assert.AreEqual(0, nodes.Count);
            Call(form, "barItemEditUndo_Click");
            CollectionAssert.AreEquivalent(flow, nodes);
            CollectionAssert.AreEquivalent(links, Links(nodes));
            Call(form, "barItemEditRedo_Click");
            Assert.AreEqual(0, nodes.Count);
            // Every symbol clicked, the framework among them, but no link: the links go with them.
            Call(form, "barItemEditUndo_Click");
            foreach (INode node in flow)
                if (!(node is Link))
                    form.ActiveDiagram.SelectionList.Add(node);
            Call(form, "barItemDelete_Click");
            Assert.AreEqual(0, nodes.Count, "the framework goes when every other symbol goes");
        }

        /// <summary>The symbol ports the links are joined to, as "link symbol.port".</summary>
        private static ArrayList Links(NodeCollection nodes)
        {
            ArrayList ends = new ArrayList();
            foreach (INode node in nodes)
                if (node is Link)
                    foreach (Connection c in ((Link)node).Connections)
                    {
                        // The foreign port is the port at the other side of the connection, on the
                        // symbol. A link joined at both ends adds two strings.
                        Port port = c.GetForeignPort((Link)node);
                        ends.Add(node.Name + " " + port.Container.Name + "." + port.Name);
                    }
            return ends;
        }

        [Test]
        public void TheGridRefusesTextThatIsNoNumberOrOutsideTheLimitsAndKeepsTheOldValue()
        {
            form.GetType().GetMethod("OpenDiagram", Any).Invoke(form, new object[] { Path.Combine(MainForm.jaltetroDir, "TAS5715.pfw") });
            // What the main window shows in the grid when the symbol is selected.
            form.PropertyEditor.PropertyGrid.SelectedObject = form.ActiveDiagram.Model.Nodes.GetNodeByName("Master");
            // Master starts with Mute and Volume at 0. "abc" is no number and 30 is out of limits,
            // so both rows still hold 0, and joining the two results lets one assertion check
            // both.
            Assert.AreEqual("0 0", Enter("Mute", "abc") + " " + Enter("Volume", "30"));
            // Hex text, as the MDRC sliders write it, is kept as its decimal number.
            Assert.AreEqual("1 -6.5", Enter("Mute", "0x1") + " " + Enter("Volume", "-6.5"));
        }

        /// <summary>Enters the text in the grid's row of the property, as a user does; gives the value the row then holds.</summary>
        private static string Enter(string label, string text)
        {
            GridItem row = MainForm.mainForm.PropertyEditor.PropertyGrid.SelectedGridItem;
            // Climbs from the selected row to the root so the search covers every category of the
            // grid.
            while (row.Parent != null)
                row = row.Parent;
            row = Find(row, label);
            object[] args = { text, null };
            // SetValue has an out string second parameter, so it is looked up by that exact
            // signature; the out value lands in args[1] and is not used.
            row.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(row, args);
            return ((JaltetroProperty)row.Value).Value;
        }

        private static GridItem Find(GridItem item, string label)
        {
            if (item.Label == label)
                return item;
            GridItem found = null;
            foreach (GridItem child in item.GridItems)
                found = found ?? Find(child, label);
            return found;
        }
    }
}
