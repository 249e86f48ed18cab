using System;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Centered has no bits (VCenter = HCenter = 0). Test an axis with its mask. Example: Left|Top
    /// = 5, and 5 &amp; MaskVertical = 1 means Top.
    /// </summary>
    [FlagsAttribute]
    public enum Anchor : uint
    {
        VCenter=0,
        HCenter=0,
        Left=4,
        Top=1,
        Right=8,
        Bottom=2,
        MaskVertical=3,
        MaskHorizontal=12,

        // Further names the callers use for the values above.
        None=0,
        Center=0,
        Upper=Top,
        Lower=Bottom,
        Middle=0
    }
}
