/*
 * Exports the tabular data of the components in DataSources to an Excel file through the
 * document's ExportData. ExportData checks every entry first and builds a DataSourceProvider list,
 * so a bad entry throws before the document export is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.MSOfficeInterop.DataExport;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A data export class for .xls.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IExcelDataExportInfo))]
    public sealed class ExcelDataExportInfo : DataExportInfo, global::Easymap.AddIn.COM.IExcelDataExportInfo
	{
		internal ExcelDataExportInfo(Document doc)
			: base(doc)
		{
		}

		internal override void ExportData()
		{
			if (String.IsNullOrEmpty(Filename))
				throw new ArgumentNullException("Filename");

			ExcelDataExport excel = new ExcelDataExport();
            excel.ApplyAutoFilter = false;
			excel.UseFormatedValues = this.UseFormattedValues;
			// The full path is split for the exporter, e.g. C:\out\data.xls gives Folder C:\out
			// and Filename data.xls.
			excel.Folder = Path.GetDirectoryName(this.Filename);
			excel.Filename = Path.GetFileName(this.Filename);

            List<DataSourceProvider> dataSources = new List<DataSourceProvider>();
            foreach (LTComponent ltc in DataSources)
            {
                if (ltc == null || ltc.Component == null)
                    throw new ArgumentNullException("DataSource");

                // A component that yields no data source cannot be exported; the exception names
                // it by its Caption.
                if (ltc.Component.ToDataSource() == null)
                {
                    throw new NotSupportedException(ltc.Component.Caption + " is not supported");
                }
                dataSources.Add(new DataSourceProvider(ltc.Component));
            }
			_Document.EMDocument.ExportData(excel, dataSources);
		}
	}
}
