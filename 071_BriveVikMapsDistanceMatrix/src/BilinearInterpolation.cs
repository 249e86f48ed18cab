/*
 * Inverts bilinear interpolation: given a point and the four corners of a quadrilateral, it finds
 * the U and V parameters that place the point in it, with Lon as X and Lat as Y. Edge vectors turn
 * the problem into a quadratic in V, and U then follows from the X components.
 */
using System;

namespace BriveVik.Maps.DistanceMatrix
{
    public static class BilinearInterpolation
    {
        /// <summary>
        /// Two-dimensional cross product, positive when b lies counterclockwise of a.
        /// </summary>
        private static double cross(Coordinate a, Coordinate b) //Lon = X, Lat = Y; https://en.wikipedia.org/wiki/Cross_product#Computational_geometry
        {
            return a.Lon * b.Lat - a.Lat * b.Lon;
        }

        public static RelativePosition invBilinear(Coordinate p, Coordinate a, Coordinate b, Coordinate c, Coordinate d)
        {
            var e = b - a;
            var f = d - a;
            var g = a - b + (c - d);
            // With p = a + e*u + f*v + g*u*v, removing u leaves k2*v² + k1*v + k0 = 0.
            var h = p - a;

            double k2 = cross(g, f);
            double k1 = cross(e, f) + cross(h, g);
            double k0 = cross(h, e);

            double w = k1 * k1 - 4.0 * k0 * k2;

            // A negative discriminant means no real solution, reported as NaN.
            if (w < 0.0)
            {
                return new RelativePosition { U = double.NaN, V = double.NaN };
            }

            w = Math.Sqrt(w);

            // When k2 is 0 (a parallelogram), the equation is linear and v = -k0 / k1.
            var v1 = k2 == 0.0 ? -k0 / k1 : (-k1 - w) / (2.0 * k2);
            var u1 = (h.Lon - f.Lon * v1) / (e.Lon + g.Lon * v1);

            var v2 = k2 == 0.0 ? -k0 / k1 : (-k1 + w) / (2.0 * k2);
            var u2 = (h.Lon - f.Lon * v2) / (e.Lon + g.Lon * v2);

            var u = u1;
            var v = v1;
            // Roots are tried in order, and each must lie within 0 to 1 with 0.01 slack; if
            // neither does, both become -1.
            if (v < -0.01 || v > 1.01 || u < -0.01 || u>1.01)
            {
                u = u2;
                v = v2;
            }

            if (v < -0.01 || v > 1.01 || u < -0.01 || u > 1.01)
            {
                u = -1;
                v = -1;
            }

            return new RelativePosition { U = u, V = v };
        }
    }
}
