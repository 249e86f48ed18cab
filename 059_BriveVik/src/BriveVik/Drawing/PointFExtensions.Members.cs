using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
    public partial class PointFExtensions
    {
        /// <summary>
        /// Quadrat des Abstands zwischen den beiden Punkten.
        /// </summary>
        public static float SquareDistanceTo(PointF pt, PointF other)
        {
            return pt.SquareDistanceTo(other);
        }

        /// <summary>
        /// Abstand zwischen den beiden Punkten.
        /// </summary>
        public static float DistanceTo(PointF pt, PointF other)
        {
            return pt.DistanceTo(other);
        }

        /// <summary>
        /// Der mit der Matrix m transformierte Punkt.
        /// </summary>
        public static PointF TransformPoint(PointF pt, Matrix m)
        {
            return pt.TransformPoint(m);
        }
    }
}
