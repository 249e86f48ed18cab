/*
 * Toggles the Deleted flag of a data source column to undo or redo its deletion, looking the
 * column up by name on each call.
 */
using System;
using BriveVik.Undo;
using BriveVik.Easymap.App.DataManager;

namespace BriveVik.Easymap.App.UndoItems
{
	internal class DeleteEMColumnUndo: IUndo
	{
		protected EMDataSource _DataSource;
		protected string _ColumnName;

		public DeleteEMColumnUndo(EMDataSource dataSource, string columnName)
		{
			_DataSource = dataSource;
			_ColumnName = columnName;
		}

		#region IUndo Members

		public void DoUndo()
		{
			_DataSource.BeginBatchUpdate();
			// The try/finally closes the batch update even when the name lookup or the flag change
			// throws.
			try {
				BriveVik.Data.Common.Column column = _DataSource.Columns[_ColumnName];
				column.Deleted = false;
			} finally {
				_DataSource.EndBatchUpdate();
			}
		}

		public void DoRedo()
		{
			_DataSource.BeginBatchUpdate();
			try {
				BriveVik.Data.Common.Column column = _DataSource.Columns[_ColumnName];
				column.Deleted = true;
			} finally {
				_DataSource.EndBatchUpdate();
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Only the data source reference is dropped; the column name stays.
		/// </summary>
		public void Dispose()
		{
			_DataSource = null;
		}

		#endregion

	}
}
