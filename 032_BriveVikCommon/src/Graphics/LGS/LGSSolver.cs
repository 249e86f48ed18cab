using System;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.LGS
{
    /// <summary>
    /// Solves the linear equation systems (LGS) of the transformation helpers.
    /// </summary>
    public static class LGSSolver
    {
        /// <summary>
        /// Coefficients of the affine map x' = a*x + b*y + c, y' = d*x + e*y + f that takes the
        /// source points s0, s1, s2 to the destination points d0, d1, d2 (Cramer's rule). Source
        /// points on one line have no solution: the coefficients then come out NaN or infinite.
        /// </summary>
        public static void calcMatrix(out float a, out float b, out float c, out float d, out float e, out float f,
            PointF s0, PointF d0, PointF s1, PointF d1, PointF s2, PointF d2)
        {
            double x0 = s0.X, y0 = s0.Y;
            double x1 = s1.X, y1 = s1.Y;
            double x2 = s2.X, y2 = s2.Y;

            // Determinant of | x0 y0 1 ; x1 y1 1 ; x2 y2 1 |
            double det = x0 * (y1 - y2) - y0 * (x1 - x2) + (x1 * y2 - x2 * y1);

            double ra, rb, rc;
            Solve(x0, y0, x1, y1, x2, y2, det, d0.X, d1.X, d2.X, out ra, out rb, out rc);
            a = (float)ra;
            b = (float)rb;
            c = (float)rc;

            Solve(x0, y0, x1, y1, x2, y2, det, d0.Y, d1.Y, d2.Y, out ra, out rb, out rc);
            d = (float)ra;
            e = (float)rb;
            f = (float)rc;
        }

        private static void Solve(double x0, double y0, double x1, double y1, double x2, double y2, double det,
            double v0, double v1, double v2, out double p, out double q, out double r)
        {
            // Unknowns p, q, r of p*xi + q*yi + r = vi for i = 0..2.
            p = (v0 * (y1 - y2) - y0 * (v1 - v2) + (v1 * y2 - v2 * y1)) / det;
            q = (x0 * (v1 - v2) - v0 * (x1 - x2) + (x1 * v2 - x2 * v1)) / det;
            r = (x0 * (y1 * v2 - y2 * v1) - y0 * (x1 * v2 - x2 * v1) + v0 * (x1 * y2 - x2 * y1)) / det;
        }
    }
}
