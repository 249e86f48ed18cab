using System.Runtime.InteropServices;
using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using BriveVik.Common.Controls.DataGridView;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Describes the appearance of the data as it is dragged over a drop target.
    /// This mirrors the native DROPDESCRIPTION structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1044, CharSet = CharSet.Unicode)]
    public struct DropDescription
    {
        /// <summary>
        /// Drop effect image type, as in the native structure.
        /// </summary>
        public int type;

        /// <summary>
        /// Fixed 260-character buffers; longer strings are cut when marshalled, keeping the
        /// 1044-byte native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szMessage;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szInsert;
    }
}
