/*
 * Builds the affine matrix that maps one parallelogram onto another from three matching corners,
 * and reports results whose M11 or M22 is zero or not finite.
 */
using BriveVik.Drawing;
using System;

namespace BriveVik.Drawing.Drawing2D
{
    public static class ParallelogramFTransformationExtensions
    {
        public static Matrix GetTransformation(this ParallelogramF parSrc, ParallelogramF parDst)
        {
            if (parSrc is null) throw new System.ArgumentNullException(nameof(parSrc));
            if (parDst is null) throw new System.ArgumentNullException(nameof(parDst));

            float a, b, c, d, e, f;

            var srcPoints = parSrc.Corners;
            var dstPoints = parDst.Corners;

            // Corner 2 is left out because three corner pairs fix all six affine unknowns, and a
            // parallelogram's fourth corner follows from the other three.
            Common.Graphics.LGS.LGSSolver.calcMatrix(out a, out b, out c, out d, out e, out f,
              srcPoints[0], dstPoints[0],
              srcPoints[1], dstPoints[1],
              srcPoints[3], dstPoints[3]);

            // Reorders the solver's six outputs into the argument order the Matrix constructor
            // takes.
            var trs = new Matrix(a, d, b, e, c, f);
            return trs;
        }

        public static bool IsFailingTransformation(ParallelogramF parSrc, ParallelogramF parDst)
        {
            // A null argument makes GetTransformation throw ArgumentNullException instead of
            // returning true.
            var mat = parSrc.GetTransformation(parDst);

            return mat.M11 == 0.0f || !MathEx.IsFinite(mat.M11) || mat.M22 == 0.0f || !MathEx.IsFinite(mat.M22);
        }
    }
}
