/*
 * Draws a set of polygon shells with a pen in device coordinates: the graphics transform is
 * applied to the points and to the pen width, then reset to identity while drawing. The polygon is
 * cut to the clip bounds, padded by the pen width, and each shell is either stroked or filled.
 * Devices without inset-pen support, which the short overload takes to mean metafiles, get a
 * widened outline that is filled instead of stroked.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Geometry.Workarounds;
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;

namespace BriveVik.Geometry.Workarounds
{
    [System.ComponentModel.Description("Statische Hilfsklasse, um ein Polygon korrekt mit einem Inset-Pen zu zeichnen.")]
    public class PolyDrawWithInsetPen
    {
        [System.ComponentModel.Description("Zeichnet das Polygon pp mit dem Pen pPen in das Grafikobjekt g. Alle GDI-Fehler im Zusammenhang damit werden in dieser Routine umgangen")]
        public static void DrawPolygon(IGraphics g, Pen pPen, PolyPolygonF pp)
        {
            // Metafile graphics count as not supporting inset pens, which sends every shell
            // through the widen-and-fill route.
            bool bDeviceSupportsInsetPens = !g.IsMetafileGraphics();
            PolyDrawWithInsetPen.DrawPolygon(g, pPen, pp, bDeviceSupportsInsetPens);
        }

        [System.ComponentModel.Description("Zeichnet das Polygon pp mit dem Pen pPen in das Grafikobjekt g. Alle GDI-Fehler im Zusammenhang damit werden in dieser Routine umgangen")]
        public static void DrawPolygon(IGraphics g, Pen pPen, PolyPolygonF pp, [MarshalAs(UnmanagedType.U1)] bool bDeviceSupportsInsetPens)
        {
            Matrix savedTransform = g.Transform;
            g.Transform = new Matrix();
            try
            {
                Pen devicePen = (Pen)pPen.Clone();
                // Only the absolute first matrix element scales the pen; for example, 2 turns a
                // width of 1.5 into 3.
                float scaleX = (float)Math.Abs((double)savedTransform.Elements[0]);
                devicePen.Width = (float)((double)devicePen.Width * (double)scaleX);
                PolyPolygonF devicePolygon = PolyPolygonF.Transform(pp, savedTransform);
                PolyPolygonF devicePolygonAlias = devicePolygon;
                PolyPolygonF clippedPolygon = null;
                if (pPen.PenType != PenType.SolidColor)
                {
                    RectangleF boundingBox = devicePolygon.BoundingBox;
                    // Non-solid pens get their brush wrapped using the device-space bounding box
                    // of the whole polygon.
                    devicePen.Brush = BrushWrapper.wrap(g, devicePen.Brush, boundingBox);
                }
                // The clip rectangle grows by the pen width on every side, so edges just outside
                // it still paint. For example, X=10 and Width=100 with pen 3 become X=7 and
                // Width=106.
                if (g.Clip != null && !g.Clip.IsInfinite(g))
                {
                    RectangleF bounds = g.Clip.GetBounds(g);
                    double x = (double)bounds.X;
                    bounds.X = (float)(x - (double)devicePen.Width);
                    double y = (double)bounds.Y;
                    bounds.Y = (float)(y - (double)devicePen.Width);
                    double widthGrowth = (double)devicePen.Width * 2.0;
                    bounds.Width = (float)((double)bounds.Width + widthGrowth);
                    double heightGrowth = (double)devicePen.Width * 2.0;
                    bounds.Height = (float)((double)bounds.Height + heightGrowth);
                    clippedPolygon = PolyPolygonF.Intersection(devicePolygon, bounds);
                }
                else
                    clippedPolygon = devicePolygon;
                int shellCount = clippedPolygon.ShellCount;
                for (int index = 0; index < shellCount; ++index)
                {
                    PolyPolygonF shell = clippedPolygon[index];
                    if (shell != null && !shell.IsEmpty)
                    {
                        // Shells narrower or shorter than twice the pen width are filled rather
                        // than stroked. For example, a shell 5 wide with pen 3 fills, since 5 < 6.
                        bool fillShell = devicePen.Brush != null
                            && ((double)shell.BoundingBox.Width < (double)devicePen.Width * 2.0
                                || (double)shell.BoundingBox.Height < (double)devicePen.Width * 2.0);
                        IGraphicsPath shellPath = null;
                        // A lone polygon on an inset-capable device is drawn straight from the
                        // points of its biggest polygon, with no path.
                        if (shell.PolygonCount == 1 && bDeviceSupportsInsetPens)
                        {
                            if (fillShell)
                                IGraphicsExtensions.FillPolygon(g, devicePen.Brush, shell.BiggestPolygon.Points);
                            else
                                g.DrawPolygon(devicePen, shell.BiggestPolygon.Points);
                        }
                        else
                        {
                            shellPath = shell.GetPath(((IHasDrawingFactory)g).DrawingFactory);
                            if (!bDeviceSupportsInsetPens)
                            {
                                // Widening turns the pen outline into an area, so the result must
                                // be filled with the pen brush.
                                shellPath.Widen(new WidenArgs(devicePen, null, 0.666666686f));
                                fillShell = true;
                            }
                            if (fillShell)
                                g.FillPath(devicePen.Brush, shellPath);
                            else
                                g.DrawPath(devicePen, shellPath);
                            shellPath?.Dispose();
                            shellPath = null;
                        }
                    }
                }
                // Releases the polygon objects and the cloned pen. The caller's pen and polygon
                // are not disposed.
                clippedPolygon?.Dispose();
                devicePolygonAlias?.Dispose();
                devicePolygon?.Dispose();
                devicePen.Dispose();
            }
            catch (Exception)
            {
            }
            // This runs after the catch, so the saved transform is restored even when drawing
            // throws.
            g.Transform = savedTransform;
        }
    }
}
