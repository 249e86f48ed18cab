/*
 * Computes barycentric weights of p in triangle a, b, c. The weights sum to one, p equal to a
 * gives (1, 0, 0), and three non-negative weights mean p lies inside or on an edge. A degenerate
 * triangle makes s1 zero and the weights infinite or NaN.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Geometry
{
    public class TriangleInterpolation
    {
        public static TriangleWeights GetWeights(Punkt p, Punkt a, Punkt b, Punkt c)
        {
            double s1 = (((b.Y - c.Y) * (a.X - c.X)) + ((c.X - b.X) * (a.Y - c.Y)));
            double s2 = (((b.Y - c.Y) * (p.X - c.X)) + ((c.X - b.X) * (p.Y - c.Y)));
            double s3 = (((c.Y - a.Y) * (p.X - c.X)) + ((a.X - c.X) * (p.Y - c.Y)));
            TriangleWeights wa;
            wa.WeightA = s2 / s1;
            wa.WeightB = s3 / s1;
            wa.WeightC = 1.0 - wa.WeightA - wa.WeightB;
            return wa;
        }
    }

    public struct TriangleWeights
    {
        public double WeightA;
        public double WeightB;
        public double WeightC;

        public bool IsPointInside()
        {
            return WeightA >= 0 && WeightB >= 0 && WeightC >= 0;
        }
    }
}
