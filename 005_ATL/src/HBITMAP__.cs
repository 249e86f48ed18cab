/// <summary>
/// Opaque Win32 handle type (HBITMAP); managed code only passes HBITMAP__* pointers through.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
internal struct HBITMAP__
{
    public int unused;
}
