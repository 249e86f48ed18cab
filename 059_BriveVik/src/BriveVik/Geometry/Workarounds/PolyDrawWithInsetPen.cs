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
            // The result is true exactly when the target is not a metafile, and it is passed as
            // the inset-pen support flag.
            bool bMetaFile = !g.IsMetafileGraphics();
            PolyDrawWithInsetPen.DrawPolygon(g, pPen, pp, bMetaFile);
        }

        [System.ComponentModel.Description("Zeichnet das Polygon pp mit dem Pen pPen in das Grafikobjekt g. Alle GDI-Fehler im Zusammenhang damit werden in dieser Routine umgangen")]
        public static void DrawPolygon(IGraphics g, Pen pPen, PolyPolygonF pp, [MarshalAs(UnmanagedType.U1)] bool bDeviceSupportsInsetPens)
        {
            Matrix matrix = g.Transform;
            // Drawing happens in device coordinates under an identity transform. The saved
            // transform is restored after the try block, even when an exception is caught.
            g.Transform = new Matrix();
            try
            {
                Pen pen1 = (Pen)pPen.Clone();
                // The pen width is scaled only by the absolute x scale factor of the saved
                // transform. For example, a scale of 2 turns a width of 3 into 6.
                float num = (float)Math.Abs((double)matrix.Elements[0]);
                pen1.Width = (float)((double)pen1.Width * (double)num);
                PolyPolygonF polyPolygonF1 = PolyPolygonF.Transform(pp, matrix);
                PolyPolygonF polyPolygonF2 = polyPolygonF1;
                PolyPolygonF polyPolygonF3 = null;
                if (pPen.PenType != PenType.SolidColor)
                {
                    RectangleF boundingBox = polyPolygonF1.BoundingBox;
                    pen1.Brush = BrushWrapper.wrap(g, pen1.Brush, boundingBox);
                }
                if (g.Clip != null && !g.Clip.IsInfinite(g))
                {
                    // The clip bounds grow by the pen width on every side, so strokes whose shape
                    // lies just outside the clip still get clipped and drawn. For example, bounds
                    // of 10,10 with size 100x50 and width 2 become 8,8 with size 104x54.
                    RectangleF bounds = g.Clip.GetBounds(g);
                    double x = (double)bounds.X;
                    bounds.X = (float)(x - (double)pen1.Width);
                    double y1 = (double)bounds.Y;
                    bounds.Y = (float)(y1 - (double)pen1.Width);
                    double num2 = (double)pen1.Width * 2.0;
                    bounds.Width = (float)((double)bounds.Width + num2);
                    double y2 = (double)pen1.Width * 2.0;
                    bounds.Height = (float)((double)bounds.Height + y2);
                    polyPolygonF3 = PolyPolygonF.Intersection(polyPolygonF1, bounds);
                }
                else
                    polyPolygonF3 = polyPolygonF1;
                int shellCount = polyPolygonF3.ShellCount;
                for (int index = 0; index < shellCount; ++index)
                {
                    PolyPolygonF polyPolygonF4 = polyPolygonF3[index];
                    // Null or empty shells are skipped.
                    if (polyPolygonF4 != null && !polyPolygonF4.IsEmpty)
                    {
                        // If a shell is narrower or lower than twice the pen width, the inset
                        // stroke would overlap itself, so the shell is filled with the pen brush
                        // instead.
                        bool flag = pen1.Brush != null
                            && ((double)polyPolygonF4.BoundingBox.Width < (double)pen1.Width * 2.0
                                || (double)polyPolygonF4.BoundingBox.Height < (double)pen1.Width * 2.0);
                        IGraphicsPath igraphicsPath = null;
                        // A direct inset-pen draw is used only for single-polygon shells on
                        // devices that support it. Other shells go through a path.
                        if (polyPolygonF4.PolygonCount == 1 && bDeviceSupportsInsetPens)
                        {
                            if (flag)
                                IGraphicsExtensions.FillPolygon(g, pen1.Brush, polyPolygonF4.BiggestPolygon.Points);
                            else
                                g.DrawPolygon(pen1, polyPolygonF4.BiggestPolygon.Points);
                        }
                        else
                        {
                            igraphicsPath = polyPolygonF4.GetPath(((IHasDrawingFactory)g).DrawingFactory);
                            if (!bDeviceSupportsInsetPens)
                            {
                                // Without inset pen support, the path is replaced by the outline
                                // of the stroke, and that outline is filled.
                                igraphicsPath.Widen(new WidenArgs(pen1, null, 0.666666686f));
                                flag = true;
                            }
                            if (flag)
                                g.FillPath(pen1.Brush, igraphicsPath);
                            else
                                g.DrawPath(pen1, igraphicsPath);
                            igraphicsPath?.Dispose();
                            igraphicsPath = null;
                        }
                    }
                }
                polyPolygonF3?.Dispose();
                polyPolygonF2?.Dispose();
                polyPolygonF1?.Dispose();
                pen1.Dispose();
            }
            catch (Exception)
            {
            }
            g.Transform = matrix;
        }
    }
}
