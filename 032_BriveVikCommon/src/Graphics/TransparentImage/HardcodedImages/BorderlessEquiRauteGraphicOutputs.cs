#region Importe


using BriveVik.Common.Graphics;

using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

#endregion

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	/// <summary>
	/// It has the same vertices as BorderlessRauteGraphicOutputs. Ratio is not overridden here, so
	/// it comes from PolygonalGraphicOutputs.
	/// </summary>
	public class BorderlessEquiRauteGraphicOutputs : PolygonalGraphicOutputs
	{
		protected static PointF[] s_pts;

		static BorderlessEquiRauteGraphicOutputs()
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

		protected override bool DrawBlackBorder
		{
			get
			{
				return false;
			}
		}

		protected override PointF[] Points
		{
			get
			{
				return s_pts;
			}
		}

	} // class

} // namespace
