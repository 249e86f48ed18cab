using BriveVik.Common.Controls.Dialogs.WelcomeScreen;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Specifies the width and the height of a rectangle.
    /// This mirrors the native Size (SIZE) structure.
    /// </summary>
    public struct Win32Size
    {
        /// <summary>
        /// Field order matches the native SIZE layout.
        /// </summary>
        public int cx;
        public int cy;
    }
}
