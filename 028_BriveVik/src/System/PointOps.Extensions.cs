using System.Drawing;
using System.Drawing.Drawing2D;

namespace System {
	public static class PointOps2 {
		/// <summary>
		/// A null matrix throws. An identity matrix returns the point unchanged without calling
		/// into GDI+.
		/// </summary>
		public static PointF TransformPoint (this PointF src, Matrix m) {
			if (m == null) {
				throw new ArgumentNullException("m");
			}

			if (m.IsIdentity) {
				return src;
			}

			return MatrixOps2.TransformPoint(m, src);
		}

		#region Matrix

		/// <summary>
		/// The caller's array is never modified, because only the clone is transformed. A null
		/// array throws on Clone.
		/// </summary>
		public static PointF[] TransformPointsCopy (this Matrix m, PointF[] pts) {
			// TransformPoints does the transform in place, so to avoid mutating the
			// original array, a copy is created first to pass
			// into TransformPoints. returns the altered points in a new array.

			var res = (PointF[])pts.Clone();
			m.TransformPoints(res);
			return res;
		}
		#endregion
	}
}
