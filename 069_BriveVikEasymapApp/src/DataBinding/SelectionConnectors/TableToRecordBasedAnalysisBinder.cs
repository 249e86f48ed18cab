using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Common.Logging;
using System.ComponentModel;
using BriveVik.Data.List;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Maps.Analysis;
using MapBoundGeocodableTable = BriveVik.Maps.Analysis.Data.Common.MapBoundGeocodableTable;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors {
    /// <summary>
    /// Base-Class which implemnts the Databinding between a GridControl and a recordbased Symbolanalysis- or Rasterlayer
    /// </summary>
    public abstract class TableToRecordBasedAnalysisBinder : TableToMapBaseBinder {
        private BriveVik.Maps.Analysis.Layers.SelfDrawnAnalysisLayer m_sal;

        public TableToRecordBasedAnalysisBinder(SelfDrawnAnalysisLayer sal, GridControl grid, string columnName)
            : base(sal, grid, columnName) {
            m_sal = sal;
        }

        /// <summary>
        /// This is null when the layer's analysis is not record based. Callers that dereference it
        /// assume a record-based analysis.
        /// </summary>
        private BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis Analyse {
            get {
                return m_sal.Analyse as BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis;
            }
        }

        /// <summary>
        /// Keys are row positions, not column values, so no column index is needed.
        /// </summary>
        public override bool RequiresColumnIndex { get { return false; } }

        public override bool CanGetVisibleKeys { get { return false; } }

        /// <summary>
        /// Gets the value of a certain cell to be shown as a "Caption" for a record.
        /// </summary>
        /// <param name="rowIndex">The index of the row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The cell value</returns>
        protected override object GetValue(int rowIndex, object row, System.ComponentModel.PropertyDescriptor column) {
            // The caption of a record is its row index as text, which matches the keys produced by
            // GetKey.
            return rowIndex.ToString();
        }

        /// <summary>
        /// Checks if the ITypedList is or contains the result table of the analysis
        /// </summary>
        /// <param name="typedList"></param>
        /// <returns></returns>
        public bool IsResultTableOfAnalysis(ITypedList typedList) {
            // Unwraps nested DataSource layers until a DataTableBoundList is reached. Only the
            // first such list is compared with the analysis result table.
            while (typedList != null) {
                DataTableBoundList dtbl = typedList as DataTableBoundList;
                if (dtbl != null) {
                    return object.Equals(dtbl.Table, this.Analyse.GetResultTable());
                } else {
                    DataSource source = typedList as DataSource;
                    if ((source != null) && (source.InnerList is System.ComponentModel.ITypedList)) {
                        typedList = (System.ComponentModel.ITypedList)source.InnerList;
                        continue;
                    } else
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// The key is a row index as a string. It is empty only for a null component, and any other
        /// component type throws.
        /// </summary>
        protected override string GetKey(BriveVik.WindowlessComponents.WindowlessComponent wc, ITypedList typedList) {
            if (wc == null)
                return string.Empty;

            int nIndex = -1;
            if (wc is VirtualSymbol)
                nIndex = ((VirtualSymbol)wc).Index;
            else if (wc is VirtualSpoke)
                nIndex = ((VirtualSpoke)wc).Index;
            else if (wc is VirtualRasterCell)
                nIndex = ((VirtualRasterCell)wc).Index;
            else
                throw new ArgumentException("wc muss ein VirtualSymbol, VirtualRasterCell oder VirtualSpoke sein.");

            // If the list exposes a "__RowIndex" column, the component index is looked up as a
            // value in that column. Otherwise the index is translated outward through wrapping
            // data sources.
            PropertyDescriptor pd = typedList.GetItemProperties(null)["__RowIndex"];
            if (pd == null) {
                //we need to get outermost index because when merging two tables the index from VirtualSpot is only for the inner table
                nIndex = GetOutermostRowIndex(typedList, nIndex);
                return nIndex.ToString();
            } else {
                IBindingList bl = (IBindingList)typedList;
                return bl.Find(pd, nIndex).ToString();
            }
        }

        /// <summary>
        /// Gets all rows corresponding to the given selected container keys.
        /// </summary>
        public override List<int> GetRows(List<string> selectedContainerKeys, ITypedList typedList) {
            // Checked once, since the result-table check walks the data source chain.
            bool bIsResultTableOfAnalysis = IsResultTableOfAnalysis(typedList);
            List<int> gridIndizes = new List<int>();
            int nIndex;
            MapBoundGeocodableTable mbgt;
            foreach (string item in selectedContainerKeys) {
                //key is a row index or the selected index of a mapboundcodabletable
                if (int.TryParse(item, out nIndex)) {
                    if (bIsResultTableOfAnalysis) {
                        mbgt = this.Analyse.GeoReferencableSelectedTable as MapBoundGeocodableTable;
                        if (mbgt != null)
                            nIndex = mbgt.GetSelectedIndex(nIndex);
                    }
                    if (nIndex >= 0)
                        gridIndizes.Add(nIndex);
                }
            }
            return gridIndizes;
        }

        protected override string GetVisibleKey(object row) {
            return null;
        }

        private BriveVik.WindowlessComponents.WindowlessComponent InternalGetComponentForRowIndex(
            int nRow, bool bIsResultTableOfAnalysis) {
            // Result-table rows are numbered within the selected subset, so they are translated
            // back to the original index. A negative result means there is no component.
            if (bIsResultTableOfAnalysis) {
                MapBoundGeocodableTable mbgt = this.Analyse.GeoReferencableSelectedTable as MapBoundGeocodableTable;
                if (mbgt != null)
                    nRow = mbgt.GetOriginalIndex(nRow);
                if (nRow < 0)
                    return null;
            }
            return GetComponentForRowIndex(nRow);
        }

        protected abstract BriveVik.WindowlessComponents.WindowlessComponent GetComponentForRowIndex(int nRow);

        /// <summary>
        /// Returns for the bound table the index of the root data source
        /// </summary>
        /// <param name="typedList"></param>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        private int GetOutermostRowIndex(ITypedList typedList, int RowIndex) {
            BriveVik.Data.Common.DataSource ds = typedList as BriveVik.Data.Common.DataSource;
            // An empty or unwrapped source leaves the index unchanged. Every level that
            // GetInnermostRowIndex maps inward is mapped outward here, innermost first.
            if (ds == null || ds.Count == 0)
                return RowIndex;
            Stack<DataSource> levels = new Stack<DataSource>();
            while (ds != null) {
                ITypedList it = ds.InnerDataSource as ITypedList;
                if (it == null)
                    break;
                if (!ds.IsRootIdentity)
                    levels.Push(ds);
                ds = ds.IsRootIdentity ? null : it as DataSource;
            }
            while (levels.Count > 0)
                RowIndex = levels.Pop().GetOuterIndex(RowIndex);
            return RowIndex;
        }

        /// <summary>
        /// Returns the innermost RowIndex because the GridControl is bound to the result table RootDataSource-ChildB-ChildC where
        /// the index from ChildC cant be mapped to a geocoded mapbound table.
        /// </summary>
        /// <param name="typedList"></param>
        /// <param name="RowIndex"></param>
        /// <returns></returns>
        private int GetInnermostRowIndex(ITypedList typedList, int RowIndex) {
            DataSource ds = typedList as DataSource;
            while (ds != null) {
                ITypedList containerTypelist = ds.InnerDataSource as ITypedList;
                if (containerTypelist == null)
                    break;
                // The walk stops at a root-identity source, whose index needs no translation. Each
                // other level maps the index one step inward.
                if (!ds.IsRootIdentity)
                    RowIndex = ds.GetInnerIndex(RowIndex);
                typedList = containerTypelist;
                ds = ds.IsRootIdentity ? null : typedList as DataSource;
            }
            return RowIndex;
        }

        public override BriveVik.WindowlessComponents.WindowlessComponent GetComponent(ITypedList typedList,
            int RowIndex) {
            bool bIsResultTableOfAnalysis = this.IsResultTableOfAnalysis(typedList);
            PropertyDescriptor pd = typedList.GetItemProperties(null)["__RowIndex"];
            if (pd == null) {
                RowIndex = GetInnermostRowIndex(typedList, RowIndex);
                return InternalGetComponentForRowIndex(RowIndex, bIsResultTableOfAnalysis);
            } else {
                int nIndex;
                // The value in "__RowIndex" must parse as an integer. A non-numeric value gives no
                // component.
                bool blnNummericIndex = int.TryParse(
                    pd.GetValue(((System.Collections.IList)typedList)[RowIndex]).ToString(),out nIndex);
                if (blnNummericIndex) {
                    return InternalGetComponentForRowIndex(nIndex, bIsResultTableOfAnalysis);
                }
            }
            return null;
        }
    }
}
