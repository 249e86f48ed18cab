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
	public class BorderlessTriangleUpGraphicOutputs : PolygonalGraphicOutputs
	{
		/// <summary>
		/// Every instance shares this array, and the Points getter returns it as is. Writing into
		/// it changes the symbol everywhere.
		/// </summary>
		protected static PointF[] s_pts;

		/// <summary>
		/// The apex is at (1,0) and the base runs along y = 2. This is the Down triangle flipped
		/// within the same 2 by 2 box.
		/// </summary>
		static BorderlessTriangleUpGraphicOutputs()
		{
			// Wie TriDown nur Ecken liegen nicht exakt im Zweieck.
			// Es entstehen am Rand keine Doppelstriche

			s_pts = new PointF[]
			{
				new PointF(0f, 2f),
				new PointF(1f, 0f),
				new PointF(2f, 2f),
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
                return 1.266f;
            }
		}

	} // class

} // namespace
