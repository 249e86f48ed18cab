/*
 * Wraps a drawing surface in a temporary scale. Either BeginScale overload saves the current
 * transform through GraphicsStateHelper into m_gsEx, then sets a new transform with the scale
 * prepended to the existing one. EndScale puts that saved transform back, so each Begin must be
 * followed by one EndScale on the same surface. A null surface makes both calls do nothing.
 */
#region Importe

using System;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


#endregion

namespace BriveVik.Common.Graphics.Transformation
{
	///<summary>
	/// Interfaceklasse zu System.Drawing.Graphics, vereinfacht und beschleunigt das Zeichnen von Grafik.
	/// Unterstützt die automatische Invertierung und Spiegelung des Koordinatensystems.
	/// Erweitert um Informationen über Ausgabeformat und Rastergröße.
	///</summary>
	public class Scaling
	{
		IGraphicsStateEx m_gsEx;

		public void BeginScale(IGraphics g, PointF fptPivot, float fScale)
		{
			if (g == null)
			{
				return;
			}

			m_gsEx = GraphicsStateHelper.SaveTransform(g);

			Matrix m = new Matrix(g.Transform);
			// Prepending applies the scale to drawing coordinates before the surface's existing
			// transform, so the scale is about fptPivot in the caller's own coordinate space.
			m.ScaleAt(fScale, fScale, fptPivot, MatrixOrder.Prepend);
			g.Transform = m;
		}

		public void BeginScale(IGraphics g, RectangleF frtDest, RectangleF frtPaint)
		{
			if (g == null)
			{
				return;
			}

			m_gsEx = GraphicsStateHelper.SaveTransform(g);

			Matrix m = new Matrix();
			m.Translate(-frtPaint.X, -frtPaint.Y, MatrixOrder.Append); // mind. 2 statt -2
			// Maps frtPaint onto frtDest, e.g. paint (10,20,100,50) and dest (0,0,200,100): corner
			// (110,70) becomes (100,50) after the shift, then (200,100).
			m.Scale((float)(frtDest.Width / frtPaint.Width), (float)(frtDest.Height / frtPaint.Height), MatrixOrder.Append);
			m.Translate(frtDest.X, frtDest.Y, MatrixOrder.Append);

			Matrix n = new Matrix(g.Transform);
			n.Multiply(m, MatrixOrder.Prepend);
			g.Transform = n;
		}

		public void EndScale(IGraphics g)
		{
			if (g == null)
			{
				return;
			}

			// Reached when EndScale runs with no saved state, which happens if no BeginScale ran
			// with a non-null surface.
			if (m_gsEx == null)
			{
				throw new InvalidOperationException("745926457: m_gsEx == null");
			}

			GraphicsStateHelper.RestoreTransform(g, m_gsEx);
		}

		#region Galery of methods

		public static Matrix GetScaleMatrix(PointF fptPivot, float fScale)
		{
			return GetScaleMatrix(fptPivot, fScale, fScale);
		}

		public static Matrix GetScaleMatrix(PointF fptPivot, float fScaleX, float fScaleY)
		{
			Matrix m = new Matrix();
			m.ScaleAt(fScaleX, fScaleY, fptPivot, MatrixOrder.Prepend);
			return m;
		}

		#endregion

	} // class

} // namespace
