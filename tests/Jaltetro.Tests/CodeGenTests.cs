/*
 * Tests the code generator in two ways: a cycle check on a hand-built graph of three nodes, and
 * whole generations whose only recipe runs an instantiator that fails. Generate writes a
 * one-component cache and a serialized flow with a single node into a temporary folder. It points
 * the current directory at that folder for the run, restores it, and checks that generation
 * returned false and wrote no output file. TearDown deletes the folder after each test, so no test
 * sees another's files.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using NUnit.Framework;
using CalteZa.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The code generator's graph and the failures of its instantiators, before the licence gate.</summary>
    [TestFixture]
    public class CodeGenTests
    {
        /// <summary>
        /// Holds the cache, the flow file and any generated output; Stop removes it after each
        /// test.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "CodeGenTests");

        [TearDown]
        public void Stop()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        private static StructureNode Node(string id, string componentId = null)
        {
            StructureNode node = new StructureNode();
            // Id and name are the same, so the ids asserted in the error texts hold whichever of
            // the two the generator reports.
            node.InstanceId = node.InstanceName = id;
            node.ComponentId = componentId;
            return node;
        }

        private static StructureLink Link(string from, string to)
        {
            StructureLink link = new StructureLink();
            link.FromSymbol = from;
            link.ToSymbol = to;
            return link;
        }

        [Test]
        public void NodesWithoutLabelsKeepEveryEdgeSoTheCycleIsFound()
        {
            ProcessFlowStructure pfs = new ProcessFlowStructure();
            pfs.SymbolNodes.AddRange(new[] { Node("A"), Node("B"), Node("C") });
            // Edges A→B, C→B and B→C give exactly one cycle, B→C→B; A only feeds into it and must
            // not appear in the message.
            pfs.LinkNodes.AddRange(new[] { Link("A", "B"), Link("C", "B"), Link("B", "C") });
            // The graph is built from the links first, then the same structure is checked for
            // cycles.
            CodeGenerator.BuildGraph(ref pfs);
            CodeGenerator cg = new CodeGenerator();
            cg.CheckForCycles(ref pfs);
            // Errors collects each error as a line ending in a newline.
            Assert.AreEqual("Error: a cycle was detected (B -> C -> B)" + Environment.NewLine, cg.Errors);
        }

        /// <summary>Generates a flow of one node of a component whose only recipe runs the instantiator; gives the errors.</summary>
        private string Generate(StructureNode node, string instantiator, string arguments)
        {
            string cache = Path.Combine(dir, "cache"), pfw = Path.Combine(dir, "flow.pfw");
            // The cache layout is one folder per component id holding <id>.xml.
            Directory.CreateDirectory(Path.Combine(cache, node.ComponentId));
            File.WriteAllText(Path.Combine(cache, node.ComponentId, node.ComponentId + ".xml"), "<component><component_id>" + node.ComponentId
                + "</component_id><recipes><recipe><instantiator>" + instantiator + "</instantiator><arguments>" + arguments
                + "</arguments><output>out.asm</output></recipe></recipes></component>");
            ProcessFlowStructure pfs = new ProcessFlowStructure();
            pfs.SymbolNodes.Add(node);
            using (StreamWriter w = new StreamWriter(pfw))
                new XmlSerializer(typeof(ProcessFlowStructure)).Serialize(w, pfs);
            StringWriter err = new StringWriter();
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;   // where the generated files would go, as the Build menu sets it
            try
            {
                // The first writer takes the ordinary output, which is not checked; err collects
                // the error text that the caller inspects.
                Assert.IsFalse(new CodeGenerator().CodeGenerate(pfw, cache, new StringWriter(), err));
            }
            finally
            {
                // The directory is restored even when the assertion throws, so later tests do not
                // run inside a folder that TearDown deletes.
                Environment.CurrentDirectory = cwd;
            }
            // out.asm is the recipe's output name, so a failed run must leave none behind.
            Assert.IsFalse(File.Exists(Path.Combine(dir, "out.asm")));
            return err.ToString();
        }

        [Test]
        public void AFailingInstantiatorFailsTheGenerationAndWritesNothing()
        {
            // The tool reads the node from its input, writes part of its output and fails.
            StringAssert.Contains("exited with code 3 while processing Ext.",
                Generate(Node("Ext", "Ext_T_v1"), "sh", "-c \"cat >/dev/null; echo partial; exit 3\""));

            StructureNode twice = Node("Tpl", "Tpl_T_v1");
            // Two Int properties share the name Taps, and the template instantiator is expected to
            // report them as a duplicate.
            twice.DesignProperties.Add(new Property(Property.PropType.Int, "Taps", "1"));
            twice.DesignProperties.Add(new Property(Property.PropType.Int, "Taps", "2"));
            StringAssert.Contains("Error: Template errors while processing Tpl:" + Environment.NewLine + "Duplicate property (Taps)", Generate(twice, "TemplateInstantiator.exe", "/input:DSP_main.tpl"));
        }
    }
}
