/*
 * Uses the map-based analysis's geo-selected table as the base source. Data column i maps to
 * source column i+1, so source column 0 is never returned as a data column.
 */
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    public class MapBasedResultTableColumnsHelper : ResultTableColumnsHelper
    {
        public MapBasedResultTableColumnsHelper() : base() { }

        protected override IDataSource GetBaseDataSource()
        {
            return ((MapBasedAnalysis)Analyse).GeoSelectedTable;
        }
        protected override Column GetBaseDataColumn(int i)
        {            
            return GetBaseDataSource().Columns[i + 1];
        }
    }
}
