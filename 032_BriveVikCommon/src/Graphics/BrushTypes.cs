/*
 * Flag values for brush kinds, combinable with bitwise OR; AllSolidBrushes joins both solid kinds
 * and AllBrushes sets the low sixteen bits.
 */
using System;

namespace BriveVik.Common.Graphics
{
    /// <summary>
    /// types of brushes
    /// </summary>
    [Flags]
    public enum BrushTypes
    {
        NoBrush = 0,
        SolidBrush = 1,
        SolidTransparentBrush = 1 << 1,
        AllSolidBrushes = SolidBrush | SolidTransparentBrush,
        HatchBrush = 1 << 2,
        GradientBrush = 1 << 4,
        TextureBrush = 1 << 5,
        AllBrushes = 0xFFFF
    };
}
