/*
 * Floating point point value type with Size and SizeF arithmetic, deconstruction into X and Y, and
 * value equality by exact float comparison. More members of the same struct, such as distance and
 * transform helpers, are declared in another part.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Floating point point of this drawing layer; mirrors System.Drawing.PointF.
    /// </summary>
    [Serializable]
    public partial struct PointF : IEquatable<PointF>
    {
        public static readonly PointF Empty = new PointF();

        private float x;
        private float y;

        public PointF(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public PointF(Point pt)
            : this(pt.X, pt.Y)
        {
        }

        public bool IsEmpty
        {
            // Compares exactly with zero; -0f also counts as empty, but a tiny value such as 1e-7f
            // does not.
            get { return x == 0f && y == 0f; }
        }

        public float X
        {
            get { return x; }
            set { x = value; }
        }

        public float Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Lets callers write var (x, y) = point.
        /// </summary>
        public void Deconstruct(out float x, out float y)
        {
            x = X;
            y = Y;
        }

        public static PointF operator +(PointF pt, Size sz)
        {
            return Add(pt, sz);
        }

        public static PointF operator -(PointF pt, Size sz)
        {
            return Subtract(pt, sz);
        }

        public static PointF operator +(PointF pt, SizeF sz)
        {
            return Add(pt, sz);
        }

        public static PointF operator -(PointF pt, SizeF sz)
        {
            return Subtract(pt, sz);
        }

        public static bool operator ==(PointF left, PointF right)
        {
            // Exact float comparison: coordinates that differ by rounding are unequal, and a point
            // with a NaN coordinate is not equal even to itself.
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(PointF left, PointF right)
        {
            return !(left == right);
        }

        public static PointF Add(PointF pt, Size sz)
        {
            return new PointF(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static PointF Subtract(PointF pt, Size sz)
        {
            return new PointF(pt.X - sz.Width, pt.Y - sz.Height);
        }

        public static PointF Add(PointF pt, SizeF sz)
        {
            return new PointF(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static PointF Subtract(PointF pt, SizeF sz)
        {
            return new PointF(pt.X - sz.Width, pt.Y - sz.Height);
        }

        public override bool Equals(object obj)
        {
            return obj is PointF && Equals((PointF)obj);
        }

        public bool Equals(PointF other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            // Combines the float hashes with XOR, so swapped points such as (1, 2) and (2, 1)
            // share a hash.
            return x.GetHashCode() ^ y.GetHashCode();
        }

        public override string ToString()
        {
            // The doubled braces produce literal braces: (1.5, 2) gives "{X=1.5, Y=2}" in a
            // culture that uses a decimal point.
            return string.Format(CultureInfo.CurrentCulture, "{{X={0}, Y={1}}}", x, y);
        }
    }
}
