/*
 * Joins a keyed left list to a right table that is wrapped in an AggregatedTable keyed on a given
 * column. The result is one read-only row per left row. The constructor turns both inputs into
 * typed lists and wraps each left column in a descriptor that reads from the left row, and each
 * aggregated column in one that reads from the right row. GetItemProperties returns the left
 * columns followed by the right ones. Each RightJoinedTableRow keeps only the left key and looks
 * both sides up by that key whenever a value is read. Mutating list members throw, and Dispose
 * releases the aggregated table and the right list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Interfaces;
using BriveVik.Data.List;

namespace BriveVik.Data.AbstractTables.JoinedTable
{
	public class
		RightJoinedTable
		: MarshalByRefObject, BriveVik.Common.List.IKeyList, IDisposable
	{
		#region Private members
		#region members
		/// <summary>
		/// Keyed list that sets the row count and order of the join.
		/// </summary>
		protected BriveVik.Common.List.IKeyList m_LeftTable;
		/// <summary>
		/// List taken from m_AggregatedTable; its rows are found by the left key.
		/// </summary>
		protected BriveVik.Common.List.IKeyList m_RightTable;
		protected PropertyDescriptor m_LeftTableKeyColumn;
		protected PropertyDescriptor m_RightTableKeyColumn;
		protected AggregatedTable m_AggregatedTable;

		protected List<PropertyDescriptor> m_LeftColumns = new List<PropertyDescriptor>();
		protected List<PropertyDescriptor> m_RightColumns = new List<PropertyDescriptor>();
		#endregion

		#endregion

		#region Inner Classes
		/// <summary>
		/// Reads a left column of a joined row by passing its LeftRow to the wrapped descriptor; a
		/// null row gives null, and setting a value throws.
		/// </summary>
		public class LeftTablePropertyDescriptor : ProxyPropertyDescriptor
		{
			public LeftTablePropertyDescriptor(object list, PropertyDescriptor pd)
				: base(list, pd)
			{
			}

			public override object GetValue(object component)
			{
				RightJoinedTableRow rw = (RightJoinedTableRow)component;

				if (rw == null) {
					return null;
				}

				return base.GetValue(rw.LeftRow);
			}

			public override void SetValue(object component, object value)
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Reads a right column through RightRow; its aggregation mode is stored in the aggregated
		/// table's AggregationModes at the column's ordinal.
		/// </summary>
		public class RightTablePropertyDescriptor : ProxyPropertyDescriptor
		{
			private AggregatedTable m_AggTable;


			public RightTablePropertyDescriptor(object list, PropertyDescriptor pd, AggregatedTable aggTable, AggregationMode mode)
				: base(list, pd)
			{
				m_AggTable = aggTable;
				// Each descriptor appends one First entry before the mode is written at this
				// column's ordinal.
				m_AggTable.AggregationModes.Add(AggregationMode.First);
				this.AggregationMode = mode;
			}

			#region class properties
			public AggregationMode AggregationMode
			{
				get
				{
					int ordinal = m_AggTable.Columns[this.Name].Ordinal;
					return m_AggTable.AggregationModes[ordinal];
				}
				set
				{
					int ordinal = m_AggTable.Columns[this.Name].Ordinal;
					m_AggTable.AggregationModes[ordinal] = value;
				}
			}
			#endregion

			public override object GetValue(object component)
			{
				RightJoinedTableRow rw = (RightJoinedTableRow)component;

				if (rw == null) {
					return null;
				}

				return base.GetValue(rw.RightRow);
			}

			public override void SetValue(object component, object value)
			{
				throw new InvalidOperationException();
			}
		}
		#endregion

		#region Inner Class PropertyDescriptorFactory
		/// <summary>
		/// Passed to ListHelper.GetListColumns so that each left column comes back as a
		/// LeftTablePropertyDescriptor.
		/// </summary>
		private sealed class MyLeftTablePropertyDescriptorFactory : ListHelper.PropertyDescriptorFactory
		{
			public override ProxyPropertyDescriptor CreatePropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor)
			{
				return new LeftTablePropertyDescriptor(list, basePropertyDescriptor);
			}
		}

		/// <summary>
		/// Does the same for the right side; every right column starts in First mode.
		/// </summary>
		private sealed class MyRightTablePropertyDescriptorFactory : ListHelper.PropertyDescriptorFactory
		{
			AggregatedTable m_AggTable;
			public MyRightTablePropertyDescriptorFactory(AggregatedTable aggTable)
			{
				m_AggTable = aggTable;
			}

			public override ProxyPropertyDescriptor CreatePropertyDescriptor(object list, PropertyDescriptor basePropertyDescriptor)
			{
				return new RightTablePropertyDescriptor(list, basePropertyDescriptor, m_AggTable, AggregationMode.First);
			}
		}

		#endregion

		#region C'tors/D'tors/IDispose
		/// <summary>
		/// The right table must be an IDataTable or an IResultTableProvider that supplies one, and
		/// the left table must yield a typed list that is an IKeyList; otherwise ArgumentException
		/// is thrown. The column lists are filled last because the right descriptors need
		/// m_AggregatedTable.
		/// </summary>
		public RightJoinedTable(object leftTable, object rightTable, string rightTableKeyColumnName)
		{
			if (!(rightTable is IResultTableProvider) &&
							!(rightTable is IDataTable)) {
				throw new ArgumentException();
			}

			ITypedList m_ltbl = ListHelper.GetTypedList(leftTable);
			ITypedList m_rtbl = ListHelper.GetTypedList(rightTable);

			if (!(m_ltbl is BriveVik.Common.List.IKeyList)) {
				throw new ArgumentException();
			}

			m_LeftTable = (BriveVik.Common.List.IKeyList)m_ltbl;

			IDataTable dt = null;

			if (rightTable is IDataTable) {
				dt = (IDataTable)rightTable;
			} else if (rightTable is IResultTableProvider) {
				dt = ((IResultTableProvider)rightTable).GetResultTable();
			}

			m_AggregatedTable = new AggregatedTable(dt, rightTableKeyColumnName);
			m_RightTable = (BriveVik.Common.List.IKeyList)m_AggregatedTable.GetList();
			m_LeftTableKeyColumn = ListHelper.GetListColumns(m_LeftTable)[m_LeftTable.KeyColumnName];
			m_RightTableKeyColumn = ListHelper.GetListColumns(m_RightTable)[m_RightTable.KeyColumnName];

			m_LeftColumns.AddRange(GetLtblColumns());
			m_RightColumns.AddRange(GetRtblColumns());
		}

		protected PropertyDescriptor[] GetLtblColumns()
		{
			ITypedList ltbl = m_LeftTable;
			List<PropertyDescriptor> retVal = new List<PropertyDescriptor>();
			PropertyDescriptorCollection pdc =
				ListHelper.GetListColumns(ltbl, new MyLeftTablePropertyDescriptorFactory());
			foreach (PropertyDescriptor pd in pdc) {
				retVal.Add(pd);
			}

			return retVal.ToArray();
		}

		protected PropertyDescriptor[] GetRtblColumns()
		{
			ITypedList rtbl = m_RightTable;
			List<PropertyDescriptor> retVal = new List<PropertyDescriptor>();
			PropertyDescriptorCollection pdc =
				ListHelper.GetListColumns(rtbl, new MyRightTablePropertyDescriptorFactory(m_AggregatedTable));
			foreach (PropertyDescriptor pd in pdc) {
				retVal.Add(pd);
			}
			return retVal.ToArray();
		}
		#endregion

		#region IList Members

		public int Add(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Clear()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool Contains(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int IndexOf(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void Insert(int index, object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public void Remove(object value)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void RemoveAt(int index)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public object this[int index]
		{
			get
			{
				// Builds a joined row for left position index, carrying that row's key; a null
				// left row gives null.
				object lr = m_LeftTable[index];
				if (lr != null) {
					return new RightJoinedTableRow(this, m_LeftTableKeyColumn.GetValue(lr), index);
				} else {
					return null;
				}
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion

		#region ICollection Members

		public void CopyTo(System.Array array, int index)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// One joined row per left row, whether or not the right side has a match.
		/// </summary>
		public int Count
		{
			get { return m_LeftTable.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return null; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return new ListEnumerator(this);
		}

		#endregion

		#region ITypedList Members

		/// <summary>
		/// Returns the same descriptors whatever listAccessors holds, left columns first.
		/// </summary>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[]
			listAccessors)
		{
			List<PropertyDescriptor> retVal = new List<PropertyDescriptor>();
			retVal.AddRange(m_LeftColumns);
			retVal.AddRange(m_RightColumns);

			return new PropertyDescriptorCollection(retVal.ToArray(), true);
		}

		/// <summary>
		/// Joins both list names with " + ", for example "Orders + Customers".
		/// </summary>
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return m_LeftTable.GetListName(null) + " + " + m_RightTable.GetListName(null);
		}

		#endregion

		#region IKeyInformation Members

		/// <summary>
		/// Looks the key up in the left list; the resulting row has Row -1 because its position is
		/// not known.
		/// </summary>
		public object GetValue(object key)
		{
			object lr = m_LeftTable.GetValue(key);
			if (lr != null) {
				return new RightJoinedTableRow(this, m_LeftTableKeyColumn.GetValue(lr), -1);
			} else {
				return null;
			}
		}

		public string KeyColumnName
		{
			get { return m_LeftTableKeyColumn.Name; }
		}

		#endregion

		#region RightJoinedTableRow
		/// <summary>
		/// Handle holding the left key and position. LeftRow and RightRow query the parent's lists
		/// on every access, so they show the lists' current contents.
		/// </summary>
		public class RightJoinedTableRow
		{
			private object m_Key;
			private int m_nRow;
			private RightJoinedTable m_Parent;

			internal RightJoinedTableRow(RightJoinedTable parent, object key, int row)
			{
				m_Key = key;
				m_nRow = row;
				m_Parent = parent;
			}



			#region RightTable properties

			public int Row
			{
				get { return m_nRow; }
			}

			public object Key
			{
				get { return m_Key; }
			}

			public object LeftRow
			{
				get
				{
					return m_Parent.m_LeftTable.GetValue(m_Key);
				}
			}

			public object RightRow
			{
				get
				{
					return m_Parent.m_RightTable.GetValue(m_Key);
				}
			}

			#endregion
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// The left list is only released, not disposed; the right list and the aggregated table
		/// are disposed when present.
		/// </summary>
		public void Dispose()
		{
			this.m_LeftTable = null;
			this.m_LeftColumns.Clear();
			this.m_LeftTableKeyColumn = null;

			this.m_RightTableKeyColumn = null;
			if (this.m_RightTable != null && this.m_RightTable is IDisposable) {
				((IDisposable)this.m_RightTable).Dispose();
			}
			this.m_RightTable = null;
			if (this.m_AggregatedTable != null) {
				this.m_AggregatedTable.Dispose();
			}
			this.m_AggregatedTable = null;
		}

		#endregion
	}
}
