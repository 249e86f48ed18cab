/*
 * Public opaque 16-byte value type, marked as a native C++ class and as an unsafe value type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct CRect
{
    private int padding;
}
