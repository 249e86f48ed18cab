/*
 * Defines COM-visible enumerations whose numeric values equal those of the host drawing library's
 * line caps and hatch styles, so a value converts with a plain cast and changing any number breaks
 * that correspondence.
 */
namespace Easymap.AddIn.Common.Graphics
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values as in BriveVik.Drawing.Drawing2D.LineCap (and System.Drawing), so both cast to it.
    /// </summary>
    [ComVisible(true)]
    public enum LineCap
    {
        Flat = 0x0,
        Square = 0x1,
        Round = 0x2,
        Triangle = 0x3,
        /// <summary>
        /// Anchor caps occupy 0x10 to 0x14; AnchorMask (0xF0) selects these bits, so a value ANDed
        /// with it is nonzero only for anchor caps, Custom and AnchorMask itself.
        /// </summary>
        NoAnchor = 0x10,
        SquareAnchor = 0x11,
        RoundAnchor = 0x12,
        DiamondAnchor = 0x13,
        ArrowAnchor = 0x14,
        Custom = 0xFF,
        AnchorMask = 0xF0,
    }

    /// <summary>
    /// Values as in BriveVik.Drawing.Drawing2D.HatchStyle (and System.Drawing), so both cast to it.
    /// </summary>
    [ComVisible(true)]
    public enum HatchStyle
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5,
        Percent05 = 6,
        Percent10 = 7,
        Percent20 = 8,
        Percent25 = 9,
        Percent30 = 10,
        Percent40 = 11,
        Percent50 = 12,
        Percent60 = 13,
        Percent70 = 14,
        Percent75 = 15,
        Percent80 = 16,
        Percent90 = 17,
        LightDownwardDiagonal = 18,
        LightUpwardDiagonal = 19,
        DarkDownwardDiagonal = 20,
        DarkUpwardDiagonal = 21,
        WideDownwardDiagonal = 22,
        WideUpwardDiagonal = 23,
        LightVertical = 24,
        LightHorizontal = 25,
        NarrowVertical = 26,
        NarrowHorizontal = 27,
        DarkVertical = 28,
        DarkHorizontal = 29,
        DashedDownwardDiagonal = 30,
        DashedUpwardDiagonal = 31,
        DashedHorizontal = 32,
        DashedVertical = 33,
        SmallConfetti = 34,
        LargeConfetti = 35,
        ZigZag = 36,
        Wave = 37,
        DiagonalBrick = 38,
        HorizontalBrick = 39,
        Weave = 40,
        Plaid = 41,
        Divot = 42,
        DottedGrid = 43,
        DottedDiamond = 44,
        Shingle = 45,
        Trellis = 46,
        Sphere = 47,
        SmallGrid = 48,
        SmallCheckerBoard = 49,
        LargeCheckerBoard = 50,
        OutlinedDiamond = 51,
        SolidDiamond = 52,
        /// <summary>
        /// LargeGrid, Min and Max reuse values of other members (Min that of Horizontal, LargeGrid
        /// and Max that of Cross), so a value turned back into a name may show any of the names
        /// sharing it.
        /// </summary>
        LargeGrid = 4,
        Min = 0,
        Max = 4,
    }
}
