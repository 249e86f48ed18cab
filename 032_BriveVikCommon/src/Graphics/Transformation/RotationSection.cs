#region Importe

using System;

using BriveVik.Drawing;

#endregion

namespace BriveVik.Common.Graphics.Transformation
{
	///<summary>
	/// Interfaceklasse zu System.Drawing.Graphics, vereinfacht und beschleunigt das Zeichnen von Grafik.
	/// Unterstützt die automatische Invertierung und Spiegelung des Koordinatensystems.
	/// Erweitert um Informationen über Ausgabeformat und Rastergröße.
	///</summary>
	public class RotationSection : IDisposable
	{
		Rotation rot;
		IGraphics gr;

		/// <summary>
		/// Rotates on construction and restores on Dispose. An angle of 0 or a null surface makes
		/// both steps no-ops.
		/// </summary>
		public RotationSection(IGraphics g, PointF fptPivot, float fWinkel)
		{
			gr = g;
			rot = new Rotation(fWinkel);
			rot.StartRotation(g, fptPivot);
		}

		#region IDisposable Members

		public void Dispose()
		{
			rot.EndRotation(gr);
		}

		#endregion
	} // class

} // namespace
