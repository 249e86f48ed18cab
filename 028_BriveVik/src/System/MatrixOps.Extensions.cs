/*
 * Transforms one point by a matrix through a one-element array and returns the result.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System {
	public static class MatrixOps2 {
		public static PointF TransformPoint (this Matrix m, PointF pt) {
			var t = new[] { pt };
			m.TransformPoints(t);
			return t[0];
		}
	}
}
