/*
 * Exports to XPS by supplying the printer name, the ".xps" extension and the format caption to the
 * printer-based export. Available is true only when a printer with XpsPrinterName is installed.
 */
using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;

namespace BriveVik.Easymap.Controls.MapViewHelper.ExportFormats
{
    [HasNoPixels]
    public class XPSExportFormat : PrinterBasedExportFormat
    {
        public static string DefaultCaption = XPSExportResources.XPS_Format;
        public static string XpsExtension = ".xps";
        private static string XpsPrinterName = "Microsoft XPS Document Writer";

        /// <summary>
        /// Uses the shared drawing factory and the default caption.
        /// </summary>
        public XPSExportFormat()
            : this(BriveVik.Drawing.Factories.Instance, DefaultCaption)
        {
        }

        public XPSExportFormat(IDrawingFactory fact)
            : this(fact, DefaultCaption)
        {
        }

        public XPSExportFormat(IDrawingFactory fact, string caption)
            : base(fact, caption, XpsExtension)
        {
        }

        protected override string GetFormatFileName()
        {
            return XPSExportResources.XPS_Dokumente;
        }

        /// <summary>
        /// The base class looks this name up among the installed printers and sends the print job
        /// to it.
        /// </summary>
        protected override string GetPrinterName()
        {
            return XpsPrinterName;
        }
    }
}
