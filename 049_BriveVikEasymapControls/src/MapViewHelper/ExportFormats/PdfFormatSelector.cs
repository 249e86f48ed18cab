using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    /// <summary>
    /// Chooses the PDF export format from the program setting <see cref="PdfExportFormat"/>:
    /// MsPrintPdf prints through the XPS printer and converts the result to PDF, Skia writes the
    /// PDF directly. Auto takes the printer path when it is available, else Skia.
    /// </summary>
    public static class PdfFormatSelector
    {
        /// <summary>
        /// The chosen PDF format (GlobalSettings reads and writes it); Auto by default.
        /// </summary>
        public static PdfExportFormats PdfExportFormat { get; set; } = PdfExportFormats.Auto;

        /// <summary>
        /// Creates the PDF export format for the current setting.
        /// </summary>
        public static BaseImageFormat CreatePdfExportFormat(IDrawingFactory fact)
        {
            switch (PdfExportFormat)
            {
                case PdfExportFormats.MsPrintPdf:
                    return new XPSPdfVerydocExportFormat(fact);
                case PdfExportFormats.Skia:
                    return new SkiaPdfExport(fact);
                default:
                    var printerPdf = new XPSPdfVerydocExportFormat(fact);
                    if (printerPdf.Available)
                        return printerPdf;
                    return new SkiaPdfExport(fact);
            }
        }
    }
}
