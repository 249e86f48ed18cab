/*
 * Wraps a bitmap, unscaled, in a larger canvas tinted with a translucent caption color and
 * outlined in translucent highlight; null input yields null.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DragDrop.ShellStyle.Internal
{
	public static class ShellStyleImageHelper
	{
		private static int TransparenzFill = 64;
		private static Brush BackBrush = new SolidBrush(Color.FromArgb(TransparenzFill, SystemColors.ActiveCaption));

		private static int TransparenzRand = 128;
		private static Pen RandPen = new Pen(Color.FromArgb(TransparenzRand, SystemColors.Highlight), 1);


		public static IBitmap ToShellStyleImage(this IBitmap bmp)
		{
			if (bmp == null)
				return (null);

			int verr = 1;
			// The margin on every side comes from the width alone: a 40x20 bitmap gets margin 20,
			// an 80x60 result and the image at (20,20).
			int randbreite = bmp.Width/2;
			int width = bmp.Width * verr + 2*randbreite;
			int height = bmp.Height * verr + 2*randbreite;
			IBitmap res = WinformsFactory.Default.CreateBitmap(width, height);
			Rectangle dr = new Rectangle(randbreite, randbreite, bmp.Width * verr, bmp.Height * verr);
			// One pixel smaller so the outline's right and bottom edges stay inside the bitmap.
			Rectangle outlinerect = new Rectangle(0, 0, width-1, height-1);

			using (IGraphics g = WinformsFactory.Default.CreateGraphics(res))
			{
				g.Clear(Color.Transparent);
				g.FillRectangle(BackBrush, outlinerect);
				g.DrawRectangle(RandPen, outlinerect);
				g.DrawImage(bmp, dr);
			}
			return (res);
		}


	}
}
