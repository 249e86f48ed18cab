/*
 * Integer width and height pair with value equality, addition and subtraction, an implicit
 * conversion to SizeF and an explicit one to Point. Ceiling, Truncate and Round turn a SizeF into
 * a Size, each treating the two dimensions on their own. Negative values are allowed and kept as
 * is.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Integer size of this drawing layer; mirrors System.Drawing.Size.
    /// </summary>
    [Serializable]
    public struct Size : IEquatable<Size>
    {
        /// <summary>
        /// Both values are zero; this is the only value for which IsEmpty is true.
        /// </summary>
        public static readonly Size Empty = new Size();

        private int width;
        private int height;

        /// <summary>
        /// Takes the point's X as width and Y as height; the explicit Point conversion goes the
        /// other way.
        /// </summary>
        public Size(Point pt)
        {
            width = pt.X;
            height = pt.Y;
        }

        public Size(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool IsEmpty
        {
            get { return width == 0 && height == 0; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Implicit because every int converts to float, though magnitudes above 2^24 may be
        /// rounded.
        /// </summary>
        public static implicit operator SizeF(Size p)
        {
            return new SizeF(p.Width, p.Height);
        }

        public static explicit operator Point(Size size)
        {
            return new Point(size.Width, size.Height);
        }

        public static Size operator +(Size sz1, Size sz2)
        {
            return Add(sz1, sz2);
        }

        public static Size operator -(Size sz1, Size sz2)
        {
            return Subtract(sz1, sz2);
        }

        public static bool operator ==(Size sz1, Size sz2)
        {
            return sz1.Width == sz2.Width && sz1.Height == sz2.Height;
        }

        public static bool operator !=(Size sz1, Size sz2)
        {
            return !(sz1 == sz2);
        }

        public static Size Add(Size sz1, Size sz2)
        {
            return new Size(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }

        public static Size Subtract(Size sz1, Size sz2)
        {
            return new Size(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }

        public static Size Ceiling(SizeF value)
        {
            // Rounds up toward positive infinity: 2.1 becomes 3 and -2.1 becomes -2.
            return new Size((int)Math.Ceiling(value.Width), (int)Math.Ceiling(value.Height));
        }

        public static Size Truncate(SizeF value)
        {
            return new Size((int)value.Width, (int)value.Height);
        }

        public static Size Round(SizeF value)
        {
            // Math.Round defaults to rounding halves to even: 0.5 becomes 0 and 1.5 becomes 2.
            return new Size((int)Math.Round(value.Width), (int)Math.Round(value.Height));
        }

        public override bool Equals(object obj)
        {
            return obj is Size && Equals((Size)obj);
        }

        public bool Equals(Size other)
        {
            return this == other;
        }

        public override int GetHashCode()
        {
            // XOR of both dimensions, so swapped sizes such as 3 x 5 and 5 x 3 hash alike; only
            // equal sizes must share a hash.
            return width ^ height;
        }

        public override string ToString()
        {
            return "{Width=" + width.ToString(CultureInfo.CurrentCulture) + ", Height=" + height.ToString(CultureInfo.CurrentCulture) + "}";
        }
    }
}
