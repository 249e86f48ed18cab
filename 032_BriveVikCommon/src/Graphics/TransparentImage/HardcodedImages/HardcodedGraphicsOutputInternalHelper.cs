/*
 * Draws many points by calling one output's Draw per centre, skipping any centre whose full-size
 * box is not visible.
 */
using System.Collections;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
	internal static class HardcodedGraphicsOutputInternalHelper
	{
		public static void DrawMultipleBySingle(IHardcodedGraphicsOutput hgo, IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
		{
			foreach (PointF pt in mittelpunkte)
			{
				RectangleF gesamter = pt.GetCenteredRect(size);
				// The box uses the requested size before any pen inset.
				if (g.IsVisible(gesamter))
				{
					hgo.Draw(g, size, pt, br, p);
				}
			}
		}
	}
}
