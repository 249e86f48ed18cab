using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.Clipping {
    /// <summary>
    /// Provides clipping operations relative to world coordinates for <see cref="IGraphics"/> instances.
    /// </summary>
    public static class ClippingOps {

        /// <summary>
        /// Sets the new clipping region while <em>respecting current clipping</em>. 
        /// 
        /// The given parallelogram region is taken as a region in world coordinates.
        /// </summary>
        public static void IntersectClip(IGraphics g, ParallelogramF parClip) {
            //we check whether the given parallelogram is actually a rect
            //and whether the current clip is not infinite, only then we can be sure that new clip
            //will be rect as well.

            var parClipIntersect = parClip.Transform(g.Transform);
            // The parallelogram is already in device space, so the transform is reset for the clip
            // and restored afterwards, even if clipping throws.
            var state = GraphicsStateHelper.SaveTransform(g, false, GraphicsStateModes.UseRestoredProperties);
            try {
                g.ResetTransform();
                // Snapping is only done when the result stays a rectangle and the current clip is
                // finite. Otherwise the exact parallelogram is used.
                if (parClipIntersect.IsRectangle() && g.Clip != null && !g.Clip.IsInfinite(g)) {
                    //None of the corners lie on half pixel edges
                    //This prevents inexact clip, that kicks in when
                    //given rect (!) when drawn, filles surrounding pixels
                    //as well (because it does not exactly lie on pixel)
                    //but later because of XRegion's integer UI storage,
                    //clip will be the same as given rect
                    RectangleF rectTemp = parClipIntersect.Bounds;
                    // Rounds outward to whole pixels, so 10.5..20.2 becomes 10..21.
                    rectTemp = RectangleF.FromLTRB(
                        (float)Math.Floor(rectTemp.Left),
                        (float)Math.Floor(rectTemp.Top),
                        (float)Math.Ceiling(rectTemp.Right),
                        (float)Math.Ceiling(rectTemp.Bottom)
                    );
                    // Outward rounding can go past the current clip, so it is cut back to
                    // ClipBounds.
                    parClipIntersect = new ParallelogramF(RectangleF.Intersect(rectTemp, g.ClipBounds));
                }
                g.IntersectClip(parClipIntersect.ToRgn(((IHasDrawingFactory)g).DrawingFactory));
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, state);
            }

        }

        /// <summary>
        /// Sets the new clipping region while <em>respecting current clipping</em>. 
        /// 
        /// The given rect is taken as a region in world coordinates.
        /// </summary>
        public static void IntersectClip(IGraphics g, RectangleF parClip) {
            ClippingOps.IntersectClip(g, new ParallelogramF(parClip));
        }

        /// <summary>
        /// Sets the new clipping region while <em>respecting current clipping</em>. 
        /// 
        /// The given <paramref name="clipRgn"/> is taken as a region in world coordinates.
        /// </summary>
        public static void IntersectClip(IGraphics g, IRegion clipRgn, bool allowModifyRegion) {

            if (!allowModifyRegion) {
                // With allowModifyRegion false, the clone keeps the caller's region from being
                // transformed and intersected in place.
                clipRgn = (IRegion)((System.ICloneable)clipRgn).Clone();
            }

            // This must run before ResetTransform, while g.Transform still maps world to device
            // coordinates.
            clipRgn.Transform(g.Transform);
            var state = GraphicsStateHelper.SaveTransform(g, false, GraphicsStateModes.UseRestoredProperties);
            try {
                g.ResetTransform();
                clipRgn.Intersect(g.ClipBounds);
                g.IntersectClip(clipRgn);
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, state);
            }

        }
    }
}
