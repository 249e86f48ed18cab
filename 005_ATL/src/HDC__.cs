/// <summary>
/// Opaque Win32 handle type (HDC); managed code only passes HDC__* pointers through.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
internal struct HDC__
{
    public int unused;
}
