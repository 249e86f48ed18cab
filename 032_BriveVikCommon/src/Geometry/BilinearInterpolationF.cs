/*
 * Maps unit-square parameters (m, n) to a point of the quadrilateral o, p, q, r by bilinear
 * blending, and estimates the reverse mapping from two per-axis ratios. The float entry points
 * compute in double through the nested point type and cast back.
 */
using System;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Common.Geometry
{
    public static class BilinearInterpolationF
    {

        public static PointF InterpolateBilinear(float m, float n, PointF o, PointF p, PointF q, PointF r)
        {
            DblPoint _r = InterpolateBilinear(m, n, new DblPoint(o), new DblPoint(p), new DblPoint(q), new DblPoint(r));
            return new PointF((float)_r.X, (float)_r.Y);
        }

        private static DblPoint InterpolateBilinear(double m, double n, DblPoint o, DblPoint p, DblPoint q, DblPoint r)
        {
            // The weights put (0,0) at o, (1,0) at p, (1,1) at q and (0,1) at r. For example, m =
            // n = 0.5 averages the four corners.
            double Px = (1 - m) * (1 - n) * o.X + m * (1 - n) * p.X + m * n * q.X + (1 - m) * n * r.X;
            double Py = (1 - m) * (1 - n) * o.Y + m * (1 - n) * p.Y + m * n * q.Y + (1 - m) * n * r.Y;
            return new DblPoint(Px, Py);
        }

        public static float DistancePointToLine(PointF a, PointF p, PointF q)
        {
            return (float)DistancePointToLine(new DblPoint(a), new DblPoint(p), new DblPoint(q));
        }

        private static double DistancePointToLine(DblPoint a, DblPoint p, DblPoint q)
        {
            // Distance from a to the infinite line through p and q. For example, a (0,1), p (0,0)
            // and q (2,0) give 2 / 2 = 1. If p equals q, the denominator is zero and the result is
            // NaN or infinity.
            double ZählerBruch = Math.Abs((q.Y - p.Y) * a.X - (q.X - p.X) * a.Y + q.X * p.Y - q.Y * p.X);
            double NennerBruch = Math.Sqrt(Math.Pow(q.Y - p.Y, 2) + Math.Pow(q.X - p.X, 2));
            return ZählerBruch / NennerBruch;
        }

        public static (double m, double n) InverseInterpolate(PointF a, PointF o, PointF p, PointF q, PointF r)
        {
            return InverseInterpolate(new DblPoint(a), new DblPoint(o), new DblPoint(p), new DblPoint(q), new DblPoint(r));
        }

        private static (double m, double n) InverseInterpolate(DblPoint a, DblPoint o, DblPoint p, DblPoint q, DblPoint r)
        {
            // The first estimate treats the o to q diagonal as an axis-aligned box. If o and q
            // share an X or a Y value, the ratio divides by zero.
            double m_1 = (a.X - o.X) / (q.X - o.X);
            double n_1 = (a.Y - o.Y) / (q.Y - o.Y);

            double m_2 = (a.X - r.X) / (p.X - r.X);
            double n_2 = (a.Y - r.Y) / (p.Y - r.Y);
            // r sits at n = 1 and p at n = 0, so the raw ratio measures 1 − n and is flipped.
            n_2 = 1 - n_2;



            double di = DistancePointToLine(a, o, q);
            double dii = DistancePointToLine(a, r, p);

            double ges = di + dii;

            double gewichtung_i = 0.5;
            double gewichtung_ii = 0.5;
            // When the point lies on both diagonals the weights stay 0.5 each, so the two estimates
            // are averaged.
            if (ges != 0)
            {
                // The weights sum to one and favour the estimate whose diagonal lies closer to a.
                // With di = 1 and dii = 3, the first estimate gets 0.75 and the second 0.25.
                gewichtung_i = Math.Max(ges - di, 0) / ges;
                gewichtung_ii = Math.Max(ges - dii, 0) / ges;
            }

            double resX = m_1 * gewichtung_i + m_2 * gewichtung_ii;
            double resY = n_1 * gewichtung_i + n_2 * gewichtung_ii;

            return (resX, resY);
        }
        private class DblPoint
        {
            public double X;
            public double Y;
            public DblPoint(double x, double y)
            {
                X = x;
                Y = y;
            }
            public DblPoint(PointF fpt)
            {
                X = fpt.X;
                Y = fpt.Y;
            }
        }
    }
}
