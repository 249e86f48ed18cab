/*
 * Opaque 16-byte sequential value type flagged as a native C++ class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 169

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct tagLOGPEN_F
{
    private int padding;
}
