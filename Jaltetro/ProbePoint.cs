/*
 * Holds one named probe's address, symbol source and collect and chart flags as plain get/set
 * properties with no checks.
 */
namespace CalteZa.Jaltetro
{
    public class ProbePoint
    {
        private string name;
        private int address = 0;
        /// <summary>
        /// Unassigned, this enum field is 0, so a new point's Source is Port.
        /// </summary>
        private SymbolSource source;
        /// <summary>
        /// Backs Collect; a new point starts with collection and charting off.
        /// </summary>
        private bool enabled = false;
        private bool showChart = false;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Address
        {
            get { return address; }
            set { address = value; }
        }

        public bool Collect
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public bool Chart
        {
            get { return showChart; }
            set { showChart = value; }
        }

        public SymbolSource Source
        {
            get { return source; }
            set { source = value; }
        }
        public enum SymbolSource
        {
            Port,
            Data,
            Coef
        }

        /// <summary>
        /// Leaves Name null and Address 0 until the caller sets them.
        /// </summary>
        public ProbePoint()
        {

        }
    }
}
