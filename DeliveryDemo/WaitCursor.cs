/*
 * Shows the Windows Forms wait cursor from construction until the finalizer restores the default
 * cursor.
 */
using System.Windows.Forms;
namespace DeliveryDemo {
    class WaitCursor {
        public WaitCursor() {
            Cursor.Current = Cursors.WaitCursor;
        }
        ~WaitCursor() {
            Cursor.Current = Cursors.Default;
        }
    }
}
