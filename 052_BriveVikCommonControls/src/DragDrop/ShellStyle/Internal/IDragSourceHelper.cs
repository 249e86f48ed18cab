using System.Runtime.InteropServices;
using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using System;
using BriveVik.Common.Controls.DataGridView;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Used to generate a drag-and-drop operation that includes auto drag-image and insert image text.
    /// It can also be used in place of the DoDragDrop function to allow WPF drops on Explorer windows and
    /// the desktop.
    /// </summary>
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DE5BF786-477A-11D2-839D-00C04FD918D0")]
    public interface IDragSourceHelper
    {
        /// <summary>
        /// Set the Drag Image for Drag Operation based on HBITMAP image.
        /// </summary>
        /// <param name="dragImage">Reference to a drag image.</param>
        /// <param name="dataObject">A reference to <see cref="IDataObject" />.</param>
        void InitializeFromBitmap([In, MarshalAs(UnmanagedType.Struct)] ref ShDragImage dragImage, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject);


        /// <summary>
        /// If the drag source is a window, you can call
        /// InitializeFromWindow rather than calling SHCreateDefaultDragImage
        /// and calling InitializeFromBitmap.  It'll do the
        /// SHCreateDefaultDragImage for you.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="pt"></param>
        /// <param name="dataObject"></param>
        void InitializeFromWindow([In] IntPtr hwnd, [In] ref Win32Point pt, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject);
    }
}
