using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Forms
{
    /// <summary>
    /// Raised by MetroForm after its window state changed.
    /// </summary>
    public class WindowStateChangedEventArgs : EventArgs
    {
        public FormWindowState LastWindowState { get; set; }

        public FormWindowState WindowState { get; set; }
    }
}
