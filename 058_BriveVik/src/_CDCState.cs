/*
 * Opaque 60-byte value type, marked as a native C++ class and as an unsafe value type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 60)]
[UnsafeValueType]
internal struct _CDCState
{
    private int padding;
}
