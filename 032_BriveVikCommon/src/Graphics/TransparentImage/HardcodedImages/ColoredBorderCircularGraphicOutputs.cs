/*
 * Draws only an ellipse outline, coloured by the brush rather than the pen, inset by half the pen
 * width. A null pen falls back to the shared zero-width black pen. Several points are drawn one at
 * a time through the shared helper.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	public class ColoredBorderCircularGraphicOutputs : IHardcodedGraphicsOutput
	{
		public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
		{
			if (size.Width == 0 || size.Height == 0) return;

			if (p == null) p = StaticGraphicObjects.pnBlackThin;
			size.Width -= p.Width / 2;
			size.Height -= p.Width / 2;

			// The outline pen takes its colour from br and its width from p, and is disposed after
			// the single draw. With no brush, nothing is drawn at all.
			if (br != null)
				using (Pen p2 = new Pen(br, p == null ? 0 : p.Width))
				{
					g.DrawEllipse(p2, mitte.X - 0.5f * size.Width, mitte.Y - 0.5f * size.Height, size.Width, size.Height);
				}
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
