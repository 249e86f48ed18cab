using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data.Aggregation;
using BriveVik.Data.AbstractTables.KeyListHelper;

namespace BriveVik.Data.AbstractTables.JoinedTable
{
	/// <summary>
	/// A table grouped by a key column: one row per distinct key of the source table, in the order
	/// the keys first occur. Every other column is aggregated over the rows of its group with the
	/// mode AggregationModes[column ordinal]; columns without a mode there take the first value.
	/// The groups are built on first access and again after the source reports a change.
	/// </summary>
	public class AggregatedTable : BaseITableImplementation
	{
		private IDataTable m_Source;
		private readonly string m_KeyColumnName;
		private readonly List<AggregationMode> m_AggregationModes = new List<AggregationMode>();
		private List<List<int>> m_Groups;
		private DataColumnCollection m_Columns;
		private readonly PropertyCollection m_ExtendedProperties = new PropertyCollection();

		public AggregatedTable(IDataTable source, string keyColumnName)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));
			if (source.Columns[keyColumnName] == null)
				throw new ArgumentException("Column with this name not found : " + keyColumnName, nameof(keyColumnName));
			m_Source = source;
			m_KeyColumnName = keyColumnName;
			m_Source.Changed += Source_Changed;
		}

		/// <summary>
		/// Aggregation mode of each column, by ordinal.
		/// </summary>
		public IList<AggregationMode> AggregationModes
		{
			get { return m_AggregationModes; }
		}

		public string KeyColumnName
		{
			get { return m_KeyColumnName; }
		}

		private void Source_Changed(object sender, AbstractDataTableChangedEventArgs args)
		{
			m_Groups = null;
			m_Columns = null;
			RaiseChanged(AbstractDataTableChangedEventArgs.AllChanged);
		}

		private List<List<int>> Groups
		{
			get
			{
				if (m_Groups == null)
				{
					var groups = new List<List<int>>();
					var byKey = new Dictionary<object, List<int>>();
					List<int> nullGroup = null;
					int keyOrdinal = m_Source.Columns[m_KeyColumnName].Ordinal;
					for (int r = 0; r < m_Source.RowCount; r++)
					{
						object key = m_Source[r, keyOrdinal];
						List<int> group;
						if (key == null || key == DBNull.Value)
						{
							if (nullGroup == null)
							{
								nullGroup = new List<int>();
								groups.Add(nullGroup);
							}
							group = nullGroup;
						}
						else if (!byKey.TryGetValue(key, out group))
						{
							group = new List<int>();
							byKey.Add(key, group);
							groups.Add(group);
						}
						group.Add(r);
					}
					m_Groups = groups;
				}
				return m_Groups;
			}
		}

		private AggregationMode GetMode(int c)
		{
			return c < m_AggregationModes.Count ? m_AggregationModes[c] : AggregationMode.First;
		}

		/// <summary>
		/// Called for every column of the table when the columns are built: the table, the new
		/// column and the source column it comes from (e.g. to set the new column's format).
		/// </summary>
		public static Action<AggregatedTable, DataColumn, DataColumn> AfterCreateColumn { get; set; }

		/// <summary>
		/// The aggregation mode of the column with this ordinal; the key column is taken as is
		/// (First).
		/// </summary>
		public AggregationMode GetAggregationMode(int ordinal)
		{
			DataColumn sc = m_Source.Columns[ordinal];
			if (sc.ColumnName == m_KeyColumnName)
				return AggregationMode.First;
			return GetMode(ordinal);
		}

		public override string TableName
		{
			get { return m_Source.TableName; }
		}

		/// <summary>
		/// The source's columns, typed after the result of each column's aggregation.
		/// </summary>
		public override DataColumnCollection Columns
		{
			get
			{
				if (m_Columns == null)
				{
					DataTable t = new DataTable(m_Source.TableName);
					foreach (DataColumn sc in m_Source.Columns)
					{
						Type type = sc.DataType;
						if (sc.ColumnName != m_KeyColumnName)
						{
							IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(GetMode(sc.Ordinal));
							if (am != null)
								type = am.ResultType(sc.DataType) ?? sc.DataType;
						}
						t.Columns.Add(sc.ColumnName, type);
					}
					m_Columns = t.Columns;
					var afterCreateColumn = AfterCreateColumn;
					if (afterCreateColumn != null)
					{
						foreach (DataColumn dc in m_Columns)
							afterCreateColumn(this, dc, m_Source.Columns[dc.Ordinal]);
					}

				}
				return m_Columns;
			}
		}

		public override int RowCount
		{
			get { return Groups.Count; }
		}

		public override object this[int r, int c]
		{
			get
			{
				List<int> group = Groups[r];
				DataColumn sc = m_Source.Columns[c];
				if (sc.ColumnName == m_KeyColumnName)
					return m_Source[group[0], c];
				var values = new List<object>(group.Count);
				foreach (int row in group)
					values.Add(m_Source[row, c]);
				IAggregationMode am = AggregationModeProvider.GetAggregationModeObject(GetMode(c));
				object result = am != null ? am.Calc(values) : values[0];
				if (result == null && ConvertDBNull)
					return DBNull.Value;
				return result;
			}
		}

		public override int GetRowHash(int r)
		{
			object key = this[r, m_Source.Columns[m_KeyColumnName].Ordinal];
			return key == null ? 0 : key.GetHashCode();
		}

		public override DataColumn[] PrimaryKey
		{
			get { return new[] { Columns[m_KeyColumnName] }; }
		}

		public override PropertyCollection ExtendedProperties
		{
			get { return m_ExtendedProperties; }
		}

		/// <summary>
		/// The rows as a list keyed by the key column.
		/// </summary>
		public override IList GetList()
		{
			return new KeyListWrapper(base.GetList(), m_KeyColumnName);
		}

		public override bool Equals(object obj)
		{
			return object.ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override void Dispose()
		{
			if (m_Source != null)
			{
				m_Source.Changed -= Source_Changed;
				m_Source = null;
			}
			base.Dispose();
		}
	}
}
