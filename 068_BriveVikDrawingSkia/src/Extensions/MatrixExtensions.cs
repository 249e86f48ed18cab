/*
 * Converts affine matrices between the library and Skia, and formats a Skia matrix as text for
 * tracing.
 */
using System.Linq;
using SkiaSharp;

namespace BriveVik.Drawing.Skia.Extensions
{
    public static class MatrixExtensions
    {
        internal static SKMatrix ToSkia(this BriveVik.Drawing.Drawing2D.Matrix matrix)
        {
            // The library keeps translation in M31 and M32 and its shear terms transposed relative
            // to Skia, so M21 goes to SkewX and M12 to SkewY. The perspective row is fixed at 0,
            // 0, 1.
            return new SKMatrix
            (
                 matrix.M11,  // ScaleX
                 matrix.M21, // SkewX
                 matrix.M31, // TransX
                 matrix.M12, // SkewY
                 matrix.M22,  // ScaleY
                 matrix.M32, // TransY
                 0,    // Persp0
                 0,    // Persp1
                 1     // Persp2
            );
        }

        internal static BriveVik.Drawing.Drawing2D.Matrix FromSkia(this SKMatrix matrix)
        {
            // Skia's perspective values are dropped.
            return new BriveVik.Drawing.Drawing2D.Matrix(matrix.ScaleX, matrix.SkewY, matrix.SkewX, matrix.ScaleY, matrix.TransX, matrix.TransY);
        }



        internal static string DumpMatrixToString(this SKMatrix matrix)
        {
            // Each of the nine values is preceded by a space, so identity gives " 1 0 0 0 1 0 0 0
            // 1".
            return matrix.Values.Aggregate("", (result, number) => result + " " + number);
        }

    }
}
