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
	public class BorderlessRauteGraphicOutputs : PolygonalGraphicOutputs
	{
		protected static PointF[] s_pts;

		/// <summary>
		/// The vertices sit at the edge midpoints of the 2 by 2 box. They go (0,1), (1,2), (2,1),
		/// (1,0): one turn around the centre (1,1).
		/// </summary>
		static BorderlessRauteGraphicOutputs()
		{
			// Wie TriDown nur Ecken liegen nicht exakt im Zweieck.
			// Es entstehen am Rand keine Doppelstriche

			s_pts = new PointF[]
			{
				new PointF(0f, 1f),
				new PointF(1f, 2f),
				new PointF(2f, 1f),
				new PointF(1f, 0f),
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
			get
			{
				// BorderlessEquiRauteGraphicOutputs has the same points but does not override
				// Ratio. This value is the only difference between them.
				return 0.73f;
			}
		}

	} // class

} // namespace
