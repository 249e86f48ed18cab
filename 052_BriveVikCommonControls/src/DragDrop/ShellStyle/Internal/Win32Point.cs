using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using BriveVik.Common.Controls.DataGridView;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Specifies the x- and y-coordinates of a point.
    /// This mirrors the native POINT structure.
    /// </summary>
    public struct Win32Point
    {
        /// <summary>
        /// Field order matches the native POINT, so it can be passed to the shell.
        /// </summary>
        public int x;
        public int y;
    }
}
