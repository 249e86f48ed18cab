/*
 * Extension methods for TransparentImage: the width-to-height ratio and drawing with a brush. A
 * solid brush, or an image with no hardcoded output, goes to DrawImages using the brush's colour.
 * Otherwise the hardcoded shape is fitted to its Ratio and drawn with a prepared brush.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;

namespace BriveVik.Common.Graphics.TransparentImage
{
	public static class TransparentImageHelper
	{
		public static float GetRationWidthPerHeight(this TransparentImage ti)
		{
			if (ti == null) throw new ArgumentNullException(nameof(ti));
			// This uses float division, so a 40x20 image gives 2.
			float rr = ti.Size.Width/(float)ti.Size.Height;
			return rr;
		}

		public static RectangleF TryDrawImageWithBrush(this TransparentImage ti, IGraphics g, SizeF size, PointF pt, Brush br, BriveVik.Drawing.Pen p)
		{
			RectangleF gesamter = pt.GetCenteredRect(size);
			// The centred box of the requested size is returned even when nothing is drawn.
			if (ti == null || g == null || br == null) return gesamter;

			SolidBrush sb = br as SolidBrush;
			IHardcodedGraphicsOutput ho = ti.GetAsHardcodedGraphicsOutput();
			if (sb != null || ho == null)
			{
				// Only one colour taken from br is passed on, and the pen becomes the line style.
				TransparentImageDrawArgs tida = new TransparentImageDrawArgs(g, size, pt, br.GetRepresentativeColor());
				tida.LineStyle = p;
				return ti.DrawImages(tida);
			}

			#region hcgo and not solid brush
			// so wird size an die verwendete Fomr im Grid angepasst
			if (size.Width/ho.Ratio < size.Height) size.Height = size.Width/ho.Ratio;
			else size.Width = size.Height * ho.Ratio;


			// The size was fitted to ho.Ratio within the requested box above, so 30x30 with Ratio
			// 1.5 becomes 30x20. gesamter keeps the unfitted box, which is used both for preparing
			// the brush and as the return value.
			using (PrepareBrushInplaceScope pb = new PrepareBrushInplaceScope(br))
			{
				pb.PrepareForDrawing(g, gesamter);
				ho.Draw(g, size, pt, pb.Brush, p);
			}
			return gesamter;
			#endregion
		}
	}
}
