/*
 * Computes a calculated-column value by geocoding a data row to a WGS84 point and asking an
 * ILiegtInLayer which element keys lie there. GetValue checks Ready, gets the point through
 * GetLatLon and Geocoder, then checks Datencache before calling Layer.GetElementsAt, so rows that
 * share a point query the layer only once. It returns the key string or DBNull and adds the
 * elapsed ticks to a running total.
 */
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    public class LiegtInWorker
    {
        /// <summary>
        /// Protected, so instances come only from subclasses, which must assign Geocoder and Layer
        /// themselves.
        /// </summary>
        protected LiegtInWorker()
        {
        }
        private ILiegtInLayer _Layer;

        
        /// <summary>
        /// Keyed by WGS84 point and filled lazily; nothing in this class removes entries, so later
        /// rows at the same point reuse the first result.
        /// </summary>
        Dictionary<PointF, string> m_datencache;
        internal Dictionary<PointF, string> Datencache
        {
            get
            {
                if (m_datencache != null)
                    return m_datencache;

                m_datencache = new Dictionary<PointF, string>(1000);
                return m_datencache;
            }
        }

        public ILiegtInLayer Layer
        {
            get
            {
                return _Layer;
            }
            set
            {
                if (_Layer == value)
                    return;
                _Layer = value;
            }
        }

        IGeocoderComponent m_geocoder;
        public IGeocoderComponent Geocoder
        {
            get { return m_geocoder; }
            set { m_geocoder = value; }
        }

        SpatialReference m_geocoderOutputProjectionSettings;
        BriveVik.Projection.Projection m_proj;
        public SpatialReference GeocoderOutputProjectionSettings
        {
            get { return m_geocoderOutputProjectionSettings; }
            set
            {
                m_geocoderOutputProjectionSettings = value;
                if (m_geocoderOutputProjectionSettings == null)
                {
                    m_proj = null;
                    return;
                }
                m_proj = new BriveVik.Projection.Projection(m_geocoderOutputProjectionSettings, SpatialReference.LatLonWGS84);
            }
        }

        private bool Ready
        {
            get
            {
                // A missing layer counts as not ready, which makes GetValue return DBNull.
                return Layer?.Ready ?? false;
            }
        }


        public object GetValue(ITypedList dataSource, object row)
        {
            if (!Ready)
                return DBNull.Value;

            PointF? pt;
            pt = GetLatLon(dataSource, row);
            if (pt.HasValue == false)
                return DBNull.Value;

            int start;
            start = Environment.TickCount;
            try
            {
                PointF tpk;
                tpk = pt.Value;
                string res;
                // Example: two rows geocoded to the same point; the first misses, queries the
                // layer and stores the string, and the second returns the stored string directly.
                if (Datencache.TryGetValue(pt.Value, out res) == false)
                {
                    var elems = Layer.GetElementsAt(tpk);
                    // A null result is not cached, so the layer is asked again for the next row at
                    // this point, whereas an empty sequence is cached.
                    if (elems == null)
                        return DBNull.Value;

                    res = (string)KommaSeparatedList.CalcKommaSeparatedList(elems);
                    Datencache[pt.Value] = res;
                }

                // Empty strings, including a cached empty result, become DBNull.
                if (string.IsNullOrEmpty(res))
                    return DBNull.Value;
                return res;
            }
            finally
            {
                // Runs on every exit, early returns included; the int subtraction stays correct
                // across a TickCount wraparound.
                int e;
                e = Environment.TickCount;
                m_nCommonTimeUsed += e - start;
            }
        }

        public PerformanceMonitor PerformanceMonitor
        { get; set; }

        int m_nCommonTimeUsed;
        int m_nCnt = 0;

        void WritePerformanceLog()
        {
            if (PerformanceMonitor == null)
                return;
            if (++m_nCnt % 500 != 0)
                return;
            m_nCnt = 0;
        }

        private PointF? GetLatLon(ITypedList dataSource, object row)
        {
            PointF res;
            // Requires Geocoder to be set; the returned point always has a value.
            res = Geocoder.GetPosition(dataSource, row).ToPoint(SpatialReference.LatLonWGS84);

            return res;
        }
    }
}
