using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using NUnit.Framework;
using CalteZa.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The component XML and .pfw file formats of the main program.</summary>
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
        public void ComponentFactoryReadsTheComponentOfTheCache()
        {
            ComponentFactory factory = new ComponentFactory(cacheDir);
            factory.Build("Gain_TI_v1");
            Component c = factory.Component;

            Property channels = c.DesignProperties[0];
            Assert.AreEqual(2, channels.GetEnumValue(channels.Value));
            Property gain = c.RuntimeProperties[0];
            Assert.IsNull(gain.GetValue(Property.SampleRate.None));
            CollectionAssert.AreEqual(new[] { Property.SampleRate.Rate48, Property.SampleRate.Rate96 }, gain.SupportedRates);
            Assert.AreEqual("0.5", gain.GetValue(Property.SampleRate.Rate96));
            Assert.AreEqual(Connector.ConnectorDirection.eOutput, c.Connectors[1].Direction);
        }

        [Test]
        public void BadComponentXmlRaisesTheErrorCallersReport()
        {
            File.WriteAllText(Path.Combine(Path.Combine(cacheDir, "Gain_TI_v1"), "Gain_TI_v1.xml"), "<component><revision>x</revision></component>");
            Assert.Throws<InvalidOperationException>(() => new ComponentFactory(cacheDir).Build("Gain_TI_v1"));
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

        [Test]
        public void PfwRoundTripKeepsRateValuesAndLinks()
        {
            ProcessFlowStructure pfs = new ProcessFlowStructure();
            pfs.VersionNumber = "001.074.002.001";
            pfs.Model.CurrentRate = Property.SampleRate.Rate48;
            StructureNode node = new StructureNode();
            node.InstanceId = "Gain1";
            Property gain = new Property(Property.PropType.DapShort);
            gain.Name = "Gain";
            gain.SetValue(Property.SampleRate.Rate48, "1.0");
            gain.SetValue(Property.SampleRate.Rate96, "0.5");
            node.RuntimeProperties.Add(gain);
            pfs.SymbolNodes.Add(node);
            StructureLink link = new StructureLink();
            link.FromSymbol = "Model.Gain1";
            link.Points = new PointF[] { new PointF(1, 2), new PointF(3, 4) };
            pfs.LinkNodes.Add(link);

            XmlSerializer serializer = new XmlSerializer(typeof(ProcessFlowStructure));
            StringWriter text = new StringWriter();
            serializer.Serialize(text, pfs);
            ProcessFlowStructure read = (ProcessFlowStructure)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.AreEqual(Property.SampleRate.Rate48, read.Model.CurrentRate);
            Assert.AreEqual("0.5", read.SymbolNodes[0].RuntimeProperties[0].GetValue(Property.SampleRate.Rate96));
            Assert.AreEqual("Model.Gain1", read.LinkNodes[0].FromSymbol);
            Assert.AreEqual(new PointF(3, 4), read.LinkNodes[0].Points[1]);
        }
    }
}
