/*
 * Public opaque 24-byte unsafe value type; CD2DToDC.GetGraphics takes a pointer to it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct tagXFORM
{
    private float padding;
}
