using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.GDI.Interop
{
	/// <summary>
	/// Reads the pixels of a bitmap: colour search and colour histogram. The pixels are read once
	/// as 32 bit ARGB through LockBits.
	/// </summary>
	public static class BitmapInspector
	{
		/// <summary>
		/// A histogram needs readable pixels, so the bitmap must have a size.
		/// </summary>
		public static bool IsCombinedHistogramSupported(IBitmap bmp)
		{
			return bmp != null && bmp.Width > 0 && bmp.Height > 0;
		}

		/// <summary>
		/// How often each colour (ARGB) occurs, in the order the colours first appear.
		/// </summary>
		public static List<CombinedHistogramEntry> GetCombinedHistogram(IBitmap bmp)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			int[] pixels = ReadPixels(bmp);
			var index = new Dictionary<int, CombinedHistogramEntry>();
			var result = new List<CombinedHistogramEntry>();
			foreach (int argb in pixels)
			{
				if (!index.TryGetValue(argb, out var entry))
				{
					entry = new CombinedHistogramEntry { Farbe = Color.FromArgb(argb), Count = 0 };
					index.Add(argb, entry);
					result.Add(entry);
				}
				entry.Count++;
			}
			return result;
		}

		/// <summary>
		/// True when a pixel has exactly the colour (ARGB); DontKnow for a bitmap without pixels.
		/// </summary>
		public static TriState ContainsColor(IBitmap bmp, Color c)
		{
			if (bmp == null || bmp.Width <= 0 || bmp.Height <= 0)
				return TriState.DontKnow;
			return DetectColor(bmp, c) ? TriState.True : TriState.False;
		}

		/// <summary>
		/// True when a pixel has exactly the colour (ARGB).
		/// </summary>
		public static bool DetectColor(IBitmap bmp, Color c)
		{
			if (bmp == null)
				throw new ArgumentNullException(nameof(bmp));
			int argb = c.ToArgb();
			foreach (int pixel in ReadPixels(bmp))
			{
				if (pixel == argb)
					return true;
			}
			return false;
		}

		/// <summary>
		/// All pixels as ARGB values, row by row.
		/// </summary>
		internal static int[] ReadPixels(IBitmap bmp)
		{
			int width = bmp.Width, height = bmp.Height;
			int[] pixels = new int[width * height];
			BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					IntPtr row = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
					System.Runtime.InteropServices.Marshal.Copy(row, pixels, y * width, width);
				}
			}
			finally
			{
				bmp.UnlockBits(data);
			}
			return pixels;
		}

		/// <summary>
		/// Writes ARGB values row by row into all pixels.
		/// </summary>
		internal static void WritePixels(IBitmap bmp, int[] pixels)
		{
			int width = bmp.Width, height = bmp.Height;
			BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				for (int y = 0; y < height; y++)
				{
					IntPtr row = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
					System.Runtime.InteropServices.Marshal.Copy(pixels, y * width, row, width);
				}
			}
			finally
			{
				bmp.UnlockBits(data);
			}
		}
	}
}
