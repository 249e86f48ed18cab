/*
 * Public opaque 8-byte value type in the LtNativeGraphics namespace, flagged as a native C++
 * class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

namespace LtNativeGraphics
{
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IGraphics
{
    private long padding;
}
}
