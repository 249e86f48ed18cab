using System;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData
{
	/// <summary>
	/// Base of the factories for calculated columns (registered in the config section
	/// BriveVik.Easymap.CalculatedData.Columns and offered in the table's column menu):
	/// Create makes the columns, Init sets them up (by default through each column's editor),
	/// CreateAndInsert adds them to the data source as one undoable step.
	/// </summary>
	public abstract class EMCalculatedColumnFactory : ICalculatedColumnFactory, IEMDocumentProperty, IIconProvider
	{
		protected EMCalculatedColumnFactory()
		{
		}

		public string Caption { get; set; }

		public EMDocument Document { get; set; }

		/// <summary>
		/// Whether the factory can be used now; by default when a document is set.
		/// </summary>
		public virtual bool IsAvailable
		{
			get { return Document != null; }
		}

		/// <summary>
		/// XAML of the factory's icon; null for none.
		/// </summary>
		protected virtual string GetXamlImageContent()
		{
			return null;
		}

		public IImage GetIcon(IconProviderArgs args)
		{
			string xaml = GetXamlImageContent();
			if (string.IsNullOrEmpty(xaml))
			{
				return null;
			}
			return new XamlImageIconProvider(GetType().FullName, xaml).GetIcon(args);
		}

		/// <summary>
		/// Makes the new columns for the data source (not yet inserted).
		/// </summary>
		public abstract Column[] Create(DataSourceBase dataSource);

		/// <summary>
		/// Sets the new columns up before they are inserted; false cancels. By default each column
		/// that has an editor is edited.
		/// </summary>
		public virtual bool Init(IDataSource dataSource, Column[] columns)
		{
			foreach (Column column in columns)
			{
				ICalculatedColumnEditor cce = column as ICalculatedColumnEditor;
				if (cce == null || !cce.CanGetCalculatedColumnEditor())
				{
					continue;
				}
				CalculatedColumnEditorBase editor = cce.GetCalculatedColumnEditor() as CalculatedColumnEditorBase;
				if (editor != null && !editor.Edit(Document?.Form as System.Windows.Forms.IWin32Window))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates the columns, sets them up and adds them to the data source; undo removes them
		/// again (marks them deleted).
		/// </summary>
		public bool CreateAndInsert(IDataSource dataSource)
		{
			DataSourceBase dsb = dataSource as DataSourceBase;
			if (dsb == null)
			{
				return false;
			}
			Column[] columns = Create(dsb);
			if (columns == null || columns.Length == 0)
			{
				return false;
			}
			if (!Init(dataSource, columns))
			{
				return false;
			}
			foreach (Column column in columns)
			{
				if (column.DataSource != null && column.DataSource != dsb)
				{
					continue;
				}
				column.DataSource = null;
				dsb.Columns.Add(column);
				Document?.UndoManager?.AddUndo(Caption ?? column.Caption, new InsertColumnUndo(column));
			}
			return true;
		}

		/// <summary>
		/// Adds a column made by this factory (already set up) to the data source, undoable like
		/// CreateAndInsert.
		/// </summary>
		public void Insert(IDataSource dataSource, Column column)
		{
			DataSourceBase dsb = dataSource as DataSourceBase;
			if (dsb == null || column == null)
			{
				return;
			}
			column.DataSource = null;
			dsb.Columns.Add(column);
			Document?.UndoManager?.AddUndo(Caption ?? column.Caption, new InsertColumnUndo(column));
		}

		/// <summary>
		/// Undo of an inserted column: marks it deleted, redo restores it.
		/// </summary>
		private sealed class InsertColumnUndo : IUndo
		{
			private Column m_Column;
			private bool m_Visible, m_Hidden;

			public InsertColumnUndo(Column column)
			{
				m_Column = column;
			}

			public void DoUndo()
			{
				m_Visible = m_Column.Visible;
				m_Hidden = m_Column.Hidden;
				m_Column.Deleted = true;
			}

			public void DoRedo()
			{
				m_Column.Deleted = false;
				// A state restored while the column was deleted reads it hidden; it comes back as it was.
				m_Column.Visible = m_Visible;
				m_Column.Hidden = m_Hidden;
			}

			public void Dispose()
			{
				m_Column = null;
			}
		}
	}
}
