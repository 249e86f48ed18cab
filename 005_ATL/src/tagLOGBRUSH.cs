/// <summary>
/// Win32 LOGBRUSH: style, COLORREF, hatch (ULONG_PTR). The explicit Size keeps the native 16
/// bytes.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.CLSCompliant(false)]
[System.Runtime.CompilerServices.UnsafeValueType]
public struct tagLOGBRUSH
{
    public tagbrushStyle lbStyle;
    /// <summary>COLORREF 0x00BBGGRR.</summary>
    public uint lbColor;
    public nuint lbHatch;
}
