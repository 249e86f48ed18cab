/*
 * Carries the content about to be hidden, with a Cancel flag that CrownwoodDockingManager merges
 * back into the library's.
 */
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.Docking {
    public class DockingContentCancelEventArgs : CancelEventArgs {
        public DockingContentCancelEventArgs(IDockingContent dc) {
            DockingContent = dc;
        }
        public IDockingContent DockingContent { get; private set; }
    }
}
