/*
 * Selects PDF output. The base DoExport gets its renderer from
 * PdfFormatSelector.CreatePdfExportFormat rather than from a fixed class, so this type only sets
 * the format tag.
 */
using System.Runtime.InteropServices;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A image format class for .pdf.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IImageFormatInfo))]
    public sealed class PDFImageFormatInfo : ImageFormatInfo
	{
		internal PDFImageFormatInfo()
			: base(Easymap.AddIn.Export.ImageFormat.PDF)
		{
		}
    }
}
