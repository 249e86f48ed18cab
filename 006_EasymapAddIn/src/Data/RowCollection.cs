/*
 * Presents the rows of a data source as a collection that COM and foreach can use. Each read by
 * index wraps the source's inner row in a new Row, so reading one index twice gives two different
 * wrappers. Count and enumeration read the inner row list directly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;

namespace Easymap.AddIn.Data
{
    /// <summary>
    /// Die Zeilen einer Datenquelle; jeder Zugriff liefert eine neue Zeile über die innere Zeile.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IRowCollection))]
    public sealed class RowCollection : BaseObject, COM.IRowCollection, IEnumerable<Row>
    {
        internal RowCollection(DataSource dataSource)
        {
            DataSource = dataSource;
        }

        /// <summary>
        /// Ruft die Datenquelle ab.
        /// </summary>
        public DataSource DataSource { get; private set; }

        public Row this[int index]
        {
            // The index goes unchanged to the inner rows, so they do the range check.
            get { return new Row(DataSource) { EMRow = DataSource.CDataSource.Rows[index] }; }
        }

        public int Count
        {
            get { return DataSource.CDataSource.Rows.Count; }
        }

        public IEnumerator<Row> GetEnumerator()
        {
            // Count is read once at the start, so rows added during enumeration are not returned.
            for (int i = 0, cnt = Count; i < cnt; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
