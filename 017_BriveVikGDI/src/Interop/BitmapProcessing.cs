using System;
using BriveVik.Drawing;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Sets the pixels of a bitmap from value arrays and colour tables.
	/// </summary>
	public static class BitmapProcessing
	{
		/// <summary>
		/// A new 32 bit bitmap in which every pixel takes the colour colors[value], with the
		/// values given row by row.
		/// </summary>
		public static IBitmap CreateFromPixelValues(Size size, int[] pixelValues, Color[] colors, IDrawingFactory factory)
		{
			if (pixelValues == null)
				throw new ArgumentNullException(nameof(pixelValues));
			if (colors == null)
				throw new ArgumentNullException(nameof(colors));
			if (pixelValues.Length < size.Width * size.Height)
				throw new ArgumentException("Too few pixel values for the size.", nameof(pixelValues));
			IBitmap bmp = factory.CreateBitmap(size.Width, size.Height);
			int[] argb = new int[size.Width * size.Height];
			for (int i = 0; i < argb.Length; i++)
				argb[i] = colors[pixelValues[i]].ToArgb();
			BitmapInspector.WritePixels(bmp, argb);
			return bmp;
		}

		/// <summary>
		/// Every pixel takes the colour farben[alpha of the pixel].
		/// </summary>
		public static void SetColorByAlphaValue(IBitmap bmp, Color[] farben)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			if (farben == null)
				throw new ArgumentNullException(nameof(farben));
			int[] pixels = BitmapInspector.ReadPixels(bmp);
			int[] table = new int[farben.Length];
			for (int i = 0; i < farben.Length; i++)
				table[i] = farben[i].ToArgb();
			for (int i = 0; i < pixels.Length; i++)
			{
				int alpha = (pixels[i] >> 24) & 0xFF;
				if (alpha < table.Length)
					pixels[i] = table[alpha];
			}
			BitmapInspector.WritePixels(bmp, pixels);
		}

		/// <summary>
		/// Writes the values as ARGB into the pixels, row by row.
		/// </summary>
		public static void SetPixelValues(IBitmap bmp, int[] pixelValues)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			if (pixelValues == null)
				throw new ArgumentNullException(nameof(pixelValues));
			if (pixelValues.Length < bmp.Width * bmp.Height)
				throw new ArgumentException("Too few pixel values for the bitmap.", nameof(pixelValues));
			BitmapInspector.WritePixels(bmp, pixelValues);
		}
	}
}
