using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace CalteZa.Jaltetro
{
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        /// <summary>The device list in the program folder.</summary>
        private const string DevicesFileName = "Devices.xml";

        /// <summary>
        /// Reads Devices.xml from the program folder into Devices, DefaultDevices and DisableMenus,
        /// fills the Devices menu with one sub-menu per device group, and disables the menu items
        /// that DisableMenus names. A missing file leaves the menu empty.
        /// </summary>
        internal void LoadDevices()
        {
            string fileName = Path.Combine(jaltetroDir, DevicesFileName);
            if (!File.Exists(fileName))
            {
                PrintOutputWindowError(string.Format("Device list {0} not found.\n", fileName));
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            Devices = doc.SelectNodes("/jaltetro/devices/device");
            DefaultDevices = doc.SelectNodes("/jaltetro/default_devices/device");
            DisableMenus = doc.SelectNodes("/jaltetro/disable_menus/menu");

            _parentDevices = BuildDeviceMenus(Devices, new EventHandler(barItem_Format_Click));
            parentBarItemDevices.Items.Clear();
            foreach (ParentBarItem group in _parentDevices)
            {
                parentBarItemDevices.Items.Add(group);
                mainFrameBarManager.Items.Add(group);
                foreach (BarItem item in group.Items)
                    mainFrameBarManager.Items.Add(item);
            }

            foreach (XmlNode menu in DisableMenus)
            {
                string name = menu.Attributes["name"].Value;
                foreach (BarItem item in mainFrameBarManager.Items)
                {
                    if (item.Text != null && item.Text.Replace("&", "") == name)
                        item.Enabled = false;
                }
            }
        }

        /// <summary>
        /// One ParentBarItem per device group, in the order the groups first appear, holding a
        /// BarItem per device whose ID is "group|n|file.pfw|name|type" (n counts from 1 within
        /// the group), the form barItem_Format_Click splits.
        /// </summary>
        private static List<ParentBarItem> BuildDeviceMenus(XmlNodeList devices, EventHandler click)
        {
            List<ParentBarItem> groups = new List<ParentBarItem>();
            foreach (XmlNode device in devices)
            {
                string groupName = device.Attributes["group"].Value;
                ParentBarItem group = groups.Find(delegate(ParentBarItem g) { return g.Text == groupName; });
                if (group == null)
                {
                    group = new ParentBarItem(groupName);
                    group.ID = groupName;
                    groups.Add(group);
                }
                string name = device.Attributes["name"].Value;
                BarItem item = new BarItem(name, click);
                item.ID = string.Join("|", new string[] { groupName, (group.Items.Count + 1).ToString(),
                    device.Attributes["file"].Value, name, device.Attributes["type"].Value });
                group.Items.Add(item);
            }
            return groups;
        }
    }
}
