using System.ComponentModel;
using NUnit.Framework;
using CalteZa.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>How a symbol property stores the text a popup or the grid gives it.</summary>
    [TestFixture]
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
            descriptor.SetValue(null, "0xFFFFF800");
            Assert.AreEqual("-2048", threshold.Value);
        }
    }
}
