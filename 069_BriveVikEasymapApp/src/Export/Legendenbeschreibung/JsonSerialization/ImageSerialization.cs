using BriveVik.Drawing;
using System;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	internal static class ImageSerialization
	{
		/// <summary>Gibt den Imageinhalt als Base64-String für die Erzeugung eines CustomTags vom Type Image zurück.</summary>
		public static string GetImagePropertyContent(IImage image, ImageFormat format = null)
		{
			// A null image throws instead of writing an empty property.
			if (image == null)
			{
				throw new ArgumentNullException();
			}

			if (format == null)
			{
				format = ImageFormat.Png;
			}
			string encodedImage = BriveVik.Export.ImageFormats.SVGImageFormat.ImageToBase64(image, format);

			// The prefix always says PNG, even when another format is passed in.
			var imageOut = $"data:image/png;base64," + encodedImage;
			return imageOut;
		}
	}
}
