/*
 * Reads a position straight from two columns of a row, one holding latitude and one longitude, and
 * returns it as a WGS84 coordinate. The two field names drive everything: Ready needs both, each
 * setter reports changes and drops the spatial index this instance created, and the XML form
 * stores them as attributes. For rectangle queries the geocoder registers a named point index on
 * the data source, backed by a copy of itself, and keeps it in _ownedIndex so that it can be
 * removed again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Spatial;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Analysis.Recordbased.Geocoder.Internal;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
    [BriveVik.Common.Hierarchy.HideNodeAndChildNodes]
    public class LatLonGeocoder : BaseGeocoder, IGeocoderSourceInfos, IRowsInRectSupport
    {
        CachedPropertyDescriptor _cachedLatPropertyDescriptor = new CachedPropertyDescriptor();
        CachedPropertyDescriptor _cachedLonPropertyDescriptor = new CachedPropertyDescriptor();

        private string m_fieldLat;
        private string m_fieldLon;

        public string m_FieldLat
        {
            get { return m_fieldLat; }
            set
            {
                // Ready is read before the assignment so RaiseReadyStateChanged can compare. The
                // owned index is dropped on every assignment, even an unchanged one, while
                // PropertyChanged fires only for a new value; m_FieldLon follows the same order.
                var oldReadyState = Ready;
                var oldValue = m_fieldLat;
                m_fieldLat = value;
                
                RaiseReadyStateChanged(oldReadyState);
                InvalidateSpatialIndex();

                if (oldValue != m_fieldLat)
                {
                    RaisePropertyChanged(nameof(m_FieldLat), oldValue, m_FieldLat);
                }
            }
        }

        public string m_FieldLon
        {
            get { return m_fieldLon; }
            set
            {
                var oldReadyState = Ready;
                var oldValue = m_fieldLon;
                m_fieldLon = value;

                RaiseReadyStateChanged(oldReadyState);
                InvalidateSpatialIndex();

                if (oldValue != m_fieldLon)
                {
                    RaisePropertyChanged(nameof(m_FieldLon), oldValue, m_fieldLon);
                }
            }
        }

        /// <summary>
        /// Liefert eine Position für die angegebene Datenbankzeile.
        /// </summary>
        /// <param name="table">Die Tabelle mit der Datenzeile.</param>
        /// <param name="row">Die Datenzeile.</param>
        /// <returns>Die Position.</returns>
        public override IGeoCoordinate GetPosition(ITypedList table, object row)
        {
            // Every failure path returns ErrorCoordinate.Instance instead of null: missing field
            // names, a column not found in the table, an empty or DBNull cell, or text that does
            // not parse.
            if (m_FieldLat == null || m_FieldLon == null)
            {
                return ErrorCoordinate.Instance;
            }

            PropertyDescriptor pdLat = _cachedLatPropertyDescriptor.GetPropertyDescriptor(table, m_FieldLat);
            PropertyDescriptor pdLon = _cachedLonPropertyDescriptor.GetPropertyDescriptor(table, m_FieldLon);
            if (pdLat == null || pdLon == null)
            {
                return ErrorCoordinate.Instance;
            }
            object objLon = pdLon.GetValue(row);
            object objLat = pdLat.GetValue(row);
            if (objLon == null || objLat == null || objLon is DBNull || objLat is DBNull)
            {
                return ErrorCoordinate.Instance;
            }

            // A LatLng cell supplies the matching component, so both fields may name the same
            // LatLng column: the lon field yields its Lon and the lat field its Lat.
            if (objLon is LatLng) { objLon = ((LatLng)objLon).Lon; }
            if (objLat is LatLng) { objLat = ((LatLng)objLat).Lat; }

            float flLon;
            // Primitive values such as double convert directly, e.g. 48.137 becomes 48.137f.
            // Decimal and string values go through ToString and float.TryParse, which uses the
            // current culture's number format.
            if (objLon.GetType().IsPrimitive)
            {
                flLon = Convert.ToSingle(objLon);
            }
            else
            {
                if (!float.TryParse(objLon.ToString(), out flLon))
                {
                    return ErrorCoordinate.Instance;
                }
            }
            float flLat;
            if (objLat.GetType().IsPrimitive)
            {
                flLat = Convert.ToSingle(objLat);
            }
            else
            {
                if (!float.TryParse(objLat.ToString(), out flLat))
                {
                    return ErrorCoordinate.Instance;
                }
            }

            // Longitude is stored as X and latitude as Y, e.g. lon 11.58 and lat 48.14 give
            // PointF(11.58, 48.14).
            GeoCoordinate pos = new GeoCoordinate(new Drawing.PointF(flLon, flLat), SpatialReferenceLatLonWGS84);
            return pos;
        }

        private static SpatialReference SpatialReferenceLatLonWGS84 = SpatialReference.LatLonWGS84;

        /// <summary>
        /// Projection of the map the positions are used on. The positions themselves are WGS84 geo
        /// coordinates that carry their own reference, so it is only kept for the callers.
        /// </summary>
        public SpatialReference ProjectionSettings { get; set; }

        /// <summary>
        /// Projection into the map the positions are shown on; the editor clears it, since the
        /// positions carry their own WGS84 reference.
        /// </summary>
        public BriveVik.Projection.Projection ProjectionObject { get; set; }

        /// <summary>
        /// A new run builds its spatial index afresh.
        /// </summary>
        public override void StartNewGeocoding()
        {
            InvalidateSpatialIndex();
        }

        public override bool Ready
        {
            get { return base.Ready && m_FieldLat != null && m_FieldLon != null; }
        }

        /// <summary>
        /// Holds the Proj4Settings reference read from XML only so WriteXml can write it back
        /// unchanged; nothing else in this class reads it.
        /// </summary>
        SpatialReference _dbgZwischenspeicher;

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            // Assigning through the properties runs their setters, so loading also drops any owned
            // index and raises change events; a missing attribute gives the passed default, an
            // empty string.
            m_FieldLat = rh.GetAttribute("FieldLat", "");
            m_FieldLon = rh.GetAttribute("FieldLon", "");

            _dbgZwischenspeicher = rh.ReadSpatialReference("Proj4Settings");
            
            rh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            // Attributes must come before WriteBaseClass, since XmlWriter accepts no attribute
            // after child content.
            wh.WriteAttributeString("FieldLat", m_FieldLat);
            wh.WriteAttributeString("FieldLon", m_FieldLon);

            wh.WriteSpatialReference("Proj4Settings", _dbgZwischenspeicher);
            
            wh.WriteBaseClass(base.WriteXml);
        }

        #region IGeocoderSourceInfos

        /// <summary>
        /// Yields only the fields that are set, so a geocoder with one field gives one name and an
        /// unconfigured one gives none.
        /// </summary>
        IEnumerable<string> IGeocoderSourceInfos.GetSourceFieldNames()
        {
            if (m_FieldLat != null)
            {
                yield return m_FieldLat;
            }
            if (m_FieldLon != null)
            {
                yield return m_FieldLon;
            }
        }

        #endregion

        #region IRowsInRectSupport

        /// <summary>
        /// GetSpatialIndex never returns null, so this is true whenever the table maps to a data
        /// source; as a side effect the index is registered there.
        /// </summary>
        public bool IsGetRowIndicesInRectAvailable(ITypedList table)
        {
            var ds = table.ToDataSource();
            return ds != null && GetSpatialIndex(ds) != null;
        }

        /// <summary>
        /// Removes only the index this instance created; a same-named index built by another
        /// instance is left on the data source.
        /// </summary>
        private void InvalidateSpatialIndex()
        {
            if (_ownedIndex != null)
            {
                var ds = _ownedIndex.DataSource as IDataSource;
                if (ds != null && ds.Index.Contains(_ownedIndex))
                {
                    ds.Index.Remove(_ownedIndex);
                }
                _ownedIndex = null;
            }
        }

        private GeocoderIndexForPoints GetSpatialIndex(IDataSource ds)
        {
            // The name encodes both fields, e.g. Breite and Laenge give
            // LatLonGeocoder_Lat=Breite_Lon=Laenge, so geocoders with equal fields share one
            // index.
            string indexName = "LatLonGeocoder_Lat=" + m_FieldLat + "_Lon=" + m_FieldLon;
            foreach (var idx in ds.Index)
            {
                var gic = idx as GeocoderIndexForPoints;
                if (gic != null && gic.Name == indexName)
                {
                    return gic;
                }
            }

            var indexNeu = new GeocoderIndexForPoints(indexName, ds);

            // The index gets its own LatLonGeocoder with copied field names, so it keeps computing
            // positions for these fields even after this instance's fields change.
            var geocoder = new LatLonGeocoder();
            geocoder.m_FieldLat = this.m_FieldLat;
            geocoder.m_FieldLon = this.m_FieldLon;
            
            indexNeu.Geocoder = geocoder;
            indexNeu.Name = indexName;
            indexNeu.ProjectionSettings = SpatialReference.LatLonWGS84;
            ds.Index.Add(indexNeu);
            _ownedIndex = indexNeu;
            return indexNeu;
        }

        GeocoderIndexForPoints _ownedIndex = null;

        public IEnumerable<int> GetRowIndicesInRect(ITypedList table, IGeoBounds rect)
        {
            var ds = table.ToDataSource();
            if (ds == null)
            {
                return new int[0];
            }

            var spatialIndex = GetSpatialIndex(ds);

            {
                if (spatialIndex == null)
                {
                    return new int[0];
                }

                // Invalidate is called on the index before every query; the rectangle is then
                // converted into the index's WGS84 reference and the matching row indices are
                // returned.
                spatialIndex.Invalidate();
                var rc = rect.ToRectangle(spatialIndex.ProjectionSettings);
                var sr = spatialIndex.GetAll(rc);
                return sr.RowIndices;
            }
        }

        #endregion
    }
}
