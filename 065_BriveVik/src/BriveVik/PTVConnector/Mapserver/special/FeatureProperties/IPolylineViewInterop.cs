/*
 * Binds the native color-entry accessors, which exchange ids, pen colors and brush colors as
 * caller-marshalled unmanaged arrays with a count.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveVik.PTVConnector.mapserver.special.FeatureProperties
{
    [ComImport]
    [Guid("C9A7BB74-92B1-4249-B611-0224490AC35E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPolylineViewInterop
    {
        /// <summary>
        /// count is ref, so the native side can read and overwrite it, and errors do not throw.
        /// </summary>
        [PreserveSig]
        void get_ColorEntries(out IntPtr pChars, out IntPtr pPens, out IntPtr pBrushes, ref int count);

        [PreserveSig]
        void put_ColorEntries(IntPtr ids, IntPtr penColor, IntPtr brushColor, int clEntries);
    }
}
