using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
    public partial struct PointF
    {
        /// <summary>
        /// Rundet beide Koordinaten auf die nächste ganze Zahl auf.
        /// </summary>
        public Point Ceiling()
        {
            return Point.Ceiling(this);
        }

        /// <summary>
        /// Quadrat des euklidischen Abstands zum Punkt <paramref name="other"/> (ohne Wurzel, z.B. zum Vergleichen).
        /// </summary>
        public float SquareDistanceTo(PointF other)
        {
            float dx = X - other.X;
            float dy = Y - other.Y;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Euklidischer Abstand zum Punkt <paramref name="other"/>.
        /// </summary>
        public float DistanceTo(PointF other)
        {
            return (float)Math.Sqrt(SquareDistanceTo(other));
        }

        /// <summary>
        /// Liefert den mit der Matrix <paramref name="m"/> transformierten Punkt.
        /// </summary>
        public PointF TransformPoint(Matrix m)
        {
            if (m == null)
                throw new ArgumentNullException("m");
            if (m.IsIdentity)
                return this;
            return m.TransformPoint(this);
        }

        /// <summary>
        /// Liegt der Punkt im Rechteck (Ränder eingeschlossen)?
        /// </summary>
        public bool IsInside(RectangleF rect)
        {
            RectangleF r = rect.GetNormalized();
            return X >= r.Left && X <= r.Right && Y >= r.Top && Y <= r.Bottom;
        }
    }
}
