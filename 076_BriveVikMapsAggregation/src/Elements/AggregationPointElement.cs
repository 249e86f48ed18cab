/*
 * Represents an aggregated element of a point layer whose geometry is the set of points the layer
 * returns from GetPunktwolke for its key, each expanded into a shape by the layer. The shape, pick
 * test and output bounds each enumerate that set again on every call. Shapes come in two
 * qualities: the topological one unions the per-point shapes into merged polygons, while the quick
 * one only collects them side by side.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Maps.Aggregation.Elements
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BriveVik.Drawing;
    using BriveVik.Geometry;
    using BriveVik.Maps.Aggregation.Layer;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.SpecialSupports;

    /// <summary>
    /// Point element for aggregated point layers.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    internal class AggregationPointElement : AggregationMasterElement,
        IElementPoint, IOutputBoundsSupport, ICustomPickTest
    {
        #region Constructors

        static AggregationPointElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationPointElement));
        }

        public AggregationPointElement(AggregationPointLayer layer, object key)
            : base(layer, key)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Sealed, so derived types change the geometry through GetShape, which this property calls
        /// with topological quality.
        /// </summary>
        public sealed override PolyPolygonF Shape
        {
            get
            {
                // for snapping-operations, this needs to be quite exact
                return GetShape(PolygonQuality.Topological);
            }
        }

        public override PointF RepresentativePoint
        {
            get
            {
                AggregationPointLayer thisLayer = (AggregationPointLayer)AggregationLayer;

                IEnumerable<PointF> points = thisLayer.GetPunktwolke(Key);
                // An empty enumeration has no central point, so it gives PointF.Empty.
                if (!points.Any())
                {
                    return PointF.Empty;
                }
                else
                {
                    // The point set is enumerated twice: once to test for emptiness and once to
                    // pick the most central point.
                    return points.GetMostCentralPoint();
                }
            }
        }
        #endregion Properties

        #region Methods

        bool ICustomPickTest.IsPicked(CustomPickTestArgs e)
        {
            AggregationPointLayer thisLayer = (AggregationPointLayer)AggregationLayer;

            float defaultWidth = thisLayer.GetScaleAdaptedDefaultStyleWidth(e.StylingContext);

            // The prefilter square has sides of 1.05 times the scale-adapted default style width
            // and is centred on the click. A width of 20 gives a 21 by 21 square reaching 10.5 to
            // each side. Points outside it are skipped before the costlier styled shape test.
            RectangleF pickArea = new RectangleF(0, 0, defaultWidth * 1.05f, defaultWidth * 1.05f);
            pickArea = pickArea.CenterOn(e.Point);

            foreach (PointF point in thisLayer.GetPunktwolke(Key))
            {
                if (pickArea.Contains(point))
                {
                    PolygonF pickShape = thisLayer.GetStyledOnePointShape(point, e.StylingContext);

                    // The first styled point shape that contains the click decides; if none does,
                    // the element is not picked.
                    if (pickShape.Contains(e.Point))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
        {
            AggregationPointLayer thisLayer = (AggregationPointLayer)AggregationLayer;

            RectangleF bounds = RectangleF.Empty;
            foreach (PointF point in thisLayer.GetPunktwolke(Key))
            {
                // Bounds come from the styled point shape, so they cover the symbol as drawn in
                // the given styling context and not just the bare point.
                RectangleF pointBounds = thisLayer.GetStyledOnePointBounds(point, args.StylingContext);

                // The first point's bounds are taken as they are, so the empty starting rectangle
                // is not merged into the result; with no points, Empty is returned.
                if (bounds.IsEmpty)
                {
                    bounds = pointBounds;
                }
                else
                {
                    bounds = RectangleF.Union(bounds, pointBounds);
                }
            }

            return bounds;
        }

        protected virtual PolyPolygonF GetShape(PolygonQuality quality)
        {
            AggregationPointLayer thisLayer = (AggregationPointLayer)AggregationLayer;

            PolyPolygonF polyPolygon = null;

            // QuickAndDirty adds each point shape to one PolyPolygonF without merging, so
            // overlapping shapes stay separate polygons.
            if (quality == PolygonQuality.QuickAndDirty)
            {
                polyPolygon = new PolyPolygonF();
                foreach (PointF point in thisLayer.GetPunktwolke(Key))
                {
                    PolygonF polygon = thisLayer.GetOnePointShape(point);

                    polyPolygon.Add(polygon);
                }
            }
            else
            {
                List<PolyPolygonF> polyPolyPolygons = new List<PolyPolygonF>();
                foreach (PointF point in thisLayer.GetPunktwolke(Key))
                {
                    polyPolyPolygons.Add((PolyPolygonF)thisLayer.GetOnePointShape(point));
                }

                // The topological path unions all point shapes, merging overlaps into combined
                // polygons.
                polyPolygon = PolyPolygonF.Union(polyPolyPolygons.ToArray());
            }

            return polyPolygon;
        }

        /// <summary>
        /// Uses the same two modes as GetShape, but each point shape comes from the styled variant
        /// for the given styling context.
        /// </summary>
        protected virtual PolyPolygonF GetStyledShape(PolygonQuality quality, Maps.Layout.Styles.IStylingContext stylingContext)
        {
            AggregationPointLayer thisLayer = (AggregationPointLayer)AggregationLayer;

            PolyPolygonF polyPolygon = null;

            if (quality == PolygonQuality.QuickAndDirty)
            {
                polyPolygon = new PolyPolygonF();
                foreach (PointF point in thisLayer.GetPunktwolke(Key))
                {
                    PolygonF polygon = thisLayer.GetStyledOnePointShape(point, stylingContext);

                    polyPolygon.Add(polygon);
                }
            }
            else
            {
                List<PolyPolygonF> polyPolyPolygons = new List<PolyPolygonF>();
                foreach (PointF point in thisLayer.GetPunktwolke(Key))
                {
                    polyPolyPolygons.Add((PolyPolygonF)thisLayer.GetStyledOnePointShape(point, stylingContext));
                }

                polyPolygon = PolyPolygonF.Union(polyPolyPolygons.ToArray());
            }

            return polyPolygon;
        }

        #endregion Methods

        /// <summary>
        /// Chooses between unioned, topologically exact shapes and a plain collection of per-point
        /// shapes.
        /// </summary>
        protected enum PolygonQuality
        {
            Topological, QuickAndDirty
        }
    }
}
