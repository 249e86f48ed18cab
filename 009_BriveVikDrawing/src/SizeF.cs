/*
 * Floating-point width and height pair with value equality, addition, subtraction, scaling by one
 * factor and a per-dimension maximum. It converts explicitly to PointF, and to Size by truncation
 * through ToSize. Ceiling in the partial part rounds up instead.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Floating point size of this drawing layer; mirrors System.Drawing.SizeF.
    /// </summary>
    [Serializable]
    public partial struct SizeF : IEquatable<SizeF>
    {
        public static readonly SizeF Empty = new SizeF();

        private float width;
        private float height;

        /// <summary>
        /// Copies both fields; plain struct assignment gives the same result.
        /// </summary>
        public SizeF(SizeF size)
        {
            width = size.width;
            height = size.height;
        }

        public SizeF(PointF pt)
        {
            width = pt.X;
            height = pt.Y;
        }

        public SizeF(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Exact comparison with zero: very small non-zero sizes are not empty. Unlike
        /// RectangleF.IsEmpty, negative sizes are not empty here either.
        /// </summary>
        public bool IsEmpty
        {
            get { return width == 0f && height == 0f; }
        }

        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public static explicit operator PointF(SizeF size)
        {
            return new PointF(size.Width, size.Height);
        }

        public static SizeF operator +(SizeF sz1, SizeF sz2)
        {
            return Add(sz1, sz2);
        }

        public static SizeF operator -(SizeF sz1, SizeF sz2)
        {
            return Subtract(sz1, sz2);
        }

        /// <summary>
        /// Scales width and height by the same factor.
        /// </summary>
        public static SizeF operator *(SizeF left, float right)
        {
            // Example: (2, 3) * 1.5 gives (3, 4.5); a negative factor flips the sign of both
            // dimensions.
            return new SizeF(left.Width * right, left.Height * right);
        }

        public static bool operator ==(SizeF sz1, SizeF sz2)
        {
            // Exact float equality; sizes that differ only by rounding error are unequal.
            return sz1.Width == sz2.Width && sz1.Height == sz2.Height;
        }

        public static bool operator !=(SizeF sz1, SizeF sz2)
        {
            return !(sz1 == sz2);
        }

        public static SizeF Add(SizeF sz1, SizeF sz2)
        {
            return new SizeF(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }

        public static SizeF Subtract(SizeF sz1, SizeF sz2)
        {
            return new SizeF(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }

        /// <summary>
        /// The larger width and the larger height of both sizes.
        /// </summary>
        public static SizeF Max(SizeF sz1, SizeF sz2)
        {
            // Taken per dimension, so the result may match neither input: (2, 5) and (4, 1) give
            // (4, 5).
            return new SizeF(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
        }

        public override bool Equals(object obj)
        {
            return obj is SizeF && Equals((SizeF)obj);
        }

        public bool Equals(SizeF other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            return width.GetHashCode() ^ height.GetHashCode();
        }

        public PointF ToPointF()
        {
            // Width becomes X and height becomes Y through the explicit conversion.
            return (PointF)this;
        }

        public Size ToSize()
        {
            // Truncates toward zero: (2.9, -2.9) becomes (2, -2); Ceiling in the partial part
            // rounds up instead.
            return Size.Truncate(this);
        }

        public override string ToString()
        {
            return "{Width=" + width.ToString(CultureInfo.CurrentCulture) + ", Height=" + height.ToString(CultureInfo.CurrentCulture) + "}";
        }
    }
}
