using System;

namespace BriveVik.Common.Geometry
{
    /// <summary>
    /// Interpolation eines Vierecks.
    /// </summary>
    public static class BilinearInterpolation
    {
        /// <summary>
        /// Umkehroperation von Bilinear Interpolate.
        /// </summary>
        public static RelativePosition GetRelativePosition(Punkt p, Viereck v)
        {
            RelativePosition retVal = invBilinear(p, v.A, v.B, v.C, v.D);
            return retVal;
        }

        private static double cross(Punkt a, Punkt b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>
        /// Solves p = a + u(b - a) + v(d - a) + uv(a - b + c - d) for u and v. Gives NaN when there
        /// is no real solution, and -1, -1 when no solution lies inside the unit square.
        /// </summary>
        private static RelativePosition invBilinear(Punkt p, Punkt a, Punkt b, Punkt c, Punkt d)
        {
            Punkt e = b - a;
            Punkt f = d - a;
            Punkt g = a - b + (c - d);
            Punkt h = p - a;
            // This is the quadratic A*v² + B*v + C = 0 in v.
            double A = cross(g, f);
            double B = cross(e, f) + cross(h, g);
            double C = cross(h, e);
            double det = B * B - 4d * C * A;

            if (det < 0.0)
                return new RelativePosition() { U = double.NaN, V = double.NaN };

            // The square root keeps full double precision.
            det = Math.Sqrt(det);
            // When A is 0 (a parallelogram), the equation is linear and v = -C / B.
            double v1 = A == 0.0 ? -C / B : (-B - det) / (2 * A);
            double u1 = (h.X - f.X * v1) / (e.X + g.X * v1);
            double v2 = A == 0.0 ? -C / B : (-B + det) / (2 * A);
            double u2 = (h.X - f.X * v2) / (e.X + g.X * v2);
            double u = u1;
            double v = v1;
            if (v < 0 || v > 1 || u < 0 || u > 1)
            {
                u = u2;
                v = v2;
            }
            if (v < 0 || v > 1 || u < 0 || u > 1)
            {
                u = -1;
                v = -1;
            }

            return new RelativePosition() { U = u, V = v };
        }

        /// <summary>
        /// Interpolation
        /// </summary>
        /// <param name="p">Gesuchter Punkt</param>
        /// <param name="v">Polygon. Reihenfolge von A-D ist: gegen den Uhrzeigersinn.</param>
        /// <param name="values">Für jeden Eckpunkt gibt es hier einen Wert.</param>
        public static double Interpolate(Punkt p, Viereck v, double[] values, double errorResult)
        {
            RelativePosition rp = GetRelativePosition(p, v);
            if (double.IsNaN(rp.U) || double.IsNaN(rp.V) || rp.U < 0 || rp.V < 0)
                return errorResult;

            return Interpolate(rp, values);
        }

        public static double Interpolate(RelativePosition rp, double[] values)
        {
            // Weights are u and v around corners a, b, c, d, where values[1] is at u = 1, v = 0
            // and values[3] is at u = 0, v = 1. values must have at least 4 entries.
            double retVal = (1d - rp.U) * (1d - rp.V) * values[0] + (1d - rp.U) * rp.V * values[3] + rp.U * rp.V * values[2] + rp.U * (1d - rp.V) * values[1];
            return retVal;
        }
    }
}
