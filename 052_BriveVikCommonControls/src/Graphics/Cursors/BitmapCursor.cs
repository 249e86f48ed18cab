using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using D = System.Drawing;

namespace BriveVik.Common.Graphics.Cursors
{
	/// <summary>
	/// Builds cursors from an image: the base cursor with the image (and an optional text) beside
	/// its hotspot. Callers switch <see cref="Enabled"/> off when the system cannot create such
	/// cursors.
	/// </summary>
	public static class BitmapCursor
	{
		private static readonly HashSet<Cursor> s_created = new HashSet<Cursor>();

		static BitmapCursor()
		{
			Enabled = true;
		}

		public static bool Enabled { get; set; }

		public static Cursor CreateIconCursor(IImage image, Cursor baseCursor, string text = null)
		{
			if (baseCursor == null)
				baseCursor = System.Windows.Forms.Cursors.Arrow;

			D.Size cursorSize = baseCursor.Size;
			D.Image img = image != null ? image.ToGDI() : null;
			D.Size imgSize = img != null ? img.Size : D.Size.Empty;
			D.Size textSize = D.Size.Empty;
			D.Font font = D.SystemFonts.MenuFont ?? Control.DefaultFont;
			if (!string.IsNullOrEmpty(text))
				textSize = TextRenderer.MeasureText(text, font);

			// The image starts at the lower right of the base cursor; the text follows below it.
			int imgLeft = cursorSize.Width / 2;
			int imgTop = cursorSize.Height / 2;
			int width = Math.Max(cursorSize.Width, Math.Max(imgLeft + imgSize.Width, imgLeft + textSize.Width));
			int height = Math.Max(cursorSize.Height, imgTop + imgSize.Height + textSize.Height);

			using (var bmp = new D.Bitmap(width, height))
			{
				using (var g = D.Graphics.FromImage(bmp))
				{
					g.Clear(D.Color.Transparent);
					if (img != null)
						g.DrawImage(img, new D.Rectangle(new D.Point(imgLeft, imgTop), imgSize));
					if (textSize != D.Size.Empty)
					{
						var textRect = new D.Rectangle(imgLeft, imgTop + imgSize.Height, textSize.Width, textSize.Height);
						using (var back = new D.SolidBrush(D.Color.FromArgb(192, D.SystemColors.Info)))
							g.FillRectangle(back, textRect);
						TextRenderer.DrawText(g, text, font, textRect, D.SystemColors.InfoText);
					}
					baseCursor.Draw(g, new D.Rectangle(D.Point.Empty, cursorSize));
				}
				var cursor = new Cursor(bmp.GetHicon());
				lock (s_created)
					s_created.Add(cursor);
				return cursor;
			}
		}

		/// <summary>
		/// Disposes a cursor made by <see cref="CreateIconCursor"/> and returns true; returns false
		/// for any other cursor, which the caller keeps or disposes itself.
		/// </summary>
		public static bool DisposeCursor(Cursor cursor)
		{
			if (cursor == null)
				return false;
			lock (s_created)
			{
				if (!s_created.Remove(cursor))
					return false;
			}
			cursor.Dispose();
			return true;
		}
	}
}
