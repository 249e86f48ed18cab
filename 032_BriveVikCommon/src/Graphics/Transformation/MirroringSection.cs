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
	public class MirroringSection : IDisposable
	{
		IGraphics gr;
		Mirroring mirr = new Mirroring();

		/// <summary>
		/// Mirrors on construction and restores on Dispose, for use in a using block. A null
		/// surface makes both steps no-ops.
		/// </summary>
		public MirroringSection(IGraphics g, PointF fptPivot)
		{
			gr = g;
			mirr.BeginMirror(g, fptPivot);
		}

		#region IDisposable Members

		public void Dispose()
		{
			mirr.EndMirror(gr);
		}

		#endregion
	} // class

} // namespace
