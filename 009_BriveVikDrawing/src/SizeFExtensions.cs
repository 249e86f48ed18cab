using System;
using System.Drawing;

namespace BriveVik.Drawing
{
    public static class SizeFExtensions
    {
        /// <summary>
        /// Width and height are multiplied by the width and height of factor.
        /// </summary>
        /// <summary>
        /// Scales by M11 and M22 of m; rotation, shear and offsets are ignored.
        /// </summary>
        public static SizeF TransformSize(this SizeF src, Drawing2D.Matrix m)
        {
            if (m == null)
                throw new ArgumentException("Parameter ist null", "m");
            if (m.IsIdentity)
                return src;
            return new SizeF(src.Width * m.Elements[0], src.Height * m.Elements[3]);
        }

        public static SizeF Scale(this SizeF size, SizeF factor)
        {
            return new SizeF(size.Width * factor.Width, size.Height * factor.Height);
        }

        public static SizeF Scale(this SizeF size, float fScale)
        {
            // Forwards to a Scale(SizeF, SizeF) overload that is not in this class.
            return size.Scale(new SizeF(fScale, fScale));
        }

        /// <summary>
        /// Width and height are taken separately, so the result can match neither input.
        /// </summary>
        public static SizeF Min(this SizeF size, SizeF size2)
        {
            return new SizeF(Math.Min(size.Width, size2.Width), Math.Min(size.Height, size2.Height));
        }

        public static SizeF Max(this SizeF size, SizeF size2)
        {
            return new SizeF(Math.Max(size.Width, size2.Width), Math.Max(size.Height, size2.Height));
        }
    }
}
