/*
 * Exports a drawing as a one-page PDF through SkiaDocument. InternalCreateGraphics opens a PDF on
 * a temp file and begins a page sized from the pixel size and Resolution. InternalInitTransform
 * maps the source bounds onto that page, and InternalSaveImage ends the page, copies the temp file
 * to the output stream and deletes it. The document and temp path live in fields, so graphics
 * creation must come first.
 */
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat.Internal;
using static BriveVik.Drawing.Skia.SkiaDocument;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat
{
	public class SkiaPdfExport : BaseImageFormat, IFormatWithResolution
	{
		private SkiaDocument _document;
		private string _tempFile;

		/// <summary>
		/// Runs once, on first use of this type, and replaces the global SkiaFactory.MeasureString
		/// for every Skia user.
		/// </summary>
		static SkiaPdfExport()
		{
			SkiaFactory.MeasureString = SkiaInterop.MeasureString;
		}

		public SkiaPdfExport() : this(SkiaFactory.Default)
		{
		}

		/// <summary>
		/// Dots per inch on each axis, 300 by 300 unless set.
		/// </summary>
		public Size Resolution { get; set; } = new Size(300, 300);

		public SkiaPdfExport(IDrawingFactory fact) : base(fact, Resources.Skia, Drawing.Imaging.ImageFormat.SkiaPDF, ".pdf")
		{
		}

		#region public SkiaDocumentMetadata GetMetadata()

		public SkiaDocumentMetadata GetMetadata()
		{
			string Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes infoType)
			{
				var mi = RequestMetaInformation(infoType);
				// A null answer leaves that metadata field null.
				return mi?.ToString();
			}

			return new SkiaDocumentMetadata
			{
				Creator = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Creator),
				Title = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Title),
				Subject = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Subject),
				Keywords = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Keywords),
				Producer = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Producer),
				Author = Req(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Author)
			};
		}
		#endregion

		protected override void InternalCreateGraphics(DrawImageEventArgs e)
		{
			var scaleFactor = GetResolution();
			_tempFile = Path.GetTempFileName();
			_document = SkiaDocument.CreatePdf(_tempFile, scaleFactor, GetMetadata());
			// Inches are pixels divided by dots per inch: 2400 x 3300 at 300 gives an 8 x 11 inch
			// page.
			var size = new SizeF(Width, Height).Scale(new SizeF(1f / Resolution.Width, 1f / Resolution.Height));
			var graphics = _document.BeginPage(size, GraphicsUnit.Inch);
			e.Graphics = graphics;
		}

		protected override void InternalCreateImage(DrawImageEventArgs e)
		{
			e.Image = null;
		}

		protected override void InternalInitTransform(DrawImageEventArgs e)
		{
			// Without SrcBounds, the page graphics keeps its existing transform.
			if (e.SrcBounds != null)
			{
				var rt = new RectangleF(PointF.Empty, _document.CurrentPageSize);
				var paralDest = new ParallelogramF(rt);
				var mtx = e.SrcBounds.GetTransformation(paralDest);
				if (!Common.Geometry.InvalidMatrixException.IsValidTransformMatrix(mtx))
				{
					throw new Common.Geometry.InvalidMatrixException(0x546DAF6, mtx);
				}
				e.Graphics.MultiplyTransform(mtx);
			}
		}

		protected override void InternalSaveImage(DrawImageEventArgs e)
		{
			_document.EndPage();
			_document.Close();
			_document.Dispose();
			// Read only after Close and Dispose, once the document has finished writing the file.
			var bytes = File.ReadAllBytes(_tempFile);
			e.Stream.Write(bytes, 0, bytes.Length);
			File.Delete(_tempFile);
		}

		private int GetResolution()
		{
			Common.Logging.TraceHelper.Assert(Resolution.Width == Resolution.Height, false);
			// Integer average: 300 and 301 give 300.
			return (Resolution.Width + Resolution.Height) / 2;
		}
	}
}
