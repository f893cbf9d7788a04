using System;
using System.Collections.Generic;
using System.IO;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// The components whose legacy single "Channels" value carries over to their
    /// InputChannels (InputChannelList) or OutputChannels (OutputChannelList) property when an
    /// old .pfw is loaded: those of the component cache that declare that design property.
    /// </summary>
    public class ComponentChannels
    {
        private static List<string> inputChannelList;
        private static List<string> outputChannelList;

        public ComponentChannels()
        {
            // The lists are static and filled only by the first instance; later instances share
            // them.
            if (inputChannelList != null)
                return;
            inputChannelList = new List<string>();
            outputChannelList = new List<string>();
            // With no cache directory both lists stay empty, never null.
            if (Jaltetro.componentCacheDir == null || !Directory.Exists(Jaltetro.componentCacheDir))
                return;
            foreach (string dir in Directory.GetDirectories(Jaltetro.componentCacheDir))
            {
                string id = Path.GetFileName(dir);
                // Only a subdirectory holding an XML named after itself is read as a component.
                if (!File.Exists(Path.Combine(dir, id + ".xml")))
                    continue;
                ComponentFactory factory = new ComponentFactory(Jaltetro.componentCacheDir);
                try
                {
                    factory.Build(id);
                }
                catch (InvalidOperationException)
                {
                    // A component whose build throws InvalidOperationException is left out; other
                    // exceptions propagate.
                    continue;
                }
                foreach (Property p in factory.Component.DesignProperties)
                {
                    // The ComponentId recorded comes from the built component, not the directory
                    // name.
                    if (p.Name == "InputChannels")
                        inputChannelList.Add(factory.Component.ComponentId);
                    else if (p.Name == "OutputChannels")
                        outputChannelList.Add(factory.Component.ComponentId);
                }
            }
        }

        public List<string> InputChannelList
        {
            get { return inputChannelList; }
        }

        public List<string> OutputChannelList
        {
            get { return outputChannelList; }
        }
    }
}
