/*
 * Converts fill rules both ways, pairing Alternate with even-odd and Winding with winding.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    internal static class FillTypeExtensions
    {
        public static SKPathFillType ToSkia(this FillMode fillMode)
        {
            if (fillMode == FillMode.Alternate)
            {
                return SKPathFillType.EvenOdd;
            }

            if (fillMode == FillMode.Winding)
            {
                return SKPathFillType.Winding;
            }

            // Any mode other than the two known ones throws.
            throw new ArgumentException();
        }

        public static FillMode FromSkia(this SKPathFillType fillMode)
        {
            switch (fillMode)
            {
                case SKPathFillType.Winding:
                    return FillMode.Winding;
                case SKPathFillType.EvenOdd:
                    return FillMode.Alternate;
                // Skia's inverse fill types have no library counterpart and throw.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
