using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using FormatResources = BriveVik.WindowlessComponents.Special.ImportExport.Resources;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Raster export into a 32-bit bitmap, written as PNG. The other raster formats (BMP, JPEG,
	/// TIFF) differ only in the encoder and the background.
	/// </summary>
	public class PNGImageFormat : BaseImageFormat, IFormatWithResolution, IUseTransparency
	{
		public PNGImageFormat()
			: this(Factories.Instance)
		{
		}

		public PNGImageFormat(IDrawingFactory fact)
			: this(fact, FormatResources.PNGFormat, ImageFormat.Png, ".png")
		{
		}

		protected PNGImageFormat(IDrawingFactory fact, string caption, ImageFormat imageFormat, string defaultExtension)
			: base(fact, caption, imageFormat, defaultExtension)
		{
		}

		/// <summary>Resolution written into the image, in dpi.</summary>
		[System.ComponentModel.Browsable(false)]
		public Size Resolution { get; set; } = new Size(96, 96);

		/// <summary>Draws with anti-aliasing.</summary>
		[System.ComponentModel.DisplayName("Kantenglättung")]
		public bool AntiAlias { get; set; }

		/// <summary>Only PNG keeps the transparent background, so only PNG may leave the sheet out.</summary>
		[System.ComponentModel.Browsable(false)]
		public bool SupportsTransparency => m_imageFormat.Equals(ImageFormat.Png);

		[System.ComponentModel.Browsable(false)]
		public bool UseTransparency { get; set; }

		/// <summary>The colour the image is cleared with before drawing.</summary>
		protected virtual Color BackgroundColor => Color.Transparent;

		protected override void InternalCreateImage(DrawImageEventArgs e)
		{
			IBitmap bmp = DrawingFactory.CreateBitmap(System.Math.Max(1, Width), System.Math.Max(1, Height), PixelFormat.Format32bppArgb);
			bmp.SetResolution(Resolution.Width, Resolution.Height);
			e.Image = bmp;
		}

		protected override void InternalCreateGraphics(DrawImageEventArgs e)
		{
			e.Graphics = DrawingFactory.CreateGraphics(e.Image);
			e.Graphics.SmoothingMode = AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
			e.Graphics.Clear(BackgroundColor);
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
			e.Graphics?.Flush();
			if (e.Stream == null || e.Image == null)
				return;
			e.Image.Save(e.Stream, m_imageFormat);
		}
	}

	public class BMPImageFormat : PNGImageFormat
	{
		public BMPImageFormat(IDrawingFactory fact)
			: base(fact, FormatResources.BmpFormat, ImageFormat.Bmp, ".bmp")
		{
		}

		protected override Color BackgroundColor => Color.White;
	}

	public class JPGImageFormat : PNGImageFormat
	{
		public JPGImageFormat(IDrawingFactory fact)
			: base(fact, FormatResources.JPGFormat, ImageFormat.Jpeg, ".jpg")
		{
		}

		protected override Color BackgroundColor => Color.White;
	}

	public class TIFFImageFormat : PNGImageFormat
	{
		public TIFFImageFormat(IDrawingFactory fact)
			: base(fact, FormatResources.TIFFFormat, ImageFormat.Tiff, ".tif")
		{
		}

		/// <summary>Raised after a file was written (also by the strip-wise large save of subclasses).</summary>
		public event System.EventHandler<SaveImageToFileEventArgs> AfterSaveToFile;

		public override void SaveToFile(SaveImageToFileEventArgs e)
		{
			base.SaveToFile(e);
			OnAfterSaveToFile(e, e.Filename);
		}

		protected virtual void OnAfterSaveToFile(SaveImageToFileEventArgs e, string writtenFilename)
		{
			AfterSaveToFile?.Invoke(this, SaveImageToFileEventArgs.ReplaceFilename(e, writtenFilename));
		}
	}
}
