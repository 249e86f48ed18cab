/*
 * Draws and fills lines, polygons, ellipses, rectangles and paths in whole device pixels. Each
 * shape is first mapped through the graphics' current transform, then drawn with an identity
 * transform. Draw* methods pass a null brush and Fill* methods pass a null pen into the matching
 * Paint* method, which does the work. Every Paint* method saves the transform and resets it, then
 * scales the pen width in place to device units. A finally block restores both. Any failure is
 * rethrown wrapped in an exception whose message carries the matrix text.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Graphics {
    public static class PixGraphics {

        /// <summary>
        /// Pens with a custom start or end cap go straight to g.DrawLines under the unchanged
        /// transform. All other pens take the pixel path: the points are mapped to device space,
        /// rounded up, stripped of consecutive repeats, then drawn with the pen width scaled and
        /// the transform reset.
        /// </summary>
        public static void DrawLines(IGraphics g, Pen p, PointF[] pts) {
            if(p != null) {
                if(p.StartCap == LineCap.Custom || p.EndCap == LineCap.Custom) {
                    g.DrawLines(p, pts);
                    return;  // Weird, internal effects. Use default Method instead.
                }
            }
            try {
                // prev is read before the transform is reset, because it is needed both to map the
                // points and to scale the pen width.
                Matrix prev = g.Transform;

                // The pen width is changed in place below, so the old value is kept to be put back
                // in the finally block.
                float prevWidth = p.Width;

                pts = prev.TransformPointsCopy(pts);
                Point[] pixelPoints;

                pixelPoints = RemoveDuplicatesAndMakeInts(pts);
                // Fewer than two distinct pixel points leave no segment to draw. For example,
                // (0.2, 0.2) and (0.9, 0.7) under an identity transform both round up to (1, 1),
                // so the method returns here.
                if(pixelPoints.Length <= 1)
                    return;
                IGraphicsStateEx gse = GraphicsStateHelper.SaveTransform(g);
                try {
                    // The shared Pens.Transparent instance is never resized; every other pen is
                    // converted to device units because the transform is reset next.
                    if(p != Pens.Transparent)
                        p.Width = prev.TransformSize(p.Width);
                    // The points are already in device space, so keeping the transform would apply
                    // it a second time.
                    g.ResetTransform();
                    g.DrawLines(p, pixelPoints);
                }
                finally {
                    // Runs even when drawing throws, so the caller's transform and pen width
                    // always come back.
                    GraphicsStateHelper.RestoreTransform(g, gse);
                    if(p != Pens.Transparent) {
                        p.Width = prevWidth;
                    }
                }
            }
            catch(Exception ex) {
                // The wrapping message includes the current matrix text. If formatting that text
                // throws as well, a different exception is raised, still keeping the drawing
                // failure as its inner exception.
                String ps;
                try {
                    ps = string.Format("DrawLines:, Matrix: {0}", MatrixOps.ToString(g.Transform));
                }
                catch(Exception ex2) {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", ex2.Message), ex);
                }
                throw new Exception(ps, ex);
            }
        }

        public static void DrawPolygon(IGraphics g, Pen p, PointF[] pts) {
            // The bounds are taken in world coordinates from the points; PaintPolygon maps them to
            // device space itself.
            DrawPolygon(g, p, pts, GetBounds(pts));
        }

        public static void DrawPolygon(IGraphics g, Pen p, PointF[] pts, RectangleF bounds) {
            // man beachte: Es wird immer ein Umriss gezeichnet,
            PaintPolygon(g, null, p, pts, bounds);
        }

        /// <summary>
        /// The bounds cover every ring in ptsSet together, so the brush is prepared once for the
        /// whole set.
        /// </summary>
        public static void DrawPolygons(IGraphics g, Pen p, IEnumerable<PointF[]> ptsSet) {
            DrawPolygons(g, p, ptsSet, GetBounds(ptsSet));
        }

        public static void DrawPolygons(IGraphics g, Pen p, IEnumerable<PointF[]> ptsSet, RectangleF bounds) {
            PaintPolygons(g, null, p, ptsSet, bounds);
        }

        public static void DrawEllipse(IGraphics g, Pen p, float x, float y, float width, float height) {
            DrawEllipse(g, p, new RectangleF(x, y, width, height));
        }
        public static void DrawEllipse(IGraphics g, Pen p, RectangleF frt) {
            PaintEllipse(g, null, p, frt);
        }

        public static void DrawRectangle(IGraphics g, Pen p, RectangleF frt) {
            PaintRectangle(g, null, p, frt);
        }

        public static void DrawPath(IGraphics g, Pen p, IGraphicsPath gp) {
            PaintPath(g, null, p, gp);
        }

        /// <summary>
        /// Same path as DrawPolygon, but with a null pen so only the interior is painted.
        /// </summary>
        public static void FillPolygon(IGraphics g, Brush b, PointF[] pts) {
            FillPolygon(g, b, pts, GetBounds(pts));
        }
        public static void FillPolygon(IGraphics g, Brush b, PointF[] pts, RectangleF bounds) {
            PaintPolygon(g, b, null, pts, bounds);
        }

        public static void FillPolygons(IGraphics g, Brush b, IEnumerable<PointF[]> ptsSet) {
            FillPolygons(g, b, ptsSet, GetBounds(ptsSet));
        }

        public static void FillPolygons(IGraphics g, Brush b, IEnumerable<PointF[]> ptsSet, RectangleF bounds) {
            PaintPolygons(g, b, null, ptsSet, bounds);
        }

        public static void FillEllipse(IGraphics g, Brush b, float x, float y, float width, float height) {
            FillEllipse(g, b, new RectangleF(x, y, width, height));
        }
        public static void FillEllipse(IGraphics g, Brush b, RectangleF frt) {
            PaintEllipse(g, b, null, frt);
        }

        public static void FillRectangle(IGraphics g, Brush b, RectangleF frt) {
            PaintRectangle(g, b, null, frt);
        }

        public static void FillPath(IGraphics g, Brush b, IGraphicsPath gp) {
            PaintPath(g, b, null, gp);
        }

        public static void PaintPolygon(IGraphics g, Brush b, Pen p, PointF[] pts) {
            PaintPolygon(g, b, p, pts, GetBounds(pts));
        }
        /// <summary>
        /// Fills and then outlines the same pixel points. The device bounds are handed to the brush
        /// preparation, so it matches the reset transform rather than world coordinates.
        /// </summary>
        public static void PaintPolygon(IGraphics g, Brush b, Pen p, PointF[] pts, RectangleF bounds) {
            Matrix prev = g.Transform;
            // The value 1 for a missing pen is never written back, because the restore in finally
            // also checks p for null.
            float penWidth = p == null ? 1 : p.Width;
            PointF[] devicePoints = prev.TransformPointsCopy(pts);

            // The bounds go through the same matrix as the points, so both are in the same device
            // space.
            bounds = bounds.TransformRect(prev);


            Point[] pixelPoints;
            pixelPoints = RemoveDuplicatesAndMakeInts(devicePoints);

            IGraphicsStateEx gse = GraphicsStateHelper.SaveTransform(g);
            try {
                g.ResetTransform();
                // With fewer than two pixel points nothing is filled or outlined, but the
                // transform is still saved and restored.
                if(b != null && pixelPoints.Length >= 2) {
                    using(var pib = new PrepareBrushInplaceScope(b)) {
                        pib.PrepareForDrawing(g, bounds);
                        g.FillPolygon(pib.Brush, pixelPoints);
                    }
                }
                if(p != null && p != Pens.Transparent && pixelPoints.Length >= 2) {
                    // The pen width is converted with the same matrix so the outline keeps its
                    // world-space thickness after the reset.
                    p.Width = prev.TransformSize(p.Width);
                    g.DrawPolygon(p, pixelPoints);
                }
                // Returning inside try still runs the finally block that restores transform and
                // width.
                return;
            }
            catch(Exception ex) {
                String ps;
                try {
                    ps = string.Format("PaintPolygon:, Matrix: {0}", MatrixOps.ToString(g.Transform));
                }
                catch(Exception ex2) {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", ex2.Message), ex);
                }
                throw new Exception(ps, ex);
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, gse);
                if(p != null && p != Pens.Transparent) {
                    p.Width = penWidth;
                }
            }
        }
        public static void PaintEllipse(IGraphics g, Brush b, Pen p, float x, float y, float width, float height) {
            PaintEllipse(g, b, p, new RectangleF(x, y, width, height));
        }
        /// <summary>
        /// The graphics' own ellipse methods are handed in as delegates; PaintRectangular checks
        /// the draw delegate to decide whether the rectangle may be clipped.
        /// </summary>
        public static void PaintEllipse(IGraphics g, Brush b, Pen p, RectangleF frt) {
            PaintRectangular(g, b, p, frt, g.DrawEllipse, g.FillEllipse);
        }

        public static void PaintRectangle(IGraphics g, Brush b, Pen p, float x, float y, float width, float height) {
            PaintRectangle(g, b, p, new RectangleF(x, y, width, height));
        }
        public static void PaintRectangle(IGraphics g, Brush b, Pen p, RectangleF frt) {
            PaintRectangular(g, b, p, frt, g.DrawRectangle, g.FillRectangle);
        }

        /// <summary>
        /// Size and centre are mapped separately, then an axis-aligned device rectangle is built
        /// around the mapped centre. A rotation in the transform therefore does not turn the shape.
        /// Example: frt (0, 0, 10, 4) under identity has centre (5, 2) and size (10, 4), which
        /// gives rect (0, 0, 10, 4) after rounding.
        /// </summary>
        public static void PaintRectangular(IGraphics g, Brush b, Pen p, RectangleF frt, Action<Pen, Rectangle> drawingFunc, Action<Brush, Rectangle> fillFunc) {
            Matrix prev = g.Transform;
            SizeF size = frt.Size.TransformSize(prev);
            PointF deviceCenter = prev.TransformPoint(frt.GetCenter());
            Rectangle rect = new RectangleF(deviceCenter.X - size.Width / 2, deviceCenter.Y - size.Height / 2, size.Width, size.Height).ToRectangle();
            float penWidth = p == null ? 1 : p.Width;
            IGraphicsStateEx gse = GraphicsStateHelper.SaveTransform(g);
            try {
                g.ResetTransform();

                // fullRect keeps the unclipped rectangle, so the brush is prepared for the whole
                // shape even when rect is cut down below.
                var fullRect = rect;
                // Read after the reset, so the clip bounds are in device coordinates like rect.
                Rectangle grownClip = g.ClipBounds.ToRectangle();
                // The margin uses the world pen width before scaling, doubled and truncated. For
                // example, width 3.7 gives 6 per side, so the clip grows by 56 on each side.
                int penPerSide = p == null ? 1 : 2 * (int)p.Width;
                // man beachte, hierdurch wird verhindert, dass sehr große Formen gezeichnet werden.
                grownClip = Rectangle.Inflate(grownClip, 50 + penPerSide, 50 + penPerSide);
                // For rectangles, rect can become empty here when the shape lies fully outside the grown clip;
                // ellipses keep their full rectangle, since cutting it would change the curve.
                if(!drawingFunc.Equals((Action<Pen, Rectangle>)g.DrawEllipse))
                    rect.Intersect(grownClip);
                // The fill uses the possibly clipped rect, while the brush preparation above uses
                // fullRect.
                if(b != null) {
                    using(var pib = new PrepareBrushInplaceScope(b)) {
                        pib.PrepareForDrawing(g, fullRect);
                        fillFunc(pib.Brush, rect);
                    }
                }

                if(p != null && p != Pens.Transparent) {
                    p.Width = prev.TransformSize(p.Width);
                    drawingFunc(p, rect);
                }
                return;
            }
            catch(Exception ex) {
                String ps;
                try {
                    ps = string.Format("PaintEllipse:, Matrix: {0}", MatrixOps.ToString(g.Transform));
                }
                catch(Exception ex2) {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", ex2.Message), ex);
                }
                throw new Exception(ps, ex);
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, gse);
                if(p != null && p != Pens.Transparent) {
                    p.Width = penWidth;
                }
            }
        }



        public static void PaintPolygons(IGraphics g, Brush b, Pen p, IEnumerable<PointF[]> ptsSet) {
            PaintPolygons(g, b, p, ptsSet, GetBounds(ptsSet));
        }
        /// <summary>
        /// All rings are collected into one path, so they are filled and outlined in a single call
        /// each.
        /// </summary>
        public static void PaintPolygons(IGraphics g, Brush b, Pen p, IEnumerable<PointF[]> ptsSet, RectangleF bounds) {

            Matrix prev = g.Transform;

            // The path is disposed in the finally block at the end.
            IGraphicsPath gp = g.DrawingFactory.CreateGraphicsPath();

            foreach(PointF[] pts in ptsSet) {
                PointF[] devicePoints = prev.TransformPointsCopy(pts);
                Point[] pixelPoints;
                pixelPoints = RemoveDuplicatesAndMakeInts(devicePoints);
                // A ring needs at least three distinct pixel points to enclose an area; smaller
                // rings are dropped silently. The integer points are converted back to PointF for
                // AddPolygon.
                if(pixelPoints.Length >= 3)
                    gp.AddPolygon(Array.ConvertAll(pixelPoints, pt => (PointF)pt));
            }

            // The bounds are moved to device space to match the path, which already holds device
            // coordinates.
            bounds = bounds.TransformRect(prev);

            float penWidth = p == null ? 1 : p.Width;

            IGraphicsStateEx gse = GraphicsStateHelper.SaveTransform(g);
            try {
                g.ResetTransform();
                if(b != null) {
                    using(var pib = new PrepareBrushInplaceScope(b)) {
                        pib.PrepareForDrawing(g, bounds);
                        g.FillPath(pib.Brush, gp);
                    }
                }
                if(p != null && p != Pens.Transparent) {
                    p.Width = prev.TransformSize(p.Width);
                    g.DrawPath(p, gp);
                }
                return;
            }
            catch(Exception ex) {
                String ps;
                try {
                    ps = string.Format("PaintPolygons:, Matrix: {0}", MatrixOps.ToString(g.Transform));
                }
                catch(Exception ex2) {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", ex2.Message), ex);
                }
                throw new Exception(ps, ex);
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, gse);
                if(p != null && p != Pens.Transparent) {
                    p.Width = penWidth;
                }
                gp.Dispose();
            }
        }

        /// <summary>
        /// Prüft, ob der Brush einen Saum um den zu bezeichnenden Bereich hat.
        /// Es muß ein SolidBrush sein und der Alphawert muss 255 sein.
        /// </summary>
        /// <param name="b">Der BRush</param>
        /// <returns>true, falls er einen Saum hat</returns>
        private static bool PaintSaum(Brush b) {
            // PaintPath uses this result only when no visible pen is given, to outline the fill
            // with the brush's own colour.
            if(b is SolidBrush sb) {
                return sb.Color.A == 255;
            }
            return false;
        }

        /// <summary>
        /// Only a clone of gp is transformed, so the caller's path keeps its world coordinates; the
        /// clone is disposed in finally.
        /// </summary>
        public static void PaintPath(IGraphics g, Brush b, Pen p, IGraphicsPath gp) {
            Matrix prev = g.Transform;

            IGraphicsPath devicePath = (IGraphicsPath)gp.Clone();
            devicePath.Transform(prev);


            float penWidth = p == null ? 1 : p.Width;

            IGraphicsStateEx gse = GraphicsStateHelper.SaveTransform(g);
            try {
                g.ResetTransform();
                if(b != null) {
                    using(var pib = new PrepareBrushInplaceScope(b)) {
                        // The brush is prepared twice, once against the graphics and once against
                        // the device path, before the fill.
                        pib.PrepareForDrawing(g);
                        pib.PrepareForDrawing(devicePath);
                        g.FillPath(pib.Brush, devicePath);
                    }
                }
                if(p != null && p != Pens.Transparent) {
                    p.Width = prev.TransformSize(p.Width);
                    g.DrawPath(p, devicePath);
                } else if(PaintSaum(b)) {
                    using(Pen edgePen = new Pen(b, 0)) {
                        g.DrawPath(edgePen, devicePath);
                    }
                }
                return;
            }
            catch(Exception ex) {
                String ps;
                try {
                    ps = string.Format("PaintPath:, Matrix: {0}", MatrixOps.ToString(g.Transform));
                }
                catch(Exception ex2) {
                    throw new Exception(string.Format("Error: 87547\r\n{0}", ex2.Message), ex);
                }
                throw new Exception(ps, ex);
            }
            finally {
                GraphicsStateHelper.RestoreTransform(g, gse);
                if(p != null && p != Pens.Transparent) {
                    p.Width = penWidth;
                }
                devicePath.Dispose();
            }
        }
        /// <summary>
        /// Rounds every coordinate up with Point.Ceiling and drops a point only when it equals the
        /// one just kept. Repeats that are not adjacent, such as a closing point, stay. Example:
        /// (1.2, 3.0), (1.9, 2.1), (0.5, 3.0) become (2, 3), (2, 3), (1, 3), and the result is (2,
        /// 3), (1, 3). Empty input gives an empty array.
        /// </summary>
        private static Point[] RemoveDuplicatesAndMakeInts(PointF[] pts) {
            List<Point> retVal = new List<Point>(pts.Length);
            // iRet always equals retVal.Count, so retVal[iRet - 1] is the last point kept.
            int iRet = 0;
            for(int i = 0; i < pts.Length; i++) {
                // so werden die Punkte übertragen:
                Point pixelPoint = Point.Ceiling(pts[i]);
                if(iRet > 0) {
                    if(pixelPoint.X == retVal[iRet - 1].X)
                        if(pixelPoint.Y == retVal[iRet - 1].Y)
                            continue;
                }
                retVal.Add(pixelPoint);
                iRet++;
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Starts from RectangleF.EmptyGstv and widens it with every point.
        /// </summary>
        private static RectangleF GetBounds(PointF[] pts) {
            RectangleF retVal = RectangleF.EmptyGstv;
            retVal.Insert(pts);
            return retVal;
        }

        /// <summary>
        /// Same as the single-array overload, with all arrays inserted into one rectangle; an empty
        /// set returns the starting value unchanged.
        /// </summary>
        private static RectangleF GetBounds(IEnumerable<PointF[]> ptsSet) {
            RectangleF retVal = RectangleF.EmptyGstv;
            foreach(var pts in ptsSet) {
                retVal.Insert(pts);
            }
            return retVal;
        }

    }
}
