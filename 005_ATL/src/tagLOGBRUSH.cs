/// <summary>
/// Opaque 16-byte native layout; the explicit Size, not the single field, fixes how much memory is
/// reserved.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.CLSCompliant(false)]
[System.Runtime.CompilerServices.UnsafeValueType]
public struct tagLOGBRUSH
{
    private long _storage;
}
