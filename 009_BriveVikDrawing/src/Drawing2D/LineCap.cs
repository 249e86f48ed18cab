namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Values as in System.Drawing, so the back ends can cast between both.
    /// </summary>
    public enum LineCap
    {
        Flat = 0x0,
        Square = 0x1,
        Round = 0x2,
        Triangle = 0x3,
        NoAnchor = 0x10,
        SquareAnchor = 0x11,
        RoundAnchor = 0x12,
        DiamondAnchor = 0x13,
        ArrowAnchor = 0x14,
        Custom = 0xFF,
        AnchorMask = 0xF0,
    }
}
