/*
 * Supplies a borderless triangle to the polygonal base class. Its three points lie in a 2×2 box,
 * with the tip at (0,1) on the left and the flat side along x = 2. DrawBlackBorder returns false,
 * and Ratio returns the fixed value 0.838.
 */
#region Importe


using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common.Graphics;

#endregion

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderlessTriangleLeftGraphicOutputs : PolygonalGraphicOutputs
	{
		protected static PointF[] s_pts;

		static BorderlessTriangleLeftGraphicOutputs()
		{
			s_pts = new PointF[]
			{
				new PointF(0f, 1f),
				new PointF(2f, 2f),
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
				// Gegenkathete sin
				// x: cos

				return 0.838f; // Rechts gespiegelt
			}
		}

	} // class

} // namespace
