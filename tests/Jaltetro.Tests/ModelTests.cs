using System;
using System.IO;
using NUnit.Framework;
using CalteZa.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The component XML of the main program.</summary>
    [TestFixture]
    public class ModelTests
    {
        private const string GainXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<component>
  <component_id>Gain_TI_v1</component_id>
  <component_name>Gain</component_name>
  <pins>
    <pin><name>Input1In</name><direction>In</direction></pin>
    <pin><name>Output1</name><direction>eOutput</direction></pin>
  </pins>
  <design_properties>
    <design_property>
      <name>InputChannels</name>
      <type>Enum</type>
      <enumnames><name>one</name><name>two</name></enumnames>
      <enumvalues><value>1</value><value>2</value></enumvalues>
      <values><value rate=""None"">two</value></values>
    </design_property>
  </design_properties>
  <runtime_properties>
    <runtime_property>
      <name>Gain</name>
      <type>DapShort</type>
      <values><value rate=""Rate48"">1.0</value><value rate=""Rate96"">0.5</value></values>
    </runtime_property>
  </runtime_properties>
</component>";

        private string cacheDir;

        [SetUp]
        public void MakeCache()
        {
            cacheDir = Path.Combine(Path.GetTempPath(), "ModelTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(cacheDir, "Gain_TI_v1"));
            File.WriteAllText(Path.Combine(Path.Combine(cacheDir, "Gain_TI_v1"), "Gain_TI_v1.xml"), GainXml);
        }

        [TearDown]
        public void RemoveCache()
        {
            Directory.Delete(cacheDir, true);
        }

        [Test]
        public void SerializedComponentReadsBackWithOnlyItsTypesValues()
        {
            ComponentFactory factory = new ComponentFactory(cacheDir);
            factory.Build("Gain_TI_v1");
            Property level = new Property(Property.PropType.Int, "Level", "3");
            level.HighFix = "1.0";
            factory.Component.I2CProperties.Add(level);

            StringWriter text = new StringWriter();
            ComponentSerialize.Serialize(text, factory.Component);
            File.WriteAllText(Path.Combine(Path.Combine(cacheDir, "Gain_TI_v1"), "Gain_TI_v1.xml"), text.ToString());
            factory.Build("Gain_TI_v1");

            Property read = factory.Component.I2CProperties[0];
            Assert.AreEqual("3", read.Value);
            Assert.IsNull(read.HighFix);
            Assert.AreEqual("two", factory.Component.DesignProperties[0].Value);
        }
    }
}
