/*
 * Opaque 8-byte value type in the Gdiplus namespace whose only declared member is a private float.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

namespace Gdiplus
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct PointF
    {
        private float padding;
    }
}
