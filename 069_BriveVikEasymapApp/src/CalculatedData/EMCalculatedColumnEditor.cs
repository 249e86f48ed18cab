using System;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Base of the editors of the program's calculated columns. Edit is given by each column type;
	/// deleting marks the column deleted (with an undo step in the column's document), and
	/// Invalidate makes the column compute its values again after an edit.
	/// </summary>
	public abstract class EMCalculatedColumnEditor : CalculatedColumnEditorBase
	{
		protected EMCalculatedColumnEditor(Column column)
			: base(column)
		{
		}

		/// <summary>
		/// Marks the column deleted; the document's undo manager can bring it back.
		/// </summary>
		public override bool Delete()
		{
			Column column = this.Column;
			if (column == null || column.Deleted)
				return false;

			EMDocument doc = column.DataSource?.EMDocument(false);
			column.Deleted = true;
			doc?.UndoManager?.AddUndo(column.Caption, new DeleteColumnUndo(column));
			return true;
		}

		/// <summary>
		/// Drops the cached values of the column and tells the table's views that its values
		/// changed.
		/// </summary>
		protected void Invalidate()
		{
			Column column = this.Column;
			if (column == null)
				return;
			column.Reset();
			column.FireColumnChanged();
		}

		private sealed class DeleteColumnUndo : IUndo
		{
			private Column m_Column;

			public DeleteColumnUndo(Column column)
			{
				m_Column = column;
			}

			public void DoUndo()
			{
				m_Column.Deleted = false;
			}

			public void DoRedo()
			{
				m_Column.Deleted = true;
			}

			public void Dispose()
			{
				m_Column = null;
			}
		}
	}
}
