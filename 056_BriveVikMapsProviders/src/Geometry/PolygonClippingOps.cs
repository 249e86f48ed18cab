#region Using Directives

using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using System;
using System.Collections.Generic;

#endregion Using Directives

namespace BriveVik.Maps.Providers.Geometry
{
    public static class PolygonClippingOps
    {
        #region Private Fields

        /// <summary>
        /// Clips whose height in device units is 500 or more are not simplified before ExcludeClip.
        /// </summary>
        private const float MAX_DIMENSION_TO_SIMPLIFY = 500f;

        // ReSharper disable once InconsistentNaming
        private static List<IDisposable> s_objectsToDispose = new List<IDisposable>();

        // ReSharper disable once InconsistentNaming
        private static bool s_doDebugOutput = false;

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Sets the drawing area to the intersection of the current clip and the polypolygon to clip.
        /// </summary>
        public static void IntersectClip(IGraphics g, PolyPolygonF pClip)
        {
            IntersectClip(g, pClip, 0);
        }

        #region private

        /// <summary>
        /// Builds a region from the polygon. With fWiden &gt; 0 the widened outline is added, so
        /// the region grows by about half the pen width on each side.
        /// </summary>
        private static IRegion GetRegion(PolyPolygonF pClip, float fWiden, IDrawingFactory fact)
        {
            var graphicsPath = pClip.GetPath(fact);
            IRegion region = null;

            IGraphicsPath graphicsPathOutline = null;
            if (fWiden > 0)
            {
                // The clone is widened so that the fill path itself stays unchanged for the
                // region.
                graphicsPathOutline = (IGraphicsPath)((ICloneable)graphicsPath).Clone();

                Pen pen = new Pen(Color.Black, fWiden);
                Matrix matrix = new Matrix();
                try
                {
                    graphicsPathOutline.Widen(pen, matrix, 0.05f);
                }
                catch (Exception ex)
                {
                    // If widening fails, only the unwidened region is used.
                    ex.TraceError(true);

                    graphicsPathOutline = null;
                }
                finally
                {
                    pen.Dispose();
                    matrix.Dispose();
                }
            }

            region = fact.CreateRegion(graphicsPath);
            (graphicsPath as IDisposable)?.Dispose();
            if (graphicsPathOutline != null)
            {
                region.Union(graphicsPathOutline);
                // The outline stays undisposed: a region may keep the path it was combined with.
            }

            return region;
        }

        private static void AddDisposable(IDisposable d)
        {
            if (d != null)
                s_objectsToDispose.Add(d);
        }

        private static void DisposeObjects()
        {
            foreach (var disp in s_objectsToDispose)
                disp.Dispose();

            s_objectsToDispose.Clear();
        }

        #endregion private

        /// <summary>
        /// Sets the drawing area to the intersection of the current clip and the polypolygon to clip.
        /// </summary>
        /// <param name="g">The graphics object to apply the clip to</param>
        /// <param name="pClip">The PolyPolygon to clip to</param>
        /// <param name="wWidenClip">If greater than 0, the polypolygon is broadened to wWidenClip as much as possible. This can be used to prevent problems with a Antialiased clip.</param>
        public static void IntersectClip(IGraphics g, PolyPolygonF pClip, float wWidenClip)
        {
            IntersectClip(g, pClip, wWidenClip, null);
        }

