namespace Easymap.AddIn.Data
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.COM;
    using BriveVik.Data.Common;
    using BriveVik.Data.Common.Indexing;

    /// <summary>
    /// Datenquelle.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IDataSource))]
    [ComSourceInterfaces(typeof(LTComponentEvents))]
    public class DataSource : LTComponent, COM.IDataSource, IListSource
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="DataSource" />-Klasse.
        /// </summary>
        internal DataSource() : base()
        {
            // Both collections are created once and bound to this instance, so every access
            // returns the same collection objects.
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
        }

        /// <summary>
        /// Ruft die innere Datenquelle ab.
        /// </summary>
        internal DataSourceBase CDataSource
        {
            get
            {
                // This throws when no inner data source is set, instead of returning null.
                return Object.VerifyNotNull<DataSourceBase>();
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


        #region IDataSource

        /// <summary>
        /// Ruft die Spaltensammlung der Datenquelle ab.
        /// </summary>
        public ColumnCollection Columns { get; private set; }

        /// <summary>
        /// Ruft die Zeilensammlung der Datenquelle ab.
        /// </summary>
        public RowCollection Rows { get; private set; }


        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob diese Datenansicht schreibgeschützt ist.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return CDataSource.ReadOnly;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob das Hinzufügen neuer Zeilen in der Datenquelle zulässig ist (entweder durch direktes Binden an ein Controlelement oder indem der Entwickler neue Zellen in die Zeilenauflistung einfügt).
        /// </summary>
        public bool AllowNew
        {
            get
            {
                return CDataSource.AllowNew;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob das Bearbeiten vorhandener Zeilen zulässig ist.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return CDataSource.AllowEdit;
            }
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob das Löschen von Zeilen zulässig ist.
        /// </summary>
        public bool AllowRemove
        {
            get
            {
                return CDataSource.AllowRemove;
            }
        }

        /// <summary>
        /// Sucht in der Datenquelle nach einer Zeilennummer, die die Zeile mit der Spalte <paramref name="columnName"/>, deren Wert <paramref name="value"/> entspricht, mithilfe der <see cref="SimpleIndex"/>-Umgebung.
        /// </summary>
        /// <param name="columnName">Spaltenname.</param>
        /// <param name="value">Einfacher Wert, der in der Spalte zu suchen ist.</param>
        /// <returns>Die Zeilennummer (0-basiert), falls sie gefunden wurde, andernfalls liegt keine Übereinstimmung vor (-1).</returns>
        public int Find(string columnName, object value)
        {
            // Find and FindKey differ only in the index type the search uses. SimpleIndex compares
            // plain values, LTKeyComparerIndex compares keys.
            return CDataSource.Find(columnName, typeof(SimpleIndex), value);
        }

        /// <summary>
        /// Sucht in der Datenquelle nach einer Zeilennummer, die die Zeile mit der Spalte <paramref name="columnName"/>, deren Wert <paramref name="key"/> entspricht, mithilfe der <see cref="LTKeyComparerIndex"/>-Umgebung.
        /// </summary>
        /// <param name="columnName">Spaltenname.</param>
        /// <param name="key">Schlüssel, der in der Spalte zu suchen ist.</param>
        /// <returns>Die Zeilennummer (0-basiert), falls sie gefunden wurde, andernfalls liegt keine Übereinstimmung vor (-1).</returns>
        public int FindKey(string columnName, object key)
        {
            return CDataSource.Find(columnName, typeof(LTKeyComparerIndex), key);
        }

        /// <summary>
        /// Sucht nach allen Indices in der Datenquelle, die die Zeilen mit der Spalte <paramref name="columnName"/>, deren Wert <paramref name="value"/> entspricht, mithilfe der <see cref="SimpleIndex"/>-Umgebung.
        /// </summary>
        /// <param name="columnName">Spaltenname.</param>
        /// <param name="value">Einfacher Wert, der in der Spalte zu suchen ist.</param>
        /// <returns>Eine Auflistung der Zeilennummern (0-basiert), ansonsten eine leere Auflistung.</returns>
        public int[] FindAny(string columnName, object value)
        {
            var result = CDataSource.FindAny(columnName, typeof(SimpleIndex), value);
            // The result is never null: a missing result or missing value list gives an empty
            // array.
            if (result == null || result.Values == null)
            {
                return new int[0];
            }

            return result.Values.ToArray();
        }

        /// <summary>
        /// Sucht nach allen Indices in der Datenquelle, die die Zeilen mit der Spalte <paramref name="columnName"/>, deren Wert <paramref name="key"/> entspricht, mithilfe der <see cref="LTKeyComparerIndex"/>-Umgebung.
        /// </summary>
        /// <param name="columnName">Spaltenname.</param>
        /// <param name="key">Schlüssel, der in der Spalte zu suchen ist.</param>
        /// <returns>Eine Auflistung der Zeilennummern (0-basiert), ansonsten eine leere Auflistung.</returns>
        public int[] FindAnyKey(string columnName, object key)
        {
            var result = CDataSource.FindAny(columnName, typeof(LTKeyComparerIndex), key);
            if (result == null || result.Values == null)
            {
                return new int[0];
            }

            return result.Values.ToArray();
        }

        /// <summary>
        /// Gibt alle Indices der Zeilen in der Datentabelle, die den Filterausdruck erfüllen.
        /// </summary>
        /// <param name="filterExpression">Der Filterausdruck</param>
        /// <returns>Alle Indices der Zeilen in der Datentabelle, die den Filterausdruck erfüllen.</returns>
        public int[] FilterAny(string filterExpression)
        {
            var ds = (BriveVik.Data.Common.IDataSource)GetList();
            // The filter is set on a copy, so the live source and any grids bound to it keep their
            // own filter.
            var temp = new BriveVik.Data.Common.DataSource(ds, true);  // Do not modify original for possible bindings to GUI elements.

            // A null or empty expression applies no filter, so every row's index is returned.
            if (!string.IsNullOrEmpty(filterExpression))
            {
                temp.FilterExpression = filterExpression;
            }

            var result = new List<int>(temp.Rows.Count);
            foreach (DataSourceRowBase row in temp.Rows)
            {
                // Each row's InternalRowIndex is collected, not its position within the filtered
                // copy.
                result.Add(row.InternalRowIndex);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Liefert eine Datentabelle mit den Zeilen, die den Filterausdruck erfüllen.
        /// </summary>
        /// <param name="filterExpression">Ein beliebiger Filterausdruck.</param>
        /// <param name="columnNames">Die Beschriftungen der zu übernehmenden Spalten.</param>
        /// <returns>Die gefilterte Datentabelle.</returns>
        public DataTable Filter(string filterExpression, string[] columnNames)
        {
            var result = new DataTable();
            var ds = (BriveVik.Data.Common.IDataSource)GetList();

            // With no filter and no column list, a provider-based source hands back its inner
            // table as is, without building a new one.
            if (ds is ProviderBasedDataSource && string.IsNullOrEmpty(filterExpression) && columnNames == null)
            {
                return (DataTable)((ProviderBasedDataSource)ds).InnerDataSource;
            }

            var temp = new BriveVik.Data.Common.DataSource(ds, true);  // Do not modify original for possible bindings to GUI elements.
            var columnIndexes = new List<int>();
            int col = 0;
            foreach (BriveVik.Data.Common.Column column in temp.Columns)
            {
                // With no names, only visible columns are taken. With names, columns are matched
                // by caption, whether or not they are visible.
                if ((columnNames == null && column.Visible) || (columnNames != null && columnNames.Contains(column.Caption)))
                {
                    columnIndexes.Add(col);
                    // Columns are added by name only, so they take the DataTable default type
                    // string. Two selected columns with the same caption make Add throw
                    // DuplicateNameException.
                    result.Columns.Add(column.Caption);
                }
                col++;
            }

            // When nothing matches, an empty table is returned before any rows are read.
            if (columnIndexes.Count == 0)
            {
                // keine Spalten ausgewählt
                return new DataTable();
            }

            // The filter is set only after the columns are chosen. It acts on the copy made above.
            if (!string.IsNullOrEmpty(filterExpression))
            {
                temp.FilterExpression = filterExpression;
            }

            foreach (DataSourceRowBase row in temp.Rows)
            {
                var newRow = result.NewRow();
                col = 0;
                foreach (int c in columnIndexes)
                {
                    // columnIndexes maps each result column to the position of its source column
                    // in the copy.
                    newRow[col] = row[c];
                    col++;
                }
                result.Rows.Add(newRow);
            }
            // After AcceptChanges, the returned rows are in the Unchanged state, not Added.
            result.AcceptChanges();

            return result;
        }
        #endregion

        #region IListSource
        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob die Datenquelle halb-relational ist.
        /// </summary>
        public bool ContainsListCollection
        {
            get 
            {
                // Returning false tells binders that GetList yields the rows themselves, not a
                // list of tables.
                return false;
            }
        }
        /// <summary>
        /// Gibt eine Liste aller Daten in der Datenquelle zurück.
        /// </summary>
        /// <returns>Die Zeilenquelle.</returns>
        public IList GetList()
        {
            // The inner source itself is returned, so binding to it shows the live data.
            return CDataSource;
        }
        #endregion
    }

    /// <summary>
    /// Definiert ein schreibgeschütztes Indexer-Attribut für eine Sammlung von Datenquellen eines Dokuments.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IDataSourceCollection))]
    public sealed class DataSourceCollection : BaseObject, COM.IDataSourceCollection, IEnumerable<TableDataSource>
    {

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="DataSourceCollection" />-Klasse.
        /// </summary>
        /// <param name="doc">Das übergeordnete Dokument.</param>
        internal DataSourceCollection(Document doc)
        {
            Document = doc;
        }

        /// <summary>
        /// Ruft das Dokument der Sammlung ab.
        /// </summary>
        public Document Document { get; private set; }

        /// <summary>
        /// Ruft die Datenquelle am spezifizierter Indexposition ab.
        /// </summary>
        /// <param name="index">Diese Indexposition.</param>
        public TableDataSource this[int index]
        {
            get
            {
                // Positions count only EMDataSource items, as the enumerator yields them. The
                // whole sequence is walked on each call.
                int counter = 0;
                foreach (var source in this)
                {
                    if (counter == index)
                    {
                        return source;
                    }
                    counter++;
                }

                throw new System.IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Ruft die Datenquelle mit der angegebenen Beschriftung ab.
        /// </summary>
        /// <param name="caption">Die Beschriftung der Datenquelle.</param>
        /// <returns>Die Datenquelle.</returns>
        public TableDataSource this[string caption]
        {
            get
            {
                var item = this.Document.EMDocument.DataManager.Items.FindByCaptionLocal(caption);
                // An unknown caption gives null instead of an exception.
                if (item == null)
                {
                    return null;
                }

                return (TableDataSource)Creator.Current.CreateWrapper(item, this.Document, true);
            }
        }

        /// <summary>
        /// Bestimmt, ob sich die <see cref="TableDataSource"/> instance in der Auflistung befindet.
        /// </summary>
        /// <param name="item">Die zu suchende Datenquelle.</param>
        /// <returns><c>true</c>, falls die angegebene Datenquelle gefunden wurde, andernfalls <c>false</c>.</returns>
        public bool Contains(TableDataSource item)
        {
            return this.Document.EMDocument.DataManager.Items.Contains(item.EMDataSource);
        }

        /// <summary>
        /// Bestimmt, ob sich die <see cref="TableDataSource"/> instance in der Auflistung befindet.
        /// </summary>
        /// <param name="item">Die zu suchende Datenquelle.</param>
        /// <returns>Der nullbasierte Index, falls die angegebene Datenquelle gefunden wurde, andernfalls -1.</returns>
        public int IndexOf(TableDataSource item)
        {
            var items = this.Document.EMDocument.DataManager.Items;
            int rawIndex = items.IndexOf(item.EMDataSource);
            if (rawIndex < 0)
            {
                return -1;
            }

            int index = 0;
            for (int i = 0; i < rawIndex; i++)
            {
                if (items[i] is BriveVik.Easymap.App.DataManager.EMDataSource)
                {
                    index++;
                }
            }

            return index;
        }

        /// <summary>
        /// Ruft die Anzahl der in der Auflistung enthaltenen Elemente ab.
        /// </summary>
        public int Count
        {
            get { return this.Count(); }
        }

        /// <summary>
        /// Fügt der Sammlung eine Datenquelle hinzu.
        /// </summary>
        /// <param name="item">Die der Sammlung hinzuzufügende Datenquelle.</param>
        public void Add(TableDataSource item)
        {
            if (item == null)
            {
                throw new System.ArgumentNullException();
            }
            // A source can be added to a document only once.
            if (item.EMIsAdded)
            {
                throw new System.InvalidOperationException();
            }
            BriveVik.Easymap.App.Doc.DocumentHelper.CreateNewDataSource(this.Document.EMDocument, item.EMDataSource, false);
            // This is switched only after the document has registered the source.
            item.UseWeakReference = true;
        }

        /// <summary>
        /// Setzt den Inhalt der Datenquellen zurück.
        /// </summary>
        public void Refresh()
        {
            // This refreshes all data of the document, not one source.
            this.Document.EMDocument.DataRefresh(false);
        }
        #region IEnumerable<DataSource>

        /// <summary>
        /// Gibt einen stark typisierten Enumerator zurück, der die Auflistung durchläuft.
        /// </summary>
        public IEnumerator<TableDataSource> GetEnumerator()
        {
            for (int i = 0; i < this.Document.EMDocument.DataManager.Items.Count; i++)
            {
                // Items that are not EMDataSource are skipped, so Count and the index indexer see
                // only these items.
                if (this.Document.EMDocument.DataManager.Items[i] is BriveVik.Easymap.App.DataManager.EMDataSource)
                {
                    yield return (TableDataSource)Creator.Current.CreateWrapper(this.Document.EMDocument.DataManager.Items[i], this.Document, true); 
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion


        /// <summary>
        /// Ruft die Datenquelle mit der angegebenen Beschriftung ab.
        /// </summary>
        /// <param name="caption">Die Beschriftung der Datenquelle.</param>
        /// <returns>Die Datenquelle.</returns>
        public TableDataSource FindByCaption(string caption)
        {
            return this[caption];
        }

        /// <summary>
        /// Ruft die Datenquelle mit dem angegebenen Namen ab.
        /// </summary>
        /// <param name="name">Der interne Name der Datenquelle.</param>
        /// <returns>Die Datenquelle.</returns>
        public TableDataSource FindByName(string name)
        {
            var item = this.Document.EMDocument.DataManager.Items[name];
            // An unknown name gives null, as with the caption lookup.
            if (item == null)
            {
                return null;
            }

            return Creator.CreateWrapper<TableDataSource>(item, this.Document);
        }
    }
}
