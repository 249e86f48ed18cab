/*
 * Fills ellipses with the brush and no outline; the pen argument is ignored. A single ellipse goes
 * to the normal fill or a pixel-level fallback depending on its size. DrawMultiple merges all
 * ellipses into one path and fills it once, without checking visibility point by point.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderlessCircularGraphicOutputs : IHardcodedGraphicsOutput
	{
		public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			
			// Both dimensions must exceed 0.001 for the normal fill. For example, 0.0005x5 goes to
			// PixGraphics.FillEllipse instead.
			if (size.Width > 0.001 && size.Height > 0.001)
				g.FillEllipse(br, mitte.X - 0.5f * size.Width, mitte.Y - 0.5f * size.Height, size.Width, size.Height);
			else
				PixGraphics.FillEllipse(g, br, mitte.X - 0.5f*size.Width, mitte.Y - 0.5f*size.Height, size.Width, size.Height);
		}

		public void DrawMultiple(IGraphics g, SizeF size, System.Collections.Generic.IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			// Winding fill mode makes overlapping ellipses fill as one region. The tiny-size
			// fallback used by Draw does not apply here.
			using (IGraphicsPath path = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
			{
				foreach (PointF pt in mittelpunkte)
				{
					path.AddEllipse(pt.X - 0.5f * size.Width, pt.Y - 0.5f * size.Height, size.Width, size.Height);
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
