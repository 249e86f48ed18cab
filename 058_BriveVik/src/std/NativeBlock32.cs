/*
 * A fixed 32-byte opaque value type whose contents are copied by a native routine.
 */
using System.Runtime.InteropServices;
using BriveVik.OGRWrapper;

namespace std
{
    /// <summary>
    /// Size pads the struct to 32 bytes, although its only field is eight bytes long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct NativeBlock32
    {
        private long _data;

        public static unsafe void AssignFrom(NativeBlock32* target, NativeBlock32* source)
        {
            // A null target does nothing.
            if (target != null)
                NativeMethods.CopyConstruct(target, source);
        }
    }
}
