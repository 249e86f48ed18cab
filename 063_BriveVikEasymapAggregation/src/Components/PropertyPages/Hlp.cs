using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    internal static class Hlp
    {
        // returns caption of col into ds or colName if not found
        public static string GetColumnCaption(IDataSource ds, string colName)
        {
            // Falls back to the raw column name when there is no data source or no such column.
            if (ds == null) return colName;
            var col = ds.Columns[colName];
            if (col != null) return col.Caption;
            return colName;
        }
    }
}
