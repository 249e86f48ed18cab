/*
 * Writes multi-page PDF files through a Skia document and gives each page out as an IGraphics. A
 * caller creates it with CreatePdf, then calls BeginPage, draws on the returned graphics and calls
 * EndPage for each page, then calls Close. BeginPage converts the requested page size into points,
 * opens a Skia page of that size and wraps its canvas in PDF graphics, clipped to the page.
 * CurrentPageSize holds the open page's size between BeginPage and EndPage, and DpI holds the
 * raster resolution passed at creation.
 */
namespace BriveVik.Drawing.Skia
{
    using System;
    using BriveVik.Drawing.CommonSupport;
    using BriveVik.Drawing.Skia.Devices;
    using SkiaSharp;

    /// <summary>
    /// Skia document
    /// </summary>
    public class SkiaDocument : IDisposable
    {
        /// <summary>
        /// Default resolution that Close restores to DpI.
        /// </summary>
        private static float DefaultDpi = 96; // Default dpi in drawing and skia.
        /// <summary>
        /// DPI used to export the PDF. Default is 96.
        /// </summary>
        public float DpI { get; set; } = DefaultDpi;
        /// <summary>
        /// The constructor is private, so instances come only from the CreatePdf factories.
        /// </summary>
        private SkiaDocument(SKDocument skDocument, float dpi)
        {
            SkDocument = skDocument;
            DpI = dpi;
        }

        /// <summary>
        /// Disposes the underlying Skia document when one is held.
        /// </summary>
        public void Dispose()
        {
            SkDocument?.Dispose();
        }

        /// <summary>
        /// SkDocument to export the PDF.
        /// </summary>
        public SKDocument SkDocument { get; private set; }

        /// <summary>
        /// Size of current PDF page.
        /// </summary>
        public SizeF CurrentPageSize { get; private set; }

        /// <summary>
        /// Skia takes the dpi as the raster resolution it uses for content that has to be
        /// rasterized in the PDF.
        /// </summary>
        public static SkiaDocument CreatePdf(string filename, float dpi)
        {
            var skDocument = SKDocument.CreatePdf(filename, dpi);
            return new SkiaDocument(skDocument, dpi);
        }

        public static SkiaDocument CreatePdf(string filename, float dpi, SkiaDocumentMetadata documentMetadata)
        {
            var metadata = documentMetadata.Metadata;
            // The raster dpi is overwritten with the argument, so the 96 set when the metadata
            // wrapper was built does not take effect.
            metadata.RasterDpi = dpi;

            var skDocument = SKDocument.CreatePdf(filename, metadata);
            return new SkiaDocument(skDocument, dpi);
        }

        public IGraphics BeginPage(SizeF pageExtent, GraphicsUnit graphicsUnit)
        {
            if (pageExtent.Width <= 0)
                throw new ArgumentOutOfRangeException(nameof(pageExtent));

            if (pageExtent.Height <= 0)
                throw new ArgumentOutOfRangeException(nameof(pageExtent));

            // Only units with a fixed length per inch can be converted to points, so Pixel and
            // World are rejected.
            if (graphicsUnit == GraphicsUnit.Pixel || graphicsUnit == GraphicsUnit.World)
                throw new ArgumentOutOfRangeException(nameof(graphicsUnit));

            var multiplier = GraphicsUnitSupport.GetUnitsPerInch(graphicsUnit);
            var multiplier2 = GraphicsUnitSupport.GetUnitsPerInch(GraphicsUnit.Point);

            // The ratio gives points per requested unit; with counts of 1 for inches and 72 for
            // points, an 8.5 by 11 inch page becomes 612 by 792.
            var dpiMultiplier = multiplier2 / multiplier;

            CurrentPageSize = pageExtent * dpiMultiplier;
            var skCanvas = SkDocument.BeginPage(CurrentPageSize.Width, CurrentPageSize.Height);

            // The device keeps a reference to this document, so it shares the document's state,
            // such as DpI.
            var device = new PdfCreatorDevice(this);
            var gfx = new SkiaPDFGraphics(new SkiaGraphics(skCanvas, device));

            var rec = new RectangleF(PointF.Empty, CurrentPageSize);
            // Clipping to the page rectangle keeps drawing from reaching past the page.
            gfx.Clip = gfx.DrawingFactory.CreateRegion(rec);

            return gfx;
        }

        public void EndPage()
        {
            SkDocument.EndPage();
            // The size is cleared so that it describes only a page that is still open.
            CurrentPageSize = SizeF.Empty;
        }

        public void Close()
        {
            // Closing finishes the PDF, and the stored dpi is reset to the default.
            SkDocument.Close();
            CurrentPageSize = SizeF.Empty;
            DpI = DefaultDpi;
        }

        /// <summary>
        /// Exposes the PDF metadata fields as plain string properties over a Skia metadata value,
        /// which CreatePdf reads through Metadata.
        /// </summary>
        public class SkiaDocumentMetadata
        {
            internal SKDocumentPdfMetadata Metadata => _metadata;

            public string Title
            {
                get => _metadata.Title;
                set => _metadata.Title = value;
            }
            public string Author
            {
                get => _metadata.Author;
                set => _metadata.Author = value;
            }
            public string Subject
            {
                get => _metadata.Subject;
                set => _metadata.Subject = value;
            }
            public string Keywords
            {
                get => _metadata.Keywords;
                set => _metadata.Keywords = value;
            }
            public string Creator
            {
                get => _metadata.Creator;
                set => _metadata.Creator = value;
            }
            public string Producer
            {
                get => _metadata.Producer;
                set => _metadata.Producer = value;
            }

            private SKDocumentPdfMetadata _metadata = new SKDocumentPdfMetadata(96);
        }
    }
}
