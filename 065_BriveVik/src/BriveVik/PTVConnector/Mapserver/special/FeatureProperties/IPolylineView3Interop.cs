/*
 * Declares a raw COM vtable binding for reading and writing area drawing properties as parallel
 * unmanaged arrays plus an entry count. The twelve placeholder methods only shift the two real
 * methods onto the vtable slots the native object expects.
 */
using System;
using System.Runtime.InteropServices;

namespace BriveVik.PTVConnector.mapserver.special.FeatureProperties
{
    [ComImport]
    [Guid("F43C3080-73BC-4D3D-98AE-2AA62AF30CE7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPolylineView3Interop
    {
        /// <summary>
        /// Slots are matched by position, not name, so removing or reordering any placeholder moves
        /// both AreaProperties methods onto the wrong slots.
        /// </summary>
        void foo_never_use_0();

        void foo_never_use_1();

        void foo_never_use_2();

        void foo_never_use_3();

        void foo_never_use_4();

        void foo_never_use_5();

        void foo_never_use_6();

        void foo_never_use_7();

        void foo_never_use_8();

        void foo_never_use_9();

        void foo_never_use_10();

        void foo_never_use_11();

        /// <summary>
        /// PreserveSig with a void return discards the HRESULT, so a failing call raises no
        /// exception. pclEntries is passed by reference, so the count goes in and comes back out.
        /// </summary>
        [PreserveSig]
        void get_AreaProperties(out IntPtr ids, out IntPtr penColor, out IntPtr brushColor, out IntPtr hatchLineColor, out IntPtr iHatchStyle, out IntPtr dAlphablending, ref int pclEntries);


        [PreserveSig]
        void put_AreaProperties(IntPtr Type, IntPtr penColor, IntPtr brushColor, IntPtr hatchLineColor, IntPtr iHatchStyle, IntPtr dAlphablending, int clEntries);
    }
}
