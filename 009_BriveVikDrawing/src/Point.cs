/*
 * Integer point value type with conversions to PointF and Size, point plus or minus Size
 * arithmetic, three ways of rounding a PointF, and value equality by both coordinates. X and Y are
 * mutable, and Offset changes the point in place.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Integer point of this drawing layer; mirrors System.Drawing.Point (converted with
    /// ToGDI/FromGDI by the back ends).
    /// </summary>
    [Serializable]
    public struct Point : IEquatable<Point>
    {
        /// <summary>
        /// Both coordinates are 0, the same as default(Point), so IsEmpty is true for it.
        /// </summary>
        public static readonly Point Empty = new Point();

        private int x;
        private int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public Point(Size sz)
        {
            x = sz.Width;
            y = sz.Height;
        }

        /// <summary>
        /// The low word is X and the high word is Y, as in System.Drawing.Point.
        /// </summary>
        public Point(int dw)
        {
            // Each word is cast to short, so its sign is kept: dw = 0x0002FFFF gives X = -1 and Y
            // = 2.
            x = unchecked((short)(dw & 0xFFFF));
            y = unchecked((short)((dw >> 16) & 0xFFFF));
        }

        public bool IsEmpty
        {
            get { return x == 0 && y == 0; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Widening to PointF is implicit because every int fits a float closely enough; narrowing
        /// to Size needs a cast.
        /// </summary>
        public static implicit operator PointF(Point p)
        {
            return new PointF(p.X, p.Y);
        }

        public static explicit operator Size(Point p)
        {
            return new Size(p.X, p.Y);
        }

        public static Point operator +(Point pt, Size sz)
        {
            return Add(pt, sz);
        }

        public static Point operator -(Point pt, Size sz)
        {
            return Subtract(pt, sz);
        }

        public static bool operator ==(Point left, Point right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(Point left, Point right)
        {
            return !(left == right);
        }

        public static Point Add(Point pt, Size sz)
        {
            return new Point(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static Point Subtract(Point pt, Size sz)
        {
            return new Point(pt.X - sz.Width, pt.Y - sz.Height);
        }

        public static Point Ceiling(PointF value)
        {
            // Rounds towards positive infinity: (1.2, -1.7) gives (2, -1).
            return new Point((int)Math.Ceiling(value.X), (int)Math.Ceiling(value.Y));
        }

        public static Point Truncate(PointF value)
        {
            // The int cast drops the fraction towards zero: (1.7, -1.7) gives (1, -1).
            return new Point((int)value.X, (int)value.Y);
        }

        public static Point Round(PointF value)
        {
            // Math.Round rounds halves to the even number: 2.5 gives 2 and 3.5 gives 4.
            return new Point((int)Math.Round(value.X), (int)Math.Round(value.Y));
        }

        public override bool Equals(object obj)
        {
            return obj is Point && Equals((Point)obj);
        }

        public bool Equals(Point other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            // Swapped points such as (1, 2) and (2, 1) share a hash, and any point with X equal to
            // Y hashes to 0.
            return unchecked(x ^ y);
        }

        /// <summary>
        /// Changes this value in place; on a copy taken from a property or a collection only the
        /// copy moves.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            X += dx;
            Y += dy;
        }

        public void Offset(Point p)
        {
            Offset(p.X, p.Y);
        }

        public override string ToString()
        {
            // The numbers use the current culture, so negative signs and digits follow the user's
            // settings.
            return "{X=" + X.ToString(CultureInfo.CurrentCulture) + ",Y=" + Y.ToString(CultureInfo.CurrentCulture) + "}";
        }
    }
}
