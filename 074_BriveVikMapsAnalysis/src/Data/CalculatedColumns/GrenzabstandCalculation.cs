/*
 * Computes how far a row's latitude/longitude point lies from the border of the area polygon named
 * by a given key, in meters when the layer has projection settings. The static helper projects the
 * WGS84 point into the polygon's spatial reference and measures the distance in coordinate units.
 * GrenzabstandWorker reads the point from two columns through cached descriptors, fetches and
 * caches the area shape, and scales the distance by meters per coordinate unit. LastError is reset
 * on every call and holds a message only for some failures.
 */
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using System.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    public static class GrenzabstandCalculation
    {
        public static double GetGrenzabstandInCoords(PointF ptLatLon, PolyPolygonF polygon, SpatialReference srPolygon)
        {
            // The transform comes from a shared projection cache, which avoids building it again
            // for every row.
            var _t = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, srPolygon);
            var _fptm = _t.Transform(ptLatLon);
            // The result is in the polygon's coordinate units, not meters.
            var _dmaybe = polygon.GetDistanceToBorder(_fptm);
            return _dmaybe;
        }
    }

    public class GrenzabstandWorker
    {
        public GeographicLayer Layer { get; set; }
        public string LatColumnName { get; set; }
        public string LonColumnName { get; set; }

        private System.ComponentModel.ITypedList m_lastdataSource;
        private PropertyDescriptor m_lastLatDescriptor;
        private PropertyDescriptor m_lastLonDescriptor;


        /// <summary>
        /// Both descriptors are cached for one data source; meeting a new source clears the other
        /// descriptor too, so neither stays stale.
        /// </summary>
        private PropertyDescriptor GetLatDescriptor(ITypedList dataSource)
        {
            if (object.ReferenceEquals(m_lastdataSource, dataSource) && m_lastLatDescriptor != null) return m_lastLatDescriptor;
            if (!object.ReferenceEquals(m_lastdataSource, dataSource)) m_lastLonDescriptor = null;
            m_lastLatDescriptor = TypedListHelper.GetProperty(dataSource, LatColumnName);
            m_lastdataSource = dataSource;
            return m_lastLatDescriptor;
        }

        private PropertyDescriptor GetLonDescriptor(ITypedList dataSource)
        {
            if (object.ReferenceEquals(m_lastdataSource, dataSource) && m_lastLonDescriptor != null) return m_lastLonDescriptor;
            if (!object.ReferenceEquals(m_lastdataSource, dataSource)) m_lastLatDescriptor = null;
            m_lastLonDescriptor = TypedListHelper.GetProperty(dataSource, LonColumnName);
            m_lastdataSource = dataSource;
            return m_lastLonDescriptor;
        }

        private double? m_fCachedMeterPerCoord;

        Projection.SpatialReference m_lastSt;

        /// <summary>
        /// With no projection settings the factor is 1.0, so distances stay in coordinate units.
        /// Otherwise it inverts the average coordinates-per-meter at the layer's center: 0.5
        /// coordinates per meter gives 2 meters per coordinate.
        /// </summary>
        private double GetMeterPerCoord(Projection.SpatialReference sr)
        {
            if (this.Layer?.LogicalLayer?.ProjectionSettings == null) return 1.0;
            if (m_lastSt == sr && m_fCachedMeterPerCoord != null) return m_fCachedMeterPerCoord.Value;
            m_fCachedMeterPerCoord = 1.0 / Projection.DistanceCalculation.GetCenterpointCoordinatesPerMeter(Layer.LogicalLayer.ParentPlacement, Layer.LogicalLayer.ProjectionSettings).Average;
            m_lastSt = Layer.LogicalLayer.ProjectionSettings;
            return m_fCachedMeterPerCoord.Value;
        }

        /// <summary>
        /// Keeps area shapes by key, so rows in the same area skip the element lookup.
        /// </summary>
        private BriveVik.Common.Collections.Cache<PolyPolygonF> m_cachedPolies = new BriveVik.Common.Collections.Cache<PolyPolygonF>(5);


        private PointF? GetPoint(ITypedList dataSource, object row)
        {
            var _dLat = GetLatDescriptor(dataSource);
            var _dLon = GetLonDescriptor(dataSource);
            // Null when either column is missing or either value fails to convert to a double.
            if (_dLat == null || _dLon == null) return null;
            object value = _dLat.GetValue(row);
            object value2 = _dLon.GetValue(row);
            double _lat;
            if (!LTConvert.TryToDouble(value, out _lat)) return null;
            double _lon;
            if (!LTConvert.TryToDouble(value2, out _lon)) return null;
            // X holds the longitude and Y the latitude.
            return new PointF((float)_lon, (float)_lat);

        }
        public string LastError { get; private set; }

        public double? GetValue(ITypedList dataSource, object row,object areaKeyAtPoint)
        {
            LastError = null;
            var _pt = GetPoint(dataSource, row);
            // A missing or unreadable point returns null without an error message.
            if (_pt == null) return null;
            if (Layer?.LogicalLayer == null)
            {
                LastError = "Keine Ebene gesetzt.";
                return null;
            }
            // A null area key returns null with no message, as does an element without a shape.
            if (areaKeyAtPoint == null) return null;

            var _polycache = this.m_cachedPolies.GetCacheItem(areaKeyAtPoint);
            if (_polycache == null)
            {
                var _el = Layer.LogicalLayer.Elements[areaKeyAtPoint];
                if (_el == null)
                {
                    LastError = "Element nicht gefunden.";
                    return null;
                }
                _polycache = _el.Shape;
                this.m_cachedPolies.AddCacheItem(areaKeyAtPoint, _polycache);
            }
            var _poly = _polycache;
            if (_poly == null) return null;
            var _dist = GrenzabstandCalculation.GetGrenzabstandInCoords(_pt.Value, _poly, Layer.LogicalLayer.ProjectionSettings);
            // For example, 250 coordinate units at 2 meters per coordinate gives 500.
            _dist *= GetMeterPerCoord(Layer.LogicalLayer.ProjectionSettings);
            return _dist;
        }
    }
}
