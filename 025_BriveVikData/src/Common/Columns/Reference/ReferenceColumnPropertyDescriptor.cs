/*
 * Resolves a reference column's value for a row in three steps. PrepareLookup finds the foreign
 * table, the local and foreign key columns and the row's key. FindForeignRows then picks the
 * indices of the matching foreign rows according to the column's match type. The read path
 * aggregates the values of those rows, while the write path sets only the first one. Column
 * descriptors are looked up by name once and cached until Reset, which the column calls when one
 * of its settings changes. Failures while reading record an error and yield DBNull; failures while
 * writing throw.
 */
namespace BriveVik.Data.Common.Columns.Reference
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;

	using BriveVik.Data.Aggregation;
	using BriveVik.Data.Common.Properties;

	/// <summary>
	/// Calculates the value of a <see cref="ReferenceColumn"/> for a row: looks up the row's key
	/// in the foreign table and combines the values of the matching foreign rows. Writing a value
	/// stores it in the value column of the first matching foreign row.
	/// </summary>
	public class ReferenceColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
	{
		/// <summary>
		/// These are the cached columns; a null result is not stored, so a missing column is
		/// searched for again on every call.
		/// </summary>
		private PropertyDescriptor m_LocalKeyPropertyDescriptor;
		private PropertyDescriptor m_ForeignKeyPropertyDescriptor;
		private PropertyDescriptor m_ForeignValuePropertyDescriptor;

		public ReferenceColumnPropertyDescriptor(ReferenceColumn column, Type rowType)
			: base(column, rowType)
		{
		}

		public new ReferenceColumn Column
		{
			get { return (ReferenceColumn)base.Column; }
		}

		public override void Reset()
		{
			// The base state is reset first, then the cached columns, so the next lookup finds
			// them again by their current names.
			base.Reset();
			m_LocalKeyPropertyDescriptor = null;
			m_ForeignKeyPropertyDescriptor = null;
			m_ForeignValuePropertyDescriptor = null;
		}

		/// <summary>
		/// The column <paramref name="name"/> of the list <paramref name="ds"/>, or null.
		/// </summary>
		protected PropertyDescriptor GetPropertyDescriptor(IBindingList ds, string name)
		{
			if (ds == null || string.IsNullOrEmpty(name))
				return null;
			ITypedList typedList = ds as ITypedList;
			if (typedList == null)
				return null;
			// Find is called with ignoreCase false, so the name must match in case; a list that is
			// not an ITypedList gives null.
			return typedList.GetItemProperties(null).Find(name, false);
		}

		protected PropertyDescriptor GetLocalKeyPropertyDescriptor(IBindingList ds)
		{
			if (m_LocalKeyPropertyDescriptor == null)
				m_LocalKeyPropertyDescriptor = GetPropertyDescriptor(ds, Column.LocalKeyColumnName);
			return m_LocalKeyPropertyDescriptor;
		}

		protected PropertyDescriptor GetForeignKeyPropertyDescriptor(IBindingList ds)
		{
			if (m_ForeignKeyPropertyDescriptor == null)
				m_ForeignKeyPropertyDescriptor = GetPropertyDescriptor(ds, Column.ForeignKeyColumnName);
			return m_ForeignKeyPropertyDescriptor;
		}

		protected PropertyDescriptor GetForeignValuePropertyDescriptor(IBindingList ds)
		{
			if (m_ForeignValuePropertyDescriptor == null)
				m_ForeignValuePropertyDescriptor = GetPropertyDescriptor(ds, Column.ForeignValueColumnName);
			return m_ForeignValuePropertyDescriptor;
		}

		/// <summary>
		/// Lets a derived descriptor leave out foreign rows; they count as empty values.
		/// </summary>
		protected virtual bool SkipForeignRow(IBindingList foreignDataSource, object foreignRow)
		{
			return false;
		}

		protected override object GetCalculatedValue(object row)
		{
			IBindingList foreignDataSource;
			PropertyDescriptor foreignKey;
			object key;
			if (!PrepareLookup(row, out foreignDataSource, out foreignKey, out key))
				return DBNull.Value;

			PropertyDescriptor foreignValue = GetForeignValuePropertyDescriptor(foreignDataSource);
			if (foreignValue == null)
			{
				SetCurrentError(string.Format(Resources.DieSpalte0WurdeNichtGefunden, Column.ForeignValueColumnName));
				return DBNull.Value;
			}

			int[] indices = FindForeignRows(foreignDataSource, foreignKey, key);
			// With SetErrorIfMismatch off, a key with no match goes on with an empty values array,
			// so the result is whatever the aggregation makes of no values.
			if (indices.Length == 0)
			{
				if (Column.SetErrorIfMismatch)
				{
					SetCurrentError(string.Format(Resources.Schluessel0WurdeNichtGefunden, key));
					return DBNull.Value;
				}
			}

			object[] values = new object[indices.Length];
			for (int i = 0; i < indices.Length; i++)
			{
				object foreignRow = foreignDataSource[indices[i]];
				object value = foreignRow == null ? null : foreignValue.GetValue(foreignRow);
				// A null foreign row, a null value or a skipped row each stays in the array as
				// DBNull, so the array length always equals the number of matches.
				if (value == null || SkipForeignRow(foreignDataSource, foreignRow))
					value = DBNull.Value;
				values[i] = value;
			}

			IAggregationMode aggregationMode = AggregationModeProvider.GetAggregationModeObject(Column.AggregationMode);
			if (aggregationMode == null)
			{
				SetCurrentError(Resources.DerWertKonnteNichtBerechnetWerden);
				return DBNull.Value;
			}
			// A null aggregate becomes DBNull, so a read never returns null from here.
			return aggregationMode.Calc(values) ?? DBNull.Value;
		}

		protected override void SetCalculatedValue(object row, object value)
		{
			IBindingList foreignDataSource;
			PropertyDescriptor foreignKey;
			object key;
			if (!PrepareLookup(row, out foreignDataSource, out foreignKey, out key))
				throw new InvalidOperationException(m_CurrentError);

			PropertyDescriptor foreignValue = GetForeignValuePropertyDescriptor(foreignDataSource);
			if (foreignValue == null || foreignValue.IsReadOnly)
				throw new NotSupportedException(string.Format(Resources.DieSpalte0WurdeNichtGefunden, Column.ForeignValueColumnName));

			int[] indices = FindForeignRows(foreignDataSource, foreignKey, key);
			if (indices.Length == 0)
				throw new InvalidOperationException(string.Format(Resources.Schluessel0WurdeNichtGefunden, key));

			// Only the first matching row is written, even when several rows share the key.
			foreignValue.SetValue(foreignDataSource[indices[0]], value);
		}

		/// <summary>
		/// Gets the foreign table, its key column and the row's key (converted to the foreign key
		/// type). False, with the error set, when one of them is missing or the key is invalid.
		/// </summary>
		private bool PrepareLookup(object row, out IBindingList foreignDataSource, out PropertyDescriptor foreignKey, out object key)
		{
			foreignKey = null;
			key = null;
			foreignDataSource = Column.ForeignDataSource;
			if (foreignDataSource == null)
			{
				SetCurrentError(string.Format(Resources.DieSpalte0WurdeNichtGefunden, Column.ForeignTableName));
				return false;
			}

			// The local key column is searched in the column's own data source; the foreign key
			// column is searched in the foreign table.
			PropertyDescriptor localKey = GetLocalKeyPropertyDescriptor(Column.DataSource);
			if (localKey == null)
			{
				SetCurrentError(string.Format(Resources.DieSpalte0WurdeNichtGefunden, Column.LocalKeyColumnName));
				return false;
			}
			foreignKey = GetForeignKeyPropertyDescriptor(foreignDataSource);
			if (foreignKey == null)
			{
				SetCurrentError(string.Format(Resources.DieSpalte0WurdeNichtGefunden, Column.ForeignKeyColumnName));
				return false;
			}

			key = localKey.GetValue(row);
			if (key == null || key == DBNull.Value)
			{
				// A null key always fails; DBNull passes only when LookupDBNull is set, and it is
				// then searched for as DBNull.
				if (key == null || !Column.LookupDBNull)
				{
					SetCurrentError(string.Format(Resources.SchluesselInSpalte0IstUngueltig, Column.LocalKeyColumnName));
					return false;
				}
				key = DBNull.Value;
				return true;
			}

			// These two match types compare by their own rules in FindNumeric and
			// FindStringIgnoreCase, so the key keeps its type.
			if (Column.MatchType == ReferenceMatchType.Numeric || Column.MatchType == ReferenceMatchType.EqualStringIgnoreCase)
				return true;

			// The key is converted to the foreign key's type, so that e.g. the number 5 finds the
			// text "5".
			Type foreignType = Nullable.GetUnderlyingType(foreignKey.PropertyType) ?? foreignKey.PropertyType;
			// Nullable is unwrapped, so an int? column accepts an int key as it is; keys already
			// of the target type, and any key for a column typed object, skip conversion.
			if (foreignType != typeof(object) && !foreignType.IsInstanceOfType(key))
			{
				try
				{
					key = Convert.ChangeType(key, foreignType, CultureInfo.CurrentCulture);
				}
				catch
				{
					// A key that cannot be converted, such as the text "abc" for an int column,
					// fails the lookup.
					SetCurrentError(string.Format(Resources.ErrConvTargetType, key));
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Indices of the foreign rows whose key matches. With the aggregation First only the
		/// first one is searched.
		/// </summary>
		private int[] FindForeignRows(IBindingList foreignDataSource, PropertyDescriptor foreignKey, object key)
		{
			// With FindFirst, at most one row is returned whatever the aggregation mode is.
			bool firstOnly = Column.AggregationMode == AggregationMode.First || Column.MatchType == ReferenceMatchType.FindFirst;
			if (Column.MatchType == ReferenceMatchType.Numeric)
				return FindNumeric(foreignDataSource, foreignKey, key, firstOnly);
			if (Column.MatchType == ReferenceMatchType.EqualStringIgnoreCase)
				return FindStringIgnoreCase(foreignDataSource, foreignKey, key, firstOnly);

			DataSourceBase dsb = foreignDataSource as DataSourceBase;
			if (dsb != null)
			{
				// A DataSourceBase searches through FindAny, whose Values are taken as the indices
				// of all matching rows; no group means no match.
				var ge = dsb.FindAny(foreignKey, key);
				if (ge == null || ge.Values == null)
					return new int[0];
				return firstOnly ? ge.Values.Take(1).ToArray() : ge.Values.ToArray();
			}

			if (foreignDataSource.SupportsSearching)
			{
				// IBindingList.Find gives one index or a negative value, so this path returns at
				// most one row even when all matches are wanted.
				int index = foreignDataSource.Find(foreignKey, key);
				return index < 0 ? new int[0] : new int[] { index };
			}

			List<int> result = new List<int>();
			for (int i = 0; i < foreignDataSource.Count; i++)
			{
				object foreignRow = foreignDataSource[i];
				// A null key value counts as DBNull, so a DBNull key allowed by LookupDBNull finds
				// rows whose key is null or DBNull.
				if (foreignRow != null && object.Equals(foreignKey.GetValue(foreignRow) ?? DBNull.Value, key))
				{
					result.Add(i);
					if (firstOnly)
						break;
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Compares keys as numbers, so 5, 5.0 and "5" match.
		/// </summary>
		private int[] FindNumeric(IBindingList foreignDataSource, PropertyDescriptor foreignKey, object key, bool firstOnly)
		{
			double k;
			// When the key is not a number, matching falls back to plain equality; a DBNull key
			// then finds rows whose key is null or DBNull.
			bool keyIsNumber = TryToDouble(key, out k);
			List<int> result = new List<int>();
			for (int i = 0; i < foreignDataSource.Count; i++)
			{
				object foreignRow = foreignDataSource[i];
				if (foreignRow == null)
					continue;
				object fk = foreignKey.GetValue(foreignRow) ?? DBNull.Value;
				double f;
				// Texts are parsed in the current culture, so with a comma as the decimal
				// separator the text "5,0" also matches the key 5.
				bool match = keyIsNumber
					? TryToDouble(fk, out f) && f == k
					: object.Equals(fk, key);
				if (match)
				{
					result.Add(i);
					if (firstOnly)
						break;
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Compares keys as texts without regard to case; DBNull only finds DBNull.
		/// </summary>
		private int[] FindStringIgnoreCase(IBindingList foreignDataSource, PropertyDescriptor foreignKey, object key, bool firstOnly)
		{
			// Both sides become text in the current culture before the case-blind comparison, so
			// the number 12 finds the text "12" and "ab" finds "AB"; a null foreign key counts as
			// DBNull.
			string k = key == DBNull.Value ? null : Convert.ToString(key, CultureInfo.CurrentCulture);
			List<int> result = new List<int>();
			for (int i = 0; i < foreignDataSource.Count; i++)
			{
				object foreignRow = foreignDataSource[i];
				if (foreignRow == null)
					continue;
				object fk = foreignKey.GetValue(foreignRow) ?? DBNull.Value;
				bool match = k == null
					? fk == DBNull.Value
					: fk != DBNull.Value && string.Equals(k, Convert.ToString(fk, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase);
				if (match)
				{
					result.Add(i);
					if (firstOnly)
						break;
				}
			}
			return result.ToArray();
		}

		private static bool TryToDouble(object value, out double result)
		{
			result = 0;
			if (value == null || value == DBNull.Value)
				return false;
			if (value is string)
				return double.TryParse((string)value, NumberStyles.Any, CultureInfo.CurrentCulture, out result);
			if (value is IConvertible)
			{
				try
				{
					result = Convert.ToDouble(value, CultureInfo.CurrentCulture);
					return true;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}
	}
}
