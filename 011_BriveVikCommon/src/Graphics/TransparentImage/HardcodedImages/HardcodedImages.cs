using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    internal static class StaticGraphicObjects
    {
        /// <summary>
        /// Width 0 draws a one-pixel line regardless of the transform.
        /// </summary>
        public static Pen pnBlackThin = new Pen(Color.Black, 0);
    }

    internal static class HardcodedGraphicsOutputInternalHelper
    {
        public static void DrawMultipleBySingle(IHardcodedGraphicsOutput hgo, IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            foreach (var mitte in mittelpunkte)
            {
                RectangleF r = RectangleOps.GetCenteredRect(mitte, size);
                // Shapes whose bounds lie outside the visible area are skipped.
                if (g.IsVisible(r))
                {
                    hgo.Draw(g, size, mitte, br, p);
                }
            }
        }
    }


    public class BorderlessCircularGraphicOutputs : IHardcodedGraphicsOutput
    {
        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return; //, there's nothing to draw.

            // Very small sizes (up to 0.001) go through PixGraphics, which is assumed to handle
            // sub-pixel ellipses; negative sizes also take that path.
            if (size.Width > 0.001 && size.Height > 0.001)
                g.FillEllipse(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            else
                PixGraphics.FillEllipse(g, br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            // All circles are gathered in one path and filled once; Winding fills overlaps solidly
            // instead of punching holes.
            using (var gp = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
            {
                foreach (var mitte in mittelpunkte)
                {
                    gp.AddEllipse(mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
                }
                g.FillPath(br, gp);
            }
        }
        public float Ratio { get { return 1; } }
        #endregion
    }

    public class BorderedCircularGraphicOutputs : IHardcodedGraphicsOutput
    {
        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return; //, there's nothing to draw.

            if (p == null)
                p = StaticGraphicObjects.pnBlackThin;

            // The box shrinks by half the pen width so the border stays inside the requested size,
            // e.g. a 10 box with a 2 pen becomes 9.
            size.Width -= p.Width / 2;
            size.Height -= p.Width / 2;

            // A null brush draws only the outline.
            if (br != null)
                g.FillEllipse(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            g.DrawEllipse(p, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
        }
        public float Ratio { get { return 1; } }
        #endregion
    }

    public class BorderlessQuadraticGraphicOutputs : IHardcodedGraphicsOutput
    {
        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            g.FillRectangle(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            using (var gp = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
            {
                foreach (var mitte in mittelpunkte)
                {
                    var bounds = new RectangleF(mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
                    gp.AddRectangle(bounds);
                }
                g.FillPath(br, gp);
            }
        }
        public float Ratio { get { return 1; } }
        #endregion
    }

    public class BorderedQuadraticGraphicOutputs : IHardcodedGraphicsOutput
    {
        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return; //, there's nothing to draw.

            if (p == null)
                p = StaticGraphicObjects.pnBlackThin;

            size.Width -= p.Width / 2;
            size.Height -= p.Width / 2;

            if (br != null)
                g.FillRectangle(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            g.DrawRectangle(p, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
        }
        public float Ratio { get { return 1; } }
        #endregion
    }



    /// <summary>
    /// Abstrakte Klasse für Formen welche am Ende Polygonobjekt definiert.
    /// Dabei sind die Proportionen in [0;2] bezüglich X und Y aufgetragen
    /// bzw. wie auf Bounds-normierten Punkte dazu noch eine null- oder 
    /// andersseitig definierte Linienstärke beinhalten.
    /// </summary>
    public abstract class PolygonalGraphicOutputs : IHardcodedGraphicsOutput
    {
        protected abstract PointF[] Points { get; }

        protected RectangleF Bounds { get; set; }

        protected abstract bool DrawBlackBorder { get; }

        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            // Checked before the size test because Bounds is built from Points.
            if (Points == null)
                return;

            if (size.Width == 0 || size.Height == 0)
                return; //, there's nothing to draw.




            // Bounds is computed lazily once per instance from Points, e.g. the triangle points
            // give 0..2 on both axes.
            if (Bounds.IsAreaEmpty())
            {
                RectangleF gstv = RectangleF.EmptyGstv;
                gstv.Insert(Points);
                Bounds = gstv;
            }

            if (p == null)
                p = StaticGraphicObjects.pnBlackThin;


            if (DrawBlackBorder)
            {
                size.Width -= p.Width / 2;
                size.Height -= p.Width / 2;
            }



            //Translate Bounds into rect using
            //Rectangle -> translate -> scale -> polyline
            //remove this scaling and translate the normal points
            //into the polygon object. We have the default points or object coordinates (Bounds)
            var rect = new RectangleF(mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            // Maps the point bounds onto the target box, e.g. bounds 0..2 onto a 10-wide box
            // scales by 5.
            var matrix = RectangleOps.GetTransformation(Bounds, rect);
            var transOld = GraphicsStateHelper.SaveTransform(g);
            try
            {
                var trans = new Matrix(g.Transform);
                // Prepending applies the shape mapping before the existing transform, so the user
                // transform is kept.
                trans.Multiply(matrix, MatrixOrder.Prepend);
                g.Transform = trans;


                using (PrepareBrushInplaceScope scope = new PrepareBrushInplaceScope(br))
                {

                    // The brush is prepared in shape coordinates (Bounds), because the transform
                    // already maps those to the target.
                    scope.PrepareForDrawing(g, Bounds);

                    if (br != null)
                        g.FillPolygon(scope.Brush, Points);
                }


                // The pen is drawn under the scaled transform, so a non-zero pen width is scaled
                // with the shape; the default pen with width 0 stays thin.
                if (DrawBlackBorder)
                    g.DrawPolygon(p, Points);
            }
            finally
            {
                GraphicsStateHelper.RestoreTransform(g, transOld);
            }
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return; //, there's nothing to draw.

            // Bordered shapes are drawn one by one because the outline is drawn per shape; only
            // the fill is batched into a path.
            if (DrawBlackBorder)
            {
                HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
                return;
            }

            if (Bounds.IsAreaEmpty())
            {
                RectangleF gstv = RectangleF.EmptyGstv;
                gstv.Insert(Points);
                Bounds = gstv;
            }

            using (var gp = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
            {
                foreach (var mitte in mittelpunkte)
                {
                    RectangleF rect = new RectangleF(mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
                    var matrix = RectangleOps.GetTransformation(Bounds, rect);

                    // Points are transformed up front because the path is filled under the
                    // unchanged graphics transform.
                    var gpts = matrix.TransformPointsCopy(Points);

                    gp.AddPolygon(gpts);
                }

                g.FillPath(br, gp);
            }
        }
        public virtual float Ratio { get { return 1; } }
        #endregion
    }

    public class BorderlessTriangleDownGraphicOutputs : PolygonalGraphicOutputs
    {
        /// <summary>
        /// Shape points lie in 0..2 on both axes; only their bounds matter for scaling.
        /// </summary>
        static protected PointF[] s_pts =
        {
            new PointF(0,0),
            new PointF(1,2),
            new PointF(2,0)
        };
        protected override PointF[] Points { get { return s_pts; } }
        protected override bool DrawBlackBorder { get { return false; } }
        /// <summary>
        /// Ratio is a per-shape factor; here the width-to-height relation is not implied by the
        /// points, which are square.
        /// </summary>
        public override float Ratio { get { return 1.266F; } }
    }

    public class BorderedTriangleDownGraphicOutputs : BorderlessTriangleDownGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }


    public class BorderlessTriangleUpGraphicOutputs : PolygonalGraphicOutputs
    {
        static protected PointF[] s_pts =
        {
            new PointF(0,2),
            new PointF(1,0),
            new PointF(2,2)
            
        };
        protected override PointF[] Points { get { return s_pts; } }
        protected override bool DrawBlackBorder { get { return false; } }
        public override float Ratio { get { return 1.266F; } }
    }

    public class BorderedTriangleUpGraphicOutputs : BorderlessTriangleUpGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }

    public class BorderlessTriangleLeftGraphicOutputs : PolygonalGraphicOutputs
    {
        static protected PointF[] s_pts =
        {
            new PointF(0,1),
            new PointF(2,2),
            new PointF(2,0)
        };
        protected override PointF[] Points { get { return s_pts; } }
        protected override bool DrawBlackBorder { get { return false; } }
        public override float Ratio { get { return 0.838F; } }
    }

    public class BorderedTriangleLeftGraphicOutputs : BorderlessTriangleLeftGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }

    public class BorderlessTriangleRightGraphicOutputs : PolygonalGraphicOutputs
    {
        static protected PointF[] s_pts =
        {
            new PointF(0,0),
            new PointF(0,2),
            new PointF(2,1)
        };
        protected override PointF[] Points { get { return s_pts; } }
        protected override bool DrawBlackBorder { get { return false; } }
        public override float Ratio { get { return 0.838F; } }
    }

    public class BorderedTriangleRightGraphicOutputs : BorderlessTriangleRightGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }


    public class BorderlessRauteGraphicOutputs : PolygonalGraphicOutputs
    {
        static protected PointF[] s_pts =
        {
            new PointF(0, 1),
            new PointF(1, 2),
            new PointF(2, 1),
            new PointF(1, 0)
        };
        protected override PointF[] Points { get { return s_pts; } }
        protected override bool DrawBlackBorder { get { return false; } }
        public override float Ratio { get { return 0.73F; } }
    }

    public class BorderedRauteGraphicOutputs : BorderlessRauteGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }

    /// <summary>
    /// Ratio is not overridden, so it stays 1, unlike the Raute shape with the same points.
    /// </summary>
    public class BorderlessEquiRauteGraphicOutputs : PolygonalGraphicOutputs
    {
        static protected PointF[] s_pts =
        {
            new PointF(0, 1),
            new PointF(1, 2),
            new PointF(2, 1),
            new PointF(1, 0)
        };
        protected override bool DrawBlackBorder { get { return false; } }
        protected override PointF[] Points { get { return s_pts; } }
    }
}
