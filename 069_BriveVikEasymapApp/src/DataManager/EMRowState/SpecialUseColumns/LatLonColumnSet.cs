/*
 * Records which two columns of a named data source hold latitude and longitude, and persists that
 * record as XML attributes. The IsValid extension checks whether the record still fits a given
 * data source. The registry holds such records and finds them by data source name or by all three
 * names.
 */
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.DataManager.EMRowState.SpecialUseColumns
{
    public class LatLonColumnSet : IXmlSerializable
    {
        public String DataSourceName { get; set; }

        public String LatColumnName { get; set; }

        public String LonColumnName { get; set; }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// All three names are attributes of the start element and are read before ReadElements
        /// consumes the element's content.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            DataSourceName = rh.GetAttribute(nameof(DataSourceName), DataSourceName);
            LatColumnName = rh.GetAttribute(nameof(LatColumnName), LatColumnName);
            LonColumnName = rh.GetAttribute(nameof(LonColumnName), LonColumnName);
            rh.ReadElements();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            wh.WriteAttributeString(nameof(DataSourceName), DataSourceName);
            wh.WriteAttributeString(nameof(LatColumnName), LatColumnName);
            wh.WriteAttributeString(nameof(LonColumnName), LonColumnName);
        }
    }

    public static class LatLonColumnSetExtensions
    {
        /// <summary>
        /// Columns are looked up through the indexer by name only. A null name counts as valid, and
        /// a missing or deleted column does not.
        /// </summary>
        private static bool IsColumnValid(IDataSource ds, String colName)
        {
            if (ds == null) throw new ArgumentNullException(nameof(ds));
            if (colName == null) return true;
            var col = ds.Columns[colName];
            return col != null && !col.Deleted;
        }

        /// <summary>
        /// Requires the exact data source name and then checks the latitude and longitude columns.
        /// For example, a set for "Customers" tested against "Orders" gives false without looking
        /// at any column.
        /// </summary>
        public static bool IsValid(this LatLonColumnSet acs, IDataSource ds)
        {
            if (acs == null) throw new ArgumentNullException(nameof(acs));
            if (ds == null) throw new ArgumentNullException(nameof(ds));

            if (acs.DataSourceName != ds.Name || ds == null) return false;

            return
            IsColumnValid(ds, acs.LatColumnName) &&
            IsColumnValid(ds, acs.LonColumnName);
        }
    }

    public class LatLonColumnSetRegistry : IEnumerable<LatLonColumnSet>, IXmlSerializable
    {
        public LatLonColumnSetRegistry()
        {
            Entries = new Common.Serialization.SerializableList<LatLonColumnSet>();
        }

        protected Common.Serialization.SerializableList<LatLonColumnSet> Entries { get; set; }

        public void Add(LatLonColumnSet entry) => Entries.Add(entry);

        /// <summary>
        /// Matches only on the component's Name against the stored data source name.
        /// </summary>
        public IEnumerable<LatLonColumnSet> FindByDataSource(Common.ComponentModel.ILTComponent c) => Entries.Where(e => e.DataSourceName == c.Name);

        /// <summary>
        /// Two sets match when all three names are equal; references play no role.
        /// </summary>
        public IEnumerable<LatLonColumnSet> Find(LatLonColumnSet entry) => Entries.Where(e => e.DataSourceName == entry.DataSourceName && e.LatColumnName == entry.LatColumnName && e.LonColumnName == entry.LonColumnName);

        public void RemoveAt(int index) => Entries.RemoveAt(index);

        public bool Remove(LatLonColumnSet entry) => Entries.Remove(entry);

        public void Clear() => Entries.Clear();

        public int Count => Entries.Count;

        public IEnumerator<LatLonColumnSet> GetEnumerator() => Entries.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The custom handler reads the Entries element into the list that already exists.
            var rh = new LTXmlReaderHelper(reader);
            rh.AddCustomHandler(nameof(Entries), Entries.ReadXml);
            rh.ReadElements();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            // The type attribute is omitted, so the element contains only the serialized entries.
            wh.Write(nameof(Entries), Entries, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
        }
    }
}
