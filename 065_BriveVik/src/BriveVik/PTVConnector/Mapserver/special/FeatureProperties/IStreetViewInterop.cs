/*
 * Binds native get and put of street segment inner colors, outer colors and pen styles as three
 * parallel unmanaged arrays that share one count.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveVik.PTVConnector.mapserver.special.FeatureProperties
{
    [ComImport]
    [Guid("88a0ec93-dabe-4ce3-b72f-2e38b28e510e")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IStreetViewInterop
    {
        [PreserveSig]
        void get_SegmentColors(out IntPtr ip1, out IntPtr ip2, out IntPtr ip3, ref int count);

        /// <summary>
        /// The HRESULT is discarded here as well.
        /// </summary>
        [PreserveSig]
        void put_SegmentColors(IntPtr rgInnerColors, IntPtr rgOuterColors, IntPtr rgPenStyles, int cColors);
    }
}
