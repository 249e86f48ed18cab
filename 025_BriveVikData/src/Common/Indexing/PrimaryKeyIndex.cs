/*
 * Builds a unique index over one named column of a binding list. When index creation is requested,
 * the handler reads the column value of every row and adds it with the row's position.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Data.Common.Indexing
{
	public class PrimaryKeyIndex: UniqueIndex
	{
		protected IBindingList m_DataSource;
		protected string m_ColumnName;

		public PrimaryKeyIndex(string name, IBindingList dataSource, string columnName)
			: base(name)
		{
			InitDataSource(dataSource, columnName);
			CreateIndex += PrimaryKeyIndex_CreateIndex;
		}

		public PrimaryKeyIndex(string name, IBindingList dataSource, string columnName, int capacity)
			: base(name, capacity)
		{
			InitDataSource(dataSource, columnName);
			CreateIndex += PrimaryKeyIndex_CreateIndex;
		}

		private void InitDataSource(IBindingList dataSource, string columnName)
		{
			if (dataSource == null)
			{
				throw new ArgumentNullException("DataSource");
			}

			m_DataSource = dataSource;
			// The data source must also implement ITypedList, otherwise this cast throws
			// InvalidCastException.
			if (((ITypedList)m_DataSource).GetItemProperties(null)[columnName] == null)
			{
				throw new InvalidOperationException("Column not found");
			}
			m_ColumnName = columnName;
		}

		public IBindingList DataSource
		{
			get { return m_DataSource; }
		}

		public string ColumnName
		{
			get { return m_ColumnName; }
		}

		private void PrimaryKeyIndex_CreateIndex(object sender, EventArgs e)
		{
			m_Idx.Clear();
			PropertyDescriptor prop = ((ITypedList)DataSource).GetItemProperties(null)[ColumnName];
			if (prop == null)
			{
				throw new InvalidOperationException("Column not found");
			}
			// If memory runs out, the partly filled index is cleared so no incomplete index
			// remains, and the error is rethrown.
			try {
			for (var i = 0; i < DataSource.Count; i++)
			{
				Add(prop.GetValue(DataSource[i]), i);
			}}catch(OutOfMemoryException e2)
			{
				m_Idx.Clear();
				throw new OutOfMemoryException(e2.Message, e2);
			}
		}
	}
}
