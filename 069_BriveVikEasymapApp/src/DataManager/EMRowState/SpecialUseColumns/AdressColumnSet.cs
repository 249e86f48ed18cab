/*
 * Records which columns of a named data source hold address parts for geocoding, and persists that
 * record as XML. The IsValid extension checks whether such a record still fits a given data
 * source. The registry holds these records and finds them either by data source name or by equal
 * name and settings.
 */
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Maps.Services.Geocoding.AdressGeocoding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.DataManager.EMRowState.SpecialUseColumns
{
    public class AdressColumnSet : IXmlSerializable
    {
        private AdressGeocodeSettings _geocodeSettings;

        public String DataSourceName { get; set; }

        public AdressGeocodeSettings GeocodeSettings
        {
            get => _geocodeSettings;
            set => _geocodeSettings = value.CloneBySerialization();
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            // The data source name is an attribute of the start element, so it is read before
            // ReadElements moves into the content. GeocodeSettings then comes from the child
            // elements.
            DataSourceName = rh.GetAttribute(nameof(DataSourceName), DataSourceName);
            rh.ReadElements();
            GeocodeSettings = (AdressGeocodeSettings)rh.Read(nameof(GeocodeSettings), GeocodeSettings);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            wh.WriteAttributeString(nameof(DataSourceName), DataSourceName);
            wh.Write(nameof(GeocodeSettings), GeocodeSettings);
        }
    }

    public static class AdressColumnSetExtensions
    {
        /// <summary>
        /// A null column name counts as valid, so an unset address part does not invalidate the
        /// set. A named column must exist by tag or name and must not be deleted.
        /// </summary>
        private static bool IsColumnValid(IDataSource ds, String colName)
        {
            if (ds == null) throw new ArgumentNullException(nameof(ds));
            if (colName == null) return true;
            var col = ds.Columns.FromTagOrName(colName);
            return col != null && !col.Deleted;
        }

        /// <summary>
        /// The name must match exactly, and then all six address columns must pass. For example, a
        /// deleted street column makes the set invalid even when the other five exist.
        /// </summary>
        public static bool IsValid(this AdressColumnSet acs, IDataSource ds)
        {
            if (acs == null) throw new ArgumentNullException(nameof(acs));
            if (ds == null) throw new ArgumentNullException(nameof(ds));

            if (acs.DataSourceName != ds.Name) return false;

            return
                IsColumnValid(ds, acs.GeocodeSettings.CountryCol) &&
                IsColumnValid(ds, acs.GeocodeSettings.DistrictCol) &&
                IsColumnValid(ds, acs.GeocodeSettings.HNrCol) &&
                IsColumnValid(ds, acs.GeocodeSettings.OrtCol) &&
                IsColumnValid(ds, acs.GeocodeSettings.PlzCol) &&
                IsColumnValid(ds, acs.GeocodeSettings.StreetCol);
        }
    }

    public class AdressColumnSetRegistry : IEnumerable<AdressColumnSet>, IXmlSerializable
    {
        public AdressColumnSetRegistry()
        {
            Entries = new Common.Serialization.SerializableList<AdressColumnSet>();
        }

        protected Common.Serialization.SerializableList<AdressColumnSet> Entries { get; set; }

        public void Add(AdressColumnSet entry) => Entries.Add(entry);

        /// <summary>
        /// Matches only on the component's Name against the stored data source name.
        /// </summary>
        public IEnumerable<AdressColumnSet> FindByDataSource(Common.ComponentModel.ILTComponent c) => Entries.Where(e => e.DataSourceName == c.Name);

        /// <summary>
        /// Compares content instead of references: the same data source name and settings that the
        /// shared comparer treats as equal.
        /// </summary>
        public IEnumerable<AdressColumnSet> Find(AdressColumnSet entry) => Entries.Where(e => e.DataSourceName == entry.DataSourceName && AdressGeocodeSettingsEqualityComparer.Instance.Equals(e.GeocodeSettings, entry.GeocodeSettings));

        public void RemoveAt(int index) => Entries.RemoveAt(index);

        public bool Remove(AdressColumnSet entry) => Entries.Remove(entry);

        public void Clear() => Entries.Clear();

        public int Count => Entries.Count;

        public IEnumerator<AdressColumnSet> GetEnumerator() => Entries.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            var rh = new LTXmlReaderHelper(reader);
            // The custom handler loads the Entries element into the existing list. The following
            // Read then assigns Entries from the helper, with the current list as the fallback.
            rh.AddCustomHandler(nameof(Entries), Entries.ReadXml);
            rh.ReadElements();
            Entries = (Common.Serialization.SerializableList<AdressColumnSet>)rh.Read(nameof(Entries), Entries);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            var wh = new LTXmlWriterHelper(writer);
            // The type attribute is omitted, so the element contains only the serialized entries.
            wh.Write(nameof(Entries), Entries, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
        }
    }
}
