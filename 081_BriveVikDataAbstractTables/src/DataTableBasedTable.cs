/*
 * Exposes an ADO.NET DataTable as an IDataTable whose row numbers skip rows in the Deleted state.
 * When deleted rows are present, a list mapping visible row numbers to indices in Rows is built on
 * demand. The list is discarded when rows change or are deleted, or when another table is
 * assigned. Setting DataTable replaces the stored listener, rescans for deleted rows and raises
 * AllChanged. The row handlers raise AllChanged for every change except commits and no-op actions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data.Internals;

namespace BriveVik.Data.AbstractTables
{
	public class DataTableBasedTable : BaseITableImplementation
	{
		#region Private members

		DataTable m_dt;

		#endregion

		#region Event stuff

		private DataTableBasedTableWeakEventListener m_dtbtwel;
		#endregion

		#region Members for keeping track of deleted rows

		/// <summary>
		/// Set when the assigned table already holds a Deleted row, or when a row is deleted; it
		/// stays true until DataTable is set again.
		/// </summary>
		protected bool ContainsDeletedRows;
		/// <summary>
		/// Visible row number to index in m_dt.Rows; null means it must be rebuilt before its next
		/// use.
		/// </summary>
		private List<int> indexToUndeletedIndex = null;
		#endregion

		#region C'tors/D'tors

		public DataTableBasedTable()
		{

		}

		public DataTableBasedTable(DataTable dt)
		{
			this.DataTable = dt;
		}

		/// <summary>
		/// Disposes the listener if Dispose did not already do so.
		/// </summary>
		~DataTableBasedTable()
		{
			if (m_dtbtwel != null) {
				m_dtbtwel.Dispose();
			}
		}
		#endregion

		#region IDisposable Members

		public override void Dispose()
		{
			this.DataTable = null;
			base.Dispose();
		}

		#endregion

		#region IEquatable<DataTableBasedTable> Members

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) {
				return true;
			}
			DataTableBasedTable o = obj as DataTableBasedTable;
			if (m_dt == null || o == null) {
				return false;
			}

			return m_dt.Equals(o.DataTable);
		}

		public override int GetHashCode()
		{
			if (m_dt != null) {
				return m_dt.GetHashCode();
			}
			return 0;
		}

		#endregion

		#region class properties

		public DataTable DataTable
		{
			get
			{
				return m_dt;
			}
			// The old mapping is dropped and the new table is scanned row by row for deleted rows
			// before the change is raised.
			set
			{
				if (m_dtbtwel != null) {
					m_dtbtwel.Dispose();
					m_dtbtwel = null;
				}
				m_dt = value;
				if (m_dt != null) {
					m_dtbtwel = new DataTableBasedTableWeakEventListener(this, m_dt);
				}
				this.indexToUndeletedIndex = null;
				this.ContainsDeletedRows = CheckContainsDeletedRows(m_dt);
				this.RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}
		#endregion

		#region datatable event handler

		internal void m_table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (e.Column == null) {
				return;
			}
		}

		/// <summary>
		/// Any deletion switches row numbering to the mapping and invalidates it.
		/// </summary>
		internal void m_table_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			this.ContainsDeletedRows = true;
			this.indexToUndeletedIndex = null;
			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}

		/// <summary>
		/// Drops the mapping for every action, but commits and no-op actions raise no change.
		/// </summary>
		internal void m_table_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			this.indexToUndeletedIndex = null;
			if (e.Action == DataRowAction.Commit || e.Action == DataRowAction.Nothing) {
				return;
			}

			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}

		private static bool CheckContainsDeletedRows(DataTable dt)
		{
			if (dt == null) {
				return false;
			}
			foreach (DataRow dr in dt.Rows) {
				if (dr.RowState == DataRowState.Deleted) {
					return true;
				}
			}
			return false;
		}

		#endregion

		#region class methods

		/// <summary>
		/// For rows in the states Unchanged, Deleted, Added the map is [0, 2], so visible row 1
		/// reads Rows[2].
		/// </summary>
		private void BuildUndeletedIndex()
		{
			if (m_dt == null) {
				return;
			}

			this.indexToUndeletedIndex = new List<int>();
			indexToUndeletedIndex.Capacity = m_dt.Rows.Count;
			int i = 0;
			foreach (DataRow dr in m_dt.Rows) {
				if (dr.RowState != DataRowState.Deleted) {
					indexToUndeletedIndex.Add(i);
				}
				i++;
			}
		}

		/// <summary>
		/// Without deleted rows this is Rows.Count; otherwise it counts the non-deleted rows, which
		/// is 2 in the example above.
		/// </summary>
		private int CalcRowCount()
		{
			if (m_dt == null) {
				return 0;
			}
			if (!ContainsDeletedRows) {
				return m_dt.Rows.Count;
			}

			if (this.indexToUndeletedIndex == null) {
				BuildUndeletedIndex();
			}

			return this.indexToUndeletedIndex.Count;
		}

		/// <summary>
		/// An index past the mapped rows throws from the list; the indexer catches that and returns
		/// null.
		/// </summary>
		private int CalcBaseRowIndex(int i)
		{
			if (!ContainsDeletedRows) {
				return i;
			}

			if (this.indexToUndeletedIndex == null) {
				BuildUndeletedIndex();
			}

			return this.indexToUndeletedIndex[i];
		}

		#endregion

		#region IDataTable Members

		public override string TableName
		{
			get
			{
				if (this.m_dt == null) {
					return null;
				}

				return this.m_dt.TableName;
			}
		}

		public override DataColumnCollection Columns
		{
			get
			{
				if (this.m_dt == null) {
					return EmptyDataColumnCollection.EmptyCollection;
				}

				return this.m_dt.Columns;
			}
		}

		public override int RowCount
		{
			get
			{
				return this.CalcRowCount();
			}
		}


		/// <summary>
		/// XOR of the string hashes of the key values in visible row r; 0 without a table or a
		/// primary key.
		/// </summary>
		public override int GetRowHash(int r)
		{
			if (m_dt == null) {
				return 0;
			}

			DataColumn[] pkc = m_dt.PrimaryKey;
			if (pkc.Length == 0) {
				return 0;
			}

			int hash = 0;
			for (int i = 0; i < pkc.Length; i++) {
				hash ^= this[r, pkc[i].Ordinal].ToString().GetHashCode();
			}
			return hash;
		}


		/// <summary>
		/// Translates the visible row number to the real row first, then reads the cell by column
		/// ordinal and normalizes it; any exception gives null.
		/// </summary>
		public override object this[int r, int c]
		{
			get
			{
				if (this.m_dt == null) {
					return null;
				}

				try {
					r = CalcBaseRowIndex(r);
					object val = m_dt.Rows[r][c];
					return AlterDbValue(val);
				} catch (Exception) {
					// !! Raising an exception here can cause the .NET runtime not to be able to
					// debug the source anymore because it might quit any debugging session. !!
					// This happens when a DataGridView is being displayed. For some reason this
					// indexer is called from a different thread but then some things of the .NET
					// runtime are misconfigured. So we instead return null, if anything goes wrong.
					return null;
				}
			}
		}

		public override DataColumn[] PrimaryKey
		{
			get
			{
				if (m_dt != null) {
					return m_dt.PrimaryKey;
				}
				return null;
			}
		}

		#endregion

		#region IDBTable Members

		/// <summary>
		/// Returns the wrapped table's own collection, so entries added through it are stored on
		/// the DataTable.
		/// </summary>
		public override PropertyCollection ExtendedProperties
		{
			get
			{
				return m_dt.ExtendedProperties;
			}
		}



		#endregion
	}
}
