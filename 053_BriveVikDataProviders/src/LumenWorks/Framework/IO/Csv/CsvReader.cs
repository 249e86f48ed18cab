namespace LumenWorks.Framework.IO.Csv {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Reads delimited text record by record as a data reader. Fields may be enclosed in the quote
	/// character; inside them delimiters and line breaks are kept, and the escape character before
	/// a quote stands for the quote itself (with escape equal to quote: a doubled quote). Lines
	/// starting with the comment character are skipped. With hasHeaders the first record names the
	/// columns (empty or repeated names become "F" plus the 1-based position), otherwise the columns
	/// are F1, F2, ... A delimiter of '\0' is detected from the first record: the most frequent of
	/// ';', tab and ',' outside quotes. All columns are text; the culture is used by the typed getters.
	/// The number of columns is fixed by the first record; missing fields read as empty text. Empty
	/// lines are skipped.
	/// </summary>
	public class CsvReader : IDataReader {
		private readonly TextReader _reader;
		private readonly bool _hasHeaders;
		private char _delimiter;
		private readonly char _quote;
		private readonly char _escape;
		private readonly char _comment;
		private readonly CultureInfo _culture;
		private readonly ValueTrimmingOptions _trimmingOptions;
		private readonly List<string> _columnNames = new List<string>();
		private List<string> _pending;
		private string[] _current;
		private int _rowCount;
		private bool _initialized;
		private bool _closed;

		public CsvReader(TextReader reader, bool hasHeaders, char delimiter, char quote, char escape, char comment, CultureInfo culture, ValueTrimmingOptions trimmingOptions, int bufferSize) {
			if (reader == null)
				throw new ArgumentNullException(nameof(reader));
			_reader = reader;
			_hasHeaders = hasHeaders;
			_delimiter = delimiter;
			_quote = quote;
			_escape = escape;
			_comment = comment;
			_culture = culture ?? CultureInfo.CurrentCulture;
			_trimmingOptions = trimmingOptions;
			MaxRows = -1;
		}

		/// <summary>Maximum number of data records read; -1 for all.</summary>
		public int MaxRows { get; set; }

		public char Delimiter {
			get { EnsureInitialized(); return _delimiter; }
		}

		private void EnsureInitialized() {
			if (_initialized)
				return;
			_initialized = true;
			List<string> first = ReadRecord(true);
			if (first == null)
				return;
			for (int i = 0; i < first.Count; i++) {
				string name = _hasHeaders ? first[i] : null;
				if (string.IsNullOrEmpty(name) || _columnNames.Contains(name))
					name = "F" + (i + 1).ToString(CultureInfo.InvariantCulture);
				_columnNames.Add(name);
			}
			if (!_hasHeaders)
				_pending = first;
		}

		/// <summary>
		/// Reads the next record; null at the end. With detect, the delimiter is chosen from the
		/// record's raw text first.
		/// </summary>
		private List<string> ReadRecord(bool detect) {
			string line;
			do {
				line = _reader.ReadLine();
				if (line == null)
					return null;
				// empty lines and comment lines are skipped
			} while (line.Length == 0 || (_comment != '\0' && line[0] == _comment));

			var raw = new StringBuilder(line);
			// A record continues over line breaks while a quoted field is open.
			while (IsQuoteOpen(raw.ToString())) {
				string next = _reader.ReadLine();
				if (next == null)
					break;
				raw.Append('\n').Append(next);
			}
			string text = raw.ToString();
			if (detect && _delimiter == '\0')
				_delimiter = DetectDelimiter(text);
			return SplitRecord(text);
		}

		private bool IsQuoteOpen(string text) {
			if (_quote == '\0')
				return false;
			bool inQuotes = false;
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				if (inQuotes && c == _escape && _escape != _quote && i + 1 < text.Length && text[i + 1] == _quote) {
					i++;
				} else if (c == _quote) {
					inQuotes = !inQuotes;
				}
			}
			return inQuotes;
		}

		private char DetectDelimiter(string text) {
			var candidates = new[] { ';', '\t', ',' };
			var counts = new int[candidates.Length];
			bool inQuotes = false;
			foreach (char c in text) {
				if (c == _quote && _quote != '\0')
					inQuotes = !inQuotes;
				else if (!inQuotes)
					for (int k = 0; k < candidates.Length; k++)
						if (c == candidates[k])
							counts[k]++;
			}
			int best = 0;
			for (int k = 1; k < candidates.Length; k++)
				if (counts[k] > counts[best])
					best = k;
			return counts[best] > 0 ? candidates[best] : ';';
		}

		private List<string> SplitRecord(string text) {
			var fields = new List<string>();
			var field = new StringBuilder();
			bool inQuotes = false;
			bool wasQuoted = false;
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				if (inQuotes) {
					if (c == _escape && i + 1 < text.Length && text[i + 1] == _quote) {
						// the escape before a quote (a doubled quote) stands for the quote itself
						field.Append(_quote);
						i++;
						continue;
					}
					if (c == _quote) {
						inQuotes = false;
						continue;
					}
					field.Append(c);
				} else if (c == _delimiter) {
					fields.Add(Trim(field.ToString(), wasQuoted));
					field.Clear();
					wasQuoted = false;
				} else if (c == _quote && _quote != '\0' && field.ToString().Trim().Length == 0) {
					field.Clear();
					inQuotes = true;
					wasQuoted = true;
				} else {
					field.Append(c);
				}
			}
			fields.Add(Trim(field.ToString(), wasQuoted));
			return fields;
		}

		private string Trim(string value, bool quoted) {
			if (quoted ? (_trimmingOptions & ValueTrimmingOptions.QuotedOnly) != 0 : (_trimmingOptions & ValueTrimmingOptions.UnquotedOnly) != 0)
				return value.Trim();
			return value;
		}

		public bool Read() {
			if (_closed)
				return false;
			EnsureInitialized();
			if (MaxRows >= 0 && _rowCount >= MaxRows)
				return false;
			List<string> record = _pending ?? ReadRecord(false);
			_pending = null;
			if (record == null) {
				_current = null;
				return false;
			}
			var values = new string[_columnNames.Count];
			for (int i = 0; i < values.Length; i++)
				values[i] = i < record.Count ? record[i] : string.Empty;
			_current = values;
			_rowCount++;
			return true;
		}

		public int FieldCount {
			get { EnsureInitialized(); return _columnNames.Count; }
		}

		public string GetName(int i) {
			EnsureInitialized();
			return _columnNames[i];
		}

		public int GetOrdinal(string name) {
			EnsureInitialized();
			int i = _columnNames.IndexOf(name);
			if (i < 0)
				throw new IndexOutOfRangeException(name);
			return i;
		}

		public DataTable GetSchemaTable() {
			EnsureInitialized();
			var schema = new DataTable("SchemaTable");
			schema.Columns.Add("ColumnName", typeof(string));
			schema.Columns.Add("ColumnOrdinal", typeof(int));
			schema.Columns.Add("DataType", typeof(Type));
			for (int i = 0; i < _columnNames.Count; i++)
				schema.Rows.Add(_columnNames[i], i, typeof(string));
			return schema;
		}

		public string GetString(int i) {
			if (_current == null)
				throw new InvalidOperationException("No current record.");
			return _current[i];
		}

		// An empty field is a null value (DBNull), as for the data reader's IsDBNull.
		public object GetValue(int i) {
			return IsDBNull(i) ? (object)DBNull.Value : GetString(i);
		}

		public int GetValues(object[] values) {
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public object this[int i] { get { return GetString(i); } }

		public object this[string name] { get { return GetString(GetOrdinal(name)); } }

		public Type GetFieldType(int i) { return typeof(string); }

		public string GetDataTypeName(int i) { return typeof(string).Name; }

		public bool IsDBNull(int i) { return string.IsNullOrEmpty(GetString(i)); }

		public bool GetBoolean(int i) { return Convert.ToBoolean(GetString(i), _culture); }
		public byte GetByte(int i) { return Convert.ToByte(GetString(i), _culture); }
		public char GetChar(int i) { return Convert.ToChar(GetString(i), _culture); }
		public DateTime GetDateTime(int i) { return Convert.ToDateTime(GetString(i), _culture); }
		public decimal GetDecimal(int i) { return Convert.ToDecimal(GetString(i), _culture); }
		public double GetDouble(int i) { return Convert.ToDouble(GetString(i), _culture); }
		public float GetFloat(int i) { return Convert.ToSingle(GetString(i), _culture); }
		public Guid GetGuid(int i) { return new Guid(GetString(i)); }
		public short GetInt16(int i) { return Convert.ToInt16(GetString(i), _culture); }
		public int GetInt32(int i) { return Convert.ToInt32(GetString(i), _culture); }
		public long GetInt64(int i) { return Convert.ToInt64(GetString(i), _culture); }

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { throw new NotSupportedException(); }
		public IDataReader GetData(int i) { throw new NotSupportedException(); }

		public bool NextResult() { return false; }

		public int Depth { get { return 0; } }

		public bool IsClosed { get { return _closed; } }

		public int RecordsAffected { get { return -1; } }

		public void Close() {
			if (_closed)
				return;
			_closed = true;
			_reader.Dispose();
		}

		public void Dispose() {
			Close();
		}
	}
}
