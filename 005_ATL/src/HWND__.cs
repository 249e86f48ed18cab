/// <summary>
/// Opaque Win32 handle type (HWND); managed code only passes HWND__* pointers through.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
    public int unused;
}
