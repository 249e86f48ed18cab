/*
 * Carries the content whose hidden, shown or auto-hide change is being reported.
 */
using System;

namespace BriveVik.Easymap.Controls.Docking {
    public class DockingContentEventArgs : EventArgs {
        public DockingContentEventArgs(IDockingContent dc) {
            DockingContent = dc;
        }
        public IDockingContent DockingContent { get; private set; }
    }
}
