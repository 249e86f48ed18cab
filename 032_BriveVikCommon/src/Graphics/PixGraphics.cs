/*
 * Draws and fills polygons, polylines, rectangle-like shapes and paths by applying the graphics
 * object's current transform to the geometry itself, then drawing in device space with the
 * transform reset. The Draw* and Fill* entry points call the shared Paint* methods with a null
 * brush or a null pen. Overloads without bounds first compute world-space bounds with GetBounds.
 * PaintPolygon, PaintPolygons, PaintRectangular and PaintPath each do the following: save the
 * transform, call ResetTransform, scale the pen width through the matrix and draw. In a finally
 * block they restore both the transform and the pen's width, so the caller's Pen is changed only
 * for the duration of the call.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics
{

    public static partial class PixGraphics
    {

        /// <summary>
        /// Draws an open polyline in device space. A pen with a custom start or end cap skips all
        /// conversion, and g draws it with its own transform and the float points unchanged.
        /// </summary>
        public static void DrawLines(IGraphics g, Pen p, PointF[] pts)
        {
            if (p != null)
            {

                if (p.StartCap == LineCap.Custom || p.EndCap == LineCap.Custom)
                {
                    g.DrawLines(p, pts);
                    return;
                }
            }


            // The inner try/finally restores the transform and pen width before this outer catch
            // runs, so the matrix written into the error message is the caller's original one.
            try
            {

                Matrix mat = g.Transform;

                float oldPenWidth = p.Width;

                pts = mat.TransformPointsCopy(pts);
                // Snapping to integers can merge neighbouring points. If one or fewer points
                // remain, nothing is drawn and the transform is never reset.
                Point[] intpts = RemoveDuplicatesAndMakeInts(pts);

                if (intpts.Length <= 1)
                    return;

                IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);
                try
                {
                    // The width of Pens.Transparent is never changed. Any other pen gets its width
                    // mapped through the matrix, because the drawing below happens with an
                    // identity transform.
                    if (p != Pens.Transparent)
                        p.Width = mat.TransformSize(p.Width);
                    g.ResetTransform();


                    g.DrawLines(p, intpts);


                }
                finally
                {
                    GraphicsStateHelper.RestoreTransform(g, state);
                    if (p != Pens.Transparent)
                        p.Width = oldPenWidth;
                }
            }
            catch (Exception ex)
            {

                // The original exception is always kept as InnerException. The message normally
                // names the method and the current matrix. Only when reading g.Transform itself
                // throws is the fixed error text, followed by that second exception's message,
                // used instead.
                string msg = null;

                try
                {
                    msg = string.Format("{0}, Matrix: {1}", "DrawLines:", g.Transform.ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", e.Message), ex);
                }

                throw new Exception(msg, ex);
            }
        }

        /// <summary>
        /// The bounds are taken from the untransformed points; PaintPolygon maps them into device
        /// space itself.
        /// </summary>
        public static void DrawPolygon(IGraphics g, Pen p, PointF[] pts)
        {
            DrawPolygon(g, p, pts, GetBounds(pts));
        }

        public static void DrawPolygon(IGraphics g, Pen p, PointF[] pts, RectangleF bounds)
        {
            // A null brush makes PaintPolygon draw only the outline.
            PaintPolygon(g, null, p, pts, bounds);
        }

        public static void DrawPolygons(IGraphics g, Pen p, System.Collections.Generic.IEnumerable<PointF[]> ptsSet)
        {
            // The bounds cover every point array in the set together.
            DrawPolygons(g, p, ptsSet, GetBounds(ptsSet));
        }

        public static void DrawPolygons(IGraphics g, Pen p, System.Collections.Generic.IEnumerable<PointF[]> ptsSet, RectangleF bounds)
        {
            PaintPolygons(g, null, p, ptsSet, bounds);
        }

        public static void DrawEllipse(IGraphics g, Pen p,
            float x, float y, float width, float height)
        {
            DrawEllipse(g, p, new RectangleF(x, y, width, height));
        }

        public static void DrawEllipse(IGraphics g, Pen p, RectangleF frt)
        {
            PaintEllipse(g, null, p, frt);
        }

        public static void DrawRectangle(IGraphics g, Pen p, RectangleF frt)
        {
            PaintRectangle(g, null, p, frt);
        }

        public static void DrawPath(IGraphics g, Pen p, IGraphicsPath gp)
        {
            PaintPath(g, null, p, gp);
        }

        public static void FillPolygon(IGraphics g, Brush b, PointF[] pts)
        {
            FillPolygon(g, b, pts, GetBounds(pts));
        }

        public static void FillPolygon(IGraphics g, Brush b, PointF[] pts, RectangleF bounds)
        {
            // A null pen makes PaintPolygon fill only.
            PaintPolygon(g, b, null, pts, bounds);
        }

        public static void FillPolygons(IGraphics g, Brush b, System.Collections.Generic.IEnumerable<PointF[]> ptsSet)
        {
            FillPolygons(g, b, ptsSet, GetBounds(ptsSet));
        }

        public static void FillPolygons(IGraphics g, Brush b, System.Collections.Generic.IEnumerable<PointF[]> ptsSet, RectangleF bounds)
        {
            PaintPolygons(g, b, null, ptsSet, bounds);
        }


        public static void FillEllipse(IGraphics g, Brush b,
            float x, float y, float width, float height)
        {

            FillEllipse(g, b, new RectangleF(x, y, width, height));
        }

        public static void FillEllipse(IGraphics g, Brush b, RectangleF frt)
        {
            PaintEllipse(g, b, null, frt);
        }

        public static void FillRectangle(IGraphics g, Brush b, RectangleF frt)
        {
            PaintRectangle(g, b, null, frt);
        }

        public static void FillPath(IGraphics g, Brush b, IGraphicsPath gp)
        {
            PaintPath(g, b, null, gp);
        }


        public static void PaintPolygon(IGraphics g, Brush b, Pen p, PointF[] pts)
        {
            PaintPolygon(g, b, p, pts, GetBounds(pts));
        }

        /// <summary>
        /// oldPenWidth falls back to 1 without a pen, and it is written back in finally only when p
        /// is non-null.
        /// </summary>
        public static void PaintPolygon(IGraphics g, Brush b, Pen p, PointF[] pts, RectangleF bounds)
        {
            Matrix mat = g.Transform;
            float oldPenWidth = p == null ? 1 : p.Width;
            
                // The points, the bounds and the saved state are computed before the try block.
                // Exceptions from these steps therefore propagate without the method-name message,
                // and state is always set by the time finally runs.
                PointF[] transPoints = mat.TransformPointsCopy(pts);
                bounds = bounds.TransformRect(mat);
                Point[] intTransPoints = RemoveDuplicatesAndMakeInts(transPoints);
                IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);

            try
            {


                    g.ResetTransform();

                    if (b != null)
                    {
                        // Two distinct integer points are enough to call FillPolygon or
                        // DrawPolygon. With fewer, both brush and pen are skipped, but the
                        // transform is still reset and restored.
                        if (intTransPoints.Length >= 2)
                        {
                            using (PrepareBrushInplaceScope psi = new PrepareBrushInplaceScope(b))
                            {
                                // The brush scope receives the device-space bounds of the shape,
                                // matching the reset transform that the fill uses.
                                psi.PrepareForDrawing(g, bounds);

                                g.FillPolygon(psi.Brush, intTransPoints);


                            }
                        }
                    }

                    if (p != null && p != Pens.Transparent)
                    {
                        if (intTransPoints.Length >= 2)
                        {
                            p.Width = mat.TransformSize(p.Width);
                            g.DrawPolygon(p, intTransPoints);


                        }
                    }


            }
            catch (Exception ex)
            {

                // Here catch runs before finally, so if the failure came after ResetTransform, the
                // matrix in the message is the reset one rather than the caller's.
                string msg = null;

                try
                {
                    msg = string.Format("{0}, Matrix: {1}", "PaintPolygon:", g.Transform.ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", e.Message), ex);
                }

                throw new Exception(msg, ex);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, state);

                if (p != null)
                {
                    if (p != Pens.Transparent)
                        p.Width = oldPenWidth;
                }
            }



        }

        public static void PaintEllipse(IGraphics g, Brush b, Pen p,
            float x, float y, float width, float height)
        {
            PaintEllipse(g, b, p, new RectangleF(x, y, width, height));
        }

        public static void PaintRectangle(IGraphics g, Brush b, Pen p,
            float x, float y, float width, float height)
        {
            PaintRectangle(g, b, p, new RectangleF(x, y, width, height));
        }

        /// <summary>
        /// Only the centre and the size go through the matrix, and the result is an integer
        /// Rectangle. The shape drawn is therefore always axis-aligned, whatever rotation or skew
        /// the matrix holds.
        /// </summary>
        public static void PaintRectangular(IGraphics g, Brush b, Pen p, RectangleF frt, 
            Action<Pen, Rectangle> drawingFunc, Action<Brush, Rectangle> fillFunc)
        {
            Matrix mat = g.Transform;
            SizeF transSize = frt.Size.TransformSize(mat);
            PointF transPoint = mat.TransformPoint(frt.GetCenter());
            // The rectangle is rebuilt around the transformed centre: a centre of (110,20) with a
            // transformed size of 20x40 gives x = 110 - 10 = 100 and y = 20 - 20 = 0, that is
            // (100,0,20,40).
            Rectangle rect = new Rectangle(new RectangleF(transPoint.X - transSize.Width / 2f, transPoint.Y - transSize.Height / 2f, transSize.Width, transSize.Height));
            
            float oldPenWidth = p == null ? 1 : p.Width;

            IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);

            try
            {

                g.ResetTransform();

                Rectangle rectOrig = rect;

                Rectangle clipBounds = new Rectangle(g.ClipBounds);

                // The margin uses the untransformed pen width, truncated by the int cast: width
                // 2.7 gives 2 * 2 = 4, so the clip is grown by 54 on every side. Without a pen the
                // margin is 51.
                int rectangleInfation = p == null ? 1 : 2 * (int)p.Width;

                clipBounds = Rectangle.Inflate(clipBounds, 50 + rectangleInfation, 50 + rectangleInfation);

                // Very large shapes are cut down to the visible area plus the margin before
                // drawFunc and fillFunc receive them. The margin keeps the cut edges away from the
                // clip so they stay hidden.
                rect.Intersect(clipBounds);

                if (b != null)
                {
                    using (PrepareBrushInplaceScope psi = new PrepareBrushInplaceScope(b))
                    {
                        // The brush is prepared with the unclipped rectangle, so its geometry
                        // follows the whole shape while fillFunc receives only the clipped part.
                        psi.PrepareForDrawing(g, rectOrig);
                        fillFunc(psi.Brush, rect);
                        
                    }
                }

                if (p != null)
                {
                    if (p != Pens.Transparent)
                    {
                        p.Width = mat.TransformSize(p.Width);
                        drawingFunc(p, rect);
                        
                        
                    }
                }



            }
            catch (Exception ex)
            {

                string msg = null;

                try
                {
                    msg = string.Format("{0}, Matrix: {1}", "PaintEllipse:", g.Transform.ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", e.Message), ex);
                }

                throw new Exception(msg, ex);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, state);

                if (p != null)
                {
                    if (p != Pens.Transparent)
                        p.Width = oldPenWidth;
                }
            }
        }



        public static void PaintPolygons(IGraphics g, Brush b, Pen p, System.Collections.Generic.IEnumerable<PointF[]> ptsSet)
        {
            PaintPolygons(g, b, p, ptsSet, GetBounds(ptsSet));
        }

        /// <summary>
        /// All polygons are merged into one device-space path, so the set is filled and outlined
        /// with a single FillPath and DrawPath call. The path is disposed in finally.
        /// </summary>
        public static void PaintPolygons(IGraphics g, Brush b, Pen p, System.Collections.Generic.IEnumerable<PointF[]> ptsSet, RectangleF bounds)
        {
            Matrix mat = g.Transform;

            IGraphicsPath transPath = g.DrawingFactory.CreateGraphicsPath();

            IIntegerGraphicsPath intTransPath = transPath as IIntegerGraphicsPath;

            foreach (PointF[] pts in ptsSet)
            {
                PointF[] transPoints = mat.TransformPointsCopy(pts);

                // Paths that accept integer points get the snapped and deduplicated points; other
                // paths get the transformed float points. In both cases polygons with fewer than
                // three points are left out.
                if (intTransPath == null)
                {
                    if (transPoints.Length >= 3)
                        transPath.AddPolygon(transPoints);
                }
                else
                {
                    Point[] intTransPoints = RemoveDuplicatesAndMakeInts(transPoints);
                    if (intTransPoints.Length >= 3)
                        intTransPath.AddPolygon(intTransPoints);
                }
            }

            // The bounds are mapped after the loop and are used only to prepare the brush.
            bounds = bounds.TransformRect(mat);
            float oldPenWidth = p == null ? 1 : p.Width;
            IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);

            try
            {

                g.ResetTransform();

                if (b != null)
                {

                    using (PrepareBrushInplaceScope psi = new PrepareBrushInplaceScope(b))
                    {
                        psi.PrepareForDrawing(g, bounds);
                        g.FillPath(psi.Brush, transPath);
                    }

                }

                if (p != null)
                {
                    if (p != Pens.Transparent)
                    {
                        p.Width = mat.TransformSize(p.Width);
                        g.DrawPath(p, transPath);
                    }
                }


            }
            catch (Exception ex)
            {

                string msg = null;

                try
                {
                    msg = string.Format("{0}, Matrix: {1}", "PaintPolygons:", g.Transform.ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Error: 93711\r\n{0}", e.Message), ex);
                }

                throw new Exception(msg, ex);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, state);

                if (p != null)
                {
                    if (p != Pens.Transparent)
                        p.Width = oldPenWidth;
                }

                transPath.Dispose();

            }



        }

        /// <summary>
        /// Returns true only for a SolidBrush whose alpha is 255. Translucent solid brushes and
        /// every other brush type give false.
        /// </summary>
        private static bool PaintSaum(Brush b)
        {

            SolidBrush sb = b as SolidBrush;

            if (sb != null)
            {

                return sb.Color.A == 255;
            }

            return false;

        }

        public static void PaintPath(IGraphics g, Brush b, Pen p, IGraphicsPath gp)
        {
            
            Matrix mat = g.Transform;

            // The clone is transformed, so the caller's path keeps its world coordinates. The
            // clone is disposed in finally.
            IGraphicsPath transPath = (IGraphicsPath)gp.Clone();

            transPath.Transform(mat);
            

            float oldPenWidth = p == null ? 1 : p.Width;
            IGraphicsStateEx state = GraphicsStateHelper.SaveTransform(g);

            try
            {

                g.ResetTransform();

                if (b != null)
                {
                    using (PrepareBrushInplaceScope psi = new PrepareBrushInplaceScope(b))
                    {
                        // The brush scope is prepared once for the graphics object and once for
                        // the transformed path before the fill.
                        psi.PrepareForDrawing(g);
                        psi.PrepareForDrawing(transPath);
                        g.FillPath(psi.Brush, transPath);
                    }
                }


                if (p != null && p != Pens.Transparent)
                {
                    p.Width = mat.TransformSize(p.Width);
                    g.DrawPath(p, transPath);
                } 
                else 
                {
                    // Without a visible pen, an opaque solid fill is also outlined with a
                    // zero-width pen made from the same brush. With a visible pen, or any other
                    // brush, no such outline is drawn.
                    if (PaintSaum(b))
                    {
                        using(Pen packPen = new Pen(b, 0))
                        {
                            g.DrawPath(packPen, transPath);
                        }
                        
                    }
                }


            }
            catch (Exception ex)
            {

                string msg = null;

                try
                {
                    msg = string.Format("{0}, Matrix: {1}", "PaintPath:", g.Transform.ToString());
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Error: 87547\r\n{0}", e.Message), ex);
                }

                throw new Exception(msg, ex);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, state);

                if (p != null)
                {
                    if (p != Pens.Transparent)
                        p.Width = oldPenWidth;
                }

                transPath.Dispose();




            }



        }

        /// <summary>
        /// Only a point equal to the last kept point is skipped, so the snapped sequence A, A, B, A
        /// becomes A, B, A. A closing point equal to the first one is kept.
        /// </summary>
        private static Point[] RemoveDuplicatesAndMakeInts(PointF[] pts)
        {
            System.Collections.Generic.List<Point> list = new System.Collections.Generic.List<Point>(pts.Length);
            int index = 0;
            for (int i = 0; i < pts.Length; i++)
            {
                Point p = pts[i].Ceiling();
                if (index > 0)
                {
                    if (p.X == list[index - 1].X)
                        if (p.Y == list[index - 1].Y)
                            continue;
                }
                list.Add(p);
                index++;
            }
            return list.ToArray();
        }

        private static RectangleF GetBounds(PointF[] pts)
        {
            // The bounds start from RectangleF.EmptyGstv and grow through Insert. An empty array,
            // or an empty set, returns that starting value.
            RectangleF bounds = RectangleF.EmptyGstv;
            bounds.Insert(pts);
            return bounds;
        }

        private static RectangleF GetBounds(System.Collections.Generic.IEnumerable<PointF[]> ptsSet)
        {
            RectangleF bounds = RectangleF.EmptyGstv;
            foreach (PointF[] pts in ptsSet)
                bounds.Insert(pts);
            return bounds;
        }

        
    }
}
