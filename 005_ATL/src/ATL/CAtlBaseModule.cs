/*
 * Reserves an opaque 96-byte block for a native C++ type, with no readable members.
 */
namespace ATL
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 96)]
    internal struct CAtlBaseModule
    {
        private long _storage;
    }
}
