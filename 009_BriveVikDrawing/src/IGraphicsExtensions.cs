/*
 * Adds convenience overloads to any IGraphics, turning Point, Rectangle, scalar and
 * default-argument forms into the fuller calls the interface itself takes. Most integer overloads
 * first test whether the target also implements IIntegerGraphics; if so the integer values go
 * straight to it, otherwise the private F helpers widen them to float for the float member. Every
 * image-drawing overload ends in one of two InternalDrawImage paths, which express the destination
 * as a three-point parallelogram and pack all settings into an args object; metafile enumeration
 * works the same way through InternalEnumerateMetafile. Omitted arguments come from static default
 * fields shared by every caller in the process.
 */
namespace BriveVik.Drawing
{
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Drawing.Imaging;
    using BriveVik.Drawing.CommonSupport;
    using BriveVik.Drawing.Printing;
    using System;

    using System.Linq;


/// <summary>
/// Static holder of extension methods; its only state is the default-value fields, so changing a
/// public default affects every later call in the process that relies on it.
/// </summary>
public static class IGraphicsExtensions
    {
        #region Helpers
        /// <summary>
        /// The F overloads only convert integer geometry to its float counterpart so it can reach
        /// float-only members of IGraphics; an int widens exactly up to 2^24, so 16777217 becomes
        /// 16777216.
        /// </summary>
        private static float F(int n)
        {
            return n;
        }
        /// <summary>
        /// Relies on the implicit Point to PointF conversion; coordinates are copied unchanged,
        /// e.g. (3, 7) becomes (3f, 7f).
        /// </summary>
        private static PointF F(Point p)
        {
            return p;
        }
        /// <summary>
        /// Builds a new PointF array, one element per input point, so the caller's Point[] is never
        /// written to; an empty array gives an empty array, and a null array makes Select throw
        /// ArgumentNullException.
        /// </summary>
        private static PointF[] F(Point[] p)
        {
            return p.Select(_pt => F(_pt)).ToArray();
        }
        /// <summary>
        /// Converts each Rectangle with an explicit cast and returns a new array of the same
        /// length, leaving the input array untouched.
        /// </summary>
        private static RectangleF[] F(Rectangle[] rts)
        {
            return rts.Select(_rt => F((RectangleF)_rt)).ToArray();
        }
        /// <summary>
        /// Identity overload: call sites pass a Rectangle here through its implicit conversion to
        /// RectangleF, so F(destRect) yields the float rectangle without a separate cast.
        /// </summary>
        private static RectangleF F(RectangleF p)
        {
            return p;
        }
        /// <summary>
        /// Identity overload for SizeF, keeping every geometry type accepted by F.
        /// </summary>
        private static SizeF F(SizeF p)
        {
            return p;
        }
        #endregion
        #region Class Helpers
        /// <summary>
        /// Returns the three corners a parallelogram destination needs, in order upper-left,
        /// upper-right, lower-left; e.g. X=10, Y=20, Width=30, Height=40 gives (10,20), (40,20),
        /// (10,60). The fourth corner is implied by the other three.
        /// </summary>
        public static PointF[] ToDestinationPoints(RectangleF p)
        {
            return new PointF[] { p.Location, new PointF(p.Location.X + p.Width, p.Location.Y), new PointF(p.Location.X, p.Location.Y + p.Height) };
        }

        /// <summary>
        /// Integer twin of the float version with the same corner order; X+Width and Y+Height are
        /// computed in int, so in the default unchecked context sums past int.MaxValue wrap around.
        /// </summary>
        public static Point[] ToDestinationPoints(Rectangle p)
        {
            return new Point[] { p.Location, new Point(p.Location.X + p.Width, p.Location.Y), new Point(p.Location.X, p.Location.Y + p.Height) };
        }
        #endregion

        #region Drawing2D
        /// <summary>
        /// With an IIntegerGraphics target both rectangles go through unchanged; otherwise each is
        /// cast to RectangleF and the float BeginContainer is used. The returned container comes
        /// from whichever member ran.
        /// </summary>
        public static GraphicsContainer BeginContainer(this IGraphics graphics, Rectangle dstrect, Rectangle srcrect, GraphicsUnit unit)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                return intGraphics.BeginContainer(dstrect, srcrect, unit);
            return graphics.BeginContainer(F((RectangleF)dstrect), F((RectangleF)srcrect), unit);
        }
        /// <summary>
        /// Splits both points into coordinates and forwards to the five-coordinate overload below,
        /// which adds the copy operation.
        /// </summary>
        public static void CopyFromScreen(this IGraphics graphics, Point upperLeftSource, Point upperLeftDestination, Size blockRegionSize)
        {
            CopyFromScreen(graphics, upperLeftSource.X, upperLeftSource.Y, upperLeftDestination.X, upperLeftDestination.Y, blockRegionSize);
        }

        /// <summary>
        /// Always uses CopyPixelOperation.SourceCopy, so callers of these overloads cannot pick
        /// another raster operation.
        /// </summary>
        public static void CopyFromScreen(this IGraphics graphics, int sourceX, int sourceY, int destinationX, int destinationY, Size blockRegionSize)
        {
            graphics.CopyFromScreen(sourceX, sourceY, destinationX, destinationY, blockRegionSize, CopyPixelOperation.SourceCopy);
        }

