using System;
using System.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing
{
    public static class RectangleFExtensions
    {
        /// <summary>
        /// Returns a rectangle flipped over its X axis.
        /// </summary>
        public static RectangleF FlipY(this RectangleF frt)
        {
            // Keeps the left edge and moves the top to the old bottom, so the result has a
            // negative height. Example: (0,10,5,20) becomes (0,30,5,-20).
            return new RectangleF(frt.Left, frt.Top + frt.Height, frt.Width, -frt.Height);
        }

        /// <summary>
        /// Returns a rectangle flipped over its Y axis.
        /// </summary>
        public static RectangleF FlipX(this RectangleF frt)
        {
            // Moves X to the old right edge and negates the width. Example: (10,0,20,5) becomes
            // (30,0,-20,5).
            return new RectangleF(frt.Left + frt.Width, frt.Top, -frt.Width, frt.Height);
        }

        /// <summary>
        /// Returns the bottom left point of a rectangle.
        /// </summary>
        public static PointF BottomLeft(this RectangleF rt)
        {
            return new PointF(rt.Left, rt.Bottom);
        }
        /// <summary>
        /// Retruns the top right point of a rectangle.
        /// </summary>
        public static PointF TopRight(this RectangleF rt)
        {
            return new PointF(rt.Right, rt.Top);
        }

        /// <summary>
        /// Returns the points defining the outline rectangle. Use it e.g. for DrawLines.
        /// </summary>
        public static PointF[] ToPoints(this RectangleF rt, bool bClockwise = true)
        {
            // The first point is repeated at the end so the outline closes when it is passed to a
            // polyline call.
            if (bClockwise == true)
            {
                return new[]
                {
                    rt.TopLeft, rt.TopRight(), rt.BottomRight, rt.BottomLeft(), rt.TopLeft
                };
            }
            else
            {
                return new[]
                {
                    rt.TopLeft, rt.BottomLeft(), rt.BottomRight, rt.TopRight(), rt.TopLeft
                };
            }
        }

        /// <summary>
        /// Gets the area of a rectangle, calculated as the product of the height and the width. The area can be positive or negative, depending on the x and y scale.
        /// </summary>
        public static float GetArea(this RectangleF src)
        {
            // Negative when exactly one of Width or Height is negative, for example after FlipX or
            // FlipY.
            return src.Height*src.Width;
        }

        /// <summary>
        /// Determines if the area of the rectangle is empty. Returns true, if the Height or Width of the rectangle is zero.
        /// </summary>
        public static bool IsAreaEmpty(RectangleF src)
        {
            // A rectangle with a zero side but a nonzero position still counts as empty here.
            return (src.Height == 0 || src.Width == 0);
        }

        /// <summary>
        /// Inflates a rect to the left, changes the X position and width.
        /// </summary>
        public static RectangleF InflateLeft(this RectangleF src, float width)
        {
            // The right edge stays fixed. A negative width shrinks the rectangle from the left.
            src.X -= width;
            src.Width += width;
            return src;
        }

        /// <summary>
        /// Grows/shrinks the rect by adding f to its height and width. For 
        /// examples f = 0.1 -> 10% larger, f = -0.1 -> 10% smaller
        /// </summary>
        public static void InflateFactor(ref this RectangleF src, float f)
        {
            src.Inflate(src.Width*f, src.Height*f);
        }

        /// <summary>
        /// Moves a rect into another.
        /// </summary>
        public static RectangleF MoveInto(RectangleF frtMaster, RectangleF frtToMove)
        {
            RectangleF frtResult = frtToMove;

            // Each axis is clamped only when the moving rectangle is strictly smaller than the
            // master on that axis. Otherwise that axis is returned unchanged.
            if (frtToMove.Width < frtMaster.Width)
            {
                frtResult.X = Math.Max(frtToMove.Left, frtMaster.Left);
                // This is a shift, not an intersection. Example: master X 0..10 and toMove X 8..12
                // give a result of X 6..10, width 4.
                frtResult.X = Math.Min(frtResult.X, frtMaster.Right - frtResult.Width);
            }

            if (frtToMove.Height < frtMaster.Height)
            {
                frtResult.Y = Math.Max(frtToMove.Top, frtMaster.Top);
                frtResult.Y = Math.Min(frtResult.Y, frtMaster.Bottom - frtResult.Height);
            }

            return frtResult;
        }

        /// <summary>
        /// Scales about the centre. Example: (0,0,10,10) with ScaleX 2 becomes X -5, width 20, and
        /// the centre stays at 5.
        /// </summary>
        /// <summary>
        /// Rectangle.Truncate as an extension.
        /// </summary>
        public static Rectangle Truncate(this RectangleF rt)
        {
            return Rectangle.Truncate(rt);
        }

        public static RectangleF Scale(RectangleF rt, float ScaleX, float ScaleY)
        {
            RectangleF rtRet = new RectangleF()
            {
                X = rt.X - (((ScaleX - 1) / 2) * rt.Width),
                Y = rt.Y - (((ScaleY - 1) / 2) * rt.Height),
                Width = ScaleX * rt.Width, Height = ScaleY * rt.Height
            };
            return rtRet;
        }

        public static RectangleF Scale(RectangleF rt, float ScaleBoth)
        {
            return Scale(rt, ScaleBoth, ScaleBoth);
        }

        public static RectangleF TransformRect(RectangleF src, IGraphics g)
        {
            // Defaults to converting from world space to device space.
            return TransformRect(src, g, Drawing2D.CoordinateSpace.Device);
        }

        public static RectangleF TransformRect(RectangleF src, IGraphics g, Drawing2D.CoordinateSpace csDestination)
        {
            return src.TransformRect(g, csDestination, Drawing2D.CoordinateSpace.World);
        }

        /// <summary>
        /// Transforms the corners from csSource to csDestination and returns the rectangle they
        /// span (under rotation this is not the bounding box).
        /// </summary>
        public static RectangleF TransformRect(this RectangleF src, IGraphics g, Drawing2D.CoordinateSpace csDestination, Drawing2D.CoordinateSpace csSource)
        {
            if (g == null)
                throw new ArgumentNullException("g");
            PointF[] pts = { new PointF(src.Left, src.Top), new PointF(src.Right, src.Bottom) };
            g.TransformPoints(csDestination, csSource, pts);
            return RectangleF.FromLTRB(pts[0].X, pts[0].Y, pts[1].X, pts[1].Y);
        }

        /// <summary>
        /// Maps the rectangle with m and returns the rectangle spanned by the mapped top-left and
        /// bottom-right corners (see Matrix.TransformRectangle).
        /// </summary>
        public static RectangleF TransformRect(this RectangleF src, Matrix m)
        {
            if (m == null)
                return src;
            return m.TransformRectangle(src);
        }

        public static RectangleF IsotropicFit(this RectangleF master, RectangleF rt)
        {
            // Shrinks one side of rt so that it matches the aspect ratio of master, and centres
            // the result inside the original rt. A zero master width or height divides by zero.
            if ((rt.Width*master.Height/master.Width) < rt.Height)
            {
                // Example: master 2x1 and rt 10x10 give f = 10 - 5 = 5, so rt becomes 10x5 with Y
                // moved down by 2.5.
                float f = rt.Height-(rt.Width*master.Height/master.Width);
                rt.Height -= f;
                rt.Y += f*0.5f;
            }
            else
            {
                float f = rt.Width-(rt.Height*master.Width/master.Height);
                rt.Width -= f;
                rt.X += f*0.5f;
            }
            return rt;
        }

        /// <summary>
        /// IsotropicFit for whole pixels: the fitted rectangle is rounded.
        /// </summary>
        public static Rectangle IsotropicFit(this Rectangle master, Rectangle rt)
        {
            return Rectangle.Round(((RectangleF)master).IsotropicFit(rt));
        }

        public static RectangleF IsotropicFitEnlarge(this RectangleF master, RectangleF rt)
        {
            // Grows the other side instead, so the result covers rt at master's aspect ratio.
            // Example: master 2x1 and rt 10x10 give f = 10 - 20 = -10, so rt becomes 20x10 with X
            // at -5.
            if ((rt.Width*master.Height/master.Width) < rt.Height)
            {
                float f = rt.Width - (rt.Height * master.Width / master.Height);
                rt.Width -= f;
                rt.X += f * 0.5f;
            }
            else
            {
                float f = rt.Height - (rt.Width * master.Height / master.Width);
                rt.Height -= f;
                rt.Y += f * 0.5f;
            }
            return rt;
        }

        public static RectangleF GetRectangle(SizeF master, float fArea)
        {
            // master.Width * heightNew/master.Height * heightNew = fArea | width/height = wNew/hNew
            double dWidthToHeight = (double)master.Height/(double)master.Width;
            // Solves h*h/ratio = fArea, where ratio is height/width. Example: master 2x1 and fArea
            // 8 give ratio 0.5, h = 2, w = 4.
            double dHeightNew = Math.Sqrt(fArea*dWidthToHeight);
            double dWidthNew = dHeightNew/dWidthToHeight;
            return new RectangleF(PointF.Empty, new SizeF((float)dWidthNew, (float)dHeightNew));
        }

        public static RectangleF GetCenteredRect(PointF fptCenter, SizeF size)
        {
            return new RectangleF(fptCenter.X-(size.Width/2), fptCenter.Y-(size.Height/2), size.Width, size.Height);
        }

        /// <summary>
        /// Near alignment leaves fpt as the top or left corner. Center and Far move the corner back
        /// by half or all of frt's size, so fpt becomes the centre or the far corner.
        /// </summary>
        public static RectangleF GetAlignedRect(RectangleF frt, PointF fpt,
            StringAlignment saVert, StringAlignment saHorz)
        {
            switch (saHorz)
            {
                case StringAlignment.Center:
                    fpt.X = fpt.X - frt.Width/2;
                    break;
                case StringAlignment.Far:
                    fpt.X = fpt.X - frt.Width;
                    break;
            }

            switch (saVert)
            {
                case StringAlignment.Center:
                    fpt.Y = fpt.Y - frt.Height/2;
                    break;
                case StringAlignment.Far:
                    fpt.Y = fpt.Y - frt.Height;
                    break;
            }

            return new RectangleF(fpt, frt.Size);
        }

        public static Matrix GetTransformation(this RectangleF rtSrc, RectangleF rtDst)
        {
            return (new ParallelogramF(rtSrc)).GetTransformation(new ParallelogramF(rtDst));
        }

        /// <summary>
        /// Same points as ToPoints, but the default order is counter-clockwise here instead of
        /// clockwise.
        /// </summary>
        public static PointF[] AsPoints(this RectangleF rt, bool clockwise = false)
        {
            if (clockwise == true)
            {
                return new PointF[]
                {
                    rt.TopLeft, rt.TopRight(), rt.BottomRight, rt.BottomLeft(), rt.TopLeft
                };
            }
            else
            {
                return new PointF[]
                {
                    rt.TopLeft, rt.BottomLeft(), rt.BottomRight, rt.TopRight(), rt.TopLeft
                };
            }
        }

        public static RectangleF UnionOrCopy(this RectangleF frtUnion, RectangleF frtAdd)
        {
            // IsEmpty needs position and size all to be zero. A zero-sized rectangle at another
            // position is still merged into the union.
            if (frtUnion.IsEmpty == true)
            {
                return frtAdd;
            }
            else
            {
                frtUnion = RectangleF.Union(frtUnion, frtAdd);
                return frtUnion;
            }
        }
    }
}
