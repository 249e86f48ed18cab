/*
 * Replaces a pen's standard anchor caps with custom caps whose shapes are built from a size
 * factor. PreparePenInplace changes the given pen, and PreparePen does the same on a clone. Both
 * rely on CreateLineCap, which builds each cap shape centred on the origin.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics {
    public static class WideLineCapSupport {

        /// <summary>
        /// Pens whose caps are both flat, or whose width is zero, are left as they are. Half the
        /// factor becomes the half-size of the cap shape. For example, factor 4 gives f = 2 and a
        /// square from (-2, -2) with side 4.
        /// </summary>
        public static void PreparePenInplace(IDrawingFactory fact, Pen p, float fLineCapEnlargeFactor) {
            if(p.StartCap == LineCap.Flat && p.EndCap == LineCap.Flat)
                return;
            if(p.Width == 0)
                return;
            float lcef = fLineCapEnlargeFactor / 2.0f;

            // After a custom cap is assigned, StartCap must report Custom, otherwise an exception
            // is thrown.
            if(CreateLineCap(fact, p.StartCap, lcef, out CustomLineCap clcn)) {
                p.CustomStartCap = clcn;
                if(p.StartCap != LineCap.Custom) throw new Exception("Error setting CustomStartCap");
            }
            if(CreateLineCap(fact, p.EndCap, lcef, out clcn)) {
                p.CustomEndCap = clcn;
                if(p.EndCap != LineCap.Custom) throw new Exception("Error setting CustomStartCap");
            }
        }
        /// <summary>
        /// The caller's pen is not changed; the caps are set on the clone that is returned.
        /// </summary>
        public static Pen PreparePen(IDrawingFactory fact, Pen p, float fLineCapEnlargeFactor) {
            Pen retVal = (Pen)p.Clone();
            PreparePenInplace(fact, retVal, fLineCapEnlargeFactor);
            return retVal;
        }

        /// <summary>
        /// Returns false with clc null for NoAnchor and for every cap not listed. Square, round and
        /// diamond anchors become fill-path caps with a round base cap. The arrow anchor becomes an
        /// AdjustableArrowCap with width and height 2f.
        /// </summary>
        public static bool CreateLineCap(IDrawingFactory fact, LineCap l, float f, out CustomLineCap clc) {
            IGraphicsPath gp = fact.CreateGraphicsPath();
            clc = null;
            switch(l) {
                case LineCap.NoAnchor:
                    gp.Dispose();
                    return false;
                case LineCap.SquareAnchor:
                    gp.AddRectangle(new RectangleF(-f, -f, 2 * f, 2 * f));
                    break;
                case LineCap.RoundAnchor:
                    gp.AddEllipse(new RectangleF(-f, -f, 2 * f, 2 * f));
                    break;
                case LineCap.ArrowAnchor:
                    gp.Dispose();
                    clc = new AdjustableArrowCap(2 * f, 2 * f);
                    return true;
                case LineCap.DiamondAnchor:
                    // The first point is repeated at the end, so the diamond outline ends where it
                    // began.
                    PointF[] pts = new PointF[] { new PointF(0, f), new PointF(-f, 0), new PointF(0, -f), new PointF(f, 0), new PointF(0, f) };
                    gp.AddLines(pts);
                    break;
                default:
                    gp.Dispose();
                    return false;
            }

            // gp is handed over as the fill path with no stroke path and is not disposed here.
            clc = new CustomLineCap(gp, null, LineCap.Round);
            return true;
        }
    }
}
