/*
 * Exposes an IDataSource as an IDataTable. Rows come from the source's indexer, the columns are
 * converted once into a cached DataColumnCollection, and cell values go through AlterDbValue.
 * Setting DataSource replaces a listener that forwards the source's ListChanged and
 * ExtendedListChanged events to this table while holding the table only through a WeakReference,
 * so the source's event lists do not keep it alive. Each list change clears the column and row
 * caches, then raises either a single-column change or a change for everything. Dispose detaches
 * the source, clears the caches and then runs the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Internals;

namespace BriveVik.Data.AbstractTables
{
	public partial class DataSourceBasedIDataTable: BaseITableImplementation
	{
		#region Private members

		/// <summary>
		/// Wrapped source; every IDataTable member treats null as an empty table.
		/// </summary>
		private IDataSource m_DataSource;

		#endregion

		#region Event stuff

		/// <summary>
		/// Listener subscribed to the current source; it is disposed and recreated each time
		/// DataSource is set.
		/// </summary>
		private DataSourceBasedIDataTableWeakEventListener m_dtbtwel;
		#endregion


		#region C'tors/D'tors

		public DataSourceBasedIDataTable()
		{

		}

		public DataSourceBasedIDataTable(IDataSource dataSource)
		{
			this.DataSource = dataSource;
		}

		/// <summary>
		/// Chains to the IDataSource constructor, so the source is attached before ConvertDBNull is
		/// assigned.
		/// </summary>
		public DataSourceBasedIDataTable(BriveVik.Data.Common.DataSource dataSource, bool bConvertDbNull)
			: this((IDataSource)dataSource)
		{
			this.ConvertDBNull = bConvertDbNull;
		}

		/// <summary>
		/// Unsubscribes the listener from the source's events if Dispose did not already do so.
		/// </summary>
		~DataSourceBasedIDataTable()
		{
			if (m_dtbtwel != null) {
				m_dtbtwel.Dispose();
			}
		}
		#endregion

		#region IDisposable Members

		public override void Dispose()
		{
			// Assigning null disposes the listener and raises AllChanged before the caches are
			// reset.
			this.DataSource = null;
			this.Reset();
			base.Dispose();
		}

		#endregion

		#region IEquatable<DataSourceBasedIDataTable> Members

		/// <summary>
		/// Two tables are equal when they wrap equal data sources; a table without a source equals
		/// only itself.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) {
				return true;
			}
			DataSourceBasedIDataTable o = obj as DataSourceBasedIDataTable;
			if (m_DataSource == null || o == null) {
				return false;
			}

			return m_DataSource.Equals(o.DataSource);
		}

		public override int GetHashCode()
		{
			if (m_DataSource != null) {
				return m_DataSource.GetHashCode();
			}
			return 0;
		}

		#endregion

		#region class properties

		public IDataSource DataSource
		{
			get
			{
				return m_DataSource;
			}
			// Disposes the old listener before storing the new source, so events from the previous
			// source stop arriving. AllChanged is raised even when the same source is assigned
			// again.
			set
			{
				if (m_dtbtwel != null) {
					m_dtbtwel.Dispose();
					m_dtbtwel = null;
				}
				m_DataSource = value;
				if (m_DataSource != null) {
					m_dtbtwel = new DataSourceBasedIDataTableWeakEventListener(this, m_DataSource);
				}
				this.RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}
		#endregion


		#region class methods

		/// <summary>
		/// Clears the cached columns and row; an index of -1 with a null row forces the next
		/// indexer call to fetch the row again.
		/// </summary>
		private void Reset()
		{
			m_LastColumns = null;
			m_LastRowIndex = -1;
			m_LastRow = null;
		}


		#endregion

		#region Class event-handler
		/// <summary>
		/// Without a property descriptor the whole table is reported changed. Otherwise the column
		/// is found by the descriptor's name, and its index is reported with an empty row list.
		/// </summary>
		private void ColumnChanged(object sender, ListChangedEventArgs e)
		{
			if (e.PropertyDescriptor == null) {
				RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
				return;
			}

			Column column = m_DataSource.Columns[e.PropertyDescriptor.Name];

			int[] colIndexes = { m_DataSource.Columns.IndexOf(column) };
			AbstractDataTableChangedEventArgs args = new AbstractDataTableChangedEventArgsBuilder(
				new List<int>(), // No rows changed
				new List<int>(colIndexes) // Changed Columns
			);
			RaiseChanged(args);
		}

		/// <summary>
		/// Resets the caches before raising, so handlers that read the table see fresh columns and
		/// rows. Descriptor changes, and item changes that name a property, go to ColumnChanged;
		/// adds, deletes, resets and all other changes raise AllChanged.
		/// </summary>
		private void ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			Reset();
			if (e.ListChangedType == ListChangedType.PropertyDescriptorChanged
				|| (e.ListChangedType == ListChangedType.ItemChanged
					&& e.PropertyDescriptor != null)) {
				ColumnChanged(sender, e);
				return;
			}

			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}

		#endregion


		#region IDataTable Members

		public override string TableName
		{
			get
			{
				if (this.m_DataSource == null) {
					return null;
				}

				return this.m_DataSource.Caption;
			}
		}

		/// <summary>
		/// Filled by the Columns getter and cleared by Reset.
		/// </summary>
		private DataColumnCollection m_LastColumns;

		/// <summary>
		/// Builds the collection once from the source and checks it holds one entry per source
		/// column. It then copies format settings, converter, editor and visibility into each
		/// column's ExtendedProperties. With no source, the shared empty collection is cached
		/// instead.
		/// </summary>
		public override DataColumnCollection Columns
		{
			get
			{
				if (m_LastColumns != null) {
					return m_LastColumns;
				}

				if (this.m_DataSource == null) {
					m_LastColumns = EmptyDataColumnCollection.EmptyCollection;
					return m_LastColumns;
				}

				m_LastColumns = DataSourceHelper.ToDataColumnCollection(m_DataSource);
				if (m_LastColumns.Count != m_DataSource.Columns.Count) {
					throw new Exception("m_LastColumns.Count!=m_DataSource.Columns.Count");
				}

				for (int i = 0; i < m_DataSource.Columns.Count; i++) {
					InitColumnExtendedProperties(m_LastColumns[i], m_DataSource.Columns[i]);
				}
				return m_LastColumns;
			}
		}

		/// <summary>
		/// Does nothing for a column whose property descriptor is missing or whose converter is not
		/// an IFormatSetting; only then are the TypeConverter, TypeEditor and Visible entries
		/// written.
		/// </summary>
		private void InitColumnExtendedProperties(DataColumn dc, Column lc)
		{
			ColumnPropertyDescriptor propertyDescriptor = lc.PropertyDescriptor;
			if (propertyDescriptor == null) {
				return;
			}
			IFormatSetting formatSetting = (propertyDescriptor.Converter as IFormatSetting);
			if (formatSetting == null) {
				return;
			}
			FormatSettingsProvider.Current.ToDataColumn(dc, formatSetting);
			dc.ExtendedProperties["TypeConverter"] = lc.TypeConverter;
			dc.ExtendedProperties["TypeEditor"] = lc.TypeEditor;
			dc.ExtendedProperties["Visible"] = lc.Visible;
		}

		public override int RowCount
		{
			get
			{
				// Returns 0 when no data source is set, like the other members that return null or 0.
				if (m_DataSource == null) {
					return 0;
				}
				return m_DataSource.Count;
			}
		}


		/// <summary>
		/// Returns 0 when there is no source or no primary key; null key values are skipped.
		/// </summary>
		public override int GetRowHash(int r)
		{
			if (m_DataSource == null) {
				return 0;
			}

			string[] pkc = m_DataSource.PrimaryKey;
			if (pkc.Length == 0) {
				return 0;
			}

			int hash = 0;
			for (int i = 0; i < pkc.Length; i++) {
				// Reads the key columns by name; XOR means
				// swapping two key values gives the same hash.
				object v = this[r, m_DataSource.Columns.IndexOf(m_DataSource.Columns[pkc[i]])];
				if (v != null) {
					hash ^= v.ToString().GetHashCode();
				}
			}
			return hash;
		}


		/// <summary>
		/// Row number and row object from the last indexer call, so reading several columns of one
		/// row fetches it from the source once.
		/// </summary>
		private int m_LastRowIndex;
		private object m_LastRow;

		public override object this[int r, int c]
		{
			get
			{
				if (m_DataSource == null) {
					return null;
				}

				try {
					// Refetches when a different row is asked for or nothing is cached, for
					// example after Reset.
					if (m_LastRowIndex != r || m_LastRow == null) {
						m_LastRow = m_DataSource[r];
						m_LastRowIndex = r;
					}
					// The counter stays raised only while the column value is read and normalized;
					// finally lowers it even if that throws.
					m_nEditMode++;
					try {
						object val = ((Column)m_DataSource.Columns[c])[m_LastRow];
						return AlterDbValue(val);
					} finally {
						m_nEditMode--;
					}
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
		/// <summary>
		/// Maps each key column name, in key order, to the column of the same name in the cached
		/// Columns collection.
		/// </summary>
		public override DataColumn[] PrimaryKey
		{
			get
			{
				if (m_DataSource == null) {
					return null;
				}
				List<DataColumn> retVal = new List<DataColumn>();
				foreach (string pkColumnName in m_DataSource.PrimaryKey) {
					DataColumn column = Columns[pkColumnName];
					retVal.Add(column);
				}
				return retVal.ToArray();
			}
		}

		#endregion

		#region IDBTable Members
		/// <summary>
		/// Returns a new empty collection on every call, so entries added to it are not kept.
		/// </summary>
		public override PropertyCollection ExtendedProperties
		{
			get
			{
				return new PropertyCollection();
			}
		}
		#endregion

		#region class DataSourceBasedIDataTableWeakEventListener

		/// <summary>
		/// Holds the table only through a WeakReference. When an event arrives after the table has
		/// been collected, the listener disposes itself and so unsubscribes from the source.
		/// </summary>
		private class DataSourceBasedIDataTableWeakEventListener : IDisposable
		{
			private WeakReference m_wrDataTable;
			private IDataSource m_dataSource;

			public DataSourceBasedIDataTableWeakEventListener(DataSourceBasedIDataTable dtbt, IDataSource dt)
			{
				m_dataSource = dt;
				m_wrDataTable = new WeakReference(dtbt);

				m_dataSource.ListChanged += m_dataSource_ListChanged;
				if (m_dataSource != null) {
					m_dataSource.ExtendedListChanged += DataSourceBasedIDataTableWeakEventListener_ExtendedListChangedEvent;
				}
			}

			~DataSourceBasedIDataTableWeakEventListener()
			{

			}

			/// <summary>
			/// Removes both handlers and drops both references; a second call finds the source null
			/// and does nothing more.
			/// </summary>
			public void Dispose()
			{
				if (m_dataSource != null) {
					m_dataSource.ListChanged -= m_dataSource_ListChanged;
					if (m_dataSource != null) {
						m_dataSource.ExtendedListChanged -= DataSourceBasedIDataTableWeakEventListener_ExtendedListChangedEvent;
					}
				}
				m_dataSource = null;
				m_wrDataTable = null;
			}

			/// <summary>
			/// Returns null once the table has been collected or the listener has been disposed.
			/// </summary>
			private DataSourceBasedIDataTable DataSourceBasedIDataTable
			{
				get
				{
					if (m_wrDataTable == null || !m_wrDataTable.IsAlive) {
						return null;
					}
					return (DataSourceBasedIDataTable)m_wrDataTable.Target;
				}
			}

			private void m_dataSource_ListChanged(object sender, ListChangedEventArgs e)
			{
				DataSourceBasedIDataTable dbt = DataSourceBasedIDataTable;
				if (dbt != null) {
					dbt.ListChanged(sender, e);
				} else {
					this.Dispose();
				}

			}

			private void DataSourceBasedIDataTableWeakEventListener_ExtendedListChangedEvent(object sender, ExtendedListChangedEventArgs e)
			{
				DataSourceBasedIDataTable dbt = DataSourceBasedIDataTable;
				if (dbt != null) {
					dbt.innerList_ExtendedListChanged(sender, e);
				} else {
					this.Dispose();
				}
			}

		}



		#endregion

	}
}
