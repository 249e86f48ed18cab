/*
 * Table view that puts a composite key in front of an inner table's columns. Column 0 is a HashVal
 * built from the row's values in two named columns, and column c ≥ 1 is inner column c−1. Column
 * metadata is built once and cached. The cache is dropped when the inner table, either key column
 * name, or the inner table's contents change; the last two also raise Changed. Rows, row hashes,
 * primary key and extended properties come straight from the inner table.
 */
using System;
using BriveVik.Data.AbstractTables;
using System.Data;
using BriveVik.Data;
using BriveVik.Data.Internals;

namespace BriveVik.Maps.Analysis.Mapbased.GraphanalyseImpl
{
	public class Hashing2In1Table : BaseITableImplementation
	{
		private IDataTable m_dt;
		private string m_groupbyColumnName1;
		private string m_groupbyColumnName2;
		private DataColumnCollection m_dcc;

		public IDataTable Table
		{
			get
			{
				return m_dt;
			}
			set
			{
				if (m_dt != null)
				{
					m_dt.Changed -= new AbstractDataTableChangedEventHandler(m_dt_Changed);
				}

				m_dt = value;
				// Dropping the cache makes the next Columns read rebuild from the new table; no
				// Changed is raised here.
				m_dcc = null;

				if (m_dt != null)
				{
					m_dt.Changed += new AbstractDataTableChangedEventHandler(m_dt_Changed);
				}
			}
		}

		void m_dt_Changed(object sender, AbstractDataTableChangedEventArgs e)
		{
			m_dcc = null;
			// Contents of the inner table changed, so metadata is rebuilt lazily and the changed
			// columns are passed on.
			this.RaiseChanged(new AbstractDataTableChangedEventArgsBuilder(null, e.ChangedCols));
		}

		/// <summary>
		/// Equal when both pair the same columns of the same table.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj))
				return true;
			Hashing2In1Table other = obj as Hashing2In1Table;
			if (other == null || m_dt == null)
				return false;
			return m_dt.Equals(other.m_dt)
				&& m_groupbyColumnName1 == other.m_groupbyColumnName1
				&& m_groupbyColumnName2 == other.m_groupbyColumnName2;
		}

		public override int GetHashCode()
		{
			return m_dt == null ? 0 : m_dt.GetHashCode();
		}

		public override string TableName
		{
			get
			{
				if (m_dt != null)
					return string.Format("Hashing2In1Table auf {0}", m_dt.TableName);
				return string.Empty;
			}
		}

		public string GroupByColumnName1
		{
			get
			{
				return m_groupbyColumnName1;
			}
			set
			{
				if (m_groupbyColumnName1 != null && m_groupbyColumnName1.Equals(value))
					return;
				// Null to null is a no-op too, so only a real change of the name raises Changed.
				if (m_groupbyColumnName1 == null && value == null)
					return;
				m_groupbyColumnName1 = value;
				m_dcc = null;
				this.RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		public string GroupByColumnName2
		{
			get
			{
				return m_groupbyColumnName2;
			}
			set
			{
				if (m_groupbyColumnName2 != null && m_groupbyColumnName2.Equals(value))
					return;
				if (m_groupbyColumnName2 == null && value == null)
					return;
				m_groupbyColumnName2 = value;
				m_dcc = null;
				this.RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
			}
		}

		public override DataColumnCollection Columns
		{
			get
			{
				if (m_dcc != null)
					return m_dcc;
				if (m_dt != null)
				{
					// Metadata is built in a scratch DataTable to obtain a DataColumnCollection.
					// Example: inner columns [P, Q, A] give [HashKey, P, Q, A], each copy with
					// caption and extended properties.
					DataTable dt = new DataTable();

					DataColumn dc = dt.Columns.Add("HashKey", typeof(HashVal));

					for (int i = 0; i < m_dt.Columns.Count; i++)
					{
						dc = dt.Columns.Add(m_dt.Columns[i].ColumnName, m_dt.Columns[i].DataType);
						dc.Caption = m_dt.Columns[i].Caption;

						PropertyCollectionCopier.CopyProperties(dc.ExtendedProperties, m_dt.Columns[i].ExtendedProperties);
					}
					m_dcc = dt.Columns;
					return m_dcc;
				}
				// Without an inner table the empty collection is cached as well.
				m_dcc = EmptyDataColumnCollection.EmptyCollection;
				return m_dcc;
			}
		}

		public override int RowCount
		{
			get
			{
				return m_dt.RowCount;
			}
		}

		public override int GetRowHash(int r)
		{
			return m_dt.GetRowHash(r);
		}

		public override object this[int r, int c]
		{
			get
			{
				if (c == 0)
					return new HashVal() {v1 = m_dt[r, m_groupbyColumnName1], v2 = m_dt[r, m_groupbyColumnName2] };
				else
					return m_dt[r, c - 1];
			}
		}

		public override DataColumn[] PrimaryKey
		{
			get
			{
				return m_dt.PrimaryKey;
			}
		}

		public override PropertyCollection ExtendedProperties
		{
			get
			{
				return m_dt.ExtendedProperties;
			}
		}

		public class HashVal : IComparable
		{
			protected internal object v1, v2;


			#region IComparable Members

			/// <summary>
			/// Orders by the first value, then by the second. The argument must be a HashVal, and
			/// the own values must implement IComparable.
			/// </summary>
			public int CompareTo(object obj)
			{
				HashVal hv = (HashVal)obj;
				IComparable icompable1 = (IComparable)v1;
				IComparable icompable2 = (IComparable)v2;

				int n = icompable1.CompareTo(hv.v1);
				if (n != 0)
					return n;
				return icompable2.CompareTo(hv.v2);
			}

			#endregion

			public override string ToString()
			{
				return string.Format("{0}-{1}", v1, v2);
			}

			#region Overrides von Object
			public override bool Equals(object obj)
			{
				HashVal other = obj as HashVal;
				if (other == null)
					return false;
				// Value equality, so two rows with the same pair produce equal keys and fall into
				// one group.
				return Object.Equals(v1, other.v1) && Object.Equals(v2, other.v2);
			}

			public override int GetHashCode()
			{
				// XOR makes (X, Y) and (Y, X) hash alike, but Equals still tells them apart.
				return (v1 == null ? 0 : v1.GetHashCode()) ^ (v2 == null ? 0 : v2.GetHashCode());
			}
			#endregion
		}
	}
}
