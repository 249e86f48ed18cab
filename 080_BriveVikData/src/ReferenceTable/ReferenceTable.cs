using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Data.ReferenceTable
{
    /// <summary>
    /// Eine Tabelle stellt ein Wertearray zu einem jeden Schlüsselobjekt dar. Jedes
    /// Wertearray hat die gleiche Anzahl von Elementen. 
    /// </summary>
    public class ReferenceTable : MarshalByRefObject, IEnumerable, IDisposable, IXmlSerializable
    {
              /// <summary>
              /// Required length of every value row. ValidateValue rejects rows of any other
              /// length.
              /// </summary>
              protected int m_Cols;
        protected string m_Name;

        /// <summary>
        /// Rows are stored under the hash code of the key, not the key itself. Two keys with the
        /// same hash code therefore address the same row.
        /// </summary>
        protected Dictionary<int, object[]> m_Ref = new Dictionary<int, object[]>();

        /// <summary>
        /// Defaults to true, so rows are written and read with the XML unless this is turned off.
        /// </summary>
        protected bool m_PersistData = true;

        /// <summary>
        /// Erstellt einen Instanz
        /// </summary>
        public ReferenceTable()
        {
            m_Cols = 0;
        }

        /// <summary>
        /// Erstellt einen Instanz. 
        /// </summary>
        /// <param name="name">Name der Tabelle</param>
        /// <param name="cols">Anzahl Spalten. Es können nur gleich viele Spalten zu Values hinzugefügt werden.</param>
        public ReferenceTable(string name, int cols)
        {
            m_Cols = cols;
            m_Name = name;
        }

        /// <summary>
        /// Gibt beim get die Wertezeile zum Schlüssel zurück.
        /// Null wird zurückgegeben, wenn der Key nicht gefunden wird.
        /// Gibt es beim set mit diesem Key bereits ein Element, so wird der Inhalt überschrieben.
        /// Besitzt der zu speichernde Wert nicht die gleiche Anzahl von Werten wie Cols, wird eine Fehlermeldung ausgelöst.
        ///  </summary>
        public object[] this[object key]
        {
            get
            {
                // A missing key returns null rather than throwing.
                int k = KeyFromObject(key);
                if (m_Ref.ContainsKey(k))
                    return m_Ref[k];
                return null;
            }
            set
            {
                // The row is validated before it is stored, so a null or wrong-length row never
                // enters the table.
                ValidateValue(value);
                m_Ref[KeyFromObject(key)] = value;
            }
        }

        /// <summary>
        /// Gibt den Wert der festgelegten Spalte in der Wertezeile zum Schlüssel zurück.
        /// </summary>
        /// <param name="colIndex">Spaltenindex in der Wertezeile.</param>
        /// <returns></returns>
        public object this[object key, int colIndex]
        {
            get
            {
                // colIndex must lie in 0 .. Cols-1.
                if (colIndex > m_Cols - 1 || colIndex < 0)
                    throw new ArgumentOutOfRangeException("ColIndex");
                object[] row = this[key];
                if (row == null)
                    return null;
                return row.GetValue(colIndex);
            }
        }

        /// <summary>
        /// Anzahl der Spalten, also die Länge eines Tabelleneintrages. Jeder Eintrag in Values bzw. Keys besitzt die gleiche Länge
        /// und den Integerwert, der in Cols gespeichert wird. Anderenfalls wird eine Fehlermeldung ausgelöst. Beim Setzen des Wertes
        /// werden alle Einträge geleert!
        /// </summary>
        public int Cols
        {
            get { return m_Cols; }
            set
            {
                // All rows are dropped, because rows stored under the old column count would have
                // the wrong length.
                m_Cols = value;
                Clear();
            }
        }

        /// <summary>
        /// Gibt den Name der Tabelle an.
        /// </summary>
        public string Name
        {
            get { return this.m_Name; }
            set { this.m_Name = value; }
        }

        /// <summary>
        /// Gibt an, ob die Daten beim Serialisieren mitgeschrieben und beim Einlesen geladen werden sollen.
        /// </summary>
        public bool PersistData
        {
            get { return this.m_PersistData; }
            set { this.m_PersistData = value; }
        }

        /// <summary>
        /// Nimmt nur Werte entgegen, wenn value nicht null ist und die Länge des Arrays der Anzahl der Spalten entspricht.
        /// </summary>
        /// <param name="value"></param>
        protected void ValidateValue(object[] value)
        {
            // Throws on null and on any length other than Cols.
            if (value == null)
                throw new ArgumentNullException("key");
            if (value.GetLength(0) != m_Cols)
                throw new ArgumentOutOfRangeException("key");
        }

        /// <summary>
        /// Gibt den HashCode eines Objektes zurück
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected int KeyFromObject(object key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Strings are IEnumerable but are hashed as a whole. Other sequences are joined with
            // ';' from each item's ToString. For example, a list {7, "B"} becomes "7;B", which
            // gives the same key as the string "7;B".
            if (key is IEnumerable && !(key is String))
            {
                IEnumerable items = (IEnumerable)key;
                StringBuilder sb = new StringBuilder();
                foreach (object o in items)
                {
                    if (sb.Length > 0)
                        sb.Append(";");

                    sb.Append(o);
                }

                // Only this hash is kept, so the original key values cannot be recovered from the
                // table.
                return sb.ToString().GetHashCode();

            }
            else
                return key.GetHashCode();
        }

        /// <summary>
        /// Gibt die Anzahl der Elemente zurück
        /// </summary>
        public int Count
        {
            get { return this.m_Ref.Count; }
        }

        /// <summary>
        /// Fügt eine Wertezeile hinzu
        /// </summary>
        /// <param name="key">gibt den Schlüsselwert an</param>
        /// <param name="value">gibt die Werte an; die Länge muss Cols entsprechen.</param>
        public void Add(object key, object[] value)
        {
            Add(KeyFromObject(key), value);
        }

        /// <summary>
        /// Fügt eine Wertezeile zum Schlüssel key hinzu.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected void Add(int key, object[] value)
        {
            ValidateValue(value);

            // A duplicate key replaces the existing row instead of throwing.
            if (m_Ref.ContainsKey(key))
                m_Ref[key] = value;
            else
                m_Ref.Add(key, value);
        }

        /// <summary>
        /// Entfernt die Wertezeile zum Schlüssel
        /// </summary>
        /// <param name="key">Schlüssel</param>
        public void Remove(object key)
        {
            m_Ref.Remove(KeyFromObject(key));
        }

        /// <summary>
        /// Leert alle Einträge
        /// </summary>
        public void Clear()
        {
            m_Ref.Clear();
        }

        /// <summary>
        /// serialisiert die Eintrage in ein DataTable. 
        /// </summary>
        /// <returns></returns>
        public DataTable ToDataTable()
        {
            // Layout: column 0 holds the int hash key, and columns 1 .. Cols hold the values. With
            // Cols = 2 the table has 3 columns.
            DataTable tbl = new DataTable();

            // erste Spalte wird der HashCode.
            tbl.Columns.Add();
            for (int i = 0; i < this.m_Cols; i++)
                tbl.Columns.Add();

            // Notifications are suspended during the load. The finally block ends the load mode
            // even if a row fails.
            tbl.BeginLoadData();
            try
            {
                DataRow r;
                foreach (KeyValuePair<int, object[]> kvp in this.m_Ref)
                {
                    r = tbl.NewRow();
                    r[0] = kvp.Key;
                    for (int i = 1; i < this.m_Cols + 1; i++)
                        r[i] = kvp.Value[i - 1];
                    tbl.Rows.Add(r);
                }
            }
            finally
            {
                tbl.EndLoadData();
            }
            // Rows come back in the Unchanged state.
            tbl.AcceptChanges();

            return tbl;
        }

        /// <summary>
        /// Übernimmt die übergebene DataTable. Der Schlüssel ist die erste Spalte. Die Anzahl der Spalten
        /// wird an die übergebene Tabelle angepasst.
        /// </summary>
        /// <param name="tbl"></param>
        public void LoadDataTable(DataTable tbl)
        {
            if (tbl == null)
                throw new ArgumentNullException("tbl");

            // At least one key column and one value column are required.
            if (tbl.Columns.Count < 2)
                throw new ArgumentOutOfRangeException("Columns.Count");

            // Setting Cols clears the table, so loading replaces the current rows instead of
            // merging with them.
            Cols = tbl.Columns.Count - 1;

            int key;
            object[] arr;
            foreach (DataRow r in tbl.Rows)
            {
                // Column 0 must hold a value convertible to int. It is taken as the hash key as it
                // stands.
                key = Convert.ToInt32(r[0]);
                arr = new object[m_Cols];
                // Copies columns 1 .. Cols into a new row array.
                Array.Copy(r.ItemArray, 1, arr, 0, m_Cols);
                Add(key, arr);
            }
        }

        #region IEnumerable Members
        /// <summary>
        /// Yields KeyValuePair&lt;int, object[]&gt; entries keyed by hash code, not by the original
        /// keys.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.m_Ref.GetEnumerator();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose only empties the rows.
        /// </summary>
        public void Dispose()
        {
            m_Ref.Clear();
        }
        #endregion

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);
            this.m_Name = hlp.GetAttribute("Name", this.m_Name);

            hlp.ReadElements(null);


            // WriteXml writes the Table element only when PersistData is set, so writer and reader
            // must agree on this flag.
            if (this.m_PersistData)
            {
                DataTable tbl = (DataTable)hlp.Read("Table", null);
                LoadDataTable(tbl);
            }
        }

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
            hlp.WriteAttributeString("Name", this.m_Name);

            if (this.m_PersistData)
            {
                hlp.Write("Table", ToDataTable());
            }
        }
        #endregion
    }
}
