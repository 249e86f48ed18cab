using System;

using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.List;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
    [HideNodeAndChildNodes]
    public class CombinedMapObjectAndLatLonGeocoder : MapObjectGeocoder
    {
        private LatLonGeocoder m_geocoderLatLon = new LatLonGeocoder();

        public CombinedMapObjectAndLatLonGeocoder()
            : base()
        {
            this.Caption = "CombinedMapObjectAndLatLonGeocoder";
        }

        /// <summary>
        /// These properties keep no state of their own; they forward to the nested lat/lon
        /// geocoder.
        /// </summary>
        public string m_FieldLat
        {
            get { return m_geocoderLatLon.m_FieldLat; }
            set { m_geocoderLatLon.m_FieldLat = value; }
        }
        public string m_FieldLon
        {
            get { return m_geocoderLatLon.m_FieldLon; }
            set { m_geocoderLatLon.m_FieldLon = value; }
        }

        public SpatialReference ProjectionSettings
        {
            get { return m_geocoderLatLon.ProjectionSettings; }
            set { m_geocoderLatLon.ProjectionSettings = value; }
        }

        public override IGeoCoordinate GetPosition(ITypedList table, Object row)
        {
            // Without a latitude or longitude field the record is matched by key; it returns an
            // empty point only when no key field is set either.
            if (string.IsNullOrEmpty(m_FieldLat) || string.IsNullOrEmpty(m_FieldLon))
            {
                if (this.m_FieldKey == null)
                    return ErrorCoordinate.Instance;
                return base.GetPosition(table, row);
            }

            Object lat = table.GetPropertyDescriptor(m_FieldLat).GetValue(row);
            Object lon = table.GetPropertyDescriptor(m_FieldLon).GetValue(row);
            // A record is placed by latitude and longitude only when both values are set; if either
            // is null or DBNull (an empty cell of a table) it falls back to matching the record to a
            // map object by key.
            if ((lat != null) && (lon != null) && !(lat is DBNull) && !(lon is DBNull))
            {
                return m_geocoderLatLon.GetPosition(table, row);
            }
            else
            {
                return base.GetPosition(table, row);
            }
        }

        /// <summary>
        /// Both geocoders are reset so neither carries state from a previous run.
        /// </summary>
        public override void StartNewGeocoding()
        {
            m_geocoderLatLon.StartNewGeocoding();
            base.StartNewGeocoding();
        }
        #region IXmlSerializable Member

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // Base class elements are read before the nested lat/lon geocoder, matching the order
            // WriteXml writes them; changing one order without the other breaks loading.
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));

            // This replaces the nested geocoder, so the lat/lon fields and projection settings
            // afterwards come from the loaded instance.
            m_geocoderLatLon = (LatLonGeocoder)helper.Read(
                "GeocoderLatLon",
                (IXmlSerializable)m_geocoderLatLon);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

            helper.Write("GeocoderLatLon", m_geocoderLatLon, null);
        }
        #endregion

    }
}
