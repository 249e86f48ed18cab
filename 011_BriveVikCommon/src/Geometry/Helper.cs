using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Common.Geometry
{
    public static class Helper
    {
        #region Transformed points and rects
        public static PointF TransformPoint(PointF pt, Matrix m) => GeometryExtensionMethods.TransformPoint(pt, m);

        public static PointF GetCenter(RectangleF rt) => GeometryExtensionMethods.GetCenter(rt);

        public static RectangleF TransformRect(RectangleF rect, Matrix m) => GeometryExtensionMethods.TransformRect(rect, m);

        /// <summary>
        /// Returns the transformed width of an f-by-f square. Any rotation inflates it, because the
        /// rectangle is normalized to an axis-aligned box.
        /// </summary>
        public static float TransformSize(float f, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            if (m.IsIdentity) return f;
            var rect = new RectangleF(0, 0, f, f);
            rect = GeometryExtensionMethods.TransformRect(rect, m);
            return rect.Width;
        }

        // http://www.codeproject.com/KB/GDI-plus/Matrix_in_GDIP.aspx
        public static PointF[] TransformPoints(PointF[] src, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            // The result is a clone, so the caller's array is never modified, even on the identity
            // path.
            PointF[] ptDest = (PointF[])src.Clone();
            if (m.IsIdentity) return ptDest; // quick exit

            // http://articles.runtime.org/Technical/39-graphics-programming-with-pure-net?PageSpeed=noscript
            /*            
            
            Rotating a Point
            The first step is determining how a rotation transforms a single point. As previously mentioned, the axis-rotation values (M11, M12, M21, and M22) scale and rotate a point's x and y coordinates to create the new point. Using the matrix math and rotation values describe in Rotation: The Basic Matrix, you can realize a transform equation to rotate a point.

            matrix =   | M11  M12  0 |
            | M21  M22  0 |
            | Dx   Dy   1 |

            RPx = (V11 * x) + (V21 * y) +     V31
            RPy = (V12 * x) + (V22 * y) +     V32

            RP = (single)PT X or Y position's result
            V11, V12, V21, V22, V31, V32 = Matrix position values
            x, y = original point's X and Y coordinates
            Although these formulas work in determining new points, they are too complicated for applying to each of the infinite number of points in a graphic. The points a graphic contains how the matrix modifies the points.

            Transforming a Point
            Applying scale and rotation to a single point is a simple matrix math formula. You can realize it with the following equation:

            P = M * R
            P = (x y 1)+(∂+V31-x, ∂+V32+y)

            P = Matrix
            M = Matrix of Current point
            V31, V32 = static variable of Matrix x, y
            ∂ = (V11 * x) + (V12 * y)
            R = Matrix of Points to be rotated/scaled/transformed
            At this point, you're down to just three equations, which is a huge improvement from the at-least-fourteen equations a rotation transform logically involves.
            */

            m.TransformPoints(ptDest);
            return ptDest;
        }
        #endregion Transformed points and rects

        #region Rect transform with output parameters
        /// <summary>
        /// Only two corners are transformed and nothing is normalized, so under a flip or mirror
        /// the width or height can come out negative.
        /// </summary>
        public static RectangleF TransformRect(RectangleF src, System.Drawing.Graphics g, CoordinateSpace csDestination)
        {
            if (g == null) throw new ArgumentException("Parameter ist null", "g");
            PointF[] ptDest = new PointF[2]; // [0] upper corner (top, left) [1] lower corner (bottom, right)
            ptDest[0] = new PointF(src.Left, src.Top);
            ptDest[1] = new PointF(src.Right, src.Bottom);
            g.TransformPoints(csDestination, CoordinateSpace.World, ptDest);
            return new RectangleF(
                ptDest[0].X, ptDest[0].Y, // upper corner (top, left) 
                ptDest[1].X - ptDest[0].X, // width
                ptDest[1].Y - ptDest[0].Y        // height
                );
        }

        #endregion

        /// <summary>
        /// Scales position and size together about the origin, not about the center.
        /// </summary>
        public static RectangleF TransformRect(RectangleF src, float fScale)
        {
            src.X *= fScale;
            src.Y *= fScale;
            src.Width *= fScale;
            src.Height *= fScale;
            return src;
        }

        #region Fit into box

        /// <summary>
        /// Shrinks rt to master's aspect ratio and centers it on the axis that is too long. For
        /// master 2:1 and rt 100x100, rt becomes 100x50 at Y+25. A master width or height of zero
        /// divides by zero.
        /// </summary>
        public static RectangleF IsotropicFit(RectangleF master, RectangleF rt)
        {
            if (rt.Width * master.Height / master.Width < rt.Height)
            {
                float fDiffHeight = rt.Height - rt.Width * master.Height / master.Width;;
                rt.Height -= fDiffHeight;
                rt.Y += fDiffHeight / 2;
            }
            else
            {
                float fDiffWidth = rt.Width - rt.Height * master.Width / master.Height;;
                rt.Width -= fDiffWidth;
                rt.X += fDiffWidth / 2;
            }
            return rt;
        }
        
        /// <summary>
        /// Integer version; the divisions truncate, so the result can be off by one pixel.
        /// </summary>
        public static Rectangle IsotropicFit(Rectangle master, Rectangle rt)
        {
            if (rt.Width * master.Height / master.Width < rt.Height)
            {
                int fDiffHeight = rt.Height - rt.Width * master.Height / master.Width;;
                rt.Height -= fDiffHeight;
                rt.Y += fDiffHeight / 2;
            }
            else
            {
                int fDiffWidth = rt.Width - rt.Height * master.Width / master.Height;;
                rt.Width -= fDiffWidth;
                rt.X += fDiffWidth / 2;
            }
            return rt;
        }
        #endregion

        /// <summary>
        /// Opposite branch choice from IsotropicFit: it adjusts the other axis, so rt grows to
        /// cover master's aspect ratio. For master 2:1 and rt 100x100, rt becomes 200x100 with
        ///
        /// </summary>
        public static RectangleF IsotropicFitEnlarge(RectangleF master, RectangleF rt)
        {
            if (rt.Width * master.Height / master.Width < rt.Height)
            {
                float fDiffWidth = rt.Width - rt.Height * master.Width / master.Height;
                rt.Width -= fDiffWidth;
                rt.X += fDiffWidth / 2;
            }
            else
            {
                float fDiffHeight = rt.Height - rt.Width * master.Height / master.Width;
                rt.Height -= fDiffHeight;
                rt.Y += fDiffHeight / 2;
            }
            return rt;
        }

        /// <summary>
        /// The clone keeps the input unchanged. Translate returns a new instance, so the size is
        /// set after the move.
        /// </summary>
        public static ParallelogramF IsotropicFitEnlarge(ParallelogramF master, ParallelogramF rt)
        {
            ParallelogramF rtn = (ParallelogramF)rt.Clone();
            if (rt.Width * master.Height / master.Width < rt.Height)
            {
                float fDiffWidth = rt.Width - rt.Height * master.Width / master.Height;
                rtn = rtn.Translate(fDiffWidth / 2, 0);
                rtn.Width = rt.Width - fDiffWidth;
            }
            else
            {
                float fDiffHeight = rt.Height - rt.Width * master.Height / master.Width;
                rtn = rtn.Translate(0, fDiffHeight / 2);
                rtn.Height = rt.Height - fDiffHeight;
            }
            return rtn;
        }

        public static ParallelogramF IsotropicFit(ParallelogramF master, ParallelogramF rt)
        {
            ParallelogramF rtn = (ParallelogramF)rt.Clone();
            if (rt.Width * master.Height / master.Width < rt.Height)
            {
                float fDiffHeight = rt.Height - rt.Width * master.Height / master.Width;
                rtn = rtn.Translate(0, fDiffHeight / 2);
                rtn.Height = rt.Height - fDiffHeight;
            }
            else
            {
                float fDiffWidth = rt.Width - rt.Height * master.Width / master.Height;
                rtn = rtn.Translate(fDiffWidth / 2, 0);
                rtn.Width = rt.Width - fDiffWidth;
            }
            return rtn;
        }

        #region ToPointF, ...

        public static RectangleF ToRectangleF(Rectangle src)
        {
            return new RectangleF((float)src.X, (float)src.Y, (float)src.Width, (float)src.Height);
        }

        public static Rectangle ToRectangle(RectangleF src)
        {
            return new Rectangle((int)src.X, (int)src.Y, (int)src.Width, (int)src.Height);
        }

        public static PointF ToPointF(Point src)
        {
            return new PointF((float)src.X, (float)src.Y);
        }

        public static Point ToPoint(PointF src)
        {
            return new Point((int)src.X, (int)src.Y);
        }

        #endregion

        #region Union, ...
        /// <summary>
        /// Moves frtToMove by the minimum distance so that it fully overlaps 
        /// frtMaster.
        /// </summary>
        public static RectangleF MoveInto(RectangleF frtMaster, RectangleF frtToMove)
        {
            // Only axes on which frtToMove is smaller than frtMaster are clamped; a larger axis is
            // left as it is.
            TLRBRectangleF trt = (TLRBRectangleF)frtToMove;

            if (frtToMove.Width < frtMaster.Width)
            {
                // Shifts the rectangle inside, keeping its size.
                trt.Left = Math.Min(Math.Max(frtToMove.Left, frtMaster.Left), frtMaster.Right - frtToMove.Width);
                trt.Right = trt.Left + frtToMove.Width;
            };

            if (frtToMove.Height < frtMaster.Height)
            {
                trt.Top = Math.Min(Math.Max(frtToMove.Top, frtMaster.Top), frtMaster.Bottom - frtToMove.Height);
                trt.Bottom = trt.Top + frtToMove.Height;
            };

            return (RectangleF)trt;
        }
        #endregion
    }
}
