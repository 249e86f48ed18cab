/*
 * Opaque 40-byte sequential value type, marked as a native C++ class for interop layout.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct CD2DGraphics
{
    private long padding;
}
