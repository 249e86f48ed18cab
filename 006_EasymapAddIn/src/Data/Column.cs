namespace Easymap.AddIn.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.Data.DisplayFormat;
    using BriveVik.Easymap.App.DataManager.FormatSettings;
    using BriveVik.Data.FormatSettings;
    using COM = Easymap.AddIn.COM;

    /// <summary>
    /// Spalte.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IColumn))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class Column : LTComponent, COM.IColumn
    {
        ColumnExtendedPropertyCollection _ExtendedProperties;

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="Column" />-Klasse.
        /// </summary>
        internal Column() : base() { }

        /// <summary>
        /// Ruft die innere Spalte ab.
        /// </summary>
        internal BriveVik.Data.Common.Column EMColumn
        {
            get
            {
                // The cast assumes the wrapped object is a data column. Any other object throws
                // InvalidCastException here.
                return (BriveVik.Data.Common.Column)Object;
            }
        }

        /// <summary>
        /// Ruft die Basiskomponente ab, die die Funktionalität der Instanz bereitstellt.
        /// </summary>
        public LTComponent LTComponent
        {
            get
            {
                return this;
            }
        }


        /// <summary>
        /// Ruft die übergeordnete Datenquelle ab.
        /// </summary>
        public DataSource DataSource
        {
            get
            {
                return WrapperContext as DataSource;
            }
        }

        /// <summary>
        /// Stellt sicher, dass die übergeordnete Datenquelle nicht schon an das Grafikdokument gebunden ist.
        /// </summary>
        internal void VerifyNotAdded()
        {
            // Only a TableDataSource that is already added to the document blocks changes. Other
            // parents, and table sources not yet added, never throw.
            if (this.DataSource is TableDataSource && ((TableDataSource)this.DataSource).EMIsAdded)
            {
                throw new InvalidOperationException();
            }
        }

        #region IColumn

        /// <summary>
        /// Ruft den Namen der gebundenen Datenspalte der Datenquelle ab oder legt diesen fest.
        /// </summary>
        public string BoundColumnName
        {
            get
            {
                return EMColumn.InnerColumnName;
            }
            set
            {
                // The bound column name, data type and display format are schema changes, so they
                // are refused once the source is added. Hidden and Visible have no such guard.
                VerifyNotAdded();
                EMColumn.InnerColumnName = value;
            }
        }

        /// <summary>
        /// Ruft den Datentyp ab oder legt diesen fest.
        /// </summary>
        public Type DataType
        {
            get
            {
                return EMColumn.DataType;
            }
            set
            {
                VerifyNotAdded();
                EMColumn.DataType = value;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der anzeigt, ob die Werte einer Spalte Zeile für Zeile zurückgewiesen werden, wenn sie von einer internen Datenquelle abgerufen werden, die die Sichtbarkeitsfilterung unterstützt, oder legt diesen fest.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return EMColumn.Hidden;
            }
            set
            {
                EMColumn.Hidden = value;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der anzeigt, ob diese Spalte einen Ausdruck enthält, der von Tabelle zu Tabelle, Zeile zu Zeile variieren kann.
        /// </summary>
        public bool IsCalculated
        {
            get
            {
                return EMColumn.IsCalculated;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob der Wert einer bestimmten Spalte in einer bestimmten Datenzeile nachdem die Zeile der Sammlung hinzugefügt wurde unveränderbar ist.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return EMColumn.ReadOnly;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der anzeigt, ob die Spalte angezeigt wird, oder legt diesen fest.
        /// </summary>
        public bool Visible
        {
            get
            {
                return EMColumn.Visible;
            }
            set
            {
                EMColumn.Visible = value;
            }
        }

        /// <summary>
        /// Ruft den aktuellen Index der Spalte ab.
        /// </summary>
        public int DisplayIndex
        {
            get
            {
                // The result is -1 when the column has no "GridColumnIndex" extended property.
                int displayIndex = EMColumn.ExtendedProperties["GridColumnIndex", -1];
                return displayIndex;
            }
        }

        /// <summary>
        /// Ruft das Anzeigeformat der Spalte ab oder legt dieses fest.
        /// </summary>
        public DisplayFormat.DisplayFormat DisplayFormat
        {
            get
            {
                // A new wrapper is created around the current converter on each read.
                return (DisplayFormat.DisplayFormat)Creator.Current.CreateWrapper(EMColumn.TypeConverter);
            }
            set
            {
                // The added-source check runs before the null check, so an added source throws
                // InvalidOperationException even when value is null.
                VerifyNotAdded();

                value.VerifyNotNull();
                EMColumn.TypeConverter = value.TypeConverter;
            }
        }

        /// <summary>
        /// Ruft den Wert in der angegebenen Zeile ab.
        /// </summary>
        /// <param name="row">Die Quelldatenzeile.</param>
        /// <returns>Der Datenwert.</returns>
        public object GetValue(Row row)
        {
            // A null row reads as DBNull, while SetValue throws for a null row.
            if (row == null)
            {
                return DBNull.Value;
            }

            return EMColumn.PropertyDescriptor.GetValue(row.EMRow);
        }

        /// <summary>
        /// Ruft den Wert als Zeichenfolge in der angegebenen Zeile ab.
        /// </summary>
        /// <param name="row">Die Quelldatenzeile.</param>
        /// <returns>Der Datenwert als Zeichenfolge.</returns>
        public string GetStringValue(Row row)
        {
            object value = GetValue(row);
            // Null and DBNull both become an empty string, and the converter is never asked to
            // handle them.
            if (value == null || value == DBNull.Value)
            {
                return String.Empty;
            }

            // This uses the property descriptor's converter. Row.GetStringValue(Column) uses the
            // column's TypeConverter instead.
            if (EMColumn.PropertyDescriptor.Converter == null)
            {
                return value.ToString();
            }

            return EMColumn.PropertyDescriptor.Converter.ConvertToString(value);
        }

        /// <summary>
        /// Legt den Wert in der angegebenen Zeile fest.
        /// </summary>
        /// <param name="row">Die Quelldatenzeile.</param>
        /// <param name="value">Der Datenwert.</param>
        public void SetValue(Row row, object value)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }

            EMColumn.PropertyDescriptor.SetValue(row.EMRow, value);
        }

        /// <summary>
        /// Erstellt ein neues Anzeigeformat für Text.
        /// </summary>
        /// <returns>Das Anzeigeformat.</returns>
        public DisplayFormat.DisplayFormat CreateTextDisplayFormat()
        {
            var setting = new TextFormatSetting();
            return (DisplayFormat.DisplayFormat)Creator.Current.CreateWrapper(setting);
        }

        /// <summary>
        /// Erstellt ein neues Anzeigeformat für Zahlen.
        /// </summary>
        /// <returns>Das Anzeigeformat.</returns>
        public NumberDisplayFormat CreateNumberDisplayFormat()
        {
            var setting = new EMZahlFormatSetting();
            return (NumberDisplayFormat)Creator.Current.CreateWrapper(setting);
        }

        /// <summary>
        /// Erstellt ein neues Anzeigeformat für eine Schlüssel.
        /// </summary>
        /// <returns>Das Anzeigeformat.</returns>
        public KeyDisplayFormat CreateKeyDisplayFormat()
        {
            var setting = new EMNummerFormatSetting();
            return (KeyDisplayFormat)Creator.Current.CreateWrapper(setting);
        }

        /// <summary>
        /// Ruft die erweiterten Eigenschaften ab.
        /// </summary>
        public ColumnExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // The collection is created lazily, once per Column wrapper. It only forwards to
                // the inner column's extended properties.
                if (_ExtendedProperties == null)
                {
                    _ExtendedProperties = new ColumnExtendedPropertyCollection(this);
                }
                return _ExtendedProperties;
            }
        }
        #endregion
    }

    /// <summary>
    /// Definiert ein schreibgeschütztes Indexer-Attribut für eine Sammlung von Spalten einer Datenquelle.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IColumnCollection))]
    public sealed class ColumnCollection : BaseObject, COM.IColumnCollection, IEnumerable<Column>
    {

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ColumnCollection" />-Klasse.
        /// </summary>
        /// <param name="dataSource">Die Datenquelle, die Quelle dieser Sammlung ist.</param>
        internal ColumnCollection(DataSource dataSource)
        {
            DataSource = dataSource;
        }

        /// <summary>
        /// Ruft die übergeordnete Datenquelle ab.
        /// </summary>
        public DataSource DataSource { get; private set; }

        /// <summary>
        /// Ruft die Spalte am spezifizierter Indexposition ab.
        /// </summary>
        /// <param name="index">Diese Indexposition.</param>
        public Column this[int index]
        {
            get
            {
                // Each access creates a wrapper whose context is this data source, so its
                // DataSource property and the added-source checks resolve against it.
                return (Column)Creator.Current.CreateWrapper(DataSource.CDataSource.Columns[index], DataSource, true);
            }
        }

        /// <summary>
        /// Ruft die Spalte mit der angegebenen Beschriftung ab.
        /// </summary>
        /// <param name="columnCaption">Die Beschriftung der Spalte.</param>
        /// <returns>Die Spalte.</returns>
        public Column this[string columnCaption]
        {
            get
            {
                // The column is looked up by its local caption, not by the bound column name.
                // FindByName does the name lookup.
                var column = DataSource.CDataSource.Columns.FindByCaptionLocal(columnCaption);
                return (Column)Creator.Current.CreateWrapper(column, DataSource, true);
            }
        }

        /// <summary>
        /// Ruft die Spalte mit der angegebenen Datenbindungsspaltenbeschriftung ab.
        /// </summary>
        /// <param name="columnName">Die Datenbindungsspaltenbeschriftung.</param>
        /// <returns>Die Spalte.</returns>
        public Column FindByName(string columnName)
        {
            return (Column)Creator.Current.CreateWrapper(DataSource.CDataSource.Columns[columnName], DataSource, true);
        }


        /// <summary>
        /// Ruft die Spalte mit der angegebenen Beschriftung ab.
        /// </summary>
        /// <param name="columnCaption">Die Beschriftung der Spalte.</param>
        /// <returns>Die Spalte.</returns>
        public Column FindByCaption(string columnCaption)
        {
            return this[columnCaption];
        }

        /// <summary>
        /// Bestimmt, ob sich die <see cref="Column"/> instance in der Auflistung befindet.
        /// </summary>
        /// <param name="item">Die zu suchende Spalte.</param>
        /// <returns><c>true</c>, falls die angegebene Spalte gefunden wurde, andernfalls <c>false</c>.</returns>
        public bool Contains(Column item)
        {
            return DataSource.CDataSource.Columns.Contains(item.EMColumn);
        }
        /// <summary>
        /// Bestimmt, ob sich die <see cref="Column"/> instance in der Auflistung befindet.
        /// </summary>
        /// <param name="item">Die zu suchende Spalte.</param>
        /// <returns>Der nullbasierte Index, falls die angegebene Spalt gefunden wurde, andernfalls -1</returns>
        public int IndexOf(Column item)
        {
            return DataSource.CDataSource.Columns.IndexOf(item.EMColumn);
        }

        /// <summary>
        /// Ruft die Anzahl der in der Auflistung enthaltenen Elemente ab.
        /// </summary>
        public int Count
        {
            get
            {
                return DataSource.CDataSource.Columns.Count;
            }
        }

        /// <summary>
        /// Fügt der Sammlung eine Spalte hinzu.
        /// </summary>
        /// <param name="col">Die der Sammlung hinzuzufügende Spalte.</param>
        public void Add(Column col)
        {
            if (col == null)
            {
                throw new ArgumentNullException();
            }
            // This repeats Column.VerifyNotAdded: the column set of a source already added to the
            // document is frozen. The null check runs first.
            if (this.DataSource is TableDataSource && ((TableDataSource)this.DataSource).EMIsAdded)
            {
                throw new InvalidOperationException();
            }
            DataSource.CDataSource.Columns.Add(col.EMColumn);
        }

        /// <summary>
        /// Entfernt das erste Matching-Objekt aus der Sammlung.
        /// </summary>
        /// <param name="col">Die zu entfernende Spalte.</param>
        /// <returns><c>true</c>, falls die angegebene Spalte gefunden und erfolgreich entfernt wurde, andernfalls <c>false</c>.</returns>
        public bool Remove(Column col)
        {
            if (col == null)
            {
                throw new ArgumentNullException();
            }
            if (this.DataSource is TableDataSource && ((TableDataSource)this.DataSource).EMIsAdded)
            {
                throw new InvalidOperationException();
            }
            return DataSource.CDataSource.Columns.Remove(col.EMColumn);
        }

        #region IEnumerable<Column>
        /// <summary>
        /// Gibt einen stark typisierten Enumerator zurück, der die Auflistung durchläuft.
        /// </summary>
        public IEnumerator<Column> GetEnumerator()
        {
            // Count is read again on every step, and each item comes from the index indexer.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion
    }

    /// <summary>
    /// Sammlung von erweiterten Eigenschaften für eine Spalte.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IColumnExtendedPropertyCollection))]
    public class ColumnExtendedPropertyCollection : BaseObject, COM.IColumnExtendedPropertyCollection
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="ColumnExtendedPropertyCollection" />-Klasse.
        /// </summary>
        /// <param name="column">Die Spalte, die die Eigenschaften enthält.</param>
        internal ColumnExtendedPropertyCollection(Column column)
        {
            Column = column;
        }

        /// <summary>
        /// Ruft die Spalte ab, die diese Sammlung enthält.
        /// </summary>
        internal Column Column { get; private set; }

        /// <summary>
        /// Ruft den Wert einer erweiterten Eigenschaft anhand des Eigenschaftsnamens ab oder legt diesen fest.
        /// </summary>
        /// <param name="propertyName">Der Name der Eigenschaft, deren Wert abgerufen oder festgelegt werden soll.</param>
        /// <returns>Der Wert der angegebenen Eigenschaft.</returns>
        public string this[string propertyName]
        {
            get
            {
                // Reads and writes go straight to the inner column, so this object holds no values
                // of its own.
                return Column.EMColumn.ExtendedProperties[propertyName];
            }
            set
            {
                Column.EMColumn.ExtendedProperties[propertyName] =  value;
            }
        }
    }
}
