/*
 * Wraps a BriveVik matrix so COM clients can use it, and converts to and from both the GDI+ and
 * the BriveVik matrix through implicit casts. Both constructors are private, so those casts are
 * the only way to create an instance. Invert, Multiply, Reset, Scale and Translate change the
 * wrapped matrix in place. The cast to the BriveVik type hands out that same instance, so a caller
 * that stored it sees later changes. The transform methods convert the wrapper point and rectangle
 * types into BriveVik ones, transform them, and return new wrappers.
 */
using System;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using BriveVik.Drawing.Winforms;

// ReSharper disable CheckNamespace
namespace Easymap.AddIn.Common.Graphics
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// COM wrapper around a BriveVik matrix; the GDI+ matrix is only produced on demand by the
    /// cast, so each such cast yields a new GDI+ object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMatrix))]
    public class Matrix : BaseObject, IMatrix, ICloneable
    {
        Matrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            m_Matrix = matrix.FromGDI();
        }

        Matrix(BriveVik.Drawing.Drawing2D.Matrix matrix)
        {
            m_Matrix = matrix;
        }

        BriveVik.Drawing.Drawing2D.Matrix m_Matrix;

        #region operator

        /// <summary>
        /// Equality delegates to the wrapped BriveVik matrices. GetHashCode below uses the same
        /// matrix, so equal wrappers hash alike.
        /// </summary>
        public static bool operator !=(Matrix left, Matrix right) { return left.m_Matrix != right.m_Matrix; }

        public static bool operator ==(Matrix left, Matrix right) { return left.m_Matrix == right.m_Matrix; }

        public override bool Equals(object obj) { return obj is Matrix && this == (Matrix)obj; }

        public override int GetHashCode() { return m_Matrix.GetHashCode(); }

        #endregion operator

        #region Cast

        public static implicit operator Matrix(System.Drawing.Drawing2D.Matrix m) { return new Matrix(m); }

        public static implicit operator Matrix(BriveVik.Drawing.Drawing2D.Matrix m) { return new Matrix(m); }

        public static implicit operator System.Drawing.Drawing2D.Matrix(Matrix m) { return m.m_Matrix.ToGDI(); }

        public static implicit operator BriveVik.Drawing.Drawing2D.Matrix(Matrix m) { return m.m_Matrix; }

        #endregion Cast

        public object Clone() { return new Matrix(m_Matrix.Clone()); }

        public void Invert() { m_Matrix.Invert(); }

        /// <summary>
        /// The GDI+ MatrixOrder is cast to the BriveVik enum by numeric value, so the two enums
        /// must keep matching values. The wrapper argument reaches BriveVik through the implicit
        /// cast, which returns its own wrapped matrix.
        /// </summary>
        public void Multiply(Matrix m, MatrixOrder order) { m_Matrix.Multiply(m, (BriveVik.Drawing.Drawing2D.MatrixOrder)order); }

        public void Multiply(Matrix m) { m_Matrix.Multiply(m); }

        public void Reset() { m_Matrix.Reset(); }

        public void Scale(float sx, float sy, MatrixOrder order) { m_Matrix.Scale(sx, sy, (BriveVik.Drawing.Drawing2D.MatrixOrder)order); }

        public void Translate(float offsetX, float offsetY, MatrixOrder order) { m_Matrix.Translate(offsetX, offsetY, (BriveVik.Drawing.Drawing2D.MatrixOrder)order); }

        public float[] Elements { get { return m_Matrix.Elements; } }

        public bool IsIdentity { get { return m_Matrix.IsIdentity; } }

        public bool IsInvertible { get { return m_Matrix.IsInvertible; } }

        public float OffsetX { get { return m_Matrix.OffsetX; } }

        public float OffsetY { get { return m_Matrix.OffsetY; } }

        #region Transform methods

        public float TransformSize(float size) { return m_Matrix.TransformSize(size); }

        /// <summary>
        /// Goes from GDI+ to BriveVik and back because only the BriveVik rectangle transforms by a
        /// matrix.
        /// </summary>
        public RectangleF TransformRectangle(RectangleF rect) { return BriveVik.Drawing.RectangleFExtensions.TransformRect(((System.Drawing.RectangleF)rect).FromGDI(), m_Matrix).ToGDI(); }

        /// <summary>
        /// Only X and Y are copied into a BriveVik point. The result comes back through a GDI+
        /// point and the implicit cast, so the caller gets a new wrapper and the argument is left
        /// unchanged.
        /// </summary>
        public PointF TransformPoint(PointF point) { return m_Matrix.TransformPoint(new BriveVik.Drawing.PointF(point.X, point.Y)).ToGDI(); }

        #endregion
    }
}
