/*
 * Reserves an opaque 72-byte block for a native C++ type; nothing inside is exposed.
 */
namespace ATL
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 72)]
    internal struct CAtlComModule
    {
        private long _storage;
    }
}
