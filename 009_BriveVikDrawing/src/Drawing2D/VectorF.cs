using System;
using System.Globalization;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// A 2D displacement in float precision; used for the spans of ParallelogramF and to move
    /// points (PointF + VectorF).
    /// </summary>
    [Serializable]
    public struct VectorF : IEquatable<VectorF>
    {
        public VectorF(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The vector that leads from ptFrom to ptTo.
        /// </summary>
        public VectorF(PointF ptFrom, PointF ptTo)
        {
            X = ptTo.X - ptFrom.X;
            Y = ptTo.Y - ptFrom.Y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        /// <summary>
        /// Setting the length keeps the direction; a null vector stays null.
        /// </summary>
        public float Length
        {
            get { return (float)Math.Sqrt((double)X * X + (double)Y * Y); }
            set
            {
                float l = Length;
                if (l == 0)
                    return;
                float f = value / l;
                X *= f;
                Y *= f;
            }
        }

        /// <summary>
        /// The vector turned by the angle in degrees (counter-clockwise for a y axis pointing up).
        /// </summary>
        public VectorF Rotate(float angle)
        {
            double rad = angle * Math.PI / 180.0;
            double cos = Math.Cos(rad), sin = Math.Sin(rad);
            return new VectorF((float)(X * cos - Y * sin), (float)(X * sin + Y * cos));
        }

        /// <summary>
        /// The vector with X and Y swapped.
        /// </summary>
        public VectorF GetTransponiert()
        {
            return new VectorF(Y, X);
        }

        /// <summary>
        /// Moves pt by vt in place.
        /// </summary>
        public static void AddToPoint(ref PointF pt, VectorF vt)
        {
            pt.X += vt.X;
            pt.Y += vt.Y;
        }

        public static PointF operator +(PointF pt, VectorF vt)
        {
            return new PointF(pt.X + vt.X, pt.Y + vt.Y);
        }

        public static PointF operator -(PointF pt, VectorF vt)
        {
            return new PointF(pt.X - vt.X, pt.Y - vt.Y);
        }

        public static VectorF operator +(VectorF a, VectorF b)
        {
            return new VectorF(a.X + b.X, a.Y + b.Y);
        }

        public static VectorF operator -(VectorF a, VectorF b)
        {
            return new VectorF(a.X - b.X, a.Y - b.Y);
        }

        public static VectorF operator -(VectorF a)
        {
            return new VectorF(-a.X, -a.Y);
        }

        public static VectorF operator *(VectorF a, float f)
        {
            return new VectorF(a.X * f, a.Y * f);
        }

        public static VectorF operator *(float f, VectorF a)
        {
            return new VectorF(a.X * f, a.Y * f);
        }

        /// <summary>
        /// The dot product.
        /// </summary>
        public static float operator *(VectorF a, VectorF b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static bool operator ==(VectorF a, VectorF b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        public static bool operator !=(VectorF a, VectorF b)
        {
            return !(a == b);
        }

        public bool Equals(VectorF other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is VectorF && Equals((VectorF)obj);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{{X={0}, Y={1}}}", X, Y);
        }
    }
}
