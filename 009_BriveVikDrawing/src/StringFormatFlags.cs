namespace BriveVik.Drawing
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    [System.Flags]
    public enum StringFormatFlags
    {
        DirectionRightToLeft = 0x1,
        DirectionVertical = 0x2,
        FitBlackBox = 0x4,
        DisplayFormatControl = 0x20,
        NoFontFallback = 0x400,
        MeasureTrailingSpaces = 0x800,
        NoWrap = 0x1000,
        LineLimit = 0x2000,
        NoClip = 0x4000,
    }
}
