/*
 * Extends IGraphics with integer-coordinate versions of the shape, clip, container, image and
 * point-transform calls, so a surface that handles integers natively takes them without going
 * through floats. Because it inherits IGraphics, every implementer still offers all the float
 * members as well. A caller tests an IGraphics for this interface before choosing between an
 * integer and a float overload.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing
{
    /// <summary>
    /// The integer overloads of IGraphics, for back ends that draw them natively (GDI+). The
    /// extension methods in IGraphicsExtensions use them when present and fall back to the float
    /// members otherwise.
    /// </summary>
    public interface IIntegerGraphics : IGraphics
    {
        GraphicsContainer BeginContainer(Rectangle dstrect, Rectangle srcrect, GraphicsUnit unit);
        void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);
        void DrawBezier(Pen pen, Point pt1, Point pt2, Point pt3, Point pt4);
        void DrawBeziers(Pen pen, Point[] points);
        /// <summary>
        /// Tension stays a float here, as in the IGraphics curve overloads; only the coordinates
        /// become integers.
        /// </summary>
        void DrawClosedCurve(Pen pen, Point[] points, float tension, FillMode fillMode);
        void DrawCurve(Pen pen, Point[] points, int offset, int numberOfSegments, float tension);
        void DrawEllipse(Pen pen, int x, int y, int width, int height);
        void DrawImage(IImage image, DrawImageArgs args);
        void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
        void DrawLines(Pen pen, Point[] points);
        /// <summary>
        /// Start and sweep angles are integers here, so arcs and pies drawn through this interface
        /// begin and sweep on whole degrees.
        /// </summary>
        void DrawPie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);
        void DrawPolygon(Pen pen, Point[] points);
        void DrawRectangle(Pen pen, int x, int y, int width, int height);
        void EnumerateMetafile(IMetafile metafile, EnumerateMetafileArgs args);
        void FillClosedCurve(Brush brush, Point[] points, FillMode fillmode, float tension);
        void FillEllipse(Brush brush, int x, int y, int width, int height);
        void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle);
        void FillPolygon(Brush brush, Point[] points, FillMode fillMode);
        void FillRectangle(Brush brush, int x, int y, int width, int height);
        void IntersectClip(Rectangle rect);
        bool IsVisible(int x, int y);
        bool IsVisible(int x, int y, int width, int height);
        void SetClip(Rectangle rect, CombineMode combineMode);
        /// <summary>
        /// Returns nothing, so the results overwrite pts and can only hold whole numbers.
        /// </summary>
        void TransformPoints(CoordinateSpace destSpace, CoordinateSpace srcSpace, Point[] pts);
        void TranslateClip(int dx, int dy);
    }
}
