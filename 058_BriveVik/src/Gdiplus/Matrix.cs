/*
 * Opaque 16-byte value type in the Gdiplus namespace, flagged as a native C++ class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

namespace Gdiplus
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct Matrix
    {
        private long padding;
    }
}
