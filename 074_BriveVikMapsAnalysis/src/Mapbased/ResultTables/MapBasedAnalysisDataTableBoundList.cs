/*
 * Lets rows of an analysis table be fetched by area key rather than by position. The key is turned
 * into a row index through the analysis's GeoSelectedTable, which must be a
 * LayerBoundAggregatedTable. That index is then read from this list.
 */
using BriveVik.Data.List;
using BriveVik.Common.List;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Mapbased.Styling.Brushes;
using BriveVik.Maps.Analysis.Common.Context;
using BriveVik.Maps.Analysis.Common.Styling;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Maps.Analysis.Mapbased.ResultTables
{
    public class MapBasedAnalysisDataTableBoundList : DataTableBoundList, IKeyList, IKeyInformation {
        public MapBasedAnalysisDataTableBoundList(MapBasedAnalysisTable parent) : base(parent) { }
        public object GetValue(object key) {
            MapBasedAnalysisTable parent = (MapBasedAnalysisTable)m_table;
            LayerBoundAggregatedTable dt = (LayerBoundAggregatedTable)parent.Analysis.GeoSelectedTable;
            var index = dt.GetRowIndexOf(key);
            // A negative index means the key has no row, so null is returned instead of reading
            // the list.
            if (index < 0) return null;
            return base[index];
        }
        /// <summary>
        /// The key column is the analysis's grouping column.
        /// </summary>
        public string KeyColumnName {
            get {
                MapBasedAnalysisTable parent = (MapBasedAnalysisTable)m_table;
                return parent.Analysis.GroupByColumnName;
            }
        }
    }
}
