/*
 * Draws a shape that a subclass builds as a graphics path, here a rounded rectangle centred on a
 * point, with or without an outline. Draw shrinks the requested size for the pen and asks GetPath
 * for the shape. It fills the shape when a brush is given and strokes it unless DrawBorder returns
 * false. DrawMultiple hands each centre to the shared helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.Graphics.SpecialForms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using static BriveVik.Drawing.Extensions;

namespace BriveVik.Common.Graphics.TransparentImage.HardcodedImages
{
    public abstract class PathGraphicOutput : IHardcodedGraphicsOutput
    {
        protected abstract IGraphicsPath GetPath(IDrawingFactory factory, SizeF size, PointF mitte);
        
        protected virtual bool DrawBorder() { return true; }
        public void Draw(IGraphics g, SizeF size, PointF mitte, Brush br, Pen p)
        {
            if (size.Width == 0f || size.Height == 0f)
                return;
            // With no pen, the default thin black pen is used both for the size reduction and for
            // the outline.
            if (p == null)
                p = p = StaticGraphicObjects.pnBlackThin;
            // This runs before DrawBorder is checked, so the borderless variant also loses half a
            // pen width.
            size.Width -= p.Width / 2f;
            size.Height -= p.Width / 2f;
            IGraphicsPath path = GetPath(g.DrawingFactory, size, mitte);
            if (br != null)
                g.FillPath(br, path);
            if (DrawBorder())
                g.DrawPath(p, path);
        }

        public void DrawMultiple(IGraphics g, SizeF size, IEnumerable<PointF> mittelpunkte, Brush br, Pen p)
        {
            HardcodedGraphicsOutputInternalHelper.DrawMultipleBySingle(this, g, size, mittelpunkte, br, p);
        }

        public float Ratio => 3f / 2f;
    }

    public class BorderedRoundedRectGraphicOutputs : PathGraphicOutput
    {
        protected override IGraphicsPath GetPath(IDrawingFactory factory, SizeF size, PointF mitte)
        {
            // The corner radius is a quarter of the shorter side of the already reduced size; for
            // example, 40 by 20 gives a radius of 5.
            return RoundedRect.GetAsPath(factory, mitte.GetCenteredRect(size), Math.Min(size.Height, size.Width) / 4f);
        }

    }
    public class BorderlessRoundedRectGraphicOutputs : PathGraphicOutput
    {
        protected override IGraphicsPath GetPath(IDrawingFactory factory, SizeF size, PointF mitte)
        {
            return RoundedRect.GetAsPath(factory, mitte.GetCenteredRect(size), Math.Min(size.Height, size.Width) / 4f);
        }
        protected override bool DrawBorder()
        {
            return false;
        }
    }
}
