using System;
using Syncfusion.Windows.Forms.Tools;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace CalteZa.Jaltetro
{
    class JaltetroTabbedMDIManager : TabbedMDIManager
    {
        private Syncfusion.Windows.Forms.Tools.XPMenus.BarItem closeBarItem;

        public JaltetroTabbedMDIManager()
            : base()
        {
            // Replaces the default tab context menu so that Close is its only entry.
            closeBarItem = new BarItem("&Close", new EventHandler(this.ContextMenu_Close));
            this.ContextMenuItem.Items.Clear();
            this.ContextMenuItem.Items.Add(closeBarItem);
        }

        public override bool ProcessCmdKey(Keys keyData, bool isSysKeyDown)
        {
            // LButton (1) | Back (8) is 9, the value of Keys.Tab, so this traps Ctrl+Tab and
            // Ctrl+Shift+Tab. In run mode, returning true marks the key handled and the base never
            // sees it. Jaltetro.mainForm must be set.
            if (((keyData == (Keys.LButton | Keys.Back | Keys.Control))
                        || (keyData == (Keys.LButton | Keys.Back | Keys.Shift | Keys.Control)))
                && Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode)
            {
                // When shift is pressed, close (ctrl+shift+back) and open (ctrl+back) docs were done.
                // This led to a strange race condition with a freeze and/or stack overflow.
                return true;
            }
            return base.ProcessCmdKey(keyData, isSysKeyDown);
        }
    }
}
