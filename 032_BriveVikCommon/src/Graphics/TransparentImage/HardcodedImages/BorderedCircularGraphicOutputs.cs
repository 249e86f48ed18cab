/*
 * Draws one ellipse centred on a point, filled when a brush is given and always outlined. The size
 * is shrunk by half the pen width first, and a null pen falls back to the shared zero-width black
 * pen. Several points are drawn one at a time through the shared helper.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class BorderedCircularGraphicOutputs : IHardcodedGraphicsOutput
	{
		public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			if (p == null) p = StaticGraphicObjects.pnBlackThin;
			// With a pen of width 4, a 20x20 request becomes 18x18. The default pen has width 0,
			// so it leaves the size unchanged.
			size.Width -= p.Width/2;
			size.Height -= p.Width/2;

			// The fill comes before the outline, so the outline stays on top. A null brush still
			// gets the outline.
			if (br != null)
				g.FillEllipse(br, mitte.X - 0.5f * size.Width, mitte.Y - 0.5f * size.Height, size.Width, size.Height);
			g.DrawEllipse(p, mitte.X - 0.5f*size.Width, mitte.Y - 0.5f*size.Height, size.Width, size.Height);
		}

		public void DrawMultiple(IGraphics g, SizeF size, System.Collections.Generic.IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
		{
			HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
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
