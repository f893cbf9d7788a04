
/*
 * Keeps one formatted usage line for each resource name in a sorted list, and redraws the main
 * form's resource window whenever that list changes. PublishUsage stores or replaces an entry,
 * flagging it when usage is above the total, and then calls DisplayUsageData. DisplayUsageData
 * clears the window and prints the entries in key order. ClearAllUsageData empties the list and
 * redraws. Jaltetro.mainForm must be set before any of these run.
 */
namespace CalteZa.Jaltetro
{
    /// <summary>
    /// A simple handler for resource usage fields exposed by the plugins
    /// </summary>
    public class JALTETROResourceManager : IResourceManager
    {
        private System.Collections.SortedList resourceListing = new System.Collections.SortedList();

        public JALTETROResourceManager()
            : base()
        {
        }

        private struct UsageItem
        {
            string usageText;
            public string UsageText
            {
                get { return usageText; }
                set { usageText = value; }
            }
            bool error;
            public bool Error
            {
                get { return error; }
                set { error = value; }
            }
        }

        public void PublishUsage(string resource, int usage, int total)
        {
            UsageItem newItem = default(UsageItem);
            newItem.Error = false;
            // The division is done in float, so a total of zero does not throw: positive usage
            // gives infinity and is flagged, while zero usage gives NaN and is not. For example,
            // 120 of 100 is 120% and is flagged.
            if (usage*100.0f/total > 100)
                newItem.Error = true;

            newItem.UsageText = string.Format("{0}  ({1:F2}% used)", usage, (usage*100.0f/total));
            // Using the indexer replaces an earlier entry for the same resource instead of adding
            // a second one.
            resourceListing[resource] = newItem;

            DisplayUsageData();
        }

        public void DisplayUsageData()
        {
            Jaltetro.mainForm.ClearResourceWindow();
            UsageItem thisItem;
            string outputStr;
            foreach (string key in resourceListing.Keys)
            {
                thisItem = (UsageItem) resourceListing[key];
                outputStr = string.Format("{0}: {1}\n", key, thisItem.UsageText);
                if (thisItem.Error)
                    Jaltetro.mainForm.PrintResourceWindowError(outputStr);
                else
                    Jaltetro.mainForm.PrintResourceWindowMessage(outputStr);
            }
            Jaltetro.mainForm.ShowResourceWindow(false);
        }

        public void ClearAllUsageData()
        {
            resourceListing.Clear();
            DisplayUsageData();
        }

        public bool ResourcesExceeded(int usage, int total)
        {
            if (usage*100.0f/total > 100)
                return true;
            return false;
        }
    }
}