        /// <summary>
        /// Unpacks the rectangle into x, y, width, height and calls the float DrawArc on the
        /// interface.
        /// </summary>
        public static void DrawArc(this IGraphics graphics, Pen pen, RectangleF rect, float startAngle, float sweepAngle)
        {
            graphics.DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        /// <summary>
        /// Integer rectangle, float angles: the coordinates are widened with F and sent to the
        /// float DrawArc even when the target implements IIntegerGraphics; only DrawArcInt takes
        /// the integer route.
        /// </summary>
        public static void DrawArc(this IGraphics graphics, Pen pen, Rectangle rect, float startAngle, float sweepAngle)
        {
            graphics.DrawArc(pen, F(rect.X), F(rect.Y), F(rect.Width), F(rect.Height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Integer route for arcs: an IIntegerGraphics target receives all seven ints; otherwise
        /// the coordinates are widened and the int angles convert implicitly to the float
        /// parameters.
        /// </summary>
        public static void DrawArcInt(this IGraphics graphics, Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
            else
                graphics.DrawArc(pen, F(x), F(y), F(width), F(height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Flattens the four control points into eight floats for the interface's scalar
        /// DrawBezier.
        /// </summary>
        public static void DrawBezier(this IGraphics graphics, Pen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            graphics.DrawBezier(pen, pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
        }
        /// <summary>
        /// Passes Points straight through to an IIntegerGraphics target; otherwise widens each
        /// point and reuses the PointF overload above.
        /// </summary>
        public static void DrawBezier(this IGraphics graphics, Pen pen, Point pt1, Point pt2, Point pt3, Point pt4)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawBezier(pen, pt1, pt2, pt3, pt4);
            else
                DrawBezier(graphics, pen, F(pt1), F(pt2), F(pt3), F(pt4));
        }

        /// <summary>
        /// The fallback allocates a float copy of the whole array through F before drawing.
        /// </summary>
        public static void DrawBeziers(this IGraphics graphics, Pen pen, Point[] points)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawBeziers(pen, points);
            else
                graphics.DrawBeziers(pen, F(points));
        }

        /// <summary>
        /// Tension used when a curve overload omits it; public and mutable, so assigning it changes
        /// every later curve drawn without an explicit tension.
        /// </summary>
        public static float DefaultTension = 0.5f;
        /// <summary>
        /// Fill mode used when closed curves and polygons omit one; shared process-wide like the
        /// tension.
        /// </summary>
        public static FillMode DefaultFillMode = FillMode.Alternate;
        /// <summary>
        /// The private defaults hold the extra arguments every image call needs: callback data 0,
        /// no ImageAttributes, no abort callback and pixel units.
        /// </summary>
        private static int DefaultCallbackData = 0;
        private static ImageAttributes DefaultImageAttributes = null;
        private static DrawImageAbort DefaultDrawImageAbort = null;
        private static GraphicsUnit DefaultGraphicsUnit = GraphicsUnit.Pixel;
        /// <summary>
        /// Combine mode used by the SetClip overloads that omit one; Replace makes the given
        /// rectangle the new clip.
        /// </summary>
        public static CombineMode DefaultCombineMode = CombineMode.Replace;

        /// <summary>
        /// Fills in the shared default tension and fill mode.
        /// </summary>
        public static void DrawClosedCurve(this IGraphics graphics, Pen pen, PointF[] points)
        {
            graphics.DrawClosedCurve(pen, points, DefaultTension, DefaultFillMode);
        }

        /// <summary>
        /// Integer route for closed curves with the defaults applied on both branches; the fallback
        /// widens the points and reuses the PointF overload.
        /// </summary>
        public static void DrawClosedCurve(this IGraphics graphics, Pen pen, Point[] points)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawClosedCurve(pen, points, DefaultTension, DefaultFillMode);
            else
                DrawClosedCurve(graphics, pen, F(points));
        }

        /// <summary>
        /// Forwards to the interface's member with the same argument list.
        /// </summary>
        public static void DrawClosedCurve(this IGraphics graphics, Pen pen, PointF[] points, float tension, FillMode fillmode)
        {
            graphics.DrawClosedCurve(pen, points, tension, fillmode);
        }

        /// <summary>
        /// Explicit tension and fill mode reach an IIntegerGraphics target directly, otherwise the
        /// float overload after widening.
        /// </summary>
        public static void DrawClosedCurve(this IGraphics graphics, Pen pen, Point[] points, float tension, FillMode fillmode)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawClosedCurve(pen, points, tension, fillmode);
            else
                DrawClosedCurve(graphics, pen, F(points), tension, fillmode);
        }

        /// <summary>
        /// Adds the default tension and goes through the Point overload below, which chooses the
        /// integer or float route.
        /// </summary>
        public static void DrawCurve(this IGraphics graphics, Pen pen, Point[] points)
        {
            DrawCurve(graphics, pen, points, DefaultTension);
        }

        /// <summary>
        /// Draws across the whole array: offset 0 and Length - 1 segments, so 4 points give 3
        /// segments; an empty array passes -1 segments, and a null array throws
        /// NullReferenceException when Length is read.
        /// </summary>
        public static void DrawCurve(this IGraphics graphics, Pen pen, PointF[] points)
        {
            graphics.DrawCurve(pen, points, 0, points.Length - 1, DefaultTension);
        }

        /// <summary>
        /// Same whole-array span as above, but with the caller's tension.
        /// </summary>
        public static void DrawCurve(this IGraphics graphics, Pen pen, PointF[] points, float tension)
        {
            graphics.DrawCurve(pen, points, 0, points.Length - 1, tension);
        }

        /// <summary>
        /// Both branches cover the whole array; the integer route passes the offset and segment
        /// count itself, the fallback gets them from the PointF overload.
        /// </summary>
        public static void DrawCurve(this IGraphics graphics, Pen pen, Point[] points, float tension)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawCurve(pen, points, 0, points.Length - 1, tension);
            else
                DrawCurve(graphics, pen, F(points), tension);
        }

        /// <summary>
        /// Lets a caller draw part of the array, e.g. offset 2 with 3 segments, while the tension
        /// comes from the shared default.
        /// </summary>
        public static void DrawCurve(this IGraphics graphics, Pen pen, PointF[] points, int offset, int numberOfSegments)
        {
            graphics.DrawCurve(pen, points, offset , numberOfSegments, DefaultTension);
        }

        /// <summary>
        /// Unpacks the rectangle and calls the float DrawEllipse.
        /// </summary>
        public static void DrawEllipse(this IGraphics graphics, Pen pen, RectangleF rect)
        {
            graphics.DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Integer rectangle goes through DrawEllipseInt, so it takes the integer route when
        /// available.
        /// </summary>
        public static void DrawEllipse(this IGraphics graphics, Pen pen, Rectangle rect)
        {
            DrawEllipseInt(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Integer route for ellipse outlines; the fallback widens the four values with F.
        /// </summary>
        public static void DrawEllipseInt(this IGraphics graphics, Pen pen, int x, int y, int width, int height)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawEllipse(pen, x, y, width, height);
            else
                graphics.DrawEllipse(pen, F(x), F(y), F(width), F(height));
        }

        /// <summary>
        /// Source rectangle covering the whole image from its origin, e.g. a 64x32 image gives
        /// (0,0,64,32); reads image.Size, so a null image throws here.
        /// </summary>
        private static Rectangle GetDefaultSourceRect(IImage image)
        {
            return new Rectangle(Point.Empty, image.Size);
        }

        /// <summary>
        /// Float form of the whole-image source rectangle.
        /// </summary>
        private static RectangleF GetDefaultSourceRectF(IImage image)
        {
            return new RectangleF(PointF.Empty, image.Size);
        }

        /// <summary>
        /// Destination the size of the image placed at the given point, so the image is drawn 1:1
        /// in the source unit.
        /// </summary>
        private static Rectangle GetDefaultDestRect(IImage image, int outputX, int outputY)
        {
            return new Rectangle(new Point(outputX, outputY), image.Size);
        }

        /// <summary>
        /// Float form of the image-sized destination.
        /// </summary>
        private static RectangleF GetDefaultDestRectF(IImage image, float outputX, float outputY)
        {
            return new RectangleF(new PointF(outputX, outputY), image.Size);
        }

        /// <summary>
        /// Draws the whole image at its own size with its upper-left at point; the integer source
        /// rectangle converts implicitly to RectangleF for the float path.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF point)
        {
            InternalDrawImageF(graphics, image,
                GetDefaultDestRectF(image, point.X, point.Y),
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// The integer rectangle is cast to RectangleF, so this overload always takes the float
        /// path; the whole image is stretched to fit the rectangle.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Rectangle rect)
        {
            InternalDrawImageF(graphics, image, (RectangleF)rect,
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Float parallelogram destination with the whole image as source: destPoints should hold
        /// three corners in the order ToDestinationPoints produces.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF[] destPoints)
        {
            InternalDrawImageF(graphics, image, destPoints,
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Integer parallelogram destination; InternalDrawImage decides between the integer and
        /// float routes.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point[] destPoints)
        {
            InternalDrawImage(graphics, image, destPoints,
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Stretches the whole image into a float rectangle.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, RectangleF rect)
        {
            InternalDrawImageF(graphics, image, rect,
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Integer point: the image-sized destination and whole-image source stay integers, so an
        /// IIntegerGraphics target gets them unconverted.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point point)
        {
            InternalDrawImage(graphics, image,
                GetDefaultDestRect(image, point.X, point.Y),
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Float coordinates with image-sized destination and source, drawn 1:1.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, float x, float y)
        {
            InternalDrawImageF(graphics, image,
                GetDefaultDestRectF(image, x, y),
                GetDefaultSourceRectF(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Integer twin of the float x, y overload, named with Int so int arguments elsewhere do
        /// not resolve to it by accident.
        /// </summary>
        public static void DrawImageInt(this IGraphics graphics, IImage image, int x, int y)
        {
            InternalDrawImage(graphics, image,
                GetDefaultDestRect(image, x, y),
                GetDefaultSourceRect(image),
                DefaultGraphicsUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// The whole image is stretched into destRect with the caller's attributes applied.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, RectangleF destRect, ImageAttributes imageAttr)
        {
            InternalDrawImageF(graphics, image, destRect,
                    GetDefaultSourceRectF(image),
                    DefaultGraphicsUnit,
                    imageAttr,
                    DefaultDrawImageAbort,
                    DefaultCallbackData);
        }

        /// <summary>
        /// The destination takes the image's full size at (x, y) while the source is srcRect, so a
        /// 10x10 srcRect from a 100x100 image is drawn into a 100x100 destination.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, float x, float y, RectangleF srcRect, ImageAttributes imageAttr)
        {
            InternalDrawImageF(graphics, image,
                GetDefaultDestRectF(image, x, y),
                srcRect,
                DefaultGraphicsUnit,
                imageAttr,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Integer destination and source rectangles with a chosen source unit; attributes,
        /// callback and callback data come from the defaults.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImage(graphics, image, destRect, srcRect, srcUnit, DefaultImageAttributes, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Float destination and source rectangles with a chosen source unit.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImageF(graphics, image, destRect, srcRect, srcUnit, DefaultImageAttributes, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Float parallelogram with a chosen source rectangle and unit.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImageF(graphics, image, destPoints, srcRect, srcUnit, DefaultImageAttributes, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Integer parallelogram with a chosen source rectangle and unit.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImage(graphics, image, destPoints, srcRect, srcUnit, DefaultImageAttributes, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Stretches the whole image into the float rectangle built from the four scalars.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, float x, float y, float width, float height)
        {
            InternalDrawImageF(graphics, image,
                new RectangleF(x, y, width, height),
                GetDefaultSourceRectF(image),
                 DefaultGraphicsUnit,
                 DefaultImageAttributes,
                 DefaultDrawImageAbort,
                 DefaultCallbackData);
        }

        /// <summary>
        /// Integer parallelogram with caller-supplied attributes; no abort callback.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr)
        {
            InternalDrawImage(graphics, image, destPoints, srcRect, srcUnit, imageAttr, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Integer destination box with the whole image as source, built inline rather than through
        /// GetDefaultSourceRect.
        /// </summary>
        public static void DrawImageInt(this IGraphics graphics, IImage image, int x, int y, int width, int height)
        {
            InternalDrawImage(graphics, image,
                    new Rectangle(x, y, width, height),
                    new Rectangle(Point.Empty, image.Size),
                    DefaultGraphicsUnit,
                    DefaultImageAttributes,
                    DefaultDrawImageAbort,
                    DefaultCallbackData);
        }

        /// <summary>
        /// Destination size copies srcRect's size, so the chosen region is drawn without scaling,
        /// e.g. srcRect (5,5,20,10) at (100,50) fills (100,50,20,10).
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImage(graphics, image,
                new Rectangle(x, y, srcRect.Width, srcRect.Height),
                srcRect,
                srcUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Float parallelogram with caller-supplied attributes.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr)
        {
            InternalDrawImageF(graphics, image, destPoints, srcRect, srcUnit, imageAttr, DefaultDrawImageAbort, DefaultCallbackData);
        }

        /// <summary>
        /// Float twin of the unscaled region overload: destination size equals srcRect's size.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit)
        {
            InternalDrawImageF(graphics, image,
                new RectangleF(x, y, srcRect.Width, srcRect.Height),
                srcRect,
                srcUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Adds a caller abort callback; callback data stays at the default 0.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback)
        {
            InternalDrawImageF(graphics, image, destPoints, srcRect, srcUnit, imageAttr, callback, DefaultCallbackData);
        }

        /// <summary>
        /// Integer form with a caller abort callback.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback)
        {
            InternalDrawImage(graphics, image, destPoints, srcRect, srcUnit, imageAttr, callback, DefaultCallbackData);
        }

        /// <summary>
        /// Integer destination widened with F, float source region from four scalars; always the
        /// float path.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit)
        {
            InternalDrawImageF(graphics, image, F(destRect), new RectangleF(srcX, srcY, srcWidth, srcHeight), srcUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Fullest integer parallelogram overload; only forwards, every argument supplied by the
        /// caller.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            InternalDrawImage(graphics, image, destPoints, srcRect, srcUnit, imageAttr, callback, callbackData);
        }

        /// <summary>
        /// Integer source region built from four ints, keeping the whole call on the integer route
        /// when available.
        /// </summary>
        public static void DrawImageInt(this IGraphics graphics, IImage image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
        {
            InternalDrawImage(graphics, image, destRect, new Rectangle(srcX, srcY, srcWidth, srcHeight), srcUnit,
                DefaultImageAttributes,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Fullest float parallelogram overload; only forwards.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            InternalDrawImageF(graphics, image, destPoints, srcRect, srcUnit, imageAttr, callback, callbackData);
        }

        /// <summary>
        /// Integer source region plus caller attributes.
        /// </summary>
        public static void DrawImageInt(this IGraphics graphics, IImage image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr)
        {
            InternalDrawImage(graphics, image, destRect, new Rectangle(srcX, srcY, srcWidth, srcHeight), srcUnit,
                imageAttr,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Float source region plus caller attributes; the integer destination is widened, so this
        /// always takes the float path.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs)
        {
            InternalDrawImageF(graphics, image, F(destRect), new RectangleF(srcX, srcY, srcWidth, srcHeight), srcUnit,
                imageAttrs,
                DefaultDrawImageAbort,
                DefaultCallbackData);
        }

        /// <summary>
        /// Float source region with caller attributes and abort callback.
        /// </summary>
        public static void DrawImage(this IGraphics graphics, IImage image, Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttrs, DrawImageAbort callback)
        {
            InternalDrawImageF(graphics, image, F(destRect), new RectangleF(srcX, srcY, srcWidth, srcHeight), srcUnit,
                imageAttrs,
                callback,
                DefaultCallbackData);
        }

        /// <summary>
        /// Integer source region with caller attributes and abort callback.
        /// </summary>
        public static void DrawImageInt(this IGraphics graphics, IImage image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback)
        {
            InternalDrawImage(graphics, image, destRect, new Rectangle(srcX, srcY, srcWidth, srcHeight), srcUnit,
                imageAttr,
                callback,
                DefaultCallbackData);
        }

        /// <summary>
        /// Turns the integer destination rectangle into its three corners so all integer image
        /// drawing continues in the parallelogram form.
        /// </summary>
        private static void InternalDrawImage(this IGraphics graphics, IImage image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            InternalDrawImage(graphics, image, ToDestinationPoints(destRect), srcRect, srcUnit, imageAttr, callback, callbackData);
        }

        /// <summary>
        /// Single integer sink for image drawing: an IIntegerGraphics target receives a
        /// DrawImageArgs with the points and source still integral; any other target gets the
        /// points and source widened and continues through the float sink.
        /// </summary>
        private static void InternalDrawImage(this IGraphics graphics, IImage image, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
            {
                // A fresh args object per call, filled field by field; nothing is reused between
                // draws.
                var dwargs = new DrawImageArgs();
                dwargs.DestinationPoints = destPoints;
                dwargs.SourceRect = srcRect;
                dwargs.SourceUnit = srcUnit;
                dwargs.ImageAttributes = imageAttr;
                dwargs.Callback = callback;
                dwargs.CallbackData = callbackData;
                intGraphics.DrawImage(image, dwargs);
            }
            else
            {
                // F(srcRect) hits the RectangleF identity overload through the implicit Rectangle
                // conversion, so the source is widened without rounding.
                InternalDrawImageF(graphics, image, F(destPoints), F(srcRect), srcUnit, imageAttr, callback, callbackData);
            }
        }

        /// <summary>
        /// Turns the float destination rectangle into three corners before reaching the float sink.
        /// </summary>
        private static void InternalDrawImageF(this IGraphics graphics, IImage image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            InternalDrawImageF(graphics, image, ToDestinationPoints(destRect), srcRect, srcUnit, imageAttr, callback, callbackData);
        }

        /// <summary>
        /// Final float sink: every image draw in this class that does not take the integer route
        /// ends here, handing one DrawImageArgsF to IGraphics.DrawImage.
        /// </summary>
        private static void InternalDrawImageF(this IGraphics graphics, IImage image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, ImageAttributes imageAttr, DrawImageAbort callback, int callbackData)
        {
            var dwargs = new DrawImageArgsF();
            dwargs.DestinationPoints = destPoints;
            dwargs.SourceRect = srcRect;
            dwargs.SourceUnit = srcUnit;
            dwargs.ImageAttributes = imageAttr;
            dwargs.Callback = callback;
            dwargs.CallbackData = callbackData;
            graphics.DrawImage(image, dwargs);
        }

        /// <summary>
        /// Draws at the point at the image's own size; the int coordinates select the float x, y
        /// overload through implicit conversion.
        /// </summary>
        public static void DrawImageUnscaled(this IGraphics graphics, IImage image, Point point)
        {
            DrawImage(graphics, image, point.X, point.Y);
        }

        /// <summary>
        /// Uses only the rectangle's location; its size has no effect on the drawn size.
        /// </summary>
        public static void DrawImageUnscaled(this IGraphics graphics, IImage image, Rectangle rect)
        {
            DrawImage(graphics, image, rect.X, rect.Y);
        }

        /// <summary>
        /// Same as the point form, through the float x, y overload.
        /// </summary>
        public static void DrawImageUnscaled(this IGraphics graphics, IImage image, int x, int y)
        {
            DrawImage(graphics, image, x, y);
        }

        /// <summary>
        /// Only x and y reach the draw call; width and height are not passed on.
        /// </summary>
        public static void DrawImageUnscaled(this IGraphics graphics, IImage image, int x, int y, int width, int height)
        {
            DrawImage(graphics, image, x, y);
        }

        /// <summary>
        /// Takes the source from the image's top-left corner, limited to the smaller of the
        /// rectangle and image in each dimension: a 200x100 rectangle over a 150x120 image gives
        /// source (0,0,150,100).
        /// </summary>
        public static void DrawImageUnscaledAndClipped(this IGraphics graphics, IImage image, Rectangle rect)
        {
            int w = System.Math.Min(rect.Width, image.Width);
            int h = System.Math.Min(rect.Height, image.Height);
            // The int arguments resolve to the overload with a Rectangle destination and float
            // source scalars, so this draw takes the float path.
            DrawImage(graphics, image, rect, 0, 0, w, h, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Converts the rectangle to its three corners and uses the parallelogram overload below.
        /// </summary>
        public static void DrawImageColorized(this IGraphics graphics, IImage image, RectangleF destRect, Color cOld, Color cNew)
        {
            PointF[] fptsDst = IGraphicsExtensions.ToDestinationPoints(destRect);
            DrawImageColorized(graphics, image, fptsDst, cOld, cNew);
        }

        /// <summary>
        /// Draws the image with every pixel of cOld replaced by cNew through a color remap table;
        /// null image or point array throws ArgumentNullException before any resource is created.
        /// </summary>
        public static void DrawImageColorized(this IGraphics graphics, IImage image, PointF[] fptsDst, Color cOld, Color cNew)
        {
            if (image == null)
                throw new System.ArgumentNullException("image");
            if (fptsDst == null)
                throw new System.ArgumentNullException("fptsDst");

            // The attributes are disposed when the block ends, after the draw that uses them has
            // returned.
            using (ImageAttributes attr = new ImageAttributes())
            {
                // Only the one color pair is remapped; all other colors draw unchanged.
                attr.SetRemapTable(new ColorMap[] {
                    new ColorMap { OldColor = cOld, NewColor = cNew } });
                // TileFlipXY is set on the attributes and applies wherever sampling falls beyond
                // the source bounds, such as the inflated edge below.
                attr.SetWrapMode(WrapMode.TileFlipXY);

                // Keeps the caller's image so the check after PrepareDraw can tell whether a
                // different image came back.
                IImage image2 = image;
                // PrepareDraw is told whether the new color is translucent, i.e. its alpha is
                // below 255; its result replaces image for the rest of the method.
                image = image.PrepareDraw((cNew.A < 255));

                RectangleF srcRect; GraphicsUnit unit = GraphicsUnit.Pixel;
                // GetBounds takes the unit by ref; it starts as Pixel, and whatever unit it leaves
                // is passed on with the bounds.
                srcRect = image.GetBounds(ref unit);

                // Only when PrepareDraw returned a different image is the source grown by one unit
                // on every side: bounds (0,0,100,50) become (-1,-1,102,52).
                if (image2 != image)
                {
                    srcRect.Inflate(1, 1);
                }
                // Goes straight to the float sink, so the remap works through either kind of
                // target without an integer route.
                InternalDrawImageF(graphics, image, fptsDst, srcRect, unit, attr,
                    DefaultDrawImageAbort, DefaultCallbackData);
            }
        }

        /// <summary>
        /// Splits both points and goes through DrawLineInt, which picks the integer or float route.
        /// </summary>
        public static void DrawLine(this IGraphics graphics, Pen pen, Point pt1, Point pt2)
        {
            DrawLineInt(graphics, pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// Splits the float points for the interface's scalar DrawLine.
        /// </summary>
        public static void DrawLine(this IGraphics graphics, Pen pen, PointF pt1, PointF pt2)
        {
            graphics.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }
        /// <summary>
        /// Integer route for lines; the fallback widens each coordinate with F.
        /// </summary>
        public static void DrawLineInt(this IGraphics graphics, Pen pen, int x1, int y1, int x2, int y2)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawLine(pen, x1, y1, x2, y2);
            else
                graphics.DrawLine(pen, F(x1), F(y1), F(x2), F(y2));
        }

        /// <summary>
        /// Integer route for polylines; the fallback allocates a float copy of the points.
        /// </summary>
        public static void DrawLines(this IGraphics graphics, Pen pen, Point[] points)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawLines(pen, points);
            else
                graphics.DrawLines(pen, F(points));
        }

        /// <summary>
        /// On an IIntegerGraphics target the float angles are cast to int, dropping the fraction
        /// toward zero, so 45.7 becomes 45 and -30.9 becomes -30; other targets keep the exact
        /// angles.
        /// </summary>
        public static void DrawPie(this IGraphics graphics, Pen pen, Rectangle rect, float startAngle, float sweepAngle)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                DrawPie(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height, (int)startAngle, (int)sweepAngle);
            else
                graphics.DrawPie(pen, F(rect.X), F(rect.Y), F(rect.Width), F(rect.Height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Unpacks the float rectangle for the scalar DrawPie.
        /// </summary>
        public static void DrawPie(this IGraphics graphics, Pen pen, RectangleF rect, float startAngle, float sweepAngle)
        {
            graphics.DrawPie(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        /// <summary>
        /// Integer route for pie outlines; the fallback widens the angles as well as the
        /// coordinates.
        /// </summary>
        public static void DrawPie(this IGraphics graphics, Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
            else
                graphics.DrawPie(pen, F(x), F(y), F(width), F(height), F(startAngle), F(sweepAngle));
        }

        /// <summary>
        /// Integer route for polygon outlines; the fallback draws a widened copy of the points.
        /// </summary>
        public static void DrawPolygon(this IGraphics graphics, Pen pen, Point[] points)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawPolygon(pen, points);
            else
                graphics.DrawPolygon(pen, F(points));
        }

        /// <summary>
        /// Integer route for rectangle outlines; the fallback widens each value with F.
        /// </summary>
        public static void DrawRectangleInt(this IGraphics graphics, Pen pen, int x, int y, int width, int height)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.DrawRectangle(pen, x, y, width, height);
            else
                graphics.DrawRectangle(pen, F(x), F(y), F(width), F(height));
        }

        /// <summary>
        /// Unpacks the integer rectangle into DrawRectangleInt.
        /// </summary>
        public static void DrawRectangle(this IGraphics graphics, Pen pen, Rectangle rect)
        {
            DrawRectangleInt(graphics, pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Unpacks the float rectangle into the scalar float DrawRectangle.
        /// </summary>
        public static void DrawRectangle(this IGraphics graphics, Pen pen, RectangleF rect)
        {
            graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Draws each rectangle with its own call, in array order; an empty array draws nothing.
        /// </summary>
        public static void DrawRectangles(this IGraphics graphics, Pen pen, RectangleF[] rects)
        {
            foreach (RectangleF rect in rects)
            {
                graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Passes each rectangle's int values straight to graphics.DrawRectangle, one call per
        /// rectangle in array order, without the IIntegerGraphics check.
        /// </summary>
        public static void DrawRectangles(this IGraphics graphics, Pen pen, Rectangle[] rects)
        {
            foreach (Rectangle rect in rects)
            {
                graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Splits the point into x and y for the scalar DrawString.
        /// </summary>
        public static void DrawString(this IGraphics graphics, string s, Font font, Brush brush, PointF point, StringFormat format)
        {
            graphics.DrawString(s, font, brush, point.X, point.Y, format);
        }

        /// <summary>
        /// Lays the text out in the rectangle with a null format.
        /// </summary>
        public static void DrawString(this IGraphics graphics, string s, Font font, Brush brush, RectangleF layoutRectangle)
        {
            graphics.DrawString(s, font, brush, layoutRectangle, null);
        }

        /// <summary>
        /// Point form with a null format, through the overload above.
        /// </summary>
        public static void DrawString(this IGraphics graphics, string s, Font font, Brush brush, PointF point)
        {
            DrawString(graphics, s, font, brush, point, null);
        }

        /// <summary>
        /// Scalar form with a null format.
        /// </summary>
        public static void DrawString(this IGraphics graphics, string s, Font font, Brush brush, float x, float y)
        {
            graphics.DrawString(s, font, brush, x, y, null);
        }

        /// <summary>
        /// The metafile's own bounds become the source rectangle, read in whatever unit GetBounds
        /// leaves in the ref variable, which starts as millimeters.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point destPoint, EnumerateMetafileProc callback)
        {
            GraphicsUnit unit = GraphicsUnit.Millimeter;
            RectangleF bounds = ((IImage)metafile).GetBounds(ref unit);
            // The destination parallelogram starts at destPoint and takes the size of the
            // metafile's own bounds, so the metafile is drawn at its natural size.
            RectangleF destRect = new RectangleF(F(destPoint), bounds.Size);
            // Resolves to the public eight-argument float overload with zero callback data and no
            // attributes.
            EnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), F(bounds), unit, callback, IntPtr.Zero, null);
        }

        /// <summary>
        /// Destination size copies srcRect's size, so the chosen region plays back unscaled at
        /// destPoint.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF destPoint, RectangleF srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback)
        {
            RectangleF destRect = new RectangleF(destPoint, srcRect.Size);
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, srcUnit, callback, IntPtr.Zero, null);
        }

        /// <summary>
        /// Float parallelogram with caller callback data and no attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            InternalEnumerateMetafile(graphics, metafile, destPoints, srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// Point[] with a Rectangle source selects the integer InternalEnumerateMetafile, which
        /// tries the IIntegerGraphics route first.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point[] destPoints, Rectangle srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            InternalEnumerateMetafile(graphics, metafile, destPoints, srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// ToDestinationPoints on a Rectangle yields Point[], so this also reaches the integer
        /// InternalEnumerateMetafile.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// Float point with source-sized destination, no attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF destPoint, RectangleF srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            RectangleF destRect = new RectangleF(destPoint, srcRect.Size);
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// Float destination rectangle converted to three corners, no attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// The RectangleF destination yields PointF[], so the explicit cast sends the source down
        /// the float path as well.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point destPoint, Rectangle srcRect, GraphicsUnit srcUnit, EnumerateMetafileProc callback, IntPtr callbackData)
        {
            RectangleF destRect = new RectangleF(destPoint, srcRect.Size);
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), (RectangleF)srcRect, srcUnit, callback, callbackData, null);
        }

        /// <summary>
        /// Fullest float overload; all float metafile calls that pass attributes end here.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF[] destPoints, RectangleF srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            InternalEnumerateMetafile(graphics, metafile, destPoints, srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// Float sink for metafile playback: source rectangle and unit are nullable in the args,
        /// but every caller in this class supplies both.
        /// </summary>
        private static void InternalEnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF[] destPoints, RectangleF? srcRect, GraphicsUnit? unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            var emArgs = new EnumerateMetafileArgsF();
            emArgs.DestinationPoints = destPoints;
            emArgs.SourceRect = srcRect;
            emArgs.Unit = unit;
            emArgs.Callback = callback;
            emArgs.CallbackData = callbackData;
            emArgs.ImageAttributes = imageAttr;
            graphics.EnumerateMetafile(metafile, emArgs);
        }

        /// <summary>
        /// Float point with source-sized destination and caller attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, PointF destPoint, RectangleF srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            RectangleF destRect = new RectangleF(destPoint, srcRect.Size);
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// The destination stays an integer Rectangle, so its corners are Point[] and the integer
        /// InternalEnumerateMetafile runs.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point destPoint, Rectangle srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            Rectangle destRect = new Rectangle(destPoint, srcRect.Size);
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// Float rectangle corners with caller attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, RectangleF destRect, RectangleF srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// Integer rectangle corners, handled by the integer InternalEnumerateMetafile.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Rectangle destRect, Rectangle srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            InternalEnumerateMetafile(graphics, metafile, ToDestinationPoints(destRect), srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// Integer parallelogram with caller attributes.
        /// </summary>
        public static void EnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point[] destPoints, Rectangle srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            InternalEnumerateMetafile(graphics, metafile, destPoints, srcRect, unit, callback, callbackData, imageAttr);
        }

        /// <summary>
        /// Integer sink for metafile playback: targets without IIntegerGraphics get widened points
        /// and source sent to the public float overload, then return.
        /// </summary>
        private static void InternalEnumerateMetafile(this IGraphics graphics, IMetafile metafile, Point[] destPoints, Rectangle srcRect, GraphicsUnit unit, EnumerateMetafileProc callback, IntPtr callbackData, ImageAttributes imageAttr)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics == null)
            {
                EnumerateMetafile(graphics, metafile, F(destPoints), F(srcRect), unit, callback, callbackData, imageAttr);
                return;
            }

            var emArgs = new EnumerateMetafileArgs();
            emArgs.DestinationPoints = destPoints;
            // An empty source rectangle is not stored, leaving SourceRect at its default in the
            // args so the target decides the source region.
            if (!srcRect.IsEmpty)
                emArgs.SourceRect = srcRect;
            emArgs.Unit = unit;
            emArgs.Callback = callback;
            emArgs.CallbackData = callbackData;
            emArgs.ImageAttributes = imageAttr;

            intGraphics.EnumerateMetafile(metafile, emArgs);
        }

        /// <summary>
        /// Default fill mode and tension; note that FillClosedCurve takes fill mode before tension,
        /// unlike DrawClosedCurve.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, Point[] points)
        {
            FillClosedCurve(graphics, brush, points, DefaultFillMode, DefaultTension);
        }

        /// <summary>
        /// Float points with both defaults.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, PointF[] points)
        {
            FillClosedCurve(graphics, brush, points, DefaultFillMode, DefaultTension);
        }

        /// <summary>
        /// Caller fill mode with the default tension.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, Point[] points, FillMode fillmode)
        {
            FillClosedCurve(graphics, brush, points, fillmode, DefaultTension);
        }

        /// <summary>
        /// Float points, caller fill mode, default tension.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, PointF[] points, FillMode fillmode)
        {
            FillClosedCurve(graphics, brush, points, fillmode, DefaultTension);
        }

        /// <summary>
        /// Forwards to the interface's member with the same argument order.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, PointF[] points, FillMode fillmode, float tension)
        {
            graphics.FillClosedCurve(brush, points, fillmode, tension);
        }

        /// <summary>
        /// Integer route for filled closed curves; the fallback fills a widened copy of the points.
        /// </summary>
        public static void FillClosedCurve(this IGraphics graphics, Brush brush, Point[] points, FillMode fillmode, float tension)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.FillClosedCurve(brush, points, fillmode, tension);
            else
                graphics.FillClosedCurve(brush, F(points), fillmode, tension);
        }

        /// <summary>
        /// Unpacks the float rectangle for the scalar FillEllipse.
        /// </summary>
        public static void FillEllipse(this IGraphics graphics, Brush brush, RectangleF rect)
        {
            graphics.FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Integer rectangle through FillEllipseInt.
        /// </summary>
        public static void FillEllipse(this IGraphics graphics, Brush brush, Rectangle rect)
        {
            FillEllipseInt(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Integer route for filled ellipses; the fallback widens each value.
        /// </summary>
        public static void FillEllipseInt(this IGraphics graphics, Brush brush, int x, int y, int width, int height)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.FillEllipse(brush, x, y, width, height);
            else
                graphics.FillEllipse(brush, F(x), F(y), F(width), F(height));
        }

        /// <summary>
        /// As with DrawPie, the integer route truncates the angles toward zero, so 89.9 becomes 89;
        /// the float route keeps them exact.
        /// </summary>
        public static void FillPie(this IGraphics graphics, Brush brush, Rectangle rect, float startAngle, float sweepAngle)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                FillPieInt(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height, (int)startAngle, (int)sweepAngle);
            else
                graphics.FillPie(brush, F(rect.X), F(rect.Y), F(rect.Width), F(rect.Height), startAngle, sweepAngle);
        }

        /// <summary>
        /// Unpacks the float rectangle for the scalar FillPie.
        /// </summary>
        public static void FillPie(this IGraphics graphics, Brush brush, RectangleF rect, float startAngle, float sweepAngle)
        {
            graphics.FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }


        /// <summary>
        /// Integer route for filled pies; the fallback widens coordinates and angles.
        /// </summary>
        public static void FillPieInt(this IGraphics graphics, Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
            else
                graphics.FillPie(brush, F(x), F(y), F(width), F(height), F(startAngle), F(sweepAngle));
        }

        /// <summary>
        /// Fills with the shared default fill mode.
        /// </summary>
        public static void FillPolygon(this IGraphics graphics, Brush brush, PointF[] points)
        {
            graphics.FillPolygon(brush, points, DefaultFillMode);
        }

        /// <summary>
        /// Adds the default fill mode and uses the integer-aware overload below.
        /// </summary>
        public static void FillPolygon(this IGraphics graphics, Brush brush, Point[] points)
        {
            FillPolygon(graphics, brush, points, DefaultFillMode);
        }

        /// <summary>
        /// Integer route for filled polygons; the fallback fills a widened copy of the points.
        /// </summary>
        public static void FillPolygon(this IGraphics graphics, Brush brush, Point[] points, FillMode fillMode)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.FillPolygon(brush, points, fillMode);
            else
                graphics.FillPolygon(brush, F(points), fillMode);
        }

        /// <summary>
        /// Integer rectangle through FillRectangleInt.
        /// </summary>
        public static void FillRectangle(this IGraphics graphics, Brush brush, Rectangle rect)
        {
            FillRectangleInt(graphics, brush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Unpacks the float rectangle for the scalar FillRectangle.
        /// </summary>
        public static void FillRectangle(this IGraphics graphics, Brush brush, RectangleF rect)
        {
            graphics.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Integer route for filled rectangles; the fallback widens each value.
        /// </summary>
        public static void FillRectangleInt(this IGraphics graphics, Brush brush, int x, int y, int width, int height)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.FillRectangle(brush, x, y, width, height);
            else
                graphics.FillRectangle(brush, F(x), F(y), F(width), F(height));
        }

        /// <summary>
        /// One fill call per rectangle, in array order; overlapping rectangles are painted again
        /// where they overlap.
        /// </summary>
        public static void FillRectangles(this IGraphics graphics, Brush brush, RectangleF[] rects)
        {
            foreach (RectangleF rect in rects)
            {
                graphics.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Passes each rectangle's int values straight to graphics.FillRectangle, one call per
        /// rectangle, without the IIntegerGraphics check.
        /// </summary>
        public static void FillRectangles(this IGraphics graphics, Brush brush, Rectangle[] rects)
        {
            foreach (Rectangle rect in rects)
            {
                graphics.FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Integer route for clip intersection; the fallback casts to RectangleF first.
        /// </summary>
        public static void IntersectClip(this IGraphics graphics, Rectangle rect)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.IntersectClip(rect);
            else
                graphics.IntersectClip(F((RectangleF)rect));
        }
        /// <summary>
        /// Splits the point for the scalar visibility test.
        /// </summary>
        public static bool IsVisible(this IGraphics graphics, PointF point)
        {
            return graphics.IsVisible(point.X, point.Y);
        }

        /// <summary>
        /// Unpacks the float rectangle for the four-value visibility test.
        /// </summary>
        public static bool IsVisible(this IGraphics graphics, RectangleF rect)
        {
            return graphics.IsVisible(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Goes through IsVisibleInt so an IIntegerGraphics target answers with integers.
        /// </summary>
        public static bool IsVisible(this IGraphics graphics, Point point)
        {
            return IsVisibleInt(graphics, point.X, point.Y);
        }

        /// <summary>
        /// Integer rectangle visibility through IsVisibleInt.
        /// </summary>
        public static bool IsVisible(this IGraphics graphics, Rectangle rect)
        {
            return IsVisibleInt(graphics, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// Calls the appropriate IsVisible method based on the properties of the
        /// rectangle. Points are not supported and are passed over to the other
        /// method.
        /// </summary>
        public static bool IsVisibleSafe(this IGraphics graphics, RectangleF rt)
        {
            // Exact float comparison: only a width and height of exactly 0 count as a point,
            // tested at the top-left.
            if (rt.Width == 0f && rt.Height == 0f)
                return graphics.IsVisible(rt.Left, rt.Top);
            else if (rt.Width == 0f || rt.Height == 0f)
                return graphics.IsVisible(rt.Left, rt.Top) || graphics.IsVisible(rt.Right, rt.Bottom);
            // Both sides non-zero: the ordinary rectangle test. For a zero-width rectangle
            // (5,5,0,10) the branch above instead tests (5,5) and (5,15).
            return IsVisible(graphics, rt);
        }

        /// <summary>
        /// Integer route for point visibility; the fallback widens the coordinates.
        /// </summary>
        public static bool IsVisibleInt(this IGraphics graphics, int x, int y)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                return intGraphics.IsVisible(x, y);
            else
                return graphics.IsVisible(F(x), F(y));
        }

        /// <summary>
        /// Integer route for rectangle visibility; the fallback widens the four values.
        /// </summary>
        public static bool IsVisibleInt(this IGraphics graphics, int x, int y, int width, int height)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                return intGraphics.IsVisible(x, y, width, height);
            else
                return graphics.IsVisible(F(x), F(y), F(width), F(height));
        }

        /// <summary>
        /// Estimates path visibility from its bounding box, not its exact outline, so a path whose
        /// box overlaps the clip counts as visible.
        /// </summary>
        public static bool IsVisible(this IGraphics graphics, IGraphicsPath gp)
        {
            // A null or point-less path counts as not visible, without touching graphics.
            if (gp == null || gp.PointCount == 0)
                return false;

            // Non-empty bounds go through IsVisibleSafe, which also copes with degenerate boxes.
            RectangleF bounds = gp.GetBounds();
            if (!bounds.IsEmpty)
                return IsVisibleSafe(graphics, bounds);

            // Get an arbitrary point on the path and call it good.
            PointF pt = gp.PathPoints[0];
            // Resolves to the PointF overload, testing the first stored point.
            return IsVisible(graphics, pt);
        }

        /// <summary>
        /// Replaces the clip with the rectangle unless DefaultCombineMode has been changed.
        /// </summary>
        public static void SetClip(this IGraphics graphics, RectangleF rect)
        {
            graphics.SetClip(rect, DefaultCombineMode);
        }

        /// <summary>
        /// Integer rectangle with the default combine mode, through the integer-aware overload
        /// below.
        /// </summary>
        public static void SetClip(this IGraphics graphics, Rectangle rect)
        {
            SetClip(graphics, rect, DefaultCombineMode);
        }

        /// <summary>
        /// Integer route for setting the clip; the fallback casts to RectangleF first.
        /// </summary>
        public static void SetClip(this IGraphics graphics, Rectangle rect, CombineMode combineMode)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.SetClip(rect, combineMode);
            else
                graphics.SetClip(F((RectangleF)rect), combineMode);
        }

        /// <summary>
        /// Integer route for shifting the clip; the fallback widens dx and dy.
        /// </summary>
        public static void TranslateClipInt(this IGraphics graphics, int dx, int dy)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.TranslateClip(dx, dy);
            else
                graphics.TranslateClip(F(dx), F(dy));
        }

        /// <summary>
        /// Converts the points in place between coordinate spaces; on return the caller's array
        /// holds the transformed values.
        /// </summary>
        public static void TransformPoints(this IGraphics graphics, CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] pts)
        {
            var intGraphics = graphics as IIntegerGraphics;
            if (intGraphics != null)
                intGraphics.TransformPoints(destSpace, srcSpace, pts);
            else
            {
                // The fallback works on a float copy, because the float TransformPoints can only
                // write results into a PointF array.
                PointF[] fpts = F(pts);
                graphics.TransformPoints(destSpace, srcSpace, fpts);
                // Copies each result back rounded to the nearest integer, e.g. (3.6, 1.2) becomes
                // (4, 1), so the fallback can differ slightly from an integer target's own result.
                for (int i = 0; i < pts.Length; i++)
                    pts[i] = Point.Round(fpts[i]);
            }
        }
        #endregion

        #region Drawing2D.Matrix
        /// <summary>
        /// Prepend order applies the new matrix before the existing transform, so it acts in the
        /// current local coordinates.
        /// </summary>
        public static void MultiplyTransform(this IGraphics graphics, Matrix matrix)
        {
            graphics.MultiplyTransform(matrix, MatrixOrder.Prepend);
        }

        /// <summary>
        /// Rotation with Prepend, so it turns about the current local origin.
        /// </summary>
        public static void RotateTransform(this IGraphics graphics, float angle)
        {
            graphics.RotateTransform(angle, MatrixOrder.Prepend);
        }

        /// <summary>
        /// Translation with Prepend, measured in the current local units.
        /// </summary>
        public static void TranslateTransform(this IGraphics graphics, float dx, float dy)
        {
            graphics.TranslateTransform(dx, dy, MatrixOrder.Prepend);
        }

        /// <summary>
        /// Scaling with Prepend, so later drawing is scaled inside the existing transform.
        /// </summary>
        public static void ScaleTransform(this IGraphics graphics, float sx, float sy)
        {
            graphics.ScaleTransform(sx, sy, MatrixOrder.Prepend);
        }
        #endregion

        #region Logics
        /// <summary>
        /// True only for the RasterPrinter technology value; all other technologies give false.
        /// </summary>
        public static bool IsPrinting(this IGraphics graphics)
        {
            return graphics.GetTechnology() == GraphicsTechnology.RasterPrinter;
        }

        /// <summary>
        /// True only when the reported technology is Metafile.
        /// </summary>
        public static bool IsMetafileGraphics(this IGraphics graphics)
        {
            return graphics.GetTechnology() == GraphicsTechnology.Metafile;
        }

        /// <summary>
        /// False unless the target implements IPrinterDriverNameSupport; then the driver name must
        /// equal the fixed string exactly, using the ordinal, case-sensitive string.Equals.
        /// </summary>
        public static bool IsXpsDocumentWriter(this IGraphics graphics)
        {
            var drv = graphics as IPrinterDriverNameSupport;
            if (drv == null)
                return false;
            else
                return string.Equals(drv.GetDriverName(), "http://schemas.microsoft.com/xps/2005/06");
        }
        #endregion

        #region Units
        /// <summary>
        /// Number of guTo units per guFrom unit, worked out from the horizontal resolution DpiX
        /// alone; the vertical resolution is never consulted.
        /// </summary>
        public static float GetFactor(this IGraphics graphics, GraphicsUnit guFrom, GraphicsUnit guTo)
        {
            return GraphicsUnitSupport.GetDestPerSrcUnits(guFrom, guTo, graphics.DpiX, null);
        }

        /// <summary>
        /// Units of gu per inch, also based on DpiX only.
        /// </summary>
        public static float GetUnitPerInch(this IGraphics graphics, GraphicsUnit gu)
        {
            return GraphicsUnitSupport.GetUnitsPerInch(gu, graphics.DpiX, null);
        }

        /// <summary>
        /// Delegates to GraphicsUnitSupport, which builds the matrix from this graphics object.
        /// </summary>
        public static BriveVik.Drawing.Drawing2D.Matrix GetPageToDeviceMatrix(this IGraphics g)
        {
            return GraphicsUnitSupport.GetPageToDeviceMatrix(g);
        }

        /// <summary>
        /// Delegates to GraphicsUnitSupport for the single page-to-device scale factor.
        /// </summary>
        public static float GetPageToDeviceScale(this IGraphics g)
        {
            return GraphicsUnitSupport.GetPageToDeviceScale(g);
        }
        #endregion
    }
}
