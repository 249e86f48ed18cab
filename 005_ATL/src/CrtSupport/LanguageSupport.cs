/*
 * Reserves an opaque 8-byte block for a native C++ type, filled exactly by _storage.
 */
namespace CrtSupport
{
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long _storage;
    }
}
