using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using BriveVik.Common.Geometry;

namespace System
{
    public static class GeometryExtensionMethods
    {
        public static PointF GetCenter(this RectangleF rt) => new PointF(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2);

        public static Point GetCenter(this Rectangle rt) => new Point(rt.Left + rt.Width / 2, rt.Top + rt.Height / 2);

        /// <summary>
        /// Scales rectangle by ScaleX and ScaleY, centers result.
        /// </summary>
        public static RectangleF Scale(this RectangleF rt, float ScaleX, float ScaleY)
        {
            // Scales about the center. ScaleX = 2 on a width of 10 moves X left by 5 and gives
            // width 20.
            var rtNew = new RectangleF(
                rt.X - (ScaleX - 1) / 2 * rt.Width, 
                rt.Y - (ScaleY - 1) / 2 * rt.Height, 
                ScaleX * rt.Width,
                ScaleY * rt.Height);
            return rtNew;
        }

        #region Transformed points and rects
        
        public static RectangleF TransformRect(this RectangleF src, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            // Returns the input unchanged for identity, skipping the corner swap.
            if (m.IsIdentity) return src;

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


            PointF[] ptDest = new PointF[2]; // [0] upper corner (top, left) [1] lower corner (bottom, right)
            ptDest[0] = new PointF(src.Left, src.Top);
            ptDest[1] = new PointF(src.Right, src.Bottom);
            /* -> X = x * M11 + y * M21 + M31, Y = x * M12 + y * M22 + M32 */

            m.TransformPoints(ptDest);

            float temp;
            // Swaps the corners after rotation or flip so the width and height stay non-negative.
            // Only two corners are used, so a rotated rectangle is not fully bounded.
            if (ptDest[0].Y > ptDest[1].Y) { temp = ptDest[0].Y; ptDest[0].Y = ptDest[1].Y; ptDest[1].Y = temp; }
            if (ptDest[0].X > ptDest[1].X) { temp = ptDest[0].X; ptDest[0].X = ptDest[1].X; ptDest[1].X = temp; }

            return new RectangleF(
                ptDest[0].X, ptDest[0].Y, // upper corner (top, left) 
                ptDest[1].X - ptDest[0].X, // width
                ptDest[1].Y - ptDest[0].Y        // height
                );
        }

        public static SizeF TransformSize(this SizeF src, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            if (m.IsIdentity) return src;
            // Uses only M11 and M22; rotation and shear are ignored.
            return new SizeF(src.Width * m.Elements[0], src.Height * m.Elements[3]);
        }

        #region PointF

        public static PointF TransformPoint(this PointF src, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            if (m.IsIdentity) return src;
            PointF[] ptDest = new PointF[1];
            ptDest[0] = new PointF(src.X, src.Y);
            m.TransformPoints(ptDest);
            return new PointF(ptDest[0].X, ptDest[0].Y);
        }
        #endregion

        public static Region TransformRgn(this Region src, Matrix m)
        {
            if (m == null) throw new ArgumentException("Parameter ist null", "m");
            // Works on a clone, so the source region is not changed. The caller owns the new
            // Region.
            Region rgnNew = (Region)src.Clone();
            rgnNew.Transform(m);
            return rgnNew;
        }

        /// <summary>
        /// transforms a rectangle by g.Transform into device units.
        /// </summary>
        public static RectangleF TransformRect(this RectangleF src, Graphics g)
        {
            return Helper.TransformRect(src, g, CoordinateSpace.Device);
        }

        #endregion Transformed points and rects
    }
}
