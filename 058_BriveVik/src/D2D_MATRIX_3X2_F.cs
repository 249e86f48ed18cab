/*
 * Opaque 24-byte value type marked as a native C++ class and as an unsafe value type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct D2D_MATRIX_3X2_F
{
    private int padding;
}
