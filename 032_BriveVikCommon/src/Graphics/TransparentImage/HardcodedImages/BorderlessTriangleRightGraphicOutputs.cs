#region Importe

using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Graphics;

#endregion

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	/// <summary>
	/// Zur Berechnung der Spitze, über der Bezeichner geschrieben wird:
	/// half = (80 * 8) / 2 = 320;
	/// half;
	/// radius = half / Math.Sqrt(3);
	/// Die Entwurfsseite 80 mm weißt Ecken im Abstand von 8 mm auf. Im 
	/// Abstand der halben Breite geht beim Zirkel die Spitze auf.
	///
	/// Im X-Bereich wird die Fläche halbiert.
	/// Der Breite/2 entspricht die Entfernung zu den beiden stumpfen Ecken.
	/// </summary>
	public class BorderlessTriangleRightGraphicOutputs : PolygonalGraphicOutputs
	{
		protected static PointF[] s_pts;

		/// <summary>
		/// The apex is at (2,1) and the base runs along x = 0. It is the mirror of the Left
		/// triangle across x = 1.
		/// </summary>
		static BorderlessTriangleRightGraphicOutputs()
		{
			// Wie TriDown nur Ecken liegen nicht exakt im Zweieck.
			// Es entstehen am Rand keine Doppelstriche

			s_pts = new PointF[]
			{
				new PointF(0f, 0f),
				new PointF(0f, 2f),
				new PointF(2f, 1f),
			};
		}

		protected override PointF[] Points
		{
			get
			{
				return s_pts;
			}
		}

		protected override bool DrawBlackBorder
		{
			get
			{
				return false;
			}
		}

		public override float Ratio
		{
			// Keep this equal to BorderlessTriangleLeftGraphicOutputs.Ratio so the mirrored pair
			// stays consistent.
			get
			{
				// Gegenkathete sin
				// x: cos
				return 0.838f; // Rechts
			}
		}

	} // class

} // namespace
