/*
 * Gives an aggregated multipoint element an outline and a selection border, both built from the
 * shapes the layer returns for the points of its Punktwolke. Outline merges those shapes when
 * there are few and passes their rings through unmerged when there are many. DrawBoundary collects
 * the visible bounding boxes of the point shapes and sorts them so near-duplicates sit together.
 * It then drops those duplicates and draws the rest as one path, merging overlaps only below a
 * size limit.
 */
namespace BriveVik.Maps.Aggregation.Elements
{
    using System;
    using System.Collections.Generic;

    using BriveVik.Common.Interfaces.ControlBehaviour;
    using BriveVik.Common.Logging;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Geometry;
    using BriveVik.Maps.Aggregation.Layer;
    using BriveVik.Maps.Providers;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    /// <summary>
    /// Point element for aggregated multiPoint layers.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    internal class AggregationMultiPointElement : AggregationPointElement,
                                                  IDisplaysSelectState, IPolylineBound, IBoundaryPainter
    {
        #region Constructors

        static AggregationMultiPointElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AggregationMultiPointElement));
        }

        public AggregationMultiPointElement(AggregationPointLayer layer, object key)
            : base(layer, key)
        {
        }

        #endregion Constructors

        #region Properties

        public PolyPolylineF Outline
        {
            get
            {
                AggregationPointLayer thisLayer = (AggregationPointLayer)this.Layer;

                List<PolyPolygonF> polyPolyPolygons = new List<PolyPolygonF>();
                foreach (PointF point in thisLayer.GetPunktwolke(this.Key))
                {
                    if (point.IsEmpty)
                    {
                        continue;
                    }

                    // Each single-point shape is converted to a PolyPolygonF so the whole set can
                    // go into the union below.
                    polyPolyPolygons.Add((PolyPolygonF)thisLayer.GetOnePointShape(point));
                }

                // Above 200 shapes the union is skipped and every ring is kept on its own, so
                // overlapping shapes stay as crossing outlines; with 150 shapes they are merged
                // into combined rings.
                if (polyPolyPolygons.Count > 200)
                {
                    PolyPolylineF circles = new PolyPolylineF();
                    foreach (PolyPolygonF polygon in polyPolyPolygons)
                    {
                        foreach (PolygonF outer in polygon.Polygons)
                        {
                            circles.Add(outer);
                        }
                    }
                    return circles;
                }
                else
                {
                    PolyPolygonF unioned = PolyPolygonF.Union(polyPolyPolygons.ToArray());
                    PolyPolylineF polyline = new PolyPolylineF();
                    foreach (PolygonF outer in unioned.Polygons)
                    {
                        polyline.Add(outer);
                    }
                    return polyline;
                }
            }
        }

        #endregion Properties

        #region IBoundaryPainter implementation

        bool IBoundaryPainter.UseDrawBoundary => true; // more specialized than just plain outline

        /// <summary>
        /// Vergleicht zwei Rechtecke anhand der Koordination & der Größe.
        /// </summary>
        private int _CmpRect(RectangleF rt1, RectangleF rt2)
        {
            // Height is not compared, so two rectangles that differ only in height sort as equal.
            // The sort places rectangles with equal position side by side, which lets DrawBoundary
            // compare each one only with the last kept one.
            int erg;

            // Eigentlich nur Bounds vergleichen, aber wenn X gleich ist, soll dann Anhand Y verglichen werden etc.
            erg = rt1.Location.X.CompareTo(rt2.Location.X);
            if (erg != 0)
            {
                return erg;
            }

            erg = rt1.Location.Y.CompareTo(rt2.Location.Y);
            if (erg != 0)
            {
                return erg;
            }

            erg = rt1.Width.CompareTo(rt2.Width);
            return erg;
        }

        /// <summary>
        /// Prüft ob die Rechtecke fast gleich sind.
        /// </summary>
        private bool IsSimilar(RectangleF rt1, RectangleF rt2, float fToleranz)
        {
            // All four differences must lie within the tolerance, inclusive: with a tolerance of
            // 2, an X difference of exactly 2 still counts as similar, while 2.1 does not.
            if (Math.Abs(rt1.Location.X - rt2.Location.X) > fToleranz)
            {
                return false;
            }

            if (Math.Abs(rt1.Location.Y - rt2.Location.Y) > fToleranz)
            {
                return false;
            }

            if (Math.Abs(rt1.Width - rt2.Width) > fToleranz)
            {
                return false;
            }

            if (Math.Abs(rt1.Height - rt2.Height) > fToleranz)
            {
                return false;
            }

            return true;
        }

        public void DrawBoundary(DrawSelectionArgs e)
        {
            IGraphics g = e.Graphics;
            Pen pen = e.BorderStyle;

            if (g == null)
            {
                return;
            }

            if (pen == null)
            {
                return;
            }

            // State and transform are saved first because the transform is reset further down
            // before drawing.
            var savedGraphicsState = g.Save();
            Matrix oldTransform = g.Transform;

            float borderWidth = pen.Width;
            AggregationPointLayer thisLayer = (AggregationPointLayer)Layer;
            IGraphicsPath path = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding);
            try
            {
                // erst scheen sammeln, dann schauen was da is
                int selectedCount = 0;

                var rtSelected = new List<RectangleF>();
                foreach (PointF po in thisLayer.GetPunktwolke(Key))
                {
                    if (po.IsEmpty)
                    {
                        continue;
                    }

                    // Only the bounding box of each point shape is kept, so the border is drawn
                    // around rectangles and not around the shapes themselves.
                    RectangleF rt = thisLayer.GetOnePointShape(po).BoundingBox;

                    if (g.IsVisibleSafe(rt))
                    {
                        rtSelected.Add(rt);
                        selectedCount++;
                    }
                }

                rtSelected.Sort(new Comparison<RectangleF>(_CmpRect));

                // einfacher Test auf doppelte (z.B. bei Splitt)
                float fThresh = pen.Width / 2;
                // Half the pen width is the tolerance: with a 4 unit pen, a rectangle within 2
                // units of the last kept one in position and size is drawn only once. The counter
                // restarts so it counts only kept rectangles.
                selectedCount = 0;

                RectangleF rtPrev = RectangleF.Empty;
                foreach (RectangleF rt in rtSelected)
                {
                    // rtPrev advances only when a rectangle is kept, so each rectangle is compared
                    // with the last kept one and not with its list neighbour.
                    if (rtPrev.IsEmpty || !IsSimilar(rt, rtPrev, fThresh))
                    {
                        path.AddRectangle(rt);
                        rtPrev = rt;
                        selectedCount++;
                    }
                }

                // The path's points are run through the saved transform, and the graphics
                // transform is reset before drawing, so the transform is applied only once.
                path.Transform(oldTransform);

                // The rectangles are merged into one winding outline only when there are fewer
                // than 800 of them. With more, or if merging throws, the overlapping rectangles
                // are drawn as they are, and any error is reported.
                if (selectedCount < 800)
                {
                    try
                    {
                        path.WindingModeOutline();
                    }
                    catch (Exception ex)
                    {
                        TraceHelper.TraceAndReportError(ex, true, true);
                    }
                }

                float oldWidth = pen.Width;
                try
                {
                    // The pen width goes through the same transform, so the border keeps the width
                    // it would have in the untransformed drawing.
                    pen.Width = oldTransform.TransformSize(pen.Width);
                    g.ResetTransform();
                    g.DrawPath(pen, path);
                }
                finally
                {
                    pen.Width = oldWidth;
                }
            }
            finally
            {
                pen.Width = borderWidth;

                // Restoring the graphics state brings back the transform that was reset above, and
                // the path is disposed even when drawing throws.
                g.Restore(savedGraphicsState);

                path.Dispose();
            }
        }
        #endregion IBoundaryPainter implementation
    }
}
