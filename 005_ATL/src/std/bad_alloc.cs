/*
 * Reserves an opaque 24-byte block for a native C++ type, with no members.
 */
namespace std
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    internal struct bad_alloc
    {
        private long _storage;
    }
}
