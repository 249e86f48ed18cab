/*
 * Draws a fixed polygon, given in its own coordinates, scaled to a size and centred on one or many
 * points. Bounds is computed from Points on first use and then cached. Draw maps Bounds onto the
 * target box through a matrix added to the current transform and restores the transform
 * afterwards. Without an outline, DrawMultiple maps the points itself and fills all copies as one
 * path.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Drawing.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    public abstract class PolygonalGraphicOutputs : IHardcodedGraphicsOutput
    {
        protected abstract PointF[] Points { get; }

        protected RectangleF Bounds { get; set; }
        protected abstract bool DrawBlackBorder { get; }

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (Points == null)
            {
                return;
            }

            if (size.Width == 0f || size.Height == 0f)
            {
                return;
            }

            if (Bounds.IsAreaEmpty())
            {
                var b = RectangleF.EmptyGstv;
                b.Insert(Points);
                Bounds = b;
            }

            if (p == null)
            {
                p = StaticGraphicObjects.pnBlackThin;
            }

            // Only an outlined shape is pulled in, so the stroke, which straddles the edge, spills
            // less past the requested size.
            if (DrawBlackBorder)
            {
                size.Width -= p.Width / 2f;
                size.Height -= p.Width / 2f;
            }

            // The target box is centred on mitte: mitte (50,40) with size 20x10 gives a box at
            // (40,35) that is 20 by 10.
            RectangleF dr = new(mitte.X - (size.Width / 2f), mitte.Y - (size.Height / 2f), size.Width, size.Height);

            Matrix mr = Bounds.GetTransformation(dr);

            IGraphicsStateEx gs = g.SaveTransform();
            try
            {
                Matrix m = new(g.Transform);
                // Prepend makes the Bounds-to-box mapping act on the points before the existing
                // transform, so earlier scaling or offsets still apply.
                m.Multiply(mr, MatrixOrder.Prepend);
                g.Transform = m;

                using (PrepareBrushInplaceScope pbs = new(br))
                {
                    // The brush is prepared against Bounds, in the polygon's own coordinates,
                    // because the mapping is already active on g.
                    pbs.PrepareForDrawing(g, Bounds);

                    if (br != null)
                        g.FillPolygon(pbs.Brush, Points);
                }
                if (DrawBlackBorder)
                    g.DrawPolygon(p, Points);
            }
            finally
            {
                g.RestoreTransform(gs);
            }

        }

        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0f || size.Height == 0f)
            {
                return;
            }

            if (DrawBlackBorder)
            {
                HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
                return;
            }

            if (Bounds.IsAreaEmpty())
            {
                var b = RectangleF.EmptyGstv;
                b.Insert(Points);
                Bounds = b;
            }

            using IGraphicsPath gp = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding);
            // Each copy is mapped into its own box. With Winding fill, overlapping copies fill as
            // one area in a single FillPath call.
            foreach (var pt in mittelpunkte)
            {
                RectangleF dr = new(pt.X - (size.Width / 2f), pt.Y - (size.Height / 2f), size.Width, size.Height);
                Matrix m = Bounds.GetTransformation(dr);

                PointF[] pts = m.TransformPointsCopy(Points);

                gp.AddPolygon(pts);
            }

            g.FillPath(br, gp);

        }

        public virtual float Ratio => 1;
    }
}
