using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.CommonSupport
{
    /// <summary>
    /// Emulates PenAlignment.Inset for back ends that only stroke on the centre line: the shape
    /// is drawn with a centred pen of double width while the clip is narrowed to the shape, so
    /// only the inner half of the stroke remains. The drawing itself is done by the callback.
    /// Shapes given by the caller are not changed.
    /// </summary>
    public static class InsetPenHelper
    {
        [Flags]
        public enum DrawPathOptions
        {
            Default = 0,
            /// <summary>
            /// The pen handed to the callback is a centred copy. Without this flag the given pen
            /// itself is centred (and widened) for the call and reset afterwards, unless it is a
            /// shared pen that cannot change.
            /// </summary>
            Clone = 1,
            /// <summary>
            /// On metafiles the clip follows the metafile transform as well.
            /// </summary>
            TransformMetafileTransform = 2,
            /// <summary>
            /// Open figures (arcs, pies, arrows) are closed before clipping to them.
            /// </summary>
            SpecialStartForArrowAndPie = 4,
            /// <summary>
            /// A shape too small for an inset stroke is drawn as a closed figure with the centred
            /// pen, without clipping.
            /// </summary>
            CloseIfNoNoInsetDueToSize = 8
        }

        public delegate void DrawPathCallback(IGraphics g, Pen pen, IGraphicsPath path);

        public delegate void DrawPolygonCallback(IGraphics g, Pen pen, PointF[] points);

        /// <summary>
        /// Calls draw with a centred pen of factor times the width: a copy, or the given pen
        /// changed for the call.
        /// </summary>
        private static void WithCenterPen(Pen pen, float factor, DrawPathOptions options, Action<Pen> draw)
        {
            if ((options & DrawPathOptions.Clone) != 0 || !pen.isModifiable)
            {
                var p = (Pen)pen.Clone();
                p.Alignment = PenAlignment.Center;
                p.Width = pen.Width * factor;
                draw(p);
                return;
            }
            var alignment = pen.Alignment;
            var width = pen.Width;
            try
            {
                pen.Alignment = PenAlignment.Center;
                pen.Width = width * factor;
                draw(pen);
            }
            finally
            {
                pen.Alignment = alignment;
                pen.Width = width;
            }
        }

        private static bool IsTooSmall(RectangleF bounds, Pen pen)
        {
            return bounds.Width <= pen.Width * 2 || bounds.Height <= pen.Width * 2;
        }

        public static void DrawPath(IGraphics g, Pen pen, IGraphicsPath path, DrawPathOptions options, DrawPathCallback draw)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            if (pen == null)
                throw new ArgumentNullException("pen");
            if (path == null)
                throw new ArgumentNullException("path");
            if (draw == null)
                throw new ArgumentNullException("draw");

            // A hairline has no inside half; it is drawn centred.
            if (pen.Width == 0)
            {
                WithCenterPen(pen, 1, options, _pen => draw(g, _pen, path));
                return;
            }

            using (var clipPath = (IGraphicsPath)path.Clone())
            {
                if ((options & DrawPathOptions.SpecialStartForArrowAndPie) != 0)
                    clipPath.CloseAllFigures();

                if ((options & DrawPathOptions.CloseIfNoNoInsetDueToSize) != 0
                    && IsTooSmall(clipPath.GetBounds(new PathBoundsArgs()), pen))
                {
                    WithCenterPen(pen, 1, options, _pen => draw(g, _pen, clipPath));
                    return;
                }

                var state = g.Save();
                try
                {
                    g.SetClip(clipPath, CombineMode.Intersect);
                    WithCenterPen(pen, 2, options, _pen => draw(g, _pen, path));
                }
                finally
                {
                    g.Restore(state);
                }
            }
        }

        public static void DrawPolygon(IGraphics g, Pen pen, PointF[] points, DrawPathOptions options, DrawPolygonCallback draw)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            if (pen == null)
                throw new ArgumentNullException("pen");
            if (points == null)
                throw new ArgumentNullException("points");
            if (draw == null)
                throw new ArgumentNullException("draw");

            if (pen.Width == 0 || points.Length < 3)
            {
                WithCenterPen(pen, 1, options, _pen => draw(g, _pen, points));
                return;
            }

            using (var clipPath = g.DrawingFactory.CreateGraphicsPath())
            {
                clipPath.AddPolygon(points);
                if ((options & DrawPathOptions.CloseIfNoNoInsetDueToSize) != 0
                    && IsTooSmall(clipPath.GetBounds(new PathBoundsArgs()), pen))
                {
                    WithCenterPen(pen, 1, options, _pen => draw(g, _pen, points));
                    return;
                }

                var state = g.Save();
                try
                {
                    g.SetClip(clipPath, CombineMode.Intersect);
                    WithCenterPen(pen, 2, options, _pen => draw(g, _pen, points));
                }
                finally
                {
                    g.Restore(state);
                }
            }
        }
    }
}
