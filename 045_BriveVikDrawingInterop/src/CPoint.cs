using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriveVik.Drawing.Interop
{
    /// <summary>
    /// Size fixes the struct at 8 bytes, though its one declared field uses 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct CPoint
    {
        private Int32 x;
    }
}
