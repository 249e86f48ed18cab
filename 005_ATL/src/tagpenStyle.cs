/// <summary>
/// The Win32 pen styles (PS_*) used in LOGPEN.lopnStyle.
/// </summary>
[System.CLSCompliant(false)]
public enum tagpenStyle : uint
{
    PS_SOLID = 0,
    PS_DASH = 1,
    PS_DOT = 2,
    PS_DASHDOT = 3,
    PS_DASHDOTDOT = 4,
    PS_NULL = 5,
    PS_INSIDEFRAME = 6,
}
