using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace System
{
	/// <summary>
	/// Helpers for checking, measuring, converting and transforming points.
	/// </summary>
	public static class PointOps
	{
		/// <summary>
		/// Gibt zurück ob beide Koordinaten des Punktes endlich sind.
		/// </summary>
		/// <param name="pt">Der Punkt</param>
		/// <returns>True wenn beide Koordinaten endlich sind.</returns>
		public static bool IsFinite( this PointF pt)
		{
			return MathEx.IsFinite(pt.X) && MathEx.IsFinite(pt.Y);
		}

		/// <summary>
		/// Berechnet den Abstand zu einem anderen Punkt (euclid. Distanz zw. diesem Punkt und dem übergegangen).
		/// </summary>
		/// <param name="pt">Der Punkt.</param>
		/// <param name="ptOther">Der andere Punkt.</param>
		/// <returns>Der Abstand zum anderen Punkt.</returns>
		public static float GetDistance( this PointF pt, PointF ptOther)
		{
			float dX = pt.X - ptOther.X;
			float dY = pt.Y - ptOther.Y;

			// The difference is computed in float and only the square root in double, so very
			// large coordinates can overflow before the root is taken.
			return (float) Math.Sqrt(dX*dX + dY*dY);
		}

		/// <summary>
		/// Konvertiert einen Point zu einem PointF.
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public static PointF ToPointF( this Point src)
		{
			return new PointF(src.X, src.Y);
		}

		/// <summary>
		/// Konvertiert einen PointF zu einem Point (abschneiden des Nachkommaanteils).
		/// </summary>
		/// <param name="src"></param>
		/// <returns></returns>
		public static Point ToPoint( this PointF src)
		{
			// The cast truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
			return new Point((int) src.X, (int) src.Y);
		}

		/// <summary>
		/// Gibt den um die Matrix m transformierten Punkt zurück.
		/// </summary>
		/// <param name="src">Der zu transformierende Punkt.</param>
		/// <param name="m">Die Transformationsmatrix.</param>
		/// <returns>Der transformierte Punkt.</returns>
		/// <exception cref="ArgumentNullException">m ist null.</exception>
		public static PointF TransformPoint(this PointF src, Matrix m)
		{
			if(m == null)
				throw new ArgumentNullException("m");

			// An identity matrix returns the point unchanged and skips the transform call.
			if(m.IsIdentity)
				return src;

			return m.TransformPoint(src);
		}
	}
}
