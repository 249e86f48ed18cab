/*
 * Carries the window wrapper that CrownwoodDockingManager reports as activated.
 */
using System;

namespace BriveVik.Easymap.Controls.Docking {
    public class DockingWindowEventArgs : EventArgs {
        public DockingWindowEventArgs(IDockingContentWindow dc) {
            DockingContentWindow = dc;
        }
        public IDockingContentWindow DockingContentWindow { get; private set; }
    }
}
