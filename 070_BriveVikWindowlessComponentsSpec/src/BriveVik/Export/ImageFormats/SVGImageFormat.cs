using System;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Helpers of the SVG export: raster images are embedded into SVG as base64 data.
	/// </summary>
	public static class SVGImageFormat
	{
		/// <summary>Encodes the image in the given format as a base64 string.</summary>
		public static string ImageToBase64(IImage image, ImageFormat format)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));
			using (var ms = new MemoryStream())
			{
				image.Save(ms, format ?? ImageFormat.Png);
				return Convert.ToBase64String(ms.ToArray());
			}
		}
	}
}
