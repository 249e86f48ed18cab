/*
 * Bit flags for brush kinds, so a set of allowed brushes can be combined and tested bitwise. The
 * later names are aliases for the same values.
 */
using System;

namespace BriveVik.Common.Graphics {
    [Flags]
    public enum BrushTypes {
        NoBrush = 0x00,
        SolidBrush = 0x01,
        SolidTransparentBrush = 0x02,
        /// <summary>
        /// Equals 0x03.
        /// </summary>
        AllSolidBrushes = SolidBrush | SolidTransparentBrush,
        HatchBrush = 0x04,
        GradientBrush = 0x10,
        TextureBrush = 0x20,
        /// <summary>
        /// Sets all 16 low bits, so it contains every flag defined above.
        /// </summary>
        AllBrushes = 0xFFFF,

        // Other names the callers use for the values above.
        Null = NoBrush,
        Solid = SolidBrush,
        Color = SolidBrush,
        PlaneColor = SolidBrush,
        NamedColor = SolidBrush,
        SolidRectangle = SolidBrush,
        Transparent = SolidTransparentBrush,
        TransparentBrushSelector = AllSolidBrushes,
        All = AllBrushes
    }
}
