/*
 * Navigation helpers that change a zoomable container's viewport: zooming by a factor or to a
 * rectangle, panning, rotating, shearing, shifting, and scrolling or zooming to components. Each
 * viewport-changing method wraps its work in BeforeNavigation and AfterNavigation, which call
 * BeginChangeViewport and EndChangeViewport on containers implementing IViewportBatchUpdate. A
 * try/finally ensures the end call runs even if the change throws. Composite calls such as Zoom
 * with a point call Pan inside their own bracket, so begin and end calls nest. Methods that work
 * on components first build a union rectangle in container coordinates, either with GetUnionRect
 * or, for the selection, with a recursive walk through UnionSelectionGstv.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents
{
    public static class WindowlessZoomableContainerExtensionMethods
    {

        /// <summary>
        /// Fraction by which ZoomWidenedRect enlarges its target in each direction; the default 0.1
        /// gives a factor of 1.1.
        /// </summary>
        public static float ZoomWidenedFactor { get; set; } = .1f;

        private static void BeforeNavigation(IWindowlessZoomableContainer zoomableContainer)
        {
            // Containers without IViewportBatchUpdate are still navigated, but TraceHelper.Assert
            // is called with false.
            if (zoomableContainer is IViewportBatchUpdate dcbu)
                dcbu.BeginChangeViewport();
            else
                TraceHelper.Assert(false, false);
        }

        private static void AfterNavigation(IWindowlessZoomableContainer zoomableContainer)
        {
            if (zoomableContainer is IViewportBatchUpdate dcbu)
                dcbu.EndChangeViewport();
            else
                TraceHelper.Assert(false, false);
        }

        public static void ZoomOut(this IWindowlessZoomableContainer zoomableContainer)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                // Scaling the viewport by 1.75 makes the visible area larger; ZoomIn uses 0.75
                // instead.
                zoomableContainer.Viewport = zoomableContainer.Viewport.Scale(1.75F);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Pan(this IWindowlessZoomableContainer zoomableContainer, PointF pt)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                // Moves the viewport so that its pivot lands on pt by adding the pivot-to-pt
                // difference to the origin. For example, pivot (50,50) and pt (80,40) shift the
                // origin by (30,-10).
                var ptPivot = zoomableContainer.Viewport.Pivot;
                var xDiff = pt.X - ptPivot.X;
                var yDiff = pt.Y - ptPivot.Y;
                {
                    var ptOrigin = zoomableContainer.Viewport.Origin;
                    ptOrigin.X += xDiff;
                    ptOrigin.Y += yDiff;
                    // Unlike the other methods, this changes the origin of the existing Viewport
                    // object instead of assigning a new viewport.
                    zoomableContainer.Viewport.Origin = ptOrigin;
                }
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Zoom(this IWindowlessZoomableContainer zoomableContainer, float scale, PointF pt)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                // The pivot is first moved to pt, and the moved viewport is then scaled.
                Pan(zoomableContainer, pt);
                zoomableContainer.Viewport = zoomableContainer.Viewport.Scale(scale);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Zoom(this IWindowlessZoomableContainer zoomableContainer, float scale)
        {
            // Only this overload rejects zero; the overload with a point passes any scale straight
            // through.
            if (scale == 0)
                throw new ArgumentException("scale==0");
            // Uses the current pivot as the point, so the inner Pan shifts by (0,0) and only the
            // scaling takes effect.
            Zoom(zoomableContainer, scale, zoomableContainer.Viewport.Pivot);
        }

        public static void ZoomOut(this IWindowlessZoomableContainer zoomableContainer, PointF pt)
        {
            Zoom(zoomableContainer, 1.75F, pt);
        }

        public static void ZoomIn(this IWindowlessZoomableContainer zoomableContainer)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                zoomableContainer.Viewport = zoomableContainer.Viewport.Scale(.75F);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void ZoomIn(this IWindowlessZoomableContainer zoomableContainer, PointF pt)
        {
            Zoom(zoomableContainer, .75F, pt);
        }

        public static void ZoomWidenedRect(this IWindowlessZoomableContainer zoomableContainer, RectangleF frtneu)
        {
            // Both axes grow by 1 + ZoomWidenedFactor; with 0.1 a 100×50 rectangle becomes 110×55.
            frtneu = RectangleFExtensions.Scale(frtneu, 1 + ZoomWidenedFactor, 1 + ZoomWidenedFactor);
            ZoomRect(zoomableContainer, frtneu);
        }

        public static void ZoomRect(this IWindowlessZoomableContainer zoomableContainer, RectangleF frtneu)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                // The requested rectangle is kept unchanged as IntendedViewport, while Viewport
                // receives the adjusted one.
                var pnew = new ParallelogramF(frtneu);
                frtneu = zoomableContainer.Location.Bounds.IsotropicFitEnlarge(frtneu);
                if (zoomableContainer is IPreviewScale ipsc)
                {
                    var (fScaleHor, fScaleVer) = ipsc.CalcScalesForViewport(new ParallelogramF(frtneu));
                    // If the horizontal scale this viewport would need exceeds the maximum, the
                    // rectangle is enlarged by that ratio plus 10%. For example, a scale of 20
                    // against a maximum of 10 gives fScale2 = 20 × 1.1 / 10 = 2.2.
                    if (fScaleHor > ipsc.GetMaxSupportedScale())
                    {
                        var fScale2 = fScaleHor * 1.1F / ipsc.GetMaxSupportedScale();
                        frtneu = RectangleFExtensions.Scale(frtneu, fScale2, fScale2);
                    }
                }
                zoomableContainer.Viewport = new ParallelogramF(frtneu);
                zoomableContainer.IntendedViewport = pnew;
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void ZoomParallelogram(this IWindowlessZoomableContainer zoomableContainer, ParallelogramF parneu)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                // The clone keeps the requested parallelogram for IntendedViewport, since parneu
                // is then replaced by the fitted result.
                var pnew = (ParallelogramF)parneu.Clone();
                parneu = zoomableContainer.Location.IsotropicFitEnlarge(parneu);
                // Viewport gets its own copy, separate from the parallelogram returned by
                // IsotropicFitEnlarge.
                zoomableContainer.Viewport = (ParallelogramF)parneu.Clone();
                zoomableContainer.IntendedViewport = pnew;
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Rotate(this IWindowlessZoomableContainer zoomableContainer, float fAngle)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                zoomableContainer.Viewport = zoomableContainer.Viewport.Rotate(fAngle);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Shear(this IWindowlessZoomableContainer zoomableContainer, float fShear)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                zoomableContainer.Viewport = zoomableContainer.Viewport.Shear(fShear);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void Shift(this IWindowlessZoomableContainer zoomableContainer, float fAmountX, float fAmountY)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                zoomableContainer.Viewport = zoomableContainer.Viewport + new VectorF(fAmountX, fAmountY);
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
        }

        public static void ShiftPercent(this IWindowlessZoomableContainer zoomableContainer, float fPercentX, float fPercentY)
        {
            // The percentages are fractions of the viewport size, so 0.1 on a width of 200 shifts
            // by 20.
            Shift(zoomableContainer, zoomableContainer.Viewport.Width * fPercentX, zoomableContainer.Viewport.Height * fPercentY);
        }
        /// <summary>
        /// Callback for RecursiveCall that adds the bounds of each selected component with a
        /// parent, mapped into container coordinates, to the rectangle in objWrapRt[0]. It returns
        /// true in every case.
        /// </summary>
        private static bool UnionSelectionGstv(IWindowlessComponent zoomableContainer, IWindowlessComponent wc, object objWrapRt)
        {
            if (!wc.Selected)
                return true;
            if (wc.Parent == null)
                return true;
            // The component's outer transform followed by the container's inverse transform maps
            // component coordinates into container coordinates.
            var mtrx = wc.OuterCompositeTransform;
            mtrx.Multiply(zoomableContainer.InverseCompositeTransform, MatrixOrder.Append);
            var prllg1 = wc.ScaledLocation;
            if (prllg1.IsEmpty())
                return true;
            prllg1 = prllg1.Transform(mtrx);
            // The rectangle travels boxed in an object array, so each call can read the running
            // union and write the new one back.
            var prllg = (RectangleF)((object[])objWrapRt)[0];
            // The first component's bounds start the union, and later ones are merged into it.
            if (prllg.IsEmpty)
                prllg = prllg1.Bounds;
            else
                prllg = RectangleF.Union(prllg, prllg1.Bounds);
            ((object[])objWrapRt)[0] = prllg;
            return true;
        }

        /// <summary>
        /// Unions the bounds of visible, non-deleted components in container coordinates and
        /// returns Empty when none qualify or the array is empty.
        /// </summary>
        public static RectangleF GetUnionRect(IWindowlessZoomableContainer zoomableContainer, WindowlessComponent[] wcs)
        {
            var mtrxInv = zoomableContainer.InverseCompositeTransform;
            var prtltTotal = RectangleF.Empty;
            foreach (var wc in wcs)
                if (wc.Visible && !wc.Deleted)
                {
                    var prllg = wc.Location;
                    // Direct children are taken as already being in container coordinates; deeper
                    // components go through their composite transform and then the container's
                    // inverse.
                    if (wc.Parent != zoomableContainer)
                    {
                        prllg = prllg.Transform(wc.CompositeTransform);
                        prllg = prllg.Transform(mtrxInv);
                    }
                    if (prtltTotal.IsEmpty)
                        prtltTotal = prllg.Bounds;
                    else
                        prtltTotal = RectangleF.Union(prtltTotal, prllg.Bounds);
                }
            return prtltTotal;
        }
        /// <summary>
        /// An empty union leaves the viewport as it is; true is returned either way.
        /// </summary>
        public static bool ZoomRange(this IWindowlessZoomableContainer zoomableContainer, WindowlessComponent[] wcs)
        {
            var prtltTotal = GetUnionRect(zoomableContainer, wcs);
            if (!prtltTotal.IsEmpty)
                zoomableContainer.ZoomRect(prtltTotal);
            return true;
        }
        public static bool ZoomSelection(this IWindowlessZoomableContainer zoomableContainer)
        {
            var prtltTotal = RectangleF.Empty;
            var objWrapRt = new object[] { prtltTotal };
            // Walks the container's components with the array as the shared accumulator.
            WindowlessComponentExtensionMethods.RecursiveCall(zoomableContainer, (_wc, _e) => UnionSelectionGstv(zoomableContainer, _wc, _e), objWrapRt);
            prtltTotal = (RectangleF)objWrapRt[0];
            // Returns false with the viewport untouched when nothing selected contributed bounds.
            if (prtltTotal.IsEmpty)
                return false;
            zoomableContainer.ZoomWidenedRect(prtltTotal);
            return true;
        }
        public static bool ScrollRange(this IWindowlessZoomableContainer zoomableContainer, WindowlessComponent[] wcs)
        {
            // An empty union is not checked here, and its centre is scrolled to anyway.
            var prtltTotal = GetUnionRect(zoomableContainer, wcs);
            var ptCenter = prtltTotal.GetCenter();
            return zoomableContainer.ScrollRect(ptCenter);
        }
        /// <summary>
        /// Keeps the viewport's size and orientation and only moves its pivot to center.
        /// IntendedViewport gets a separate clone of the result.
        /// </summary>
        public static bool ScrollRect(this IWindowlessZoomableContainer zoomableContainer, PointF center)
        {
            BeforeNavigation(zoomableContainer);
            try
            {
                var pg = (ParallelogramF)zoomableContainer.Viewport.Clone();
                pg.Pivot = center;
                zoomableContainer.Viewport = pg;
                zoomableContainer.IntendedViewport = (ParallelogramF)pg.Clone();
            }
            finally
            {
                AfterNavigation(zoomableContainer);
            }
            return true;
        }
        public static void EnsureVisible(this IWindowlessZoomableContainer zoomableContainer, WindowlessComponent[] wcs, bool bAllowZoom)
        {
            var prtltTotal = GetUnionRect(zoomableContainer, wcs);
            var frtntnd = zoomableContainer.Viewport.Bounds;
            if (prtltTotal.IsEmpty)
                return;
            if (frtntnd.Contains(prtltTotal))
                return;
            // Zooms only if the components exceed the viewport in both width and height and
            // zooming is allowed; if only one dimension is larger, the method just scrolls.
            if ((prtltTotal.Width > frtntnd.Width && prtltTotal.Height > frtntnd.Height) && bAllowZoom)
            {
                zoomableContainer.ZoomRect(prtltTotal);
            }
            // Reached whenever the components are not already fully visible, including after
            // ZoomRect, and centres the viewport on them.
            zoomableContainer.ScrollRect(prtltTotal.GetCenter());
        }
    }
}
