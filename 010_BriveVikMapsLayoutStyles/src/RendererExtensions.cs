/*
 * Extension methods that draw ad-hoc geometry with a style's own renderer. Each wraps the given
 * points in a temporary graphics path, attaches the styling context to fresh draw args, hands them
 * to the renderer and disposes the path afterwards. A null style, or a renderer that cannot be
 * created, ends in InvalidOperationException.
 */
using System.Linq;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Layout.Styles.Renderer;

using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles
{
    public static class RendererExtensions
    {
        public static void DrawLine(this ILinearStyle ls, IGraphics g, IStylingContext stylingContext, PointF from, PointF to)
        {
            var renderer = ls != null ? ls.CreateRenderer() : null;

            if (renderer == null)
                throw new System.InvalidOperationException("806529839200 Fehler beim Erzeugen des Renderers.");

            using (var path = g.DrawingFactory.CreateGraphicsPath())
            {
                // A single segment from the first point to the second; DrawLines does the same for
                // a polyline through all the points.
                path.AddLine(from, to);
                LinearStyleDrawArgs args = new LinearStyleDrawArgs(g, path) { StylingContext = stylingContext };
                renderer.DrawLines(args);
            }
        }

        public static void DrawLines(this ILinearStyle ls, IGraphics g, IStylingContext stylingContext, PointF[] points)
        {
            var renderer = ls != null ? ls.CreateRenderer() : null;

            if (renderer == null)
                throw new System.InvalidOperationException("806529839201 Fehler beim Erzeugen des Renderers.");

            using (var path = g.DrawingFactory.CreateGraphicsPath())
            {
                path.AddLines(points);
                LinearStyleDrawArgs args = new LinearStyleDrawArgs(g, path) { StylingContext = stylingContext };
                renderer.DrawLines(args);
            }
        }

        public static void DrawPolygon(this IArealStyle ls, IGraphics g, IStylingContext stylingContext, PointF[] points)
        {
            var renderer = ls != null ? ls.CreateRenderer() : null;

            if (renderer == null)
                throw new System.InvalidOperationException("806529839201 Fehler beim Erzeugen des Renderers.");

            // Alternate fill mode fills by the even-odd rule, so nested or self-intersecting rings
            // leave holes. Areal styles draw through Draw rather than DrawLines.
            using (var path = g.DrawingFactory.CreateGraphicsPath(BriveVik.Drawing.Drawing2D.FillMode.Alternate))
            {
                path.AddPolygon(points);
                ArealStyleDrawArgs args = new ArealStyleDrawArgs(g, path) { StylingContext = stylingContext };
                renderer.Draw(args);
            }
        }
    }
}
