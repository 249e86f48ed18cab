/*
 * Reads rotation, scale and translation back out of a GDI+ affine Matrix through its Elements
 * array, ordered M11, M12, M21, M22, dx, dy, and builds related matrices. The scale getters depend
 * on GetRotation: they divide a diagonal entry by the cosine of the recovered angle. Every method
 * except ToString throws ArgumentNullException on a null matrix.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;

namespace BriveVik.Common.Geometry
{
    public static class MatrixOps
    {
        /// <summary>
        /// Recovers the angle in radians as the arcsine of M12, and a zero M12 gives 0 directly.
        /// Example: a 30° rotation with unit scale has M12 = 0.5, giving Asin(0.5) ≈ 0.5236. Asin
        /// keeps the result within ±π/2.
        /// </summary>
        public static float GetRotation(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            if (m.Elements[1] == 0)
                return 0;
            return (float) Math.Asin(m.Elements[1]);
        }

        /// <summary>
        /// Divides M11 by the cosine of GetRotation's angle. Example: scale 2 with no rotation
        /// gives M11 = 2, angle 0, cosine 1, result 2.
        /// </summary>
        public static float GetScaleX(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            var alpha = Math.Cos(GetRotation(m));
            var scaleX = m.Elements[0] / alpha;
            return (float) scaleX;
        }

        /// <summary>
        /// Because the angle stays within ±π/2, the cosine is never negative, so the sign of the
        /// result follows M22.
        /// </summary>
        public static float GetScaleY(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            double alpha = Math.Cos(GetRotation(m));
            double scaleY = m.Elements[3] / alpha;
            return (float)scaleY;
        }

        /// <summary>
        /// True exactly when GetScaleY is negative, which by the cosine rule above means M22 is
        /// negative.
        /// </summary>
        public static bool IsYMirrored(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            return GetScaleY(m) < 0;
        }

        public static float GetTranslationX(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            return m.Elements[4];
        }

        public static float GetTranslationY(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            return m.Elements[5];
        }

        /// <summary>
        /// Puts the smaller of M11 and M22 on both diagonal slots and keeps M12, M21 and the
        /// offsets. Example: M11 = 2, M22 = 3 gives 2 on both. The caller owns the new Matrix and
        /// must dispose it.
        /// </summary>
        public static Matrix GetIsotropicMatrix(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            float mini = Math.Min(m.Elements[0], m.Elements[3]);
            Matrix isoMatrix = new Matrix(mini, m.Elements[1], m.Elements[2], 
                mini, m.Elements[4], m.Elements[5]);
            return isoMatrix;
        }        

        /// <summary>
        /// Exact float comparison of the linear part with identity, so only the offsets may differ;
        /// any rounding in those four entries makes it false.
        /// </summary>
        public static bool IsTranslation(Matrix m)
        {
            if (m == null) throw new ArgumentNullException();
            float[] elements = m.Elements;
            return elements[0] == 1f && elements[1] == 0f &&
                elements[2] == 0f && elements[3] == 1f;
        }

        /// <summary>
        /// Returns null for a null matrix instead of throwing, unlike the other members.
        /// </summary>
        public static string ToString(Matrix m)
        {
            if (m == null) return null;
            
            //    matrix =   | M11  M12  0 |
            //               | M21  M22  0 |
            //               | Dx   Dy   1 |

            return string.Format(@"m11={0}, m12={1}, m21={2}, m22={3}, dx={4}, dy={5}",
                m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3],
                m.Elements[4], m.Elements[5]);
        }
    }
}
