#region Importe

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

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
	public class Mirroring
	{
		IGraphicsStateEx m_gsEx;
		Matrix m_mirror;

		PointF m_fptPivot;

		/// <summary>
		/// Prepends a flip of y about fptPivot, so drawing coordinates are mirrored before the
		/// surface's existing transform. With pivot (0,10), the point (3,4) lands at (3,16). A null
		/// surface does nothing and leaves MirrorMatrix unset.
		/// </summary>
		public void BeginMirror(IGraphics g, PointF fptPivot)
		{
			if (g == null)
			{
				return;
			}

			m_gsEx = GraphicsStateHelper.SaveTransform(g);

			Matrix m = g.Transform;
			m_mirror = GetMirrorMatrix(fptPivot);
			m.Multiply(m_mirror, MatrixOrder.Prepend);
			g.Transform = m;

			m_fptPivot = fptPivot;
		}

		public void EndMirror(IGraphics g)
		{
			if (g == null)
			{
				return;
			}

			// EndMirror needs an earlier BeginMirror on a non-null surface.
			if (m_gsEx == null)
			{
				throw new InvalidOperationException("745926478: m_gsEx == null");
			}

			GraphicsStateHelper.RestoreTransform(g, m_gsEx);
		}

		public static Matrix GetMirrored(Matrix m, PointF fptPivot)
		{
			Matrix result = m.Clone();
			result.ScaleAt(1.0f, -1.0f, fptPivot, MatrixOrder.Prepend);
			return result;
		}

		public Matrix MirrorMatrix
		{
			get
			{
				return this.m_mirror;
			}
		}

		/// <summary>
		/// A flip about a pivot is its own inverse, so the same matrix serves both ways.
		/// </summary>
		public Matrix InverseMirrorMatrix
		{
			get
			{
				return this.m_mirror;
			}
		}

		/// <summary>
		/// Needs BeginMirror on a non-null surface first, because MirrorMatrix is null until then.
		/// </summary>
		public PointF TransformPoint(PointF fpt)
		{
			return MirrorMatrix.TransformPoint(fpt);
		}

		public RectangleF TransformRect(RectangleF rt)
		{
			return rt.TransformRect(MirrorMatrix);
		}

		/// <summary>
		/// Works on a copy. The caller's sequence is enumerated once and left unchanged.
		/// </summary>
		public IEnumerable<PointF> TransformPoints(IEnumerable<PointF> fpts)
		{
			// Suppression du warning : possible iteration multiple sur l'objet fpts avec items = fpts.ToArray();
			// let's hope it won't decrease performances too much
			var items = fpts.ToArray();
			MirrorMatrix.TransformPoints(items);
			return items;
		}

		#region Galery of methods

		public static Matrix GetMirrorMatrix(PointF fptPivot)
		{
			Matrix mirror = new Matrix();
			mirror.ScaleAt(1.0f, -1.0f, fptPivot, MatrixOrder.Prepend);
			return mirror;
		}

		public static Matrix GetInverseMirrorMatrix(PointF fptPivot)
		{
			return GetMirrorMatrix(fptPivot);
		}

		/// <summary>
		/// Near and Far swap; every other value maps to Center.
		/// </summary>
		public static StringAlignment MirrorAlignment(StringAlignment sm)
		{
			switch (sm)
			{
				case StringAlignment.Near:
					return StringAlignment.Far;

				case StringAlignment.Far:
					return StringAlignment.Near;

				default:
					return StringAlignment.Center;

			} // switch

		} // MirrorAlignment

		#endregion

	} // class

} // namespace
