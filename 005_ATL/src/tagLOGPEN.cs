/// <summary>
/// Size 16 reserves the native record's bytes even though the field declared is only four bytes.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.CLSCompliant(false)]
public struct tagLOGPEN
{
    private int _storage;
}
