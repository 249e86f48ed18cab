/*
 * Maps clipping combine modes onto Skia's region operations and, in ToSkia2, onto path boolean
 * operations. A mode without a counterpart throws ArgumentException.
 */
using System;
using BriveVik.Drawing.Drawing2D;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    internal static class CombineModeExtensions
    {
        /// <summary>
        /// Used where regions are combined; Replace has a direct region operation only here.
        /// </summary>
        internal static SKRegionOperation ToSkia(this CombineMode combineMode)
        {
            switch (combineMode)
            {
                case CombineMode.Replace:
                    return SKRegionOperation.Replace;
                case CombineMode.Intersect:
                    return SKRegionOperation.Intersect;
                case CombineMode.Union:
                    return SKRegionOperation.Union;
                case CombineMode.Xor:
                    return SKRegionOperation.XOR;
                case CombineMode.Exclude:
                    // Exclude keeps the current area minus the new one, which is Skia's
                    // difference.
                    return SKRegionOperation.Difference;
                case CombineMode.Complement:
                    // Complement is the reverse: the new area minus the current one.
                    return SKRegionOperation.ReverseDifference;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Path operations have no replace, so Replace falls to the default branch and throws.
        /// </summary>
        internal static SKPathOp ToSkia2(this CombineMode combineMode)
        {
            switch (combineMode)
            {
                case CombineMode.Intersect:
                    return SKPathOp.Intersect;
                case CombineMode.Union:
                    return SKPathOp.Union;
                case CombineMode.Xor:
                    return SKPathOp.Xor;
                case CombineMode.Exclude:
                    return SKPathOp.Difference;
                case CombineMode.Complement:
                    return SKPathOp.ReverseDifference;
                default:
                    throw new ArgumentException();
            }
        }
    }
}
