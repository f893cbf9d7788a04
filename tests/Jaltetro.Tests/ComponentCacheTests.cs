using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;
using CalteZa.Jaltetro;

namespace Jaltetro.Tests
{
    /// <summary>The shipped component cache of the run folder.</summary>
    [TestFixture]
    public class ComponentCacheTests
    {
        private static readonly string binDir = Path.GetDirectoryName(typeof(ComponentFactory).Assembly.Location);
        private static readonly string cacheDir = Path.Combine(binDir, "ComponentCache");

        private static bool HasType(string dll, Type iface)
        {
            foreach (Type t in Assembly.LoadFrom(dll).GetTypes())
                if (iface.IsAssignableFrom(t) && !t.IsInterface)
                    return true;
            return false;
        }

        [Test]
        public void EveryComponentLoadsWithItsPlugIns()
        {
            int count = 0;
            foreach (string dir in Directory.GetDirectories(cacheDir))
            {
                string id = Path.GetFileName(dir);
                // As the palette does: Singletons is no component; MidaRia holds only the generic PFC's map.
                if (id == "Singletons" || !File.Exists(Path.Combine(dir, id + ".xml")))
                    continue;
                ComponentFactory factory = new ComponentFactory(cacheDir);
                factory.Build(id);
                Component c = factory.Component;
                Assert.AreEqual(id.ToLower(), c.ComponentId.ToLower(), id);
                Assert.AreNotEqual(-1, id.LastIndexOf('_'), id + ": the palette splits the id at its last '_'");
                if (!string.IsNullOrEmpty(c.PfcDll))
                {
                    // As the host loads it: PfcGeneric_TI_ controllers sit in the program folder.
                    string pfc = Path.Combine(c.PfcDll.StartsWith("PfcGeneric_TI_") ? binDir : dir, c.PfcDll);
                    Assert.IsTrue(HasType(pfc, typeof(IProcessFlowController)), pfc);
                }
                if (!string.IsNullOrEmpty(c.PopupDll))
                    Assert.IsTrue(HasType(Path.Combine(dir, c.PopupDll), typeof(IPopUp)), id + "/" + c.PopupDll);
                // The symbol groups each I2CAddress<n> with these into "I²C Interface <n>"; the grid reads them all.
                foreach (Property p in c.I2CProperties)
                    if (p.Name.StartsWith("I2CAddress"))
                        foreach (string s in new string[] { "I2CLength", "DSPCoefBlockStart", "DSPCoefBlockLength", "DSPDataBlockStart", "DSPDataBlockLength", "HandlerFunction" })
                            Assert.IsTrue(c.I2CProperties.Exists(q => q.Name == s + p.Name.Substring(10)), id + ": " + s + p.Name.Substring(10));
                count++;
            }
            Assert.GreaterOrEqual(count, 20);
        }
    }
}
