/*
 * Shape renderers draw a circle/ellipse or rectangle of a given size centred on a point with a
 * brush and, for the bordered kinds, an outline pen. Each renderer draws one shape at a time
 * through Draw. For many centres, the borderless kinds merge all shapes into one path and fill it
 * once. The bordered kinds draw each visible centre on its own through the shared helper. The
 * bordered triangle and diamond classes only switch on DrawBlackBorder in their borderless base
 * classes, and every class here reports a Ratio of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    internal static class StaticGraphicObjects
    {
        /// <summary>
        /// Shared outline pen for every bordered shape called with a null pen, so callers receiving
        /// it must not change or dispose it.
        /// </summary>
        public static Pen pnBlackThin = new Pen(Color.Black, 0);
    }

    internal static class HardcodedGraphicsOutputInternalHelper
    {
        /// <summary>
        /// Culls per shape: only centres whose centred bounding rectangle intersects the visible
        /// area of g reach hgo.Draw, and each of those gets its own fill and outline.
        /// </summary>
        public static void DrawMultipleBySingle(IHardcodedGraphicsOutput hgo, IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            foreach (var mitte in mittelpunkte)
            {
                RectangleF r = RectangleOps.GetCenteredRect(mitte, size);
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

            // Sizes at or below 0.001, for example a width of 0.0005, go through
            // PixGraphics.FillEllipse instead of the regular FillEllipse; exactly zero was already
            // returned above.
            if (size.Width > 0.001 && size.Height > 0.001)
                g.FillEllipse(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            else
                PixGraphics.FillEllipse(g, br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            // All ellipses go into one path with Winding fill, so overlapping circles are filled
            // as a union in a single FillPath call; the pen is ignored and there is no visibility
            // culling.
            using (var gp = g.DrawingFactory.CreateGraphicsPath(FillMode.Winding))
            {
                foreach (var mitte in mittelpunkte)
                {
                    gp.AddEllipse(mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
                }
                g.FillPath(br, gp);
            }
        }
        public virtual float Ratio { get { return 1; } }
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

            // size is a struct copy, so the caller's value is unchanged; e.g. 10x10 with a pen of
            // width 2 becomes a 9x9 ellipse around the same centre.
            size.Width -= p.Width / 2;
            size.Height -= p.Width / 2;

            // A null brush is allowed and yields only the outline.
            if (br != null)
                g.FillEllipse(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
            g.DrawEllipse(p, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
        }
        public virtual float Ratio { get { return 1; } }
        #endregion
    }

    public class BorderlessQuadraticGraphicOutputs : IHardcodedGraphicsOutput
    {
        #region IHardcodedGraphicsOutput Members

        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            // Unlike the bordered variant, the brush is used without a null check.
            g.FillRectangle(br, mitte.X - size.Width / 2, mitte.Y - size.Height / 2, size.Width, size.Height);
        }
        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            if (size.Width == 0 || size.Height == 0)
                return;

            // Same union approach as the borderless circles: one path, one fill, pen unused.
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
        public virtual float Ratio { get { return 1; } }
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

            // Same shrink as the bordered circle: 10x10 with pen width 2 gives a 9x9 rectangle.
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
        public virtual float Ratio { get { return 1; } }
        #endregion
    }





    /// <summary>
    /// All drawing comes from the base class; returning true from DrawBlackBorder is the only
    /// difference.
    /// </summary>
    public class BorderedTriangleDownGraphicOutputs : BorderlessTriangleDownGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }



    public class BorderedTriangleUpGraphicOutputs : BorderlessTriangleUpGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }


    public class BorderedTriangleLeftGraphicOutputs : BorderlessTriangleLeftGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }


    public class BorderedTriangleRightGraphicOutputs : BorderlessTriangleRightGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }



    public class BorderedRauteGraphicOutputs : BorderlessRauteGraphicOutputs
    {
        protected override bool DrawBlackBorder { get { return true; } }
    }

}
