/// <summary>
/// Win32 LOGPEN: style, width as a POINT (only the x part is used by GDI), COLORREF. 16 bytes,
/// the same size as the native record.
/// </summary>
[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.UnsafeValueType]
[System.CLSCompliant(false)]
public struct tagLOGPEN
{
    public tagpenStyle lopnStyle;
    /// <summary>POINT.x of lopnWidth: the pen width.</summary>
    public int lopnWidth;
    /// <summary>POINT.y of lopnWidth: not used by GDI.</summary>
    public int lopnWidth2;
    /// <summary>COLORREF 0x00BBGGRR.</summary>
    public uint lopnColor;
}
