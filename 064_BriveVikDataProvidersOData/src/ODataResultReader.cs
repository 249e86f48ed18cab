/*
 * Adapts a sequence of name-to-value dictionaries to IDataReader, so that a DataTable can be
 * loaded through DataTable.Load. The Schema table supplies the columns, their order and their
 * types. GetValue looks up each column by name in the current entry and converts the value to the
 * column type. The reader holds a single forward-only result set. Close stops reading, and Dispose
 * also releases the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace BriveVik.Data.Providers.OData
{
	/// <summary>
	/// Reads the entries of an entity set as rows of the table built from the service's metadata
	/// (Schema). Each entry holds the property values by name; a property the entry lacks is DBNull,
	/// and values are converted to the column's type.
	/// </summary>
	public class ODataResultReader : IDataReader
	{
		/// <summary>
		/// Enumerated lazily, so entries are only pulled from the source as Read advances.
		/// </summary>
		private readonly IEnumerator<IDictionary<string, object>> _Entries;
		/// <summary>
		/// Null before the first Read, after the last entry and after Close, and GetValue throws in
		/// those states.
		/// </summary>
		private IDictionary<string, object> _Current;
		private bool _Closed;

		public ODataResultReader(DataTable schema, IEnumerable<IDictionary<string, object>> entries)
		{
			if (schema == null)
				throw new ArgumentNullException(nameof(schema));
			if (entries == null)
				throw new ArgumentNullException(nameof(entries));
			Schema = schema;
			_Entries = entries.GetEnumerator();
		}

		/// <summary>
		/// The empty table with the typed columns; callers load the rows into it.
		/// </summary>
		public DataTable Schema { get; private set; }

		public bool Read()
		{
			// Once closed, the enumerator is not advanced again.
			if (_Closed)
				return false;
			if (_Entries.MoveNext())
			{
				_Current = _Entries.Current;
				return true;
			}
			_Current = null;
			return false;
		}

		public object GetValue(int i)
		{
			if (_Current == null)
				throw new InvalidOperationException("No current row.");
			DataColumn column = Schema.Columns[i];
			object value;
			// A missing key and a null value both become DBNull, so a column can be empty either
			// way.
			if (!_Current.TryGetValue(column.ColumnName, out value) || value == null)
				return DBNull.Value;
			return ConvertValue(value, column.DataType);
		}

		private static object ConvertValue(object value, Type type)
		{
			// A value that already has the column type is returned as it is. For example, an int 5
			// in an Int32 column is not converted.
			if (type == typeof(object) || type.IsInstanceOfType(value))
				return value;
			if (type == typeof(DateTime))
			{
				if (value is DateTimeOffset)
					return ((DateTimeOffset)value).DateTime;
				string s = value as string;
				if (s != null)
					return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			if (type == typeof(DateTimeOffset))
			{
				if (value is DateTime)
					return new DateTimeOffset((DateTime)value);
				// Any other value goes through its invariant string, so an unparsable value throws
				// FormatException.
				return DateTimeOffset.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			if (type == typeof(string))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			// A long 42 in an Int32 column becomes 42. A value outside the range of the column
			// type throws OverflowException.
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public int GetValues(object[] values)
		{
			// Fills only as many slots as both the array and the columns have: a 3-slot array with
			// 5 columns gets 3 values.
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public int FieldCount { get { return Schema.Columns.Count; } }

		public object this[int i] { get { return GetValue(i); } }

		public object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		public string GetName(int i) { return Schema.Columns[i].ColumnName; }

		public int GetOrdinal(string name)
		{
			int i = Schema.Columns.IndexOf(name);
			if (i < 0)
				throw new IndexOutOfRangeException(name);
			return i;
		}

		public Type GetFieldType(int i) { return Schema.Columns[i].DataType; }

		public string GetDataTypeName(int i) { return GetFieldType(i).Name; }

		public bool IsDBNull(int i) { return GetValue(i) == DBNull.Value; }

		/// <summary>
		/// A direct cast, so DBNull or a value of another type throws InvalidCastException, as
		/// GetDateTime and GetGuid do.
		/// </summary>
		public bool GetBoolean(int i) { return (bool)GetValue(i); }
		public byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
		public char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
		public DateTime GetDateTime(int i) { return (DateTime)GetValue(i); }
		public decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
		public double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
		public float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
		public Guid GetGuid(int i) { return (Guid)GetValue(i); }
		public short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
		public int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
		public long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
		public string GetString(int i) { return Convert.ToString(GetValue(i)); }

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public IDataReader GetData(int i) { throw new NotSupportedException(); }

		/// <summary>
		/// The schema table's columns as DataTable.Load expects them.
		/// </summary>
		public DataTable GetSchemaTable()
		{
			DataTable t = new DataTable("SchemaTable");
			t.Columns.Add("ColumnName", typeof(string));
			t.Columns.Add("ColumnOrdinal", typeof(int));
			t.Columns.Add("DataType", typeof(Type));
			t.Columns.Add("AllowDBNull", typeof(bool));
			t.Columns.Add("IsKey", typeof(bool));
			foreach (DataColumn c in Schema.Columns)
				t.Rows.Add(c.ColumnName, c.Ordinal, c.DataType, c.AllowDBNull, Array.IndexOf(Schema.PrimaryKey, c) >= 0);
			return t;
		}

		public bool NextResult() { return false; }

		public int Depth { get { return 0; } }

		public bool IsClosed { get { return _Closed; } }

		/// <summary>
		/// -1 says that no rows were changed, because this reader only reads.
		/// </summary>
		public int RecordsAffected { get { return -1; } }

		public void Close()
		{
			// The enumerator stays undisposed until Dispose.
			_Closed = true;
			_Current = null;
		}

		public void Dispose()
		{
			Close();
			_Entries.Dispose();
		}
	}
}
