/*
 * Exposes a DataView as an IDataTable, so row numbers follow the view's current filter and sort
 * order. Name, columns, key and extended properties come from the view's underlying table, and
 * cell values pass through AlterDbValue.
 */
using System;
using System.Data;
using BriveVik.Data.Internals;

namespace BriveVik.Data.AbstractTables
{
	public class DataViewBasedTable : BaseITableImplementation
	{
		private DataView m_dv;

		#region C'tors/D'tors

		public DataViewBasedTable()
		{

		}
		public DataViewBasedTable(DataView dv)
		{
			this.DataView = dv;
		}
		#endregion

		#region IEquatable<DataViewBasedTable> Members

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) {
				return true;
			}
			DataViewBasedTable o = obj as DataViewBasedTable;
			if (m_dv == null || o == null) {
				return false;
			}

			return m_dv.Equals(o.DataView);
		}

		public override int GetHashCode()
		{
			if (m_dv != null) {
				return m_dv.GetHashCode();
			}
			return 0;
		}

		#endregion

		#region class properties

		/// <summary>
		/// Assigning a view raises no change notification and subscribes to no events.
		/// </summary>
		public DataView DataView
		{
			get
			{
				return m_dv;
			}
			set
			{
				this.m_dv = value;
			}
		}
		#endregion

		#region IDataTable Members

		public override string TableName
		{
			get
			{
				// Returns null when there is no view or the view has no underlying table.
				if (this.m_dv != null && m_dv.Table != null) {
					return m_dv.Table.TableName;
				}
				return null;
			}
		}

		public override DataColumnCollection Columns
		{
			get
			{
				if (this.m_dv != null && m_dv.Table != null) {
					return m_dv.Table.Columns;
				}
				return EmptyDataColumnCollection.EmptyCollection;
			}
		}

		public override int RowCount
		{
			get
			{
				return m_dv.Count;
			}
		}

		public override int GetRowHash(int r)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Reads row r of the view by column ordinal; unlike the other adapters, it does not catch
		/// exceptions here.
		/// </summary>
		public override object this[int r, int c]
		{
			get
			{
				object val = m_dv[r][c];
				return AlterDbValue(val);
			}
		}

		public override DataColumn[] PrimaryKey
		{
			get
			{
				return m_dv.Table.PrimaryKey;
			}
		}

		#endregion

		#region IDBTable Members
		public override PropertyCollection ExtendedProperties
		{
			get
			{
				return m_dv.Table.ExtendedProperties;
			}
		}
		#endregion
	}
}
