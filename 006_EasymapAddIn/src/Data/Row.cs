namespace Easymap.AddIn.Data
{
    using System;
    using System.Data;
    using Easymap.AddIn.Common;
    using COM = Easymap.AddIn.COM;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Datenzeile.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IRow))]
    public class Row : BaseObject, COM.IRow
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="Row" />-Klasse.
        /// </summary>
        /// <param name="dataSource">Die Datenquelle, die Quelle dieser Sammlung ist.</param>
        internal Row(DataSource dataSource)
        {
            // EMRow is assigned separately after construction. Until then, reads and writes pass
            // null as the row.
            DataSource = dataSource;
        }

        /// <summary>
        /// Ruft die Datenquelle ab.
        /// </summary>
        internal DataSource DataSource { get; private set; }

        /// <summary>
        /// Ruft die innere Zeile ab.
        /// </summary>
        internal object EMRow { get; set; }


        /// <summary>
        /// Ruft den Wert in der angegebenen Spaltenindexposition ab.
        /// </summary>
        /// <param name="columnIndex">Die nullbasierte Indexposition der Datenspalte in dieser Datenzeile.</param>
        /// <returns>Der Datenwert.</returns>
        public object GetValue(int columnIndex)
        {
            // Index access goes through the data source, while the Column overloads go through the
            // column itself.
            return this.DataSource.CDataSource[columnIndex, this.EMRow];
        }

        /// <summary>
        /// Ruft den Wert in der angegebenen Spalte ab.
        /// </summary>
        /// <param name="column">Die Datenspalte in dieser Datenzeile.</param>
        /// <returns>Der Datenwert.</returns>
        public object GetValue(Column column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }
            return column.EMColumn[this.EMRow];
        }

        /// <summary>
        /// Ruft den Wert der angegebenen Spalte als Zeichenfolge ab.
        /// </summary>
        /// <param name="column">Die Datenspalte in dieser Datenzeile.</param>
        /// <returns>Der Datenwert.</returns>
        public string GetStringValue(Column column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }
            object value = GetValue(column);
            // Null and DBNull skip the converter and return the string form of DBNull.
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value.ToString();
            }

            if (column.EMColumn.TypeConverter == null)
            {
                return value.ToString();
            }

            return column.EMColumn.TypeConverter.ConvertToString(value);
        }

        /// <summary>
        /// Ruft den Wert der angegebenen Indexposition als Zeichenfolge ab.
        /// </summary>
        /// <param name="columnIndex">Die nullbasierte Indexposition der Datenspalte in dieser Datenzeile.</param>
        /// <returns>Der Datenwert.</returns>
        public string GetStringValue(int columnIndex)
        {
            var column = this.DataSource.CDataSource.Columns[columnIndex];
            // A column index with no column gives null. A null cell gives DBNull's string form.
            if (column == null)
            {
                return null;
            }
            object value = column.PropertyDescriptor.GetValue(this.EMRow);
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value.ToString();
            }

            if (column.TypeConverter == null)
            {
                return value.ToString();
            }

            return column.TypeConverter.ConvertToString(value);
        }

        /// <summary>
        /// Legt den Wert in der angegebenen Spaltenindexposition fest.
        /// </summary>
        /// <param name="columnIndex">Die nullbasierte Indexposition der Datenspalte in dieser Datenzeile.</param>
        /// <param name="value">Der Datenwert.</param>
        public void SetValue(int columnIndex, object value)
        {
            this.DataSource.CDataSource[columnIndex, this.EMRow] = value;
        }

        /// <summary>
        /// Legt den Wert der angegebenen Spalte fest.
        /// </summary>
        /// <param name="column">Die Datenspalte in dieser Datenzeile.</param>
        /// <param name="value">Der Datenwert.</param>
        public void SetValue(Column column, object value)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }
            column.EMColumn[this.EMRow] = value;
        }
    }
}
