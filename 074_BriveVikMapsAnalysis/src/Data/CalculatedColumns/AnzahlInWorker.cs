/*
 * Counts, for each row of a data source, how many points of an analysis layer fall inside the area
 * that the row's key names, and returns the count as a double. Validate builds a spatial point
 * tree from PointInfos once and opens an empty per-key result cache. GetValue reads the row key
 * through a cached property descriptor. On a cache miss it passes the target layer a delegate for
 * rectangle queries on that tree, together with the points' spatial reference, and stores the
 * count it gets back. Invalidate drops the cache, the point tree and the descriptor, so the next
 * access rebuilds them.
 */
using BriveVik.Common.Comparison;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Layout.Styles;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    public class AnzahlInWorker
    {
        private Dictionary<object, int> m_datencache;
        /// <summary>
        /// Reading the cache runs Validate first; it stays null when the analysis layer provides no
        /// virtual children.
        /// </summary>
        internal Dictionary<object, int> Datencache
        {
            get
            {
                Validate();
                return m_datencache;
            }
        }
        private void Invalidate()
        {
            // A cache that was never built has nothing to discard, so the other fields are kept as
            // well.
            if (m_datencache == null) return;
            m_datencache = null;
            _CurrentKeyPropertyDescriptor = null;
            _CurrentPoints = null;
        }


        /// <summary>
        /// Uses the shape's bounding box as a cheap prefilter on the tree, then confirms each
        /// candidate with the exact polygon test; a null or empty shape counts 0.
        /// </summary>
        private static int GetAnzChildsIn(BriveVik.Geometry.M2DTree pointTree, BriveVik.Geometry.PolyPolygonF shape)
        {
            if (shape == null || shape.IsEmpty) return 0;
            int result = 0;
            foreach (var c in pointTree.getPointsInRect(shape.BoundingBox))
            {
                if (shape.Contains(new Drawing.PointF(c.X, c.Y))) result++;
            }
            return result;
        }

        private class _PtInfo : BriveVik.Geometry.IPointF
        {
            public _PtInfo(Drawing.PointF fpt)
            {
                this.X = fpt.X;
                this.Y = fpt.Y;
            }

            public float X { get; set; }
            public float Y { get; set; }
        }

        /// <summary>
        /// Points come from the symbol layer's object centers unless only visible objects are
        /// counted; otherwise from virtual children, skipping null, hidden or unplaced ones. A
        /// deleted analysis ends the sequence empty.
        /// </summary>
        private IEnumerable<_PtInfo> PointInfos
        {
            get
            {
                var _ptwl = Analyse.AnalyseLayer as Layers.SymbolAnalysisLayer;
                var _vl = Analyse.AnalyseLayer as IVirtualChildProvidingLayer;
                if (Analyse.Deleted) yield break;
                if (_ptwl != null && !CountVisiblesOnly)
                {
                    var _ppt = _ptwl.PunktAnalyse;
                    if (_ppt != null)
                    {
                        for (int z = 0; z < _ppt.ObjectCount; z++)
                        {
                            yield return new AnzahlInWorker._PtInfo(_ptwl.GetCenter(z));
                        }
                    }
                }
                else if (_vl != null)
                {
                    for (int z = 0; z < _vl.VChildCount; z++)
                    {
                        var _vc = _vl.GetVChild(z);
                        if (_vc == null) continue;
                        if (CountVisiblesOnly && (!_vc.Visible || _vc.Location.IsEmpty())) continue;
                        yield return new AnzahlInWorker._PtInfo(_vc.Location.Pivot);
                    }
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        private Projection.SpatialReference PointInfosSpatialReference
        {
            get
            {
                // Null when there is no layer, it is deleted, or no GeographicArea parent is
                // found.
                var _l = Analyse?.AnalyseLayer;
                if (_l == null || _l.Deleted) return null;
                var _p = _l.FindTypedParent<GeographicArea>();
                return _p?.ProjectionSettings;
            }
        }

        internal void Validate()
        {
            // Built once; later calls reuse the tree and cache until Invalidate.
            if (m_datencache != null) return;
            var _pl = Analyse.AnalyseLayer as IVirtualChildProvidingLayer;
            if (_pl == null) return;

            this._CurrentPoints = new BriveVik.Geometry.M2DTree();
            foreach (var _pt in PointInfos)
            {
                _CurrentPoints.insert(_pt);
            }
            // Keys are compared with LTGeneralKeyComparer rather than default equality; 1000 is
            // only the initial capacity.
            m_datencache = new Dictionary<object, int>(1000, BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance);
        }

        public IAnzahlInTarget Layer { get; set; }
        public Analysis Analyse { get; set; }
        public string KeyColumnName { get; set; }
        public bool CountVisiblesOnly { get; set; }

        protected BriveVik.Geometry.M2DTree _CurrentPoints;
        protected System.ComponentModel.PropertyDescriptor _CurrentKeyPropertyDescriptor;

        private IEnumerable<Drawing.PointF> InternalGetPointsInRect(Drawing.RectangleF r)
        {
            // Turns the tree hits into plain PointF values and collects them into an array before
            // returning.
            return _CurrentPoints.getPointsInRect(r).Select(_ipt => new Drawing.PointF(_ipt.X,_ipt.Y)).ToArray();
        }

        public object GetValue(ITypedList dataSource, object row)
        {
            // The descriptor is looked up on the first call only and then reused for later rows.
            if (_CurrentKeyPropertyDescriptor == null) _CurrentKeyPropertyDescriptor = dataSource.GetItemProperties(null)[KeyColumnName];
            if (_CurrentKeyPropertyDescriptor == null || Layer == null) return System.DBNull.Value;
            object key = _CurrentKeyPropertyDescriptor.GetValue(row);
            if (key == System.DBNull.Value) return System.DBNull.Value;
            Int32 _val = -1;
            var _cache = Datencache;
            if (_cache == null) return System.DBNull.Value;
            if (!_cache.TryGetValue(key, out _val))
            {
                // The layer decides which points in the returned rectangles count for this key; -1
                // from it means no value.
                _val = Layer.GetContainedPointCount(key, InternalGetPointsInRect, PointInfosSpatialReference);
                m_datencache[key] = _val;
            }
            // For example, a stored 3 returns 3.0, while a stored -1 returns DBNull.
            if (_val == -1) return DBNull.Value;
            return Convert.ToDouble(_val);
        }
    }
}
