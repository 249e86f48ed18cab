/*
 * Turns a logical layer into a spatial index by letting the base class enumerate its elements by
 * position, each wrapped in a _LayerSpatialElement that forwards key, index, bounds and shape to
 * the layer element. Spatial queries go through a LogicalLayerQuerySource, which the base class
 * creates once and caches. The query source uses the layer's own rectangle search or picking when
 * the layer offers IGetElementsInSupport or IPickSupport, and otherwise scans every element and
 * tests its ParentPlacement bounds. Without a layer the index counts as empty and queries yield
 * nothing.
 */
using System;
using System.Diagnostics;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.Data.Indices.Impementation;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using System.Collections.Generic;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.Data.Indices
{
    /// <summary>
    /// <see cref="ISimpleIndex"/> auf der Basis einer Ebene
    /// </summary>
    public class LogicalLayerSpatialIndex : SimpleSpatialIndexBase
    {
        public LogicalLayerSpatialIndex(string name) : base(name)
        {
        }


        public LogicalLayerSpatialIndex(string name, LogicalLayerDataSource dataSource) : base(name, dataSource)
        {
            DataSource = dataSource;
            // A null data source leaves LogicalLayer null, which makes GetCount return 0.
            LogicalLayer = dataSource?.LogicalLayer;
        }

        public LogicalLayerSpatialIndex(string name, DataSourceBase dataSource, IGeographicStructure layer)
            : base(name, dataSource)
        {
            DataSource = dataSource;
            LogicalLayer = layer;
        }

        public IGeographicStructure LogicalLayer { get; private set; }

        /// <summary>
        /// Gibt die Anzangl der zu indizierenden Werte zurück.
        /// </summary>
        /// <returns></returns>
        protected override int GetCount()
        {
            return (int)(LogicalLayer?.Elements.Count ?? 0);
        }


        /// <summary>
        /// Erstellt für die angegebene ID Schlüsselwerte.
        /// </summary>
        protected override ISpatialElement CreateSpatialElement(int n)
        {
            // GetCount reports 0 without a layer, so base enumeration never reaches this throw;
            // only direct calls do.
            if (LogicalLayer == null) throw new ArgumentOutOfRangeException();

            // n comes from the base enumeration, 0 to GetCount() - 1, and is converted to uint for
            // the layer's element collection.
            ILayerElement elem = LogicalLayer.Elements[(uint)n];
            return CreateSpatialElement(elem);
        }

        /// <summary>
        /// Shared with the query source, which wraps elements returned by the layer's searches; a
        /// null element gives a null result instead of a wrapper.
        /// </summary>
        protected ISpatialElement CreateSpatialElement(ILayerElement elem)
        {
            if (elem == null)
            {
                return null;
            }

            return new _LayerSpatialElement(elem);
        }

        protected override ISpatialQuerySource CreateSpatialQuerySource()
        {
            return new LogicalLayerQuerySource(this);
        }


        /// <summary>
        /// Forwards Key and Index to the layer element, so SpatialElementEqualityComparer matches
        /// wrappers by the element's key and KeyToIndex returns the element's position in the
        /// layer.
        /// </summary>
        private class _LayerSpatialElement : ISpatialElement
        {
            public _LayerSpatialElement(ILayerElement elem)
            {
                LayerElement = elem;
            }

            public ILayerElement LayerElement { get; private set; }


            public object Key => LayerElement.Key;

            public int Index => (int)LayerElement.Index;

            public SpatialReference ProjectionSettings => ((IGeographicStructure)LayerElement.Layer).ProjectionSettings;

            public RectangleF GetBounds()
            {
                return LayerElement.ParentPlacement;
            }

            public GeometricDimension GetGeometricDimension()
            {
                // Falls back from the element's own dimension to its layer's, and only if both are
                // Undefined asserts and assumes a point.
                GeometricDimension result = LayerElement.GetGeometricDimension();
                if (result == GeometricDimension.Undefined)
                {
                    result = LayerElement.Layer.GetGeometricDimension();
                }

                if (result == GeometricDimension.Undefined)
                {
                    TraceHelper.Assert(false, "Dimension des Elements konnte nicht ermittelt werden.");
                    result = GeometricDimension.Punctiform;
                }

                return result;
            }




            public PolyPolygonF GetPolygon()
            {
                // Unlike GetPolyline, this casts directly and expects the element to implement
                // IPolygonBound.
                return ((IPolygonBound)LayerElement).Shape;
            }

            public PolyPolylineF GetPolyline()
            {
                return (LayerElement as IPolylineBound)?.Outline;
            }

            public PointF GetCoordinate()
            {
                return LayerElement.RepresentativePoint;
            }
        }


        /// <summary>
        /// Reads the layer through its owning index on each call instead of keeping its own copy.
        /// </summary>
        private class LogicalLayerQuerySource : ISpatialQuerySource
        {
            public LogicalLayerQuerySource(LogicalLayerSpatialIndex owner)
            {
                SimpleSpatialIndex = owner;
            }

            public LogicalLayerSpatialIndex SimpleSpatialIndex { get; private set; }

            public IGeographicStructure LogicalLayer => SimpleSpatialIndex?.LogicalLayer;

            public SpatialReference ProjectionSettings => LogicalLayer?.ProjectionSettings;

            /// <summary>
            /// Runs lazily, so the layer is searched only while the caller iterates.
            /// </summary>
            public IEnumerable<ISpatialElement> GetObjectsIn(RectangleF bereich)
            {
                Debug.Assert(bereich == bereich.GetNormalized(), "Rectangle ist nicht normalisiert.");

                if (LogicalLayer == null) yield break;

                // ReSharper disable once SuspiciousTypeConversion.Global
                var ls = LogicalLayer as IGetElementsInSupport;
                if (ls != null)
                {
                    var args = new ElementsInRectArgs(bereich, Factories.Instance.GetMeasurementGraphicsSource(), null, true);
                    foreach (ILayerElement obj in ls.GetIn(args))
                    {
                        yield return SimpleSpatialIndex.CreateSpatialElement(obj);
                    }
                }
                else
                {
                    // Without layer search support every element is tested by its bounding
                    // rectangle only, so an element is returned whenever its bounds intersect the
                    // area, even if its shape lies outside.
                    foreach (ILayerElement obj in LogicalLayer.Elements)
                    {
                        RectangleF r = obj.ParentPlacement;
                        Debug.Assert(r == r.GetNormalized());

                        if (r.IntersectsWith(bereich))
                        {
                            yield return SimpleSpatialIndex.CreateSpatialElement(obj);
                        }
                    }
                }
            }

            public IEnumerable<ISpatialElement> GetObjectsAt(PointF punkt)
            {
                if (LogicalLayer == null) yield break;

                var ps = LogicalLayer as IPickSupport;
                if (ps != null)
                {
                    var sc = new PickGeometryStylingContext();
                    // Picks at the point with a tolerance of 0.0f, using the stub styling context
                    // below.
                    PickArgs pa = new PickArgs(punkt, sc, Factories.Instance.GetMeasurementGraphicsSource(), 0.0f);
                    foreach (ILayerElement obj in ps.Pick(pa))
                    {
                        yield return SimpleSpatialIndex.CreateSpatialElement(obj);
                    }
                }
                else
                {
                    // Fallback hit test on bounding rectangles only: an element is returned when
                    // the point lies inside its ParentPlacement.
                    foreach (ILayerElement obj in LogicalLayer.Elements)
                    {
                        var r = obj.ParentPlacement;
                        if (r.Contains(punkt))
                        {
                            yield return SimpleSpatialIndex.CreateSpatialElement(obj);
                        }
                    }
                }
            }

            /// locale Klasse, die einen Stylingkontext cer Art emuliert, wie er auch aus der LogicalLayerListpicture geliefert wuerde.
            private class PickGeometryStylingContext : IStylingContext
            {
                /// <summary>
                /// Both size conversions return 0 for every input and unit.
                /// </summary>
                public float ToOutputSize(float f, Units units)
                {
                    return 0;
                }

                public float FromOutputSize(float f, Units units)
                {
                    return 0;
                }

                public bool SupportsUnit(Units unit)
                {
                    return true;
                }

                /// <summary>
                /// A fixed scale is returned because no real map view supplies one during picking.
                /// </summary>
                public double GetMapScale()
                {
                    return 0.00001;
                }
            }

        }
    }
}
