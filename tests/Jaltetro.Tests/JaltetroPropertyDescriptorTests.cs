using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using CalteZa.Jaltetro;
using MainForm = CalteZa.Jaltetro.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>How a symbol property stores the text a popup or the grid gives it.</summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class JaltetroPropertyDescriptorTests
    {
        [Test]
        public void HexTextForAnIntPropertyIsStoredAsItsDecimalNumber()
        {
            // The MDRC sliders write "0x"-prefixed hex; the grid and the sliders read decimal back.
            JaltetroProperty threshold = new JaltetroProperty(new Property(Property.PropType.Int, "Threshold", "4194304"), Property.SampleRate.None, null);
            JaltetroPropertyDescriptor descriptor = new JaltetroPropertyDescriptor(threshold, TypeDescriptor.GetProperties(typeof(Property))[0]);

            descriptor.SetValue(null, "0x0F520000");
            Assert.AreEqual("257032192", threshold.Value);
        }

        [Test]
        public void TheGridRefusesTextThatIsNoNumberOrOutsideTheLimitsAndKeepsTheOldValue()
        {
            MainForm.jaltetroDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
            MainForm.componentCacheDir = Path.Combine(MainForm.jaltetroDir, "ComponentCache");
            MainForm form = MainForm.mainForm = new MainForm();
            form.NunitTesting = true;
            form.Show();
            try
            {
                typeof(MainForm).GetMethod("OpenDiagram", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { Path.Combine(MainForm.jaltetroDir, "TAS5715.pfw") });
                // What the main window shows in the grid when the symbol is selected.
                form.PropertyEditor.PropertyGrid.SelectedObject = form.ActiveDiagram.Model.Nodes.GetNodeByName("Master");
                Assert.AreEqual("0 0", Enter("Mute", "abc") + " " + Enter("Volume", "30"));
                Assert.AreEqual("1 -6.5", Enter("Mute", "1") + " " + Enter("Volume", "-6.5"));
            }
            finally
            {
                form.ActiveDiagram.Model.Modified = false;
                form.Dispose();
            }
        }

        /// <summary>Enters the text in the grid's row of the property, as a user does; gives the value the row then holds.</summary>
        private static string Enter(string label, string text)
        {
            GridItem row = MainForm.mainForm.PropertyEditor.PropertyGrid.SelectedGridItem;
            while (row.Parent != null)
                row = row.Parent;
            row = Find(row, label);
            object[] args = { text, null };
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
