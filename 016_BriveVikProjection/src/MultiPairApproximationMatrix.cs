using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Projection
{
    /// <summary>
    /// Affine Matrix, die eine Menge von Punktpaaren (Quelle -> Ziel) nach der Methode der kleinsten Quadrate annähert.
    /// </summary>
    internal class MultiPairApproximationMatrix
    {
        private readonly List<KeyValuePair<PointF, PointF>> m_pairs = new List<KeyValuePair<PointF, PointF>>();

        /// <summary>
        /// Fügt ein Punktpaar hinzu.
        /// </summary>
        public void AddPair(PointF ptSrc, PointF ptDst)
        {
            m_pairs.Add(new KeyValuePair<PointF, PointF>(ptSrc, ptDst));
        }

        /// <summary>
        /// Anzahl der Punktpaare.
        /// </summary>
        public int PairCount
        {
            get { return m_pairs.Count; }
        }

        /// <summary>
        /// Die Matrix mit der kleinsten Fehlerquadratsumme: X = m11*x + m21*y + dx, Y = m12*x + m22*y + dy.
        /// Gerechnet wird relativ zum Schwerpunkt der Quellpunkte (numerisch stabiler).
        /// </summary>
        public Matrix Matrix
        {
            get
            {
                int n = m_pairs.Count;
                double cx = 0, cy = 0;
                foreach (var p in m_pairs) { cx += p.Key.X; cy += p.Key.Y; }
                cx /= n; cy /= n;

                // Normalgleichungen für [x y 1] (x, y relativ zum Schwerpunkt)
                double sxx = 0, sxy = 0, syy = 0, sx = 0, sy = 0;
                double sxX = 0, syX = 0, sX = 0, sxY = 0, syY = 0, sY = 0;
                foreach (var p in m_pairs)
                {
                    double x = p.Key.X - cx, y = p.Key.Y - cy, X = p.Value.X, Y = p.Value.Y;
                    sxx += x * x; sxy += x * y; syy += y * y; sx += x; sy += y;
                    sxX += x * X; syX += y * X; sX += X;
                    sxY += x * Y; syY += y * Y; sY += Y;
                }
                double[,] a = { { sxx, sxy, sx }, { sxy, syy, sy }, { sx, sy, n } };
                double[] u = Solve3(a, new[] { sxX, syX, sX });
                double[] v = Solve3(a, new[] { sxY, syY, sY });

                // Verschiebung um den Schwerpunkt zurückrechnen
                double dx = u[2] - u[0] * cx - u[1] * cy;
                double dy = v[2] - v[0] * cx - v[1] * cy;
                return new Matrix(u[0], v[0], u[1], v[1], dx, dy);
            }
        }

        /// <summary>
        /// Löst ein 3x3-Gleichungssystem mit der Cramerschen Regel (NaN bei singulärer Matrix).
        /// </summary>
        private static double[] Solve3(double[,] a, double[] b)
        {
            double det = Det3(a, null, -1);
            double[] result = new double[3];
            for (int i = 0; i < 3; i++)
                result[i] = det == 0 ? double.NaN : Det3(a, b, i) / det;
            return result;
        }

        private static double Det3(double[,] a, double[] b, int col)
        {
            Func<int, int, double> m = (r, c) => c == col ? b[r] : a[r, c];
            return m(0, 0) * (m(1, 1) * m(2, 2) - m(1, 2) * m(2, 1))
                 - m(0, 1) * (m(1, 0) * m(2, 2) - m(1, 2) * m(2, 0))
                 + m(0, 2) * (m(1, 0) * m(2, 1) - m(1, 1) * m(2, 0));
        }
    }
}
