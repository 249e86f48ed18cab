/*
 * Text exporter bound to a document. When UseFilteredView is set, it exports the rows of a bound
 * grid's filtered view, found the same way as for the Excel exporter. It falls back to the base
 * data source when no grid is bound.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.IO;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.MSOfficeInterop;


namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
    public class EMTextDataExport : TextDataExport
    {
        public EMTextDataExport(EMDocument doc)
        {
            Document = doc;
        }

        public EMDocument Document { get; protected set; }

        /// <summary>
        /// The filtered view is used only when one exists. Otherwise the base class supplies the
        /// full table.
        /// </summary>
        protected override IDataSource GetDataSourceForLTComponent(ILTComponent dataSource)
        {
            if (UseFilteredView)
            {
                IDataSource filteredDataSource = EMExcelDataExport.GetFilteredDataSourceForLTComponent(Document, dataSource);
                if (filteredDataSource != null)
                    return filteredDataSource;
            }
            return base.GetDataSourceForLTComponent(dataSource);
        }
    }

}
