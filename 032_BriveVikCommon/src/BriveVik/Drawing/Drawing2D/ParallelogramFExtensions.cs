using System;
using BriveVik.Drawing;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Operations on ParallelogramF that need the drawing factory, graphics or common helpers:
    /// regions, drawing, filling, validity, fitting into other shapes.
    /// </summary>
    public static class ParallelogramFExtensions
    {
        /// <summary>
        /// A rectangle gives a rectangular region, any other shape a region from its polygon.
        /// </summary>
        public static IRegion ToRgn(this ParallelogramF par, IDrawingFactory fact)
        {
            if (par.IsRectangle())
            {
                return fact.CreateRegion(par.Bounds);
            }
            IGraphicsPath path = fact.CreateGraphicsPath();
            path.AddPolygon(par.Corners);
            return fact.CreateRegion(path);
        }

        /// <summary>
        /// False when the origin or a span coordinate is NaN or infinite.
        /// </summary>
        public static bool IsValid(this ParallelogramF par)
        {
            if (par.Origin.IsFinite() == false)
            {
                return false;
            }
            if (MathEx.IsFinite(par.SpanClockwise.X) == false)
            {
                return false;
            }
            if (MathEx.IsFinite(par.SpanClockwise.Y) == false)
            {
                return false;
            }
            if (MathEx.IsFinite(par.SpanAntiClockwise.X) == false)
            {
                return false;
            }
            if (MathEx.IsFinite(par.SpanAntiClockwise.Y) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scales the shape about its pivot so its bounds take the size of frt, and moves the
        /// pivot to the centre of frt.
        /// </summary>
        public static ParallelogramF StretchIntoRect(this ParallelogramF par, RectangleF frt)
        {
            using (Matrix m = new Matrix())
            {
                PointF fptPivot = par.Pivot;
                RectangleF rt = par.Bounds;
                PointF fptNewCenter = new PointF(frt.Left + frt.Width / 2, frt.Top + frt.Height / 2);
                m.Translate(-fptPivot.X, -fptPivot.Y, MatrixOrder.Append);
                // Divides by the bounds size, so a degenerate shape with zero width or height
                // gives Infinity or NaN entries.
                m.Scale(frt.Width / rt.Width, frt.Height / rt.Height, MatrixOrder.Append);
                m.Translate(fptNewCenter.X, fptNewCenter.Y, MatrixOrder.Append);
                return par.Transform(m);
            }
        }

        /// <summary>
        /// rt grown in one direction about its centre until it has master's aspect ratio; the
        /// result covers rt.
        /// </summary>
        public static ParallelogramF IsotropicFitEnlarge(this ParallelogramF master, ParallelogramF rt)
        {
            ParallelogramF paraResult = (ParallelogramF)rt.Clone();
            if ((rt.Width * master.Height / master.Width) < rt.Height)
            {
                float f = rt.Height * master.Width / master.Height;
                paraResult = paraResult.Scale(f / rt.Width, 1);
            }
            else
            {
                float f = rt.Width * master.Height / master.Width;
                paraResult = paraResult.Scale(1, f / rt.Height);
            }
            return paraResult;
        }

        /// <summary>
        /// rt shrunk in one direction about its centre until it has master's aspect ratio; the
        /// result lies within rt. Zero width or height in master divides by zero.
        /// </summary>
        public static ParallelogramF IsotropicFit(this ParallelogramF master, ParallelogramF rt)
        {
            ParallelogramF paraResult = (ParallelogramF)rt.Clone();
            if ((rt.Width * master.Height / master.Width) < rt.Height)
            {
                float f = rt.Width * master.Height / master.Width;
                paraResult = paraResult.Scale(1, f / rt.Height);
            }
            else
            {
                float f = rt.Height * master.Width / master.Height;
                paraResult = paraResult.Scale(f / rt.Width, 1);
            }
            return paraResult;
        }

        /// <summary>
        /// The affine transformation that maps parSrc onto parDst.
        /// </summary>
        public static Matrix GetTransformation(ParallelogramF parSrc, ParallelogramF parDst)
        {
            return ParallelogramFTransformationExtensions.GetTransformation(parSrc, parDst);
        }

        /// <summary>
        /// Draws the outline; a drawing error is traced and reported, not thrown.
        /// </summary>
        public static void Draw(this IGraphics g, ParallelogramF par, Pen p)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }
            PointF[] corners = par.Corners;
            try
            {
                g.DrawPolygon(p, corners);
            }
            catch (Exception ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("778475063 ");
                sb.Append("PenWidth=" + p.Width.ToString() + " ");
                for (int i = 0; i < corners.Length; i++)
                {
                    sb.Append("(" + corners[i].X.ToString() + ";" + corners[i].Y.ToString() + ")");
                }
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(sb.ToString(), ex);
            }
        }

        /// <summary>
        /// Fills the shape; an overflow from coordinates out of range is ignored.
        /// </summary>
        public static void Fill(this IGraphics g, ParallelogramF par, Brush b)
        {
            try
            {
                g.FillPolygon(b, par.Corners);
            }
            catch (OverflowException)
            {
            }
        }
    }
}