        /// <summary>
        /// Drops points whose step rectangle from the last kept point cannot be seen in drawnAreas.
        /// Around a gap, the point just before the next visible one is kept so the outline edge
        /// stays.
        /// </summary>
        private static PolyPolygonF SimplifyClip(IGraphics g, PolyPolygonF pClip, IRegion drawnAreas)
        {
            PolyPolygonF newPoly = new PolyPolygonF();

            for (int i = 0; i < pClip.PolygonCount; i++)
            {
                var oldPoly = pClip.GetPolygon(i);
                var origPoints = oldPoly.Points;

                // Each polygon needs at least one point, because index 0 is read without a check.
                var oldPoint = origPoints[0];

                List<PointF> newPolyPoints = new List<PointF>();
                newPolyPoints.Add(oldPoint);

                // currRect grows from the last kept point up to the current one and is started
                // again after each kept point.
                RectangleF currRect = RectangleF.EmptyGstv;
                currRect.Insert(oldPoint);
                bool bIsPartOfLastPoly = true;
                for (int j = 1; j < origPoints.Length; j++)
                {
                    var lastRect = currRect;
                    currRect.Insert(origPoints[j]);

                    bool bCurrVisible = drawnAreas.IsVisible(currRect, g);

                    if (!bCurrVisible)
                    {
                        bIsPartOfLastPoly = false;
                        continue;
                    }

                    oldPoint = origPoints[j];
                    if (!bIsPartOfLastPoly) // We removed at least one point
                    {
                        newPolyPoints.Add(origPoints[j - 1]);
                    }
                    newPolyPoints.Add(oldPoint);
                    currRect = RectangleF.EmptyGstv;
                    currRect.Insert(oldPoint);
                    bIsPartOfLastPoly = true;
                }
                var simpPoly = new PolygonF(newPolyPoints.ToArray());
                newPoly.Add(simpPoly);
            }

            return newPoly;
        }

        /// <summary>
        /// Sets the drawing area to the intersection of the current clip, the polypolygon to clip, and the drawn areas.
        /// </summary>
        /// <param name="g">The graphics object to apply the clip to</param>
        /// <param name="pClip">The PolyPolygon to clip to</param>
        /// <param name="wWidenClip">If greater than 0, the polypolygon is broadened to wWidenClip as much as possible. This
        /// can be used to prevent problems with a Antialiased clip.</param>
        public static void IntersectClip(IGraphics g, PolyPolygonF pClip, float wWidenClip, IRegion drawnAreas)
        {
            if (pClip == null)
                return;

            // A missing or unlimited clip has no bounds to cut the polygon down to, so the full
            // region is used.
            if (g.Clip == null || g.Clip.IsInfinite(g))
            {
                g.IntersectClip(GetRegion(pClip, wWidenClip, ((IHasDrawingFactory)g).DrawingFactory));
            }
            else // We reduce the clip to the area that is necessary
            {
                var transform = g.Transform;

                PolyPolygonF pTransClip = PolyPolygonF.Transform(pClip, transform);
                AddDisposable(pTransClip);
                // Simplifying in device units with a tolerance of 0.5 removes detail smaller than
                // half a pixel.
                pTransClip = pTransClip.Simplify(0.5f);
                pTransClip.RemoveEmptyAreaPolygons();
                AddDisposable(pTransClip);

                // The widen amount is scaled by the x-scale of the transform only. Rotation or a
                // different y-scale are not taken into account.
                wWidenClip *= transform.Elements[0];

                IGraphicsStateEx gst = g.SaveTransform(false);
                try
                {
                    // From here on the clip polygon is in device units, so the transform must be
                    // reset until the finally block.
                    g.ResetTransform();

                    pTransClip = PolyPolygonF.ClipQuick(pTransClip, g.ClipBounds);
                    AddDisposable(pTransClip);

                    // The costly exact intersection is only done when the quick clip still leaves
                    // a shape more than three times the clip size.
                    if (pTransClip.BoundingBox.Width > g.ClipBounds.Width * 3 ||
                        pTransClip.BoundingBox.Height > g.ClipBounds.Height * 3)
                    {
                        pTransClip = PolyPolygonF.Intersection(pTransClip, g.ClipBounds);
                        AddDisposable(pTransClip);
                    }

                    // This region is replaced further down when drawnAreas is given.
                    var region = GetRegion(pTransClip, wWidenClip, ((IHasDrawingFactory)g).DrawingFactory);

                    if (drawnAreas != null)
                    {
                        // drawnAreas is changed in place here. The caller's region is left in
                        // device units.
                        drawnAreas.Transform(transform);

                        var simpPoly = SimplifyClip(g, pTransClip, drawnAreas);

                        region = GetRegion(simpPoly, wWidenClip, ((IHasDrawingFactory)g).DrawingFactory);

                        if (s_doDebugOutput)
                            g.FillRegion(Brushes.Yellow, region);

                        region.Intersect(drawnAreas);

                        if (s_doDebugOutput)
                            g.FillRegion(Brushes.Green, region);
                    }

                    g.IntersectClip(region);
                }
                finally
                {
                    g.RestoreTransform(gst);
                }

                // This runs only on the transformed path. If an exception is thrown, the collected
                // objects stay in the list until the next call.
                DisposeObjects();
            }
        }

