/*
 * Reads delimited text line by line as a forward-only IDataReader, with every column typed as
 * string. Create runs Init straight away, which skips leading lines, reads the first line, picks a
 * tab or semicolon separator when none was given, and builds the schema from that line, either
 * from header names or as generated F1, F2… names. Read then splits each further line into
 * m_CurrentArray, which every field getter indexes, and typed getters convert the trimmed text
 * with the reader's culture. CreateDataTableFromSchema turns any reader's schema into an empty
 * DataTable and can consume the rows to promote mostly numeric columns to Double.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Globalization;

namespace BriveVik.Data.Providers.BaseTextDataProvider
{
    public sealed class TextDataReader : IDataReader
    {
        private TextDataReader(TextReader stream, CultureInfo culture, char seperatorChar, bool autoDetectRowHeaders, char textDelimiterChar, int skipRowCount, int maxRows)
        {
            m_CurrentCulture = culture;
            m_SeperatorChar = seperatorChar;
            m_TextDelimiterChar = textDelimiterChar;
            m_SkipRowCount = skipRowCount;
            m_AutoDetectRowHeaders = autoDetectRowHeaders;
            m_Stream = stream;
            m_MaxRows = maxRows;
            Init();
        }

        /// <summary>
        /// Returns null instead of throwing when the TextReader is null. A default(char) separator
        /// asks for auto-detection, and a default(char) text delimiter turns off trimming; the
        /// header line is already consumed when the caller gets the reader.
        /// </summary>
        public static TextDataReader Create(TextReader st, CultureInfo culture, char seperatorChar, bool autoDetectRowHeaders, char textDelimiterChar, int skipRowCount, int maxRows)
        {
            if (st == null) return null;
            return new TextDataReader(st, culture, seperatorChar, autoDetectRowHeaders, textDelimiterChar, skipRowCount, maxRows);
        }

        /// <summary>
        /// The skip loop stops early at end of stream, and the first line is read through Read, so
        /// it counts toward m_MaxRows.
        /// </summary>
        private void Init()
        {
            //Skip rows
            for (int i = 0; i < m_SkipRowCount && m_Stream.Peek() >= 0; i++)
            {
                m_Stream.ReadLine();
            }

            //Initialize Schema
            m_Schema = new DataTable("Schema");
            // If nothing is left after skipping, the schema stays an empty table and FieldCount is
            // 0.
            if (Read())
            {
                //Detect seperator char
                if (m_SeperatorChar == default(char))
                {
                    // Read has already split on the '\0' separator, which gives one element, so
                    // the line is split again after detection. Example: "a;b;c\td" has 2
                    // semicolons and 1 tab, so ';' wins; a line with neither character falls back
                    // to tab.
                    int iCountTab = CountChars(m_CurrentLine, '\t');
                    int iCountSemicolon = CountChars(m_CurrentLine, ';');
                    if (iCountSemicolon > 0 && iCountSemicolon > iCountTab)
                        m_SeperatorChar = ';';
                    else
                        m_SeperatorChar = '\t';

                    m_CurrentArray = m_CurrentLine.Split(m_SeperatorChar);
                }
                InitSchema();

                // The next Read then returns true without reading, so the first line is delivered
                // again as the first data row.
                if (!m_AutoDetectRowHeaders)
                {
                    //The first line was no header line
                    m_SkipNextRow = true;
                }
            }
        }

        /// <summary>
        /// The field count of the first line fixes FieldCount for the whole reader; later lines
        /// with fewer fields return DBNull for the missing ones.
        /// </summary>
        private void InitSchema()
        {
            DataTable tblSchema = new DataTable("Schema");
            tblSchema.Columns.Add("ColumnName", typeof (string));
            tblSchema.Columns.Add("ColumnOrdinal", typeof (int));
            tblSchema.Columns.Add("DataType", typeof (Type));
            List<string> columnNames = new List<string>();
            for (int i = 0; i < m_CurrentArray.GetLength(0); i++)
            {
                string str = GetString(i);
                DataRow row = tblSchema.NewRow();
                // Names go through GetString, so delimiters are trimmed. Empty or repeated headers
                // get positional names: for example, the header "Id;;Id" yields Id, F2, F3.
                if (m_AutoDetectRowHeaders && !string.IsNullOrEmpty(str) && !columnNames.Contains(str))
                {
                    row["ColumnName"] = str;
                    columnNames.Add(str);
                }
                else
                {
                    row["ColumnName"] = "F" + (i + 1);
                }
                row["ColumnOrdinal"] = i;
                row["DataType"] = typeof (string);
                tblSchema.Rows.Add(row);
            }
            m_Schema = tblSchema;
        }

        /// <summary>
        /// Erstellt aus dem DataReader eine DataTable mit Schema. Wenn autoDetect true ist, dann werden die Datentypen nochmals automatisch ermittelt.
        /// </summary>
        public static DataTable CreateDataTableFromSchema(IDataReader rdr, string tableName, bool autoDetect, CultureInfo cultureInfo)
        {
            // When autoDetect is set, the reader is read to its end, so the returned table holds
            // columns only and rdr cannot be read again.
            DataTable tbl = new DataTable(tableName);
            if (rdr == null)
                return tbl;
            //Schema erstellen
            DataTable tblSchema = rdr.GetSchemaTable();
            if (tblSchema != null)
            {
                foreach (DataRow r in tblSchema.Rows)
                {
                    tbl.Columns.Add((string) r["ColumnName"], (Type) r["DataType"]);
                }
                if (autoDetect)
                {
                    int[] m_doubleCount = new int[tbl.Columns.Count];
                    int iRowCount = 0;
                    while (rdr.Read())
                    {
                        string strValue;
                        for (int i = 0; i < tbl.Columns.Count; i++)
                        {
                            strValue = rdr.GetString(i);
                            double d;
                            // Empty fields come back from GetString as null, which TryParse
                            // rejects, so empty cells count against a column being numeric.
                            if (double.TryParse(strValue, NumberStyles.Any, cultureInfo, out d))
                                m_doubleCount[i]++;
                        }
                        iRowCount++;
                    }
                    for (int i = 0; i < tbl.Columns.Count; i++)
                    {
                        // A column becomes Double when at least 80 percent of the rows parse. With
                        // 10 rows, 8 parses gives 8.0 <= 8 and the column turns Double, while 7
                        // parses leaves it a string column. With no rows, every column keeps its
                        // schema type.
                        if (iRowCount > 0 && iRowCount*80.0/100 <= m_doubleCount[i])
                            tbl.Columns[i].DataType = typeof (Double);
                    }
                }
            }
            return tbl;
        }
        #region Static

        public static int CountChars(string findIn, char search)
        {
            int iCount = 0;
            for (int i = 0; i < findIn.Length; i++)
                if (findIn[i] == search)
                    iCount++;
            return iCount;
        }

        #endregion

        #region IDataReader Implementation

        /// <summary>
        /// Closing twice does nothing more. Afterwards IsClosed is true and Read returns false,
        /// unless a replay of the first line is still pending.
        /// </summary>
        public void Close()
        {
            lock (m_SyncRoot)
            {
                if (!IsClosed)
                {
                    m_Stream.Close();
                    m_Stream = null;
                }
            }
        }

        public CultureInfo CurrentCulture
        {
            get { return m_CurrentCulture; }
        }

        public char SeperatorChar
        {
            get { return m_SeperatorChar; }
        }

        public bool AutoDetectRowHeaders
        {
            get { return m_AutoDetectRowHeaders; }
        }

        public int SkipRowCount
        {
            get { return m_SkipRowCount; }
        }

        public int MaxRows
        {
            get { return m_MaxRows; }
        }

        public int Depth
        {
            get { return 0; }
        }
        public DataTable GetSchemaTable()
        {
            return m_Schema;
        }

        public bool IsClosed
        {
            get { return m_Stream == null; }
        }

        public bool NextResult()
        {
            return false;
        }

        public bool Read()
        {
            // Read and Close share m_SyncRoot, so Close cannot null m_Stream between the Peek and
            // the ReadLine.
            lock (m_SyncRoot)
            {
                if (m_SkipNextRow)
                {
                    m_SkipNextRow = false;
                    return true;
                }
                // m_CurrentLineCount includes the first line that Init read. With headers and
                // m_MaxRows 3, the count is already 1, so only two data rows follow. A value of
                // zero or less means no limit.
                if (m_MaxRows > 0 && (m_CurrentLineCount + 1) > m_MaxRows)
                    return false;
                if (m_Stream != null && m_Stream.Peek() >= 0)
                {
                    m_CurrentLine = m_Stream.ReadLine();
                    if (m_CurrentLine == null)
                        return false;
                    // The line is split on every separator, including ones inside delimited text,
                    // before GetString trims the delimiters.
                    m_CurrentArray = m_CurrentLine.Split(m_SeperatorChar);
                    m_CurrentLineCount++;
                    return true;
                }
            }
            return false;
        }

        public int RecordsAffected
        {
            get { return -1; }
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Close();
        }

        #endregion

        #region IDataRecord Implementation

        public int FieldCount
        {
            get
            {
                if (m_Schema == null)
                    return 0;
                return m_Schema.Rows.Count;
            }
        }

        /// <summary>
        /// Typed getters hand GetValue's result to Convert, so an empty or missing field reaches
        /// Convert as DBNull.Value.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return Convert.ToBoolean(GetValue(i), m_CurrentCulture);
        }

        public byte GetByte(int i)
        {
            return Convert.ToByte(GetValue(i));
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public char GetChar(int i)
        {
            return Convert.ToChar(GetValue(i), m_CurrentCulture);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException();
        }

        public string GetDataTypeName(int i)
        {
            Type t = GetFieldType(i);
            if (t != null)
                return t.Name;
            return null;
        }

        public DateTime GetDateTime(int i)
        {
            return Convert.ToDateTime(GetValue(i), m_CurrentCulture);
        }

        public decimal GetDecimal(int i)
        {
            return Convert.ToDecimal(GetValue(i), m_CurrentCulture);
        }

        public double GetDouble(int i)
        {
            return Convert.ToDouble(GetValue(i), m_CurrentCulture);
        }

        /// <summary>
        /// An out-of-range ordinal returns null here and in GetName instead of throwing, and
        /// GetDataTypeName then returns null too.
        /// </summary>
        public Type GetFieldType(int i)
        {
            if (i < 0 || m_Schema.Rows.Count <= i)
                return null;
            return (Type) m_Schema.Rows[i]["DataType"];
        }

        public float GetFloat(int i)
        {
            return Convert.ToSingle(GetValue(i), m_CurrentCulture);
        }

        public Guid GetGuid(int i)
        {
            return new Guid(GetString(i));
        }

        public short GetInt16(int i)
        {
            return Convert.ToInt16(GetValue(i), m_CurrentCulture);
        }

        public int GetInt32(int i)
        {
            return Convert.ToInt32(GetValue(i), m_CurrentCulture);
        }

        public long GetInt64(int i)
        {
            return Convert.ToInt64(GetValue(i), m_CurrentCulture);
        }

        public string GetName(int i)
        {
            if (i < 0 || m_Schema.Rows.Count <= i)
                return null;
            return (string) m_Schema.Rows[i]["ColumnName"];
        }

        /// <summary>
        /// Matching ignores case and the first matching column wins.
        /// </summary>
        public int GetOrdinal(string name)
        {
            foreach (DataRow row in m_Schema.Rows)
            {
                if (string.Equals((string) row["ColumnName"], name, StringComparison.OrdinalIgnoreCase))
                    return (int) row["ColumnOrdinal"];
            }
            throw new ArgumentException("Object nicht gefunden!");
        }

        /// <summary>
        /// Trim removes every leading and trailing occurrence of the delimiter, not just one pair,
        /// and leaves any delimiters inside the field as they are.
        /// </summary>
        public string GetString(int i)
        {
            string s = GetRawString(i);
            if (s == null)
                return null;
            if (m_TextDelimiterChar != default(char))
                return s.Trim(m_TextDelimiterChar);
            return s;            
        }

        /// <summary>
        /// A missing field and an empty field both come back as null, so callers cannot tell them
        /// apart.
        /// </summary>
        public string GetRawString(int i)
        {
            if (m_CurrentArray != null && m_CurrentArray.GetLength(0) > i && !string.IsNullOrEmpty(m_CurrentArray[i]))
                return m_CurrentArray[i];
            return null;
        }

        public object GetValue(int i)
        {
            string s = GetString(i);
            if (s == null)
                return DBNull.Value;
            return s;
        }

        /// <summary>
        /// Fills at most the smaller of values.Length and the current line's field count, leaves
        /// the rest of values untouched, and returns how many entries it set. Before any line has
        /// been read it returns 0.
        /// </summary>
        public int GetValues(object[] values)
        {
            int iCount = 0;
            if (m_CurrentArray != null)
            {
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    if (i < m_CurrentArray.GetLength(0))
                    {
                        values[i] = GetValue(i);
                        iCount++;
                    }
                }
            }
            return iCount;
        }

        /// <summary>
        /// Checks the raw, untrimmed field, so a field made only of delimiters is not DBNull, and
        /// GetValue returns an empty string for it.
        /// </summary>
        public bool IsDBNull(int i)
        {
            return m_CurrentArray == null || i < 0 || i >= m_CurrentArray.GetLength(0) || string.IsNullOrEmpty(m_CurrentArray[i]);
        }

        public object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public object this[int i]
        {
            get { return GetValue(i); }
        }
        #endregion


        /// <summary>
        /// Set to null by Close; IsClosed and Read both depend on that.
        /// </summary>
        TextReader m_Stream;

        private readonly object m_SyncRoot = new object();

        /// <summary>
        /// Counts lines read after the skipped rows, starting with the first line, and is compared
        /// against m_MaxRows.
        /// </summary>
        private int m_CurrentLineCount;

        private string m_CurrentLine;
        /// <summary>
        /// Holds the untrimmed fields of the current line, split on m_SeperatorChar; every field
        /// getter indexes into it.
        /// </summary>
        private string[] m_CurrentArray;

        private CultureInfo m_CurrentCulture;

        private DataTable m_Schema;

        /// <summary>
        /// Set by Init when the first line is data, and cleared by the next Read.
        /// </summary>
        private bool m_SkipNextRow;

        /// <summary>
        /// default(char) on input means detect; Init replaces it with ';' or '\t'.
        /// </summary>
        private char m_SeperatorChar;

        private char m_TextDelimiterChar;

        private bool m_AutoDetectRowHeaders;

        private int m_SkipRowCount;

        private int m_MaxRows;
    }
}
