/*
 * Fills rectangles centred on points with the brush alone and ignores the pen. A zero width or
 * height draws nothing. DrawMultiple adds every rectangle to one winding-mode path and fills it in
 * a single call, so overlaps merge into one region.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderlessQuadraticGraphicOutputs : IHardcodedGraphicsOutput
	{
		public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			g.FillRectangle(br, mitte.X - 0.5f * size.Width, mitte.Y - 0.5f * size.Height, size.Width, size.Height);
		}

		public void DrawMultiple(IGraphics g, SizeF size, System.Collections.Generic.IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			// Unlike the bordered outputs, this skips the per-point visibility test and draws
			// every centre.
			using (IGraphicsPath path = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
			{
				foreach (PointF pt in mittelpunkte)
				{
					RectangleF rc = new RectangleF(pt.X - 0.5f * size.Width, pt.Y - 0.5f * size.Height, size.Width,
						size.Height);
					path.AddRectangle(rc);
				}
				g.FillPath(br, path);
			}
		}

		public virtual float Ratio
		{
			get
			{
				return 1;
			}
		}
	}
}
