/*
 * Transforms a clone of the region, leaving the source untouched. A null matrix throws first, and
 * a source that is not ICloneable fails the cast.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Geometry
{
    public static class RegionOps
    {
        public static IRegion TransformRgn(this IRegion src, Matrix m)
        {
            if (m == null)
            {
                throw new ArgumentNullException("m");
            }
            IRegion clone = (IRegion)((ICloneable)src).Clone();
            clone.Transform(m);
            return clone;
        }
    }
}
