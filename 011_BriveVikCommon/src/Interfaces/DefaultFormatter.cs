/*
 * Formats points and distances as display text.
 */
using System;
using BriveVik.Drawing;

namespace BriveVik.Common.Interfaces
{
    public static class DefaultFormatter
    {
        public static string FormatPosition(PointF pt)
        {
            // The # placeholders drop zeros, so 0 prints as an empty string and 0.5 as .5, with at
            // most three decimals.
            return String.Format("{0:##################.###} {1:##################.###}", pt.X, pt.Y);   
        }

        public static string FormatDistance(float d)
        {
            return d.ToString();
        }
    }
}
