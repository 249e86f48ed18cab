/*
 * Pairs the creation of export settings objects with the calls that run the export, for images,
 * office documents and data.
 */
using Easymap.AddIn.Export;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IExport
	{
		ImageFormatInfo CreateImageFormatInfo(ImageFormat format);
		void ExportImage(ImageFormatInfo info);

		/// <summary>
		/// CreateWordExportInfo and CreatePowerPointExportInfo both return OfficeExportInfo, which
		/// ExportOffice takes.
		/// </summary>
		OfficeExportInfo CreateWordExportInfo();
		void ExportOffice(OfficeExportInfo info);

		ExcelDataExportInfo CreateExcelDataExportInfo();
		void ExportData(DataExportInfo info);

		OfficeExportInfo CreatePowerPointExportInfo();
	}
}
