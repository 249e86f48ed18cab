#region Importe


using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Graphics;

#endregion

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	/// <summary>
	/// Triangle with its apex at (1,2) and its base along y = 0 in a 2 by 2 box. It is drawn
	/// without the black outline.
	/// </summary>
	public class BorderlessTriangleDownGraphicOutputs : PolygonalGraphicOutputs
	{
		protected static PointF[] s_pts;

		static BorderlessTriangleDownGraphicOutputs()
		{
			// Wie TriDown nur Ecken liegen nicht exakt im Zweieck.
			// Es entstehen am Rand keine Doppelstriche

			s_pts = new PointF[]
			{
				new PointF(0f, 0f),
				new PointF(1f, 2f),
				new PointF(2f, 0f),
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
