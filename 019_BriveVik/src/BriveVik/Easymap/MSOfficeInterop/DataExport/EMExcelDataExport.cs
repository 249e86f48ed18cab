/*
 * Excel exporter bound to a document. It can export the rows a bound grid currently shows instead
 * of the full table. At the end of an export it can append an overview sheet. That sheet lists the
 * export name, the time, the document file, and each table caption next to the sheet it was
 * written to. The overview sheet's index is stored in _AutoFilterSkipIndex, which is reset on
 * every start.
 */
using C1.C1Excel;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using static BriveVik.Common.Resources;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.MSOfficeInterop;
using BriveVik.Easymap.MSOfficeInterop.DataExport;
using BriveVik.Easymap.MSOfficeInterop.DataExport.UI_;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace BriveVik.Easymap.MSOfficeInterop.DataExport
{
    public class EMExcelDataExport : ExcelDataExport
    {
        public EMExcelDataExport(EMDocument doc)
        {
            Document = doc;

            AddOverview = true;
        }

        public EMDocument Document { get; set; }
        
        public bool AddOverview { get; set; }


        /// <summary>
        /// Takes the first GridControl bound to the component and returns its filter view. It
        /// returns null when no grid is bound, and callers then fall back to the unfiltered source.
        /// </summary>
        internal static IDataSource GetFilteredDataSourceForLTComponent(EMDocument doc, ILTComponent dataSource)
        {
            var comps = doc.FindBoundComponents(dataSource, (Type)null, typeof(GridControl));
            GridControl gridControl = comps == null ? null : (GridControl)comps.FirstOrDefault();
            if (gridControl != null)
                return gridControl.Filter;
            return null;
        }

        protected override IDataSource GetDataSourceForLTComponent(ILTComponent dataSource)
        {
            if (UseFilteredView)
            {
                IDataSource filteredDataSource = GetFilteredDataSourceForLTComponent(Document, dataSource);
                if (filteredDataSource != null)
                    return filteredDataSource;
            }
            return base.GetDataSourceForLTComponent(dataSource);
        }

        public override void StartExport()
        {
            // -1 means no sheet is excluded. It changes only if CreateOverview adds its sheet.
            _AutoFilterSkipIndex = -1;
            base.StartExport();
        }

        public override void EndExport()
        {
            // The overview is added before the base end-of-export handling, so that handling
            // already sees the finished sheet.
            CreateOverview();

            base.EndExport();
        }

        private void CreateOverview()
        {
            if (!AddOverview)
                return;

            XLSheet sheet = _Workbook.Sheets.Add(Resources.ExcelPageOverview);
            // The overview is appended after the table sheets, so its index is Count - 1. With
            // three table sheets that is index 3.
            _AutoFilterSkipIndex = _Workbook.Sheets.Count - 1;
            XLStyle bold = new XLStyle(_Workbook);
            bold.Font = new Font(_Workbook.DefaultFont, FontStyle.Bold);

            // Both columns are set to 250 pixels, converted to the twips unit the workbook uses.
            sheet.Columns[0].Width = C1XLBook.PixelsToTwips(250);
            sheet.Columns[1].Width = C1XLBook.PixelsToTwips(250);

            sheet[0, 0].Value = Resources.ExcelBezeichnung;
            sheet[0, 0].Style = bold;
            sheet[0, 1].Value = Path.GetFileNameWithoutExtension(Filename);
            sheet[0, 1].Style = bold;

            sheet[1, 0].Value = Resources.ExcelDatum;
            sheet[1, 0].Style = bold;
            sheet[1, 1].Value = DateTime.Now.ToString();
            sheet[1, 1].Style = bold;

            sheet[2, 0].Value = Resources.ExcelKartenmappe;
            sheet[2, 0].Style = bold;
            // An unsaved document has no file name, so a placeholder text is shown instead.
            sheet[2, 1].Value = string.IsNullOrEmpty(Document.Filename) ? Resources.unbenannt : Document.Filename;
            sheet[2, 1].Style = bold;

            sheet[4, 0].Value = Resources.EasyMapTabellenbezeichnung;
            sheet[4, 0].Style = bold;
            sheet[4, 1].Value = Resources.ExcelArbeitsblattbezeichnung;
            sheet[4, 1].Style = bold;

            // Rows 5 onward pair each exported table's caption with sheet i. This assumes sheet i
            // holds data source i, which holds because the overview sheet is added last.
            for (int i = 0; i < _ExportedDataSources.Count; i++)
            {
                sheet[5 + i, 0].Value = _ExportedDataSources[i].Caption;
                sheet[5 + i, 1].Value = _Workbook.Sheets[i].Name;
            }
        }
    }
}
