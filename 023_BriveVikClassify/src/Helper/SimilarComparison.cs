/*
 * Tolerant equality checks for symbol sizes, colours and brushes. Sizes are similar when they
 * differ by less than SizeTolerance. Colours are similar when every ARGB channel differs by at
 * most 1, so red 10 and red 11 match. Two solid brushes compare their colours this way; all other
 * brushes must compare exactly equal through CommonBrushComparer.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using System;

namespace BriveVik.Classify.Helper
{
    public static class SimilarComparison
    {
        public static double SizeTolerance = 0.001;
        public static bool IsSimilar(double symbolSize1, double symbolSize2)
        {
            return Math.Abs(symbolSize1 - symbolSize2) < SizeTolerance;
        }

        public static bool IsSimilar(Brush br1, Brush br2)
        {
            if (br1 is SolidBrush sb1 && br2 is SolidBrush sb2)
            {
                return IsSimilar(sb1.Color, sb2.Color);
            }
            return CommonBrushComparer.Instance.Compare(br1, br2) == 0;
        }

        public static bool IsSimilar(int rgbPart1, int rgbPart2)
        {
            return Math.Abs(rgbPart1 - rgbPart2) <= 1;
        }

        public static bool IsSimilar(Color c1, Color c2)
        {
            return IsSimilar(c1.A, c2.A) && IsSimilar(c1.R, c2.R) && IsSimilar(c1.G, c2.G) && IsSimilar(c1.B, c2.B);
        }

    }
}
