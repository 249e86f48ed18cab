/*
 * Public opaque 8-byte value type; CD2DToDC.GetGraphics takes a pointer to it, and CGraphicsToD2D
 * holds one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct ID2D1DCRenderTarget
{
    private long padding;
}
