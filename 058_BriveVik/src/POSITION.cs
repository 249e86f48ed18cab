/*
 * Opaque 264-byte value type with one private int; StructLayout's Size reserves the remaining
 * bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 264)]
internal struct POSITION
{
    private int padding;
}
