using System;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Data;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Common.Logging;
using BriveVik.Data.List;
using BriveVik.Data.AbstractTables;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors {
    /// <summary>
    /// Implements the Databinding between a GridControl and a recordbased Symbolanalysis- or Rasterlayer
    /// </summary>
    public class TableToRecordBasedRasterAnalysisBinder : TableToRecordBasedAnalysisBinder {
        private Maps.Analysis.Layers.RasterLayer m_rl;
        private IDataTable m_resultTable;

        public TableToRecordBasedRasterAnalysisBinder(Maps.Analysis.Layers.RasterLayer rl,
            GridControl grid, string columnName)
            : base(rl, grid, columnName) {
            m_rl = rl;
            // The result table is captured once at construction, so row-count checks use this
            // table even if the analysis changes later.
            m_resultTable = m_rl.Analyse.GetResultTable() as IDataTable;
        }

        /// <summary>
        /// True if an inner row of the grid's current row is a DataTableBoundListRow whose Table is a RasterAggregatedTable
        /// </summary>
        private bool IsBoundToResultTable {
            // Walks the chain of inner rows of the grid's current row until the first bound table
            // row. Errors are traced and treated as not bound.
            get {
                try {
                    DataSourceRow cRow = Grid.BindingSource.Current as DataSourceRow;
                    while (cRow != null) {
                        if (cRow.InnerRow is DataTableBoundList.DataTableBoundListRow) {
                            return ((DataTableBoundList.DataTableBoundListRow)cRow.InnerRow).Table is RasterAggregatedTable;
                        }
                        cRow = cRow.InnerRow as DataSourceRow;
                    }
                } catch (Exception ex) {
                    TraceHelper.TraceError(ex, true);
                }
                return false;
            }
        }

        private RasterAggregatedTable GetBoundRasterAggregatedTable() {
            try {
                DataSourceRow cRow = Grid.BindingSource.Current as DataSourceRow;
                while (cRow != null) {
                    if (cRow.InnerRow is DataTableBoundList.DataTableBoundListRow) {
                        return ((DataTableBoundList.DataTableBoundListRow)cRow.InnerRow).Table as RasterAggregatedTable;
                    }
                    cRow = cRow.InnerRow as DataSourceRow;
                }
            } catch (Exception ex) {
                TraceHelper.TraceError(ex, true);
            }
            return null;
        }

        /// <summary>
        /// if gridrows are bound to the result table of the RasterAnalysis we need the RasterLocation
        /// otherwise the RasterCell is calculated with the rowIndex from the grid
        /// </summary>
        /// <param name="nRow"></param>
        /// <returns></returns>
        protected override WindowlessComponent GetComponentForRowIndex(int nRow) {
            // Rows past the end of the result table have no cell. A negative nRow is not checked
            // here.
            if (m_resultTable.RowCount <= nRow)
                return null;
            object position = null;
            if (IsBoundToResultTable) {
                // Column 0 of the aggregated table holds the raster location of the row.
                position = GetBoundRasterAggregatedTable()[nRow, 0];
            } else {
                position = m_rl.GetRasterLocationForDataRow(nRow);
            }
            VirtualRasterCell vrc = m_rl.GetVChild(position) as VirtualRasterCell;
            return vrc;
        }

        /// <summary>
        ///  if grid is bound to result table of RasterAnalysis its possible to set highlighted rows on the grid
        /// </summary>
        /// <param name="wc"></param>
        /// <param name="typedList"></param>
        public override void HighlightRows(BriveVik.WindowlessComponents.WindowlessComponent wc, ITypedList typedList) {
            VirtualRasterCell cell = wc as VirtualRasterCell;
            if (cell == null)
                return;
            int[] dataRowIndizes = null;
            // With the result table bound, one grid row matches the cell index. Otherwise every
            // data row contained in the cell is highlighted.
            if (IsBoundToResultTable)
                dataRowIndizes = new int[] { cell.Index };
            else
                dataRowIndizes = m_rl.GetContainedRows(cell.RasterLocation);
            //highlight rows in grid
            Grid.HighlightedRows = Easymap.Controls.GridControl.FlexGridHelper.GetRowIndiziesFromDataRowIndizies(
                        Grid.Grid, dataRowIndizes);
        }
    }
}
