using System;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Skia;
using BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Internal;
using FormatResources = BriveVik.WindowlessComponents.Special.ImportExport.Resources;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Vector export into an SVG file, drawn through the Skia SVG graphics in pixel units of
	/// <see cref="BaseImageFormat.Size"/>, at the resolution the SVG graphics reports. Raster
	/// images are embedded into SVG as base64 data.
	/// </summary>
	public class SVGImageFormat : BaseImageFormat, IFormatWithFixedResolution
	{
		/// <summary>
		/// Text measurement for the Skia factory is registered once per process, before any export
		/// runs (as for the Skia PDF export).
		/// </summary>
		static SVGImageFormat()
		{
			SkiaFactory.MeasureString = SkiaInterop.MeasureString;
		}

		public SVGImageFormat(IDrawingFactory fact)
			: base(fact, FormatResources.SVGFormat, null, ".svg")
		{
		}

		[System.ComponentModel.Browsable(false)]
		public SizeF FixedResolution => SkiaSvgGraphics.PseudoResolution;

		protected override void InternalCreateImage(DrawImageEventArgs e)
		{
			e.Image = null;
		}

		protected override void InternalCreateGraphics(DrawImageEventArgs e)
		{
			var bounds = new RectangleF(0, 0, Math.Max(1, Width), Math.Max(1, Height));
			e.Graphics = SkiaSvgGraphics.CreateSvgGraphics(bounds, null);
			// As on a PDF page, the clip limits drawing to the image area.
			e.Graphics.Clip = e.Graphics.DrawingFactory.CreateRegion(bounds);
		}

		protected override void InternalInitTransform(DrawImageEventArgs e)
		{
			if (e.SrcBounds == null)
				return;
			var dest = new ParallelogramF(new RectangleF(0, 0, Width, Height));
			Matrix mtx = e.SrcBounds.GetTransformation(dest);
			e.Graphics.MultiplyTransform(mtx, MatrixOrder.Prepend);
		}

		protected override void InternalSaveImage(DrawImageEventArgs e)
		{
			// The SVG document is complete only once its canvas is closed.
			byte[] content = ((SkiaSvgGraphics)e.Graphics).CloseAndGetContent();
			e.Stream?.Write(content, 0, content.Length);
		}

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
