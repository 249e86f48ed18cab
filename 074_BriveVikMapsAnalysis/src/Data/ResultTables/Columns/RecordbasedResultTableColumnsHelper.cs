/*
 * Uses the record-based analysis's geo-referencable selected table as the base source. Data column
 * i is looked up by the name stored at index i of the analysis's DataColumnNames.
 */
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public class RecordbasedResultTableColumnsHelper : ResultTableColumnsHelper
    {
        public RecordbasedResultTableColumnsHelper() : base() { }

        protected override IDataSource GetBaseDataSource()
        {
            return ((RecordbasedAnalysis)Analyse).GeoReferencableSelectedTable;
        }
        protected override Column GetBaseDataColumn(int i)
        {
            // A null name yields a null column. InitColumnsKlassifiziert then falls back to a
            // string type and a generated caption, while InitColumnsNichtKlassifiziert skips that
            // index.
            if (Analyse.DataColumnNames[i] == null)
            {
                //NULL-Objekt-Pattern bzw. NULL-Value-Pattern ;)
                TraceHelper.Assert(Analyse.AllowNullDataColumnNames(i));
                return null;
            }

            return GetBaseDataSource().Columns[Analyse.DataColumnNames[i]];
        }
    }
}
