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
	public class Rotation
	{
		float fRotation;
		Matrix m_transform;
		IGraphicsStateEx m_gsEx;

		public Rotation(float fRotation)
		{
			this.fRotation = fRotation;
		}

		/// <summary>
		/// With angle 0 nothing is saved and the matrix stays null, so RotateBounds returns its
		/// input unchanged. A null surface only builds the matrix, which the static RotateBounds
		/// overloads rely on.
		/// </summary>
		public void StartRotation(IGraphics g, PointF fptPivot)
		{
			if (fRotation == 0)
			{
				return;
			}

			if (g != null)
			{
				m_gsEx = GraphicsStateHelper.SaveTransform(g);
			}

			m_transform = new Matrix();
			m_transform.RotateAt(fRotation, fptPivot, MatrixOrder.Prepend);

			if (g != null)
			{
				g.MultiplyTransform(m_transform);
			}
		}

		public static Matrix GetRotationMatrix(PointF fptPivot, float fAngle)
		{
			Matrix m = new Matrix();
			m.RotateAt(fAngle, fptPivot, MatrixOrder.Prepend);
			return m;
		}

		public void EndRotation(IGraphics g)
		{
			// Bug Nr.: 2-00H3N: Zusätzlicher Restore-Aufruf bei 0-Grad-Drehung
			if (fRotation == 0)
			{
				return;  // Nicht restoren, wenn der Zustand nicht extra gesichert wurde
			}

			if (g != null)
			{
				// A non-zero angle requires an earlier StartRotation on a non-null surface.
				if (m_gsEx == null)
				{
					throw new InvalidOperationException("269747498: m_gsEx == null");
				}

				GraphicsStateHelper.RestoreTransform(g, m_gsEx);
			}
		}

		public RectangleF RotateBounds(RectangleF frt)
		{
			if (m_transform != null)
			{
				return frt.TransformRect(m_transform);
			}
			else
			{
				return frt;
			}
		}

		/// <summary>
		/// Only Portrait rotates, by 90. Every other orientation returns frt unchanged.
		/// </summary>
		public static RectangleF RotateBounds(RectangleF frt, Orientation o, PointF fptPivot)
		{
			if (o == Orientation.Portrait)
			{
				Rotation rot = new Rotation(90);
				rot.StartRotation(null, fptPivot);
				frt = rot.RotateBounds(frt);
				rot.EndRotation(null);
			}

			return frt;

		} // RotateBounds

		public static RectangleF RotateBounds(RectangleF frt, Single a, PointF fptPivot)
		{
			if (a != 0)
			{
				Rotation rot = new Rotation(a);
				rot.StartRotation(null, fptPivot);
				frt = rot.RotateBounds(frt);
				rot.EndRotation(null);
			}

			return frt;
		}

	} // class

} // namespace
