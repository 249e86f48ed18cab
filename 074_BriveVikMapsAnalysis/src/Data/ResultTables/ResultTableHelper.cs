/*
 * Finds the key column and the value column of an analysis result table. The value column is
 * picked per edited feature. For Behaelter, raster aggregated tables and heatmap columns take
 * priority; otherwise a WertColumn tagged with that feature or with Combine is used.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Data.ResultTables.Columns;

namespace BriveVik.Maps.Analysis.Data.ResultTables
{
	public static class ResultTableHelper
	{
		#region Private static members

		private static string sEfCombi =
			((EditedFeature)EditedFeature.Combine).ToString();

		#endregion Private static members

		public static Column GetKeyColumn(IDataSource resultTable)
		{
			var primaryKey = ((IPrimaryKey)resultTable).PrimaryKey;
			// Only a single-column primary key counts; no key or a composite key gives null.
			if (primaryKey != null && primaryKey.Length == 1)
			{
				var keyColumn = resultTable.Columns[primaryKey[0]];
				return keyColumn;
			}
			return null;
		}


		//Eine Tabelle enthält ggf mehrere Wertespalten, die zu unterschiedlichen EditedFeatures gehören.
		//Diese Methode prüft, ob die Spalte zum gewünschten EditedFeature gehört
		private static bool HasEditedFeature(Column c, EditedFeature ef)
		{
			string sef = ef.ToString();
			string fef = c.ExtendedProperties["EditedFeature"];

			// A column tagged with Combine matches every edited feature.
			return fef == sef || fef == sEfCombi;
		}
		public static Column GetValueColumn(this IDataSource resultTable, EditedFeature ef)
		{
			return GetValueColumn(resultTable.Columns, ef);
		}
		public static Column GetValueColumn(this IEnumerable<Column> resultTableColumns, EditedFeature ef)
		{
			// The data source is taken from the first column; with no columns it is null and the
			// raster branch is skipped.
			var ds = resultTableColumns.Select(_c => _c.DataSource).FirstOrDefault();
			var rat = ds as RasterAggregatedTable;
			if ((rat != null) && (ef == EditedFeature.Behaelter))
				return resultTableColumns.OfType<RasterAggregatedTable.RasterAggregatedColumn>().Where(_c => _c.ColumnType == RasterAggregatedTable.RasterColumns.AggregatedValue).FirstOrDefault();

			var hkc = resultTableColumns.OfType<HeatmapKumulColumn>().FirstOrDefault();
			if ((hkc != null) && (ef == EditedFeature.Behaelter))
				return hkc;

			// Returns null when no WertColumn matches.
			var c = resultTableColumns.OfType<WertColumn>().Where(_c => HasEditedFeature(_c, ef)).FirstOrDefault();
			return c;
		}
	}
}
