/*
 * Reserves an opaque 64-byte block for a native C++ entry, with no readable fields.
 */
namespace ATL
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
    internal struct _ATL_OBJMAP_ENTRY110
    {
        private long _storage;
    }
}