        /// <summary>
        /// Sets the drawing area to the current clipping area minus the polypolygon to clip.
        /// </summary>
        public static void ExcludeClip(IGraphics g, PolyPolygonF pClip)
        {
            if (g.Clip == null || g.Clip.IsInfinite(g))
            {
                g.ExcludeClip(((IHasDrawingFactory)g).DrawingFactory.CreateRegion(pClip.GetPath(((IHasDrawingFactory)g).DrawingFactory)));
            }
            else // We reduce the clip to the area that is necessary
            {
                var transform = g.Transform;

                PolyPolygonF pTransClip = PolyPolygonF.Transform(pClip, transform);
                AddDisposable(pTransClip);

                if (pTransClip.BoundingBox.Height < MAX_DIMENSION_TO_SIMPLIFY)
                {
                    pTransClip = pTransClip.Simplify(0.5f);
                    pTransClip.RemoveEmptyAreaPolygons();
                    AddDisposable(pTransClip);
                }

                IGraphicsStateEx gst = g.SaveTransform(false);
                try
                {
                    g.ResetTransform();

                    pTransClip = PolyPolygonF.ClipQuick(pTransClip, g.ClipBounds);
                    AddDisposable(pTransClip);

                    if (pTransClip.BoundingBox.Width > g.ClipBounds.Width * 3 ||
                        pTransClip.BoundingBox.Height > g.ClipBounds.Height * 3)
                    {
                        pTransClip = PolyPolygonF.Intersection(pTransClip, g.ClipBounds);
                        AddDisposable(pTransClip);
                    }

                    var graphicsPath = pTransClip.GetPath(((IHasDrawingFactory)g).DrawingFactory);
                    IRegion region = ((IHasDrawingFactory)g).DrawingFactory.CreateRegion(graphicsPath);

                    g.ExcludeClip(region);
                    (region as IDisposable)?.Dispose();
                    (graphicsPath as IDisposable)?.Dispose();
                }
                finally
                {
                    g.RestoreTransform(gst);
                }

                DisposeObjects();
            }
        }

        /// <summary>
        /// Clips a PolyPolygonF to the bounds of the graphics object, with buffering.
        /// </summary>
        public static PolyPolygonF ClipPolygon(IGraphics g, PolyPolygonF p, float fBufferWidth = 0, bool bPretest = false)
        {
            // With an empty clip the input is returned unchanged, not an empty result.
            if (g.IsClipEmpty)
                return p;

            var rClip = g.ClipBounds;
            // The buffer grows the rectangle by fBufferWidth on each side, so a 100x100 clip with
            // a buffer of 10 becomes 120x120.
            rClip.Inflate(fBufferWidth, fBufferWidth);

            if (bPretest)
            {
                if (RectangleF.Intersect(p.BoundingBox, rClip).IsEmpty)
                    return new PolyPolygonF(); // e.g. rectangle out of view

                // A shape that overlaps the clip and is less than three times its size is returned
                // as is, not clipped.
                if (p.BoundingBox.Width < rClip.Width * 3 &&
                    p.BoundingBox.Height < rClip.Height * 3)
                    return p; // e.g., rectangle fully in view
            }

            var pclip = PolyPolygonF.ClipQuick(p, rClip);
            // This compares against the unbuffered ClipBounds and not rClip.
            if (pclip.BoundingBox.Width > g.ClipBounds.Width * 3 ||
                pclip.BoundingBox.Height > g.ClipBounds.Height * 3)
            {
                pclip = PolyPolygonF.Intersection(pclip, rClip);
            }

            return pclip;
        }

        #endregion Public Methods
    }
}
