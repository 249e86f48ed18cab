/*
 * Builds point elements on demand from the rows of a DataSource, supplying count, key type, key
 * lookup and per-row element data through the LatLonAdapterStructure overrides. Each override
 * first checks Ready, which needs a data source that is not deleted, can deliver data and has the
 * key column. If that check fails, the count is 0, a key lookup gives uint.MaxValue and element
 * data is null. Column names are resolved to property descriptors on every call, so a changed
 * column name takes effect on the next call.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Physical.VirtualAdapterStructures.LatLon
{
    /// <summary>
    /// Punktstruktur aus einer Tabelle: je Zeile ein Element mit Schlüssel, Name und Lage aus der
    /// Breiten- und Längengradspalte (Grad, WGS84).
    /// </summary>
    public class DataSourceBasedLatLonAdapterStructure : LatLonAdapterStructure
    {
        private DataSource m_dataSource;

        public DataSourceBasedLatLonAdapterStructure()
        {
        }

        #region Eigenschaften

        /// <summary>
        /// Tabelle mit einer Zeile je Element
        /// </summary>
        public DataSource DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; }
        }

        public string KeyColumnName { get; set; }

        public string NameColumnName { get; set; }

        public string LatColumnName { get; set; }

        public string LonColumnName { get; set; }

        private bool Ready
        {
            // Only the key column is required; missing name or coordinate columns are handled per
            // element.
            get { return m_dataSource != null && !m_dataSource.Deleted && m_dataSource.CanGetData && GetDescriptor(KeyColumnName) != null; }
        }

        #endregion

        private PropertyDescriptor GetDescriptor(string columnName)
        {
            // Returns null for a null or empty name, and for a name the data source does not have.
            if (m_dataSource == null || string.IsNullOrEmpty(columnName) || !m_dataSource.Columns.Contains(columnName))
                return null;
            return m_dataSource.Columns[columnName].PropertyDescriptor;
        }

        /// <summary>
        /// Parses with the invariant culture, so the text "7.5" gives 7.5 regardless of the user's
        /// locale. Null, DBNull, NaN and any value that fails to convert all become null.
        /// </summary>
        private static double? ToDouble(object v)
        {
            if (v == null || v is DBNull)
                return null;
            try
            {
                double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                return double.IsNaN(d) ? (double?)null : d;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region LatLonAdapterStructure

        protected override Type GetKeyType()
        {
            PropertyDescriptor pd = GetDescriptor(KeyColumnName);
            // Without a usable key column the key type defaults to string.
            return pd == null ? typeof(string) : pd.PropertyType;
        }

        protected override uint GetElementCount()
        {
            return Ready ? (uint)m_dataSource.Count : 0;
        }

        protected override uint KeyToIndex(object key)
        {
            if (!Ready || key == null || key is DBNull)
                return uint.MaxValue;
            // The key is looked up through the key column with an LTKeyComparerIndex; a negative
            // result means not found and maps to uint.MaxValue.
            int ix = m_dataSource.Find(GetDescriptor(KeyColumnName), typeof(LTKeyComparerIndex), key);
            return ix < 0 ? uint.MaxValue : (uint)ix;
        }

        protected override IElementData GetElementData(uint n)
        {
            // n is the row position in the data source, so it must be below the current row count.
            if (!Ready || n >= m_dataSource.Count)
                return null;
            object row = m_dataSource[(int)n];
            var ed = new ElementData();
            ed.Key = GetDescriptor(KeyColumnName).GetValue(row);
            PropertyDescriptor pdName = GetDescriptor(NameColumnName);
            // Without a name column the element's name is the key as text.
            ed.Name = pdName == null ? Convert.ToString(ed.Key) : Convert.ToString(pdName.GetValue(row));
            PropertyDescriptor pdLat = GetDescriptor(LatColumnName);
            PropertyDescriptor pdLon = GetDescriptor(LonColumnName);
            double? lat = pdLat == null ? null : ToDouble(pdLat.GetValue(row));
            double? lon = pdLon == null ? null : ToDouble(pdLon.GetValue(row));
            // X is longitude and Y is latitude, with zero size. For example, lat 48.1 and lon 11.6
            // give RectangleF(11.6, 48.1, 0, 0). If either value is missing or unparsable, the
            // placement is empty.
            ed.ParentPlacement = lat.HasValue && lon.HasValue
                ? new RectangleF((float)lon.Value, (float)lat.Value, 0f, 0f)
                : RectangleF.Empty;
            return ed;
        }

        #endregion

        private sealed class ElementData : IElementData
        {
            public object Key { get; set; }
            public string Name { get; set; }
            public RectangleF ParentPlacement { get; set; }
        }
    }
}
