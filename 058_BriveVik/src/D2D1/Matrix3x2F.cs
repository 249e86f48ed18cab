/*
 * Opaque 24-byte value type in the D2D1 namespace, marked as a native C++ class and as an unsafe
 * value type.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

namespace D2D1
{
    [NativeCppClass]
    [UnsafeValueType]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct Matrix3x2F
    {
        private int padding;
    }
}
