using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.Exceptions
{
	/// <summary>
	/// A matrix multiplication that the back end refused, for example with a non-invertible
	/// operand. Carries the current transform, the operand and the order.
	/// </summary>
	public class MatrixMultiplyException : MatrixException
	{
		public Matrix Transform { get; }
		public Matrix Matrix { get; }
		public MatrixOrder Order { get; }

		public MatrixMultiplyException(Matrix transform, Matrix matrix, MatrixOrder order, Exception innerException)
			: base(string.Format("Matrix multiplication failed: transform={0}, matrix={1}, order={2}", Format(transform), Format(matrix), order), innerException)
		{
			Transform = transform;
			Matrix = matrix;
			Order = order;
		}

		private static string Format(Matrix m)
		{
			return m == null ? "null" : "[" + string.Join(", ", m.Elements) + "]";
		}
	}
}
