/*
 * Floating-point counterpart of Rectangle with the same half-open containment, value equality,
 * intersection and union. It adds normalization, centre and corner accessors, centred construction
 * and inflation by a separate margin on each side. Accumulating bounds start from EmptyGstv and
 * grow through Insert for a point, a sequence of points or a rectangle; the points constructor and
 * Init in the partial part both start from that value. An implicit conversion from Rectangle lets
 * integer rectangles be passed wherever a RectangleF is expected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Floating point rectangle of this drawing layer; mirrors System.Drawing.RectangleF and adds
    /// the accumulating bounds (EmptyGstv plus Insert) used across the program.
    /// </summary>
    [Serializable]
    public partial struct RectangleF : IEquatable<RectangleF>
    {
        /// <summary>
        /// All four fields are zero. IsEmpty is also true for any rectangle with non-positive width
        /// or height, so this is not the only empty value.
        /// </summary>
        public static readonly RectangleF Empty = new RectangleF();

        /// <summary>
        /// Start value for collecting bounds with Insert: it contains nothing, and the first
        /// Insert replaces it by the inserted point or rectangle.
        /// </summary>
        public static readonly RectangleF EmptyGstv = new RectangleF(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

        /// <summary>
        /// No sign rule is enforced: width and height may be negative, and GetNormalized turns them
        /// positive. EmptyGstv stores float.MinValue, the most negative float, in both.
        /// </summary>
        private float x;
        private float y;
        private float width;
        private float height;

        public RectangleF(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Each int is converted to float; values above 2^24 in magnitude can be rounded by that
        /// conversion.
        /// </summary>
        public RectangleF(Rectangle rect)
            : this(rect.X, rect.Y, rect.Width, rect.Height)
        {
        }

        /// <summary>
        /// The bounding box of the points; EmptyGstv when there are none.
        /// </summary>
        public RectangleF(IEnumerable<PointF> points)
            : this(EmptyGstv.X, EmptyGstv.Y, EmptyGstv.Width, EmptyGstv.Height)
        {
            // The chained constructor sets EmptyGstv first, so the first point replaces it; with
            // null or no points the result stays EmptyGstv. Example: (1, 5) and (3, 2) give (1, 2,
            // 2, 3).
            Insert(points);
        }

        public RectangleF(PointF location, SizeF size)
        {
            x = location.X;
            y = location.Y;
            width = size.Width;
            height = size.Height;
        }

        public static RectangleF FromLTRB(float left, float top, float right, float bottom)
        {
            // Example: left 1.5 and right 4 give width 2.5; a right edge left of left gives a
            // negative width.
            return new RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// A rectangle of the given width and height whose centre is center.
        /// </summary>
        public static RectangleF CreateCenteredOn(PointF center, float width, float height)
        {
            // Example: centre (10, 10), width 4 and height 2 give (8, 9, 4, 2).
            return new RectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
        }

        public PointF Location
        {
            get { return new PointF(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public SizeF Size
        {
            get { return new SizeF(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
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

        public float Left
        {
            get { return X; }
        }

        public float Top
        {
            get { return Y; }
        }

        public float Right
        {
            // For EmptyGstv, float.MaxValue + float.MinValue is exactly 0, so Right and Bottom are
            // both 0 there.
            get { return X + Width; }
        }

        public float Bottom
        {
            get { return Y + Height; }
        }

        public PointF Center
        {
            // Adds half the size to the origin, which gives the midpoint of the two edges for
            // negative sizes as well.
            get { return new PointF(X + Width / 2f, Y + Height / 2f); }
        }

        public PointF TopLeft
        {
            get { return new PointF(Left, Top); }
        }

        public PointF BottomRight
        {
            get { return new PointF(Right, Bottom); }
        }

        public PointF GetCenter()
        {
            return Center;
        }

        public PointF GetTopLeft()
        {
            return TopLeft;
        }

        public PointF GetBottomRight()
        {
            return BottomRight;
        }

        /// <summary>
        /// The same area with non-negative width and height: a negative width moves X to the
        /// right edge, a negative height moves Y to the bottom edge.
        /// </summary>
        public RectangleF GetNormalized()
        {
            // Works on a copy. Example: (10, 0, -4, 3) becomes (6, 0, 4, 3), which covers the same
            // x range from 6 to 10.
            RectangleF r = this;
            if (r.Width < 0)
            {
                r.X += r.Width;
                r.Width = -r.Width;
            }
            if (r.Height < 0)
            {
                r.Y += r.Height;
                r.Height = -r.Height;
            }
            return r;
        }

        public bool IsEmpty
        {
            // Any non-positive dimension counts, so a line-shaped rectangle and EmptyGstv are both
            // empty. This differs from Rectangle.IsEmpty, which requires all fields to be zero.
            get { return (Width <= 0) || (Height <= 0); }
        }

        /// <summary>
        /// True while the rectangle still is EmptyGstv, i.e. nothing was inserted yet.
        /// </summary>
        public bool IsEmptyGstv
        {
            // Uses exact float comparison, so it holds for copies of EmptyGstv but not for values
            // that merely come close to it.
            get { return this == EmptyGstv; }
        }

        public override bool Equals(object obj)
        {
            return obj is RectangleF && Equals((RectangleF)obj);
        }

        public bool Equals(RectangleF other)
        {
            return this == other;
        }

        public static bool operator ==(RectangleF left, RectangleF right)
        {
            // Exact float equality on all four fields; both Equals overloads route here.
            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(RectangleF left, RectangleF right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implicit conversion, so integer rectangles can be passed directly; precision is the same
        /// as in the Rectangle constructor.
        /// </summary>
        public static implicit operator RectangleF(Rectangle r)
        {
            return new RectangleF(r.X, r.Y, r.Width, r.Height);
        }

        public bool Contains(float x, float y)
        {
            // Half-open like Rectangle.Contains: right and bottom edges are outside, so a
            // rectangle with zero width or height contains no point.
            return X <= x && x < X + Width && Y <= y && y < Y + Height;
        }

        public bool Contains(PointF pt)
        {
            return Contains(pt.X, pt.Y);
        }

        public bool Contains(RectangleF rect)
        {
            return (X <= rect.X) && ((rect.X + rect.Width) <= (X + Width)) && (Y <= rect.Y) && ((rect.Y + rect.Height) <= (Y + Height));
        }

        public override int GetHashCode()
        {
            // The float-to-uint casts drop the fraction, so X 1.2 and 1.7 hash alike; only equal
            // rectangles need matching hashes. The fields are then rotated and XORed as in
            // Rectangle.
            return unchecked((int)((uint)X ^ (((uint)Y << 13) | ((uint)Y >> 19)) ^ (((uint)Width << 26) | ((uint)Width >> 6)) ^ (((uint)Height << 7) | ((uint)Height >> 25))));
        }

        public void Inflate(float x, float y)
        {
            // Example: (0, 0, 10, 10) inflated by 0.5 and 1 gives (-0.5, -1, 11, 12), keeping the
            // same centre.
            X -= x;
            Y -= y;
            Width += 2 * x;
            Height += 2 * y;
        }

        public void Inflate(SizeF size)
        {
            Inflate(size.Width, size.Height);
        }

        public static RectangleF Inflate(RectangleF rect, float x, float y)
        {
            RectangleF r = rect;
            r.Inflate(x, y);
            return r;
        }

        /// <summary>
        /// Enlarges the rectangle by a margin on each side (left, top, right, bottom).
        /// </summary>
        public static RectangleF Inflate(RectangleF rect, float left, float top, float right, float bottom)
        {
            // Each side moves out by its own margin: (0, 0, 10, 10) with 1, 2, 3, 4 gives left -1,
            // top -2, right 13 and bottom 14, i.e. (-1, -2, 14, 16).
            return FromLTRB(rect.Left - left, rect.Top - top, rect.Right + right, rect.Bottom + bottom);
        }

        public void Intersect(RectangleF rect)
        {
            // Writes the result back into this struct field by field.
            RectangleF result = Intersect(rect, this);
            X = result.X;
            Y = result.Y;
            Width = result.Width;
            Height = result.Height;
        }

        public static RectangleF Intersect(RectangleF a, RectangleF b)
        {
            float x1 = Math.Max(a.X, b.X);
            float x2 = Math.Min(a.X + a.Width, b.X + b.Width);
            float y1 = Math.Max(a.Y, b.Y);
            float y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
            // Touching rectangles give a zero-sized result on the shared edge; disjoint ones give
            // Empty at the origin.
            if (x2 >= x1 && y2 >= y1)
                return new RectangleF(x1, y1, x2 - x1, y2 - y1);
            return Empty;
        }

        public bool IntersectsWith(RectangleF rect)
        {
            // Strict comparisons, so rectangles that only share an edge do not count as
            // intersecting.
            return (rect.X < X + Width) && (X < (rect.X + rect.Width)) && (rect.Y < Y + Height) && (Y < rect.Y + rect.Height);
        }

        public static RectangleF Union(RectangleF a, RectangleF b)
        {
            float x1 = Math.Min(a.X, b.X);
            float x2 = Math.Max(a.X + a.Width, b.X + b.Width);
            float y1 = Math.Min(a.Y, b.Y);
            float y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);
            // No special case for empty inputs; Insert handles the EmptyGstv start value before
            // calling this.
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Grows the rectangle so that it holds pt. On EmptyGstv the result is the point itself
        /// (zero width and height).
        /// </summary>
        public void Insert(PointF pt)
        {
            // This test must come first: EmptyGstv has Right and Bottom of 0, so without it
            // inserting (-3, -3) would yield width 3 and height 3 instead of a single point.
            if (IsEmptyGstv)
            {
                X = pt.X;
                Y = pt.Y;
                Width = 0;
                Height = 0;
                return;
            }
            // Example: (0, 0, 2, 2) plus the point (5, -1) gives (0, -1, 5, 3).
            float l = Math.Min(Left, pt.X), t = Math.Min(Top, pt.Y);
            float r = Math.Max(Right, pt.X), b = Math.Max(Bottom, pt.Y);
            X = l;
            Y = t;
            Width = r - l;
            Height = b - t;
        }

        /// <summary>
        /// Grows the rectangle so that it holds all points.
        /// </summary>
        public void Insert(IEnumerable<PointF> points)
        {
            // A null sequence is ignored. Each point passes through Insert(PointF), so on
            // EmptyGstv the first point replaces the start value.
            if (points == null)
                return;
            foreach (var pt in points)
                Insert(pt);
        }

        /// <summary>
        /// Grows the rectangle so that it holds rect; inserting EmptyGstv changes nothing, and on
        /// EmptyGstv the result is rect.
        /// </summary>
        public void Insert(RectangleF rect)
        {
            // Tested before this rectangle's state, so inserting EmptyGstv into EmptyGstv keeps
            // the start value.
            if (rect.IsEmptyGstv)
                return;
            if (IsEmptyGstv)
            {
                this = rect;
                return;
            }
            // Both sides now hold real bounds, so a plain Union covers them.
            this = Union(this, rect);
        }

        public void Offset(PointF pos)
        {
            Offset(pos.X, pos.Y);
        }

        public void Offset(float x, float y)
        {
            // Only the location moves; width and height stay the same.
            X += x;
            Y += y;
        }

        public override string ToString()
        {
            // Formatted with the current culture, so the decimal separator follows the user's
            // locale.
            return "{X=" + X.ToString(CultureInfo.CurrentCulture) + ",Y=" + Y.ToString(CultureInfo.CurrentCulture) +
                   ",Width=" + Width.ToString(CultureInfo.CurrentCulture) + ",Height=" + Height.ToString(CultureInfo.CurrentCulture) + "}";
        }
    }
}
