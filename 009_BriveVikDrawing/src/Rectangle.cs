/*
 * Integer axis-aligned rectangle stored as top-left corner plus width and height. Its containment,
 * intersection, union and inflation treat the left and top edges as inside and the right and
 * bottom edges as outside. Besides the all-zero Empty, it offers EmptyGstv as a start value for
 * accumulating bounds: callers begin with EmptyGstv and call Insert with points or rectangles, and
 * the first Insert replaces the start value instead of being joined to it. Conversions from
 * RectangleF truncate, round up or round each of the four fields on its own.
 */
using System;
using System.Globalization;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Integer rectangle of this drawing layer; mirrors System.Drawing.Rectangle and adds the
    /// accumulating bounds (EmptyGstv plus Insert) used across the program.
    /// </summary>
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        /// <summary>
        /// All four fields are zero. IsEmpty is true only for exactly this value, so a zero-sized
        /// rectangle at another position does not count as empty here.
        /// </summary>
        public static readonly Rectangle Empty = new Rectangle();

        /// <summary>
        /// Start value for collecting bounds with Insert: it contains nothing, and the first
        /// Insert replaces it by the inserted point or rectangle.
        /// </summary>
        public static readonly Rectangle EmptyGstv = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);

        /// <summary>
        /// Nothing checks the sign of the stored values, so width and height may be negative;
        /// EmptyGstv stores int.MinValue in both.
        /// </summary>
        private int x;
        private int y;
        private int width;
        private int height;

        public Rectangle(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Truncates the values of rect to integers.
        /// </summary>
        public Rectangle(RectangleF rect)
            : this((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height)
        {
        }

        public Rectangle(Point location, Size size)
        {
            x = location.X;
            y = location.Y;
            width = size.Width;
            height = size.Height;
        }

        /// <summary>
        /// Converts edges into origin plus size: left 2, right 7 gives width 5. A right edge left
        /// of left gives a negative width, which is kept as is.
        /// </summary>
        public static Rectangle FromLTRB(int left, int top, int right, int bottom)
        {
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public Point Location
        {
            get { return new Point(X, Y); }
            set
            {
                X = value.X;
                Y = value.Y;
            }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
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

        public int Left
        {
            get { return X; }
        }

        public int Top
        {
            get { return Y; }
        }

        /// <summary>
        /// The sum is unchecked, so large values wrap instead of throwing even in a checked
        /// context. For EmptyGstv it is int.MaxValue + int.MinValue = -1, so there Right lies left
        /// of Left.
        /// </summary>
        public int Right
        {
            get { return unchecked(X + Width); }
        }

        public int Bottom
        {
            get { return unchecked(Y + Height); }
        }

        /// <summary>
        /// The centre, rounded down by the integer division.
        /// </summary>
        public Point GetCenter()
        {
            // Integer division drops the remainder: Left 3, Width 5, Top 0, Height 4 gives the
            // centre (5, 2).
            return new Point(Left + Width / 2, Top + Height / 2);
        }

        public bool IsEmpty
        {
            // Tests the fields, not the area, so a 0 x 0 rectangle at (1, 1) is not empty.
            // RectangleF.IsEmpty instead checks only width and height.
            get { return height == 0 && width == 0 && x == 0 && y == 0; }
        }

        /// <summary>
        /// True while the rectangle still is EmptyGstv, i.e. nothing was inserted yet.
        /// </summary>
        public bool IsEmptyGstv
        {
            // Compares all four fields with EmptyGstv, so a rectangle that reaches the same four
            // values in another way also counts as untouched.
            get { return this == EmptyGstv; }
        }

        public override bool Equals(object obj)
        {
            return obj is Rectangle && Equals((Rectangle)obj);
        }

        public bool Equals(Rectangle other)
        {
            return this == other;
        }

        public static bool operator ==(Rectangle left, Rectangle right)
        {
            // Field-by-field comparison; both Equals overloads route here.
            return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        }

        public static bool operator !=(Rectangle left, Rectangle right)
        {
            return !(left == right);
        }

        public static Rectangle Ceiling(RectangleF value)
        {
            // Rounds each field up on its own rather than the edges: X 1.2 with Width 3.1 gives X
            // 2 and Width 4, so the right edge becomes 6.
            return new Rectangle((int)Math.Ceiling(value.X), (int)Math.Ceiling(value.Y), (int)Math.Ceiling(value.Width), (int)Math.Ceiling(value.Height));
        }

        public static Rectangle Truncate(RectangleF value)
        {
            // The int cast truncates toward zero: 1.7 becomes 1 and -1.7 becomes -1.
            return new Rectangle((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);
        }

        public static Rectangle Round(RectangleF value)
        {
            // Math.Round defaults to rounding halves to even: 2.5 becomes 2 and 3.5 becomes 4.
            return new Rectangle((int)Math.Round(value.X), (int)Math.Round(value.Y), (int)Math.Round(value.Width), (int)Math.Round(value.Height));
        }

        public bool Contains(int x, int y)
        {
            // Half-open test: a 10 x 10 rectangle at the origin contains (0, 0) and (9, 9) but not
            // (10, 10). With zero or negative width or height, no point is contained.
            return X <= x && x < X + Width && Y <= y && y < Y + Height;
        }

        public bool Contains(Point pt)
        {
            return Contains(pt.X, pt.Y);
        }

        public bool Contains(Rectangle rect)
        {
            // The inner rectangle may touch the edges, so every rectangle contains itself.
            return (X <= rect.X) && ((rect.X + rect.Width) <= (X + Width)) && (Y <= rect.Y) && ((rect.Y + rect.Height) <= (Y + Height));
        }

        public override int GetHashCode()
        {
            // XORs X with Y, Width and Height, each rotated left by a different bit count. The
            // work is done on uint so the right shifts bring in zeros. Equal rectangles get equal
            // hashes, as == requires.
            return unchecked((int)((uint)X ^ (((uint)Y << 13) | ((uint)Y >> 19)) ^ (((uint)Width << 26) | ((uint)Width >> 6)) ^ (((uint)Height << 7) | ((uint)Height >> 25))));
        }

        public void Inflate(int width, int height)
        {
            // Moves the origin out by the given amounts and grows each size by twice that, so the
            // centre stays put; negative arguments shrink the rectangle. Example: (10, 10, 4, 4)
            // inflated by 1, 2 gives (9, 8, 6, 8).
            X -= width;
            Y -= height;
            Width += 2 * width;
            Height += 2 * height;
        }

        public void Inflate(Size size)
        {
            Inflate(size.Width, size.Height);
        }

        public static Rectangle Inflate(Rectangle rect, int x, int y)
        {
            // Works on a copy; the struct arrives by value, so the caller's rect stays unchanged.
            Rectangle r = rect;
            r.Inflate(x, y);
            return r;
        }

        public void Intersect(Rectangle rect)
        {
            // Writes the result back field by field into this struct.
            Rectangle result = Intersect(rect, this);
            X = result.X;
            Y = result.Y;
            Width = result.Width;
            Height = result.Height;
        }

        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            int x1 = Math.Max(a.X, b.X);
            int x2 = Math.Min(a.X + a.Width, b.X + b.Width);
            int y1 = Math.Max(a.Y, b.Y);
            int y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
            // Rectangles that only touch (x2 == x1) give a zero-width result on the shared edge.
            // Disjoint ones give Empty, which lies at the origin rather than near either input.
            if (x2 >= x1 && y2 >= y1)
                return new Rectangle(x1, y1, x2 - x1, y2 - y1);
            return Empty;
        }

        public bool IntersectsWith(Rectangle rect)
        {
            // Uses strict comparisons, so rectangles that only share an edge do not intersect
            // here, although Intersect returns a zero-sized rectangle for them.
            return (rect.X < X + Width) && (X < (rect.X + rect.Width)) && (rect.Y < Y + Height) && (Y < rect.Y + rect.Height);
        }

        public static Rectangle Union(Rectangle a, Rectangle b)
        {
            int x1 = Math.Min(a.X, b.X);
            int x2 = Math.Max(a.X + a.Width, b.X + b.Width);
            int y1 = Math.Min(a.Y, b.Y);
            int y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);
            // Smallest rectangle covering both inputs, with no special case for empty ones: a
            // union with Empty stretches to include the origin. Insert avoids this for its start
            // value by testing EmptyGstv first.
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Grows the rectangle so that it holds pt. On EmptyGstv the result is the point itself
        /// (zero width and height).
        /// </summary>
        public void Insert(Point pt)
        {
            // This test must come before the min/max step, because EmptyGstv has Right and Bottom
            // of -1. Without it, inserting (-3, -3) would give Right = max(-1, -3) = -1 and a
            // width of 2 instead of a single point.
            if (IsEmptyGstv)
            {
                X = pt.X;
                Y = pt.Y;
                Width = 0;
                Height = 0;
                return;
            }
            // Example: (0, 0, 2, 2) plus the point (5, -1) gives left 0, top -1, right 5 and
            // bottom 2, i.e. (0, -1, 5, 3).
            int l = Math.Min(Left, pt.X), t = Math.Min(Top, pt.Y);
            int r = Math.Max(Right, pt.X), b = Math.Max(Bottom, pt.Y);
            X = l;
            Y = t;
            Width = r - l;
            Height = b - t;
        }

        /// <summary>
        /// Grows the rectangle so that it holds rect; inserting EmptyGstv changes nothing, and on
        /// EmptyGstv the result is rect.
        /// </summary>
        public void Insert(Rectangle rect)
        {
            // Checked before this rectangle's own state, so inserting EmptyGstv into EmptyGstv
            // keeps the start value.
            if (rect.IsEmptyGstv)
                return;
            if (IsEmptyGstv)
            {
                this = rect;
                return;
            }
            // Both sides now hold real bounds, so a plain Union gives the covering rectangle.
            this = Union(this, rect);
        }

        /// <summary>
        /// Same as Insert(Rectangle) for the rectangle given by its position and size.
        /// </summary>
        public void Insert(int x, int y, int width, int height)
        {
            Insert(new Rectangle(x, y, width, height));
        }

        public void Offset(Point pos)
        {
            Offset(pos.X, pos.Y);
        }

        public void Offset(int x, int y)
        {
            // Only the location moves; width and height stay the same.
            X += x;
            Y += y;
        }

        public override string ToString()
        {
            // Numbers are formatted with the current culture, so the text depends on the user's
            // locale.
            return "{X=" + X.ToString(CultureInfo.CurrentCulture) + ",Y=" + Y.ToString(CultureInfo.CurrentCulture) +
                   ",Width=" + Width.ToString(CultureInfo.CurrentCulture) + ",Height=" + Height.ToString(CultureInfo.CurrentCulture) + "}";
        }
    }
}
