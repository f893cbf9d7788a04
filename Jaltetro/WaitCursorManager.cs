/*
 * Shows the wait cursor on a control from construction until Dispose, which puts back the cursor
 * the control had before.
 */
using System;
using System.Windows.Forms;

namespace CalteZa.Jaltetro
{
    class WaitCursorManager : IDisposable
    {
        private Control ctrl;
        private Cursor saveCursor;

        public WaitCursorManager(Control c)
        {
            ctrl = c;
            saveCursor = ctrl.Cursor;
            ctrl.Cursor = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            ctrl.Cursor = saveCursor;
        }
    }
}
