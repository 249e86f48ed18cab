using System;
using System.Runtime.InteropServices;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
    /// <summary>
    /// Shell helper that draws the drag image over a drop target (native IDropTargetHelper).
    /// Its methods are called through <see cref="DragDropLib.SwfDropTargetHelperExtensions"/>.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    public interface IDropTargetHelper
    {
        void DragEnter([In] IntPtr hwndTarget, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        void DragLeave();

        void DragOver([In] ref Win32Point pt, [In] int effect);

        void Drop([In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);

        void Show([In] bool show);
    }

    /// <summary>
    /// The shell's DragDropHelper object; it implements <see cref="IDropTargetHelper"/> and
    /// <see cref="IDragSourceHelper"/>.
    /// </summary>
    [ComImport]
    [Guid("4657278A-411B-11D2-839A-00C04FD918D0")]
    public class DragDropHelperClass
    {
    }

    /// <summary>
    /// Creates the shell helper once; null where the system has none (the drag then runs without
    /// a shell image).
    /// </summary>
    internal static class ShellDragDropHelperFactory
    {
        private static bool s_tried;
        private static object s_instance;

        public static object Instance
        {
            get
            {
                if (!s_tried)
                {
                    s_tried = true;
                    try
                    {
                        s_instance = new DragDropHelperClass();
                    }
                    catch (Exception)
                    {
                        s_instance = null;
                    }
                }
                return s_instance;
            }
        }
    }
}
