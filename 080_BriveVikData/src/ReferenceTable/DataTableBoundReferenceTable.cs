using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Common.Xml;
using System.Data;

namespace BriveVik.Data.ReferenceTable
{
    /// <summary>
    /// Reference table bound to DataRows. Rows are stored under the values of ForeignKeyColumns and
    /// looked up with the values of LocalKeyColumns. Both sets of columns must yield the same
    /// values in the same order.
    /// </summary>
    public class DataTableBoundReferenceTable : ReferenceTable
    {
        protected string[] m_LocalKeyColumns;
        protected string[] m_ForeignKeyColumns;
        protected string[] m_ForeignValueColumns;

        public DataTableBoundReferenceTable() { }
        /// <summary>
        /// foreignValueColumns must not be null. Its length becomes Cols.
        /// </summary>
        public DataTableBoundReferenceTable(string name, string[] localKeyColumns, string[] foreignKeyColumns, string[] foreignValueColumns)
            : base(name, foreignValueColumns.GetLength(0))
        {
            m_LocalKeyColumns = localKeyColumns;
            m_ForeignKeyColumns = foreignKeyColumns;
            m_ForeignValueColumns = foreignValueColumns;
        }

        #region "Getters and Setters"
        public string[] LocalKeyColumns
        {
            get { return this.m_LocalKeyColumns; }
            set
            {
                // Existing rows were hashed from the old key columns, so they are cleared.
                this.m_LocalKeyColumns = value;
                this.Clear();
            }
        }

        public string[] ForeignKeyColumns
        {
            get { return this.m_ForeignKeyColumns; }
            set
            {
                this.m_ForeignKeyColumns = value;
                this.Clear();
            }
        }

        public string[] ForeignValueColumns
        {
            get { return this.m_ForeignValueColumns; }
            set
            {
                this.m_ForeignValueColumns = value;
                this.Clear();
            }
        }
        #endregion


        /// <summary>
        /// Liest die Werte, aus den Key-Spalten einer Datenzeile aus und gibt
        /// diese in einer List zurück
        /// </summary>
        /// <param name="row">Datenzeile, aus der die Werte ausgelesen werden sollen</param>
        /// <param name="keyColumns">Key-Spalten, die ausgelesen werden sollen.</param>
        /// <returns>Liste mit den gelesenen Werten</returns>
        protected object GetKeyValues(DataRow row, string[] keyColumns)
        {
            // Returned as a list, so KeyFromObject joins the values with ';'. A row with 7 and "B"
            // gives the key "7;B".
            List<object> values = new List<object>();

            foreach (string c in keyColumns)
                values.Add(row[c]);

            return values;
        }

        /// <summary>
        /// Liest die Werte der Datenzeile aus, die sich in den Spalten valueColumns befinden.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="valueColumns"></param>
        /// <returns></returns>
        protected object[] GetRowValues(DataRow row, string[] valueColumns)
        {
            List<object> values = new List<object>();

            foreach (string c in valueColumns)
                values.Add(row[c]);

            return values.ToArray();
        }

        /// <summary>
        /// Nimmt den Hashwert der festgelegten Spaltenwerte einer DataRow zur Suche
        /// und Rückgabe einer Zeile mit Tabelleneinträgen.
        /// </summary>
        /// <param name="row">
        /// <example>
        /// this[row] where row is a DataRow, from which the HashCode should be taken
        /// </example>
        /// </param>
        public object[] this[DataRow row]
        {
            get
            {
                // Lookups use the local key columns, while the setter stores under the foreign key
                // columns.
                return this[GetKeyValues(row, this.m_LocalKeyColumns)];
            }
            set
            {
                this[GetKeyValues(row, this.m_ForeignKeyColumns)] = value;
            }
        }

        /// <summary>
        /// Fügt eine Datenzeile der Tabelle hinzu. Der Schlüssel wird aus den ForeignKeyColumns,
        /// die Werte aus den ForeignValueColumns der Datenzeile gebildet.
        /// </summary>
        /// <param name="row"></param>
        public void Add(System.Data.DataRow row)
        {
            this.Add(GetKeyValues(row, ForeignKeyColumns), GetRowValues(row, ForeignValueColumns));
        }

        /// <summary>
        /// Entfernt den Eintrag zum Schlüssel der Datenzeile.
        /// </summary>
        /// <param name="row"></param>
        public void Remove(DataRow row)
        {
            base.Remove(GetKeyValues(row, ForeignKeyColumns));
        }

        #region "IXmlSerializable"
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);

            string s = hlp.GetAttribute("LocalKeyColumns", String.Empty);
            // Column names are split on ';', so a name must not contain ';'. An empty attribute
            // yields one empty column name.
            this.LocalKeyColumns = s.Split(new char[] { ';' });

            s = hlp.GetAttribute("ForeignKeyColumns", String.Empty);
            this.ForeignKeyColumns = s.Split(new char[] { ';' });

            s = hlp.GetAttribute("ForeignValueColumns", String.Empty);
            this.ForeignValueColumns = s.Split(new char[] { ';' });

            hlp.ReadElements(new XmlReaderDelegate(base.ReadXml));

        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);

            // Joined with ';' to match the split in ReadXml.
            string s = "";
            foreach (string str in this.LocalKeyColumns)
            {
                if (s.Length > 0)
                    s += ";";
                s += str;
            }
            hlp.WriteAttributeString("LocalKeyColumns", s);

            s = "";
            foreach (string str in this.ForeignKeyColumns)
            {
                if (s.Length > 0)
                    s += ";";
                s += str;
            }
            hlp.WriteAttributeString("ForeignKeyColumns", s);

            s = "";
            foreach (string str in this.ForeignValueColumns)
            {
                if (s.Length > 0)
                    s += ";";
                s += str;
            }
            hlp.WriteAttributeString("ForeignValueColumns", s);

            hlp.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }
        #endregion
    }
}
