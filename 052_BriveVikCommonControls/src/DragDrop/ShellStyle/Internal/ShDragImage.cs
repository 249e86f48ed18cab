using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using System;
using BriveVik.Common.Controls.DataGridView;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Describes the image shown while dragging.
    /// This mirrors the native SHDRAGIMAGE structure.
    /// </summary>
    public struct ShDragImage
    {
        /// <summary>
        /// Field order must match the native structure, since it is passed by reference to the
        /// shell.
        /// </summary>
        public Win32Size sizeDragImage;
        public Win32Point ptOffset;
        public IntPtr hbmpDragImage;
        /// <summary>
        /// Colour that is drawn as transparent in the drag image.
        /// </summary>
        public uint crColorKey;
    }
}
