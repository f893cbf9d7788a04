using System;
using System.IO;
using System.Xml.Serialization;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Reads a component definition from the component cache: &lt;cacheDir&gt;/&lt;id&gt;/&lt;id&gt;.xml.
    /// Bad XML raises XmlSerializer's InvalidOperationException, which the callers report.
    /// </summary>
    public class ComponentFactory
    {
        private readonly string cacheDir;
        private Component component;

        public ComponentFactory(string cacheDir)
        {
            this.cacheDir = cacheDir;
        }

        /// <summary>The component read by the last Build.</summary>
        public Component Component
        {
            get { return component; }
        }

        public void Build(string componentId)
        {
            string path = Path.Combine(Path.Combine(cacheDir, componentId), componentId + ".xml");
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                component = (Component)new XmlSerializer(typeof(Component)).Deserialize(fs);
            }
        }
    }
}
