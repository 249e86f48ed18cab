using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Where a label or element is anchored. Top, Bottom, Left and Right have the values of
    /// System.Windows.Forms.AnchorStyles; Middle means centred, Above and Below the side of a
    /// line label, Ignored that no anchor applies.
    /// </summary>
    [Flags]
    public enum AnchorStyles
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8,
        Middle = 0x10,
        Above = 0x20,
        Below = 0x40,
        Ignored = 0x80
    }
}
