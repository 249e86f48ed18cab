using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Easymap.App.DataManager.EMRowState;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.DataBinding
{
	/// <summary>
	/// Checks a table before it is bound (grid, table element, analysis view) and makes it ready
	/// for the document's row states.
	/// </summary>
	public static class EMDataSourceValidation
	{
		/// <summary>
		/// A table must exist, must not be deleted and must supply rows (a data source); it gets the
		/// row-state column of the document when it has none, so selection and highlighting work
		/// in the bound views. Throws when the table cannot be bound.
		/// </summary>
		public static void ValidateTable(ILTComponent table, EMDocument doc)
		{
			if (table == null)
			{
				throw new ArgumentNullException(nameof(table));
			}
			if (table.Deleted)
			{
				throw new InvalidOperationException(string.Format("Die Tabelle \"{0}\" wurde gelöscht.", table.Caption));
			}
			IDataSource ds = table.ToDataSource();
			if (ds == null)
			{
				throw new InvalidOperationException(string.Format("\"{0}\" liefert keine Tabelle.", table.Caption));
			}

			DataSourceBase dsb = ds as DataSourceBase;
			if (doc != null && dsb != null && !ds.Columns.Contains(RowStateColumn.RowStateColumnName))
			{
				ds.Columns.Add(new EMRowStateColumn(doc, dsb));
			}
			else if (doc != null && ds.Columns[RowStateColumn.RowStateColumnName] is EMRowStateColumn readColumn)
			{
				// A row-state column read back with its table (an analysis's saved result table) leads to no document
				// through that table; it gets the document it is shown in.
				readColumn.Document ??= doc;
			}
		}

		/// <summary>
		/// Couples the layer's table to the layer through the key column (row states of the table
		/// follow the layer's elements); a column coupled before is replaced.
		/// </summary>
		public static void CheckAutoKopplung(EMDocument document, GeographicLayer gl, string columnName)
		{
			if (document == null || gl == null || string.IsNullOrEmpty(columnName))
			{
				return;
			}
			IDataSource ds = gl.ToDataSource();
			if (ds == null || string.IsNullOrEmpty(ds.Name))
			{
				return;
			}
			string layerKey = gl.Key();
			if (string.IsNullOrEmpty(layerKey))
			{
				return;
			}
			string oldColName = document.RowStateManager.GetBoundColumn(ds, layerKey);
			if (oldColName != null && oldColName != columnName)
			{
				document.RowStateManager.RemoveRegEntry(ds, oldColName, layerKey, false);
			}
			document.RowStateManager.AddRegEntry(ds, columnName, layerKey, true);
		}
	}
}
