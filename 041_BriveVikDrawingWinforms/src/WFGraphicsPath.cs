using System;
using OTS = System.Drawing.Drawing2D;

using BriveVik.Drawing.Drawing2D;
using static BriveVik.WinApi.Win32;
using System.Runtime.InteropServices;
using System.Reflection;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Wraps a System.Drawing GraphicsPath so the shared drawing layer can build and query paths
    /// through the toolkit-neutral interface. Every member forwards to the wrapped path, and this
    /// wrapper owns it: Dispose disposes it.
    /// </summary>
    public class WFGraphicsPath : IIntegerGraphicsPath
    {
        /// <summary>
        /// Shared with any caller of the constructor and exposed through GraphicsPath, so changes
        /// made either way are seen by both.
        /// </summary>
        internal OTS.GraphicsPath path;

        /// <summary>
        /// Native GDI+ entry point that replaces the path with its outline under winding fill. It
        /// takes the native path handle, which is why GetGdipHandle exists. A non-zero return is a
        /// GDI+ status code and is not checked by the caller.
        /// </summary>
        [DllImport("gdiplus.dll")]
        public static extern int GdipWindingModeOutline(
            HandleRef path,
            IntPtr matrix,
            float flatness);

        /// <summary>
        /// Takes the given path as it is, without copying it. Disposing this wrapper disposes the
        /// caller's path too.
        /// </summary>
        public WFGraphicsPath(OTS.GraphicsPath gp)
        {
            this.path = gp;
        }

        /// <summary>
        /// Always the shared default factory, so objects built from a path come from the same
        /// toolkit.
        /// </summary>
        public IDrawingFactory DrawingFactory
        {
            get
            {
                return WinformsFactory.Default;
            }
        }

        /// <summary>
        /// The managed graphics path held by this object.
        /// </summary>
        public OTS.GraphicsPath GraphicsPath
        {
            get
            {
                return this.path;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="FillMode"/> object for this <see cref="IIntegerGraphicsPath"/> object.
        /// </summary>
        /// <remarks>
        /// This property indicates how to fill the interiors of the path's subpaths.
        /// The filling can be either alternate so that a point is in the interior
        /// if a ray from that point to infinity crosses the path an odd number of times,
        /// or winding so that a point is in the interior if the crossings of such a ray
        /// with the path do not cancel out by direction.
        /// </remarks>
        public FillMode FillMode
        {
            get
            {
                // Both enums are cast by numeric value, so their members must keep matching
                // numbers. Alternate and Winding must line up in both.
                return (FillMode)path.FillMode;
            }
            set
            {
                path.FillMode = (OTS.FillMode)value;
            }
        }

        /// <summary>
        /// Gets a <see cref="PathData"/> object that encapsulates both a point array and a
        /// corresponding type array for this <see cref="GraphicsPath"/> object.
        /// </summary>
        public PathData PathData
        {
            // Each read builds a new converted copy. Changing the returned arrays does not change
            // the path.
            get { return path.PathData.FromGDI(); }
        }

        /// <summary>
        /// Gets an array of <see cref="PointF"/> structures that represent the points in this
        /// GraphicsPath object.
        /// </summary>
        public PointF[] PathPoints
        {
            get { return path.PathPoints.FromGDI(); }
        }

        /// <summary>
        /// Gets an array of bytes that specifies the type of each corresponding point in the
        /// <see cref="PathPoints"/> property array.
        /// </summary>
        public byte[] PathTypes
        {
            // Returned as GDI+ gives it. Each read of the underlying property yields a fresh
            // array, so editing it does not alter the path.
            get { return path.PathTypes; }
        }

        /// <summary>
        /// Gets the number of points in the <see cref="PathPoints"/> property array and also in
        /// the <see cref="PathTypes"/> property array.
        /// </summary>
        public int PointCount
        {
            get { return path.PointCount; }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public object Clone()
        {
            // A deep copy with its own native path. The clone must be disposed on its own.
            return new WFGraphicsPath((OTS.GraphicsPath)path.Clone());
        }

        public override bool Equals(object obj)
        {
            // Delegates to GraphicsPath.Equals, which does not override object equality. Two
            // wrappers are equal only when they share the same GraphicsPath instance, not when the
            // geometry matches.
            return obj is WFGraphicsPath &&
                ((WFGraphicsPath)obj).path.Equals(path);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals because both go through the wrapped instance.
            return path.GetHashCode();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WFGraphicsPath"/> class.
        /// </summary>
        /// <returns>An instance of <see cref="WFGraphicsPath"/>.</returns>
        public static WFGraphicsPath Create()
        {
            OTS.GraphicsPath path = new OTS.GraphicsPath();
            return new WFGraphicsPath(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IGraphicsPath"/> class.
        /// </summary>
        /// <returns>An instance of <see cref="IGraphicsPath"/>.</returns>
        internal static IGraphicsPath Create2(FillMode fillmode)
        {
            // The fill mode is cast by value onto the System.Drawing enum. It must be Alternate or
            // Winding, or GDI+ rejects it.
            OTS.GraphicsPath path = new OTS.GraphicsPath((OTS.FillMode)fillmode);
            return new WFGraphicsPath(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsPath"/> class with
        /// the specified <see cref="PointF"/> structures and <see cref="PathPointType"/>
        /// values.
        /// </summary>
        internal static WFGraphicsPath FromPoints(PointF[] points, byte[] types)
        {
            // The points and types arrays must have the same length, since each type byte
            // describes the point at the same index. GDI+ throws on a mismatch.
            OTS.GraphicsPath path = new OTS.GraphicsPath(points.ToGDI(), types);
            return new WFGraphicsPath(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IGraphicsPath"/> class with
        /// the specified <see cref="Point"/> structures and <see cref="PathPointType"/>
        /// values.
        /// </summary>
        internal static IGraphicsPath FromPoints2(Point[] points, byte[] types)
        {
            OTS.GraphicsPath path = new OTS.GraphicsPath(points.ToGDI(), types);
            return new WFGraphicsPath(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IGraphicsPath"/> class with
        /// the specified <see cref="PointF"/> structures and <see cref="PathPointType"/>
        /// values.
        /// </summary>
        internal static IGraphicsPath FromPoints3(PointF[] points, byte[] types, FillMode fillmode)
        {
            // Same pairing rule as FromPoints: one type byte per point. The fill mode is also set
            // at construction.
            OTS.GraphicsPath path = new OTS.GraphicsPath(points.ToGDI(), types, (OTS.FillMode)fillmode);
            return new WFGraphicsPath(path);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IGraphicsPath"/> class with
        /// the specified <see cref="Point"/> structures and <see cref="PathPointType"/>
        /// values.
        /// </summary>
        internal static IGraphicsPath FromPoints4(Point[] points, byte[] types, FillMode fillmode)
        {
            OTS.GraphicsPath path = new OTS.GraphicsPath(points.ToGDI(), types, (OTS.FillMode)fillmode);
            return new WFGraphicsPath(path);
        }

        #region IGraphicsPath Members

        /// <summary>
        /// Adds an elliptical arc to the current figure.
        /// </summary>
        /// <param name="rect">The bounding rectangle that defines the ellipse from which
        /// the arc is drawn.</param>
        /// <param name="startAngle">The starting angle of the arc measured in degrees clockwise from the x-axis.</param>
        /// <param name="sweepAngle">The angle between <paramref name="startAngle"/> and the end of the arc.</param>
        public void AddArc(Rectangle rect, float startAngle, float sweepAngle)
        {
            path.AddArc(rect.ToGDI(), startAngle, sweepAngle);
        }

        /// <summary>
        /// Adds an elliptical arc to the current figure.
        /// </summary>
        /// <param name="rect">The bounding rectangle that defines the ellipse from which
        /// the arc is drawn.</param>
        /// <param name="startAngle">The starting angle of the arc measured in degrees clockwise from the x-axis.</param>
        /// <param name="sweepAngle">The angle between <paramref name="startAngle"/> and the end of the arc.</param>
        public void AddArc(RectangleF rect, float startAngle, float sweepAngle)
        {
            path.AddArc(rect.ToGDI(), startAngle, sweepAngle);
        }

        /// <summary>
        /// Adds a cubic Bezier curve to the current figure.
        /// </summary>
        /// <param name="pt1">The <see cref="Point"/> structure that represents the starting point of the curve.</param>
        /// <param name="pt2">The <see cref="Point"/> structure that represents the first control point for the curve.</param>
        /// <param name="pt3">The <see cref="Point"/> structure that represents the second control point for the curve.</param>
        /// <param name="pt4">The <see cref="Point"/> structure that represents the endpoint of the curve.</param>
        public void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4)
        {
            path.AddBezier(pt1.ToGDI(), pt2.ToGDI(), pt3.ToGDI(), pt4.ToGDI());
        }

        /// <summary>
        /// Adds a cubic Bezier curve to the current figure.
        /// </summary>
        /// <param name="pt1">The <see cref="PointF"/> structure that represents the starting point of the curve.</param>
        /// <param name="pt2">The <see cref="PointF"/> structure that represents the first control point for the curve.</param>
        /// <param name="pt3">The <see cref="PointF"/> structure that represents the second control point for the curve.</param>
        /// <param name="pt4">The <see cref="PointF"/> structure that represents the endpoint of the curve.</param>
        public void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4)
        {
            path.AddBezier(pt1.ToGDI(), pt2.ToGDI(), pt3.ToGDI(), pt4.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected cubic Bezier curves to the current figure.
        /// </summary>
        public void AddBeziers(params Point[] points)
        {
            path.AddBeziers(points.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected cubic Bezier curves to the current figure.
        /// </summary>
        public void AddBeziers(PointF[] points, bool lineFirstInsteadOfMove)
        {
            // The lineFirstInsteadOfMove flag is not passed on. Both overloads produce the same
            // path.
            path.AddBeziers(points.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected cubic Bezier curves to the current figure.
        /// </summary>
        public void AddBeziers(PointF[] points)
        {
            path.AddBeziers(points.ToGDI());
        }

        /// <summary>
        /// Adds a closed curve to this path.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> structures that defines the curve to add.</param>
        /// <param name="tension">A value from 0 through 1 that specifies the length of the tangent lines that control the cardinal spline
        /// that defines the curve. The tangent lines are determined by the slopes of the lines connecting neighboring points. A tension
        /// of 0 results in piecewise linear curves.</param>
        public void AddClosedCurve(PointF[] points, float tension)
        {
            path.AddClosedCurve(points.ToGDI(), tension);
        }

        /// <summary>
        /// Adds a closed curve to this path.
        /// </summary>
        /// <param name="points">An array of <see cref="Point"/> structures that defines the curve to add.</param>
        /// <param name="tension">A value from 0 through 1 that specifies the length of the tangent lines that control the cardinal spline
        /// that defines the curve. The tangent lines are determined by the slopes of the lines connecting neighboring points. A tension
        /// of 0 results in piecewise linear curves.</param>
        public void AddClosedCurve(Point[] points, float tension)
        {
            path.AddClosedCurve(points.ToGDI(), tension);
        }

        /// <summary>
        /// Adds a spline curve to this path.
        /// </summary>
        public void AddCurve(PointF[] points, int offset, int numberOfSegments, float tension)
        {
            // offset and numberOfSegments pick a sub-range of points. For example, with 5 points,
            // offset 1 and 2 segments use points 1 to 3 as curve nodes. The neighbours of that
            // range still shape the tangents.
            path.AddCurve(points.ToGDI(), offset, numberOfSegments, tension);
        }

        /// <summary>
        /// Adds a spline curve to this path.
        /// </summary>
        public void AddCurve(Point[] points, int offset, int numberOfSegments, float tension)
        {
            path.AddCurve(points.ToGDI(), offset, numberOfSegments, tension);
        }

        /// <summary>
        /// Adds an ellipse to the current path.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/> structure that represents the bounding rectangle that defines the ellipse.</param>
        public void AddEllipse(Rectangle rect)
        {
            path.AddEllipse(rect.ToGDI());
        }

        /// <summary>
        /// Adds an ellipse to the current path.
        /// </summary>
        /// <param name="rect">The <see cref="RectangleF"/> structure that represents the bounding rectangle that defines the ellipse.</param>
        public void AddEllipse(RectangleF rect)
        {
            path.AddEllipse(rect.ToGDI());
        }

        /// <summary>
        /// Adds a line to the current figure.
        /// </summary>
        /// <param name="pt1">The <see cref="PointF"/> structure that represents the point where the line starts.</param>
        /// <param name="pt2">The <see cref="PointF"/> structure that represents the point where the line ends.</param>
        public void AddLine(PointF pt1, PointF pt2)
        {
            path.AddLine(pt1.ToGDI(), pt2.ToGDI());
        }

        /// <summary>
        /// Adds a line to the current figure.
        /// </summary>
        /// <param name="pt1">The <see cref="Point"/> structure that represents the point where the line starts.</param>
        /// <param name="pt2">The <see cref="Point"/> structure that represents the point where the line ends.</param>
        public void AddLine(Point pt1, Point pt2)
        {
            path.AddLine(pt1.ToGDI(), pt2.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected lines to the current figure.
        /// </summary>
        /// <param name="points">The array of <see cref="Point"/> structures that represents the points to connect.</param>
        public void AddLines(Point[] points)
        {
            path.AddLines(points.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected lines to the current figure.
        /// </summary>
        /// <param name="points">The array of <see cref="PointF"/> structures that represents the points to connect.</param>
        public void AddLines(PointF[] points)
        {
            path.AddLines(points.ToGDI());
        }

        /// <summary>
        /// Adds a sequence of connected lines to the current figure.
        /// </summary>
        /// <param name="points">The array of <see cref="PointF"/> structures that represents the points to connect.</param>
        public void AddLines(PointF[] points, bool lineToFirstInsteadOfMoveTo)
        {
            // lineToFirstInsteadOfMoveTo is not passed on. This behaves exactly like the
            // one-argument overload.
            path.AddLines(points.ToGDI());
        }

        /// <summary>
        /// Adds the specified <see cref="IGraphicsPath"/> to this path.
        /// </summary>
        /// <param name="addingPath">The path to add.</param>
        /// <param name="connect">If <b>true</b>, the added path is connected to the current figure. If <b>false</b>, the added path
        /// starts as a new figure.</param>
        public void AddPath(IGraphicsPath addingPath, bool connect)
        {
            // The added path is converted back to its GDI+ form, so it has to come from this
            // toolkit.
            path.AddPath(addingPath.ToGDI(), connect);
        }

        /// <summary>
        /// Adds the outline of a pie shape to this path.
        /// </summary>
        /// <param name="rect">The <see cref="Rectangle"/> structure that represents the bounding rectangle that defines
        /// the ellipse from which the pie is taken.</param>
        /// <param name="startAngle">The starting angle of the pie measured in degrees clockwise from the x-axis.</param>
        /// <param name="sweepAngle">The angle between <paramref name="startAngle"/> and the end of the pie.</param>
        public void AddPie(Rectangle rect, float startAngle, float sweepAngle)
        {
            path.AddPie(rect.ToGDI(), startAngle, sweepAngle);
        }

        /// <summary>
        /// Adds the outline of a pie shape to this path.
        /// </summary>
        /// <param name="rect">The <see cref="RectangleF"/> structure that represents the bounding rectangle that defines
        /// the ellipse from which the pie is taken.</param>
        /// <param name="startAngle">The starting angle of the pie measured in degrees clockwise from the x-axis.</param>
        /// <param name="sweepAngle">The angle between <paramref name="startAngle"/> and the end of the pie.</param>
        public void AddPie(RectangleF rect, float startAngle, float sweepAngle)
        {
            // Passes the float rectangle as separate fields, not converted first. The result
            // matches the Rectangle overload apart from precision.
            path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
        }

        /// <summary>
        /// Adds a polygon to this path.
        /// </summary>
        /// <param name="points">An array of <see cref="PointF"/> structures that defines the polygon to add.</param>
        public void AddPolygon(PointF[] points)
        {
            path.AddPolygon(points.ToGDI());
        }

        /// <summary>
        /// Adds a polygon to this path.
        /// </summary>
        /// <param name="points">An array of <see cref="Point"/> structures that defines the polygon to add.</param>
        public void AddPolygon(Point[] points)
        {
            path.AddPolygon(points.ToGDI());
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">A <see cref="RectangleF"/> structure that represents the rectangle to add.</param>
        public void AddRectangle(RectangleF rect)
        {
            path.AddRectangle(rect.ToGDI());
        }

        /// <summary>
        /// Adds a rectangle to this path.
        /// </summary>
        /// <param name="rect">A <see cref="Rectangle"/> structure that represents the rectangle to add.</param>
        public void AddRectangle(Rectangle rect)
        {
            path.AddRectangle(rect.ToGDI());
        }

        /// <summary>
        /// Adds a series of rectangles to this path.
        /// </summary>
        /// <param name="rects">An array of <see cref="Rectangle"/> structures to add.</param>
        public void AddRectangles(Rectangle[] rects)
        {
            path.AddRectangles(rects.ToGDI());
        }

        /// <summary>
        /// Adds a series of rectangles to this path.
        /// </summary>
        /// <param name="rects">An array of <see cref="RectangleF"/> structures to add.</param>
        public void AddRectangles(RectangleF[] rects)
        {
            path.AddRectangles(rects.ToGDI());
        }

        /// <summary>
        /// Adds a string to this path.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to add.</param>
        /// <param name="family">A <see cref="FontFamily"/> object that represents the <see cref="FontFamily"/> of the
        /// string to add.</param>
        /// <param name="style">An <see cref="FontStyle"/> enumeration that represents the style of the string to add.</param>
        /// <param name="emSize">The height of the em square box that bounds the character of the string to add.</param>
        /// <param name="layoutRect">A <see cref="RectangleF"/> structure that represents the bounding rectangle for the string.</param>
        /// <param name="format">A <see cref="StringFormat"/> object that contains the formatting attributes for the string.</param>
        public void AddString(String s, FontFamily family, int style, float emSize,
            RectangleF layoutRect, StringFormat format)
        {
            // style is an int and is passed as is. It must hold valid FontStyle flag bits.
            path.AddString(s, family.ToGDI(), style, emSize, layoutRect.ToGDI(), format.ToGDI());
        }

        /// <summary>
        /// Adds a string to this path.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to add.</param>
        /// <param name="family">A <see cref="FontFamily"/> object that represents the <see cref="FontFamily"/> of the
        /// string to add.</param>
        /// <param name="style">An <see cref="FontStyle"/> enumeration that represents the style of the string to add.</param>
        /// <param name="emSize">The height of the em square box that bounds the character of the string to add.</param>
        /// <param name="origin">A <see cref="Point"/> structure that represents the location of the string.</param>
        /// <param name="format">A <see cref="StringFormat"/> object that contains the formatting attributes for the string.</param>
        public void AddString(String s, FontFamily family, int style, float emSize,
            Point origin, StringFormat format)
        {
            path.AddString(s, family.ToGDI(), style, emSize, origin.ToGDI(), format.ToGDI());
        }

        /// <summary>
        /// Adds a string to this path.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to add.</param>
        /// <param name="family">A <see cref="FontFamily"/> object that represents the <see cref="FontFamily"/> of the
        /// string to add.</param>
        /// <param name="style">An <see cref="FontStyle"/> enumeration that represents the style of the string to add.</param>
        /// <param name="emSize">The height of the em square box that bounds the character of the string to add.</param>
        /// <param name="origin">A <see cref="PointF"/> structure that represents the location of the string.</param>
        /// <param name="format">A <see cref="StringFormat"/> object that contains the formatting attributes for the string.</param>
        public void AddString(String s, FontFamily family, int style, float emSize,
            PointF origin, StringFormat format)
        {
            path.AddString(s, family.ToGDI(), style, emSize, origin.ToGDI(), format.ToGDI());
        }

        /// <summary>
        /// Adds a string to this path.
        /// </summary>
        /// <param name="s">The <see cref="String"/> to add.</param>
        /// <param name="family">A <see cref="FontFamily"/> object that represents the <see cref="FontFamily"/> of the
        /// string to add.</param>
        /// <param name="style">An <see cref="FontStyle"/> enumeration that represents the style of the string to add.</param>
        /// <param name="emSize">The height of the em square box that bounds the character of the string to add.</param>
        /// <param name="layoutRect">A <see cref="Rectangle"/> structure that represents the bounding rectangle for the string.</param>
        /// <param name="format">A <see cref="StringFormat"/> object that contains the formatting attributes for the string.</param>
        public void AddString(String s, FontFamily family, int style, float emSize,
            Rectangle layoutRect, StringFormat format)
        {
            path.AddString(s, family.ToGDI(), style, emSize, layoutRect.ToGDI(), format.ToGDI());
        }

        /// <summary>
        /// Empties the <see cref="GraphicsPath"/> object of all markers.
        /// </summary>
        public void ClearMarkers()
        {
            path.ClearMarkers();
        }

        /// <summary>
        /// Closes all open figures in this path and starts a new figure. 
        /// It closes each open figure by connecting a line from its endpoint 
        /// to its starting point.
        /// </summary>
        public void CloseAllFigures()
        {
            path.CloseAllFigures();
        }

        /// <summary>
        /// Closes the current figure and starts a new figure. If the
        /// current figure contains a sequence of connected lines and curves, the
        /// method closes the loop by connecting a line from the endpoint to the
        /// starting point.
        /// </summary>
        public void CloseFigure()
        {
            path.CloseFigure();
        }

        /// <summary>
        /// Converts each curve in this path into a sequence of connected line segments.
        /// </summary>
        public void Flatten()
        {
            path.Flatten();
        }

        /// <summary>
        /// Applies the specified transform and then converts each curve in this path
        /// into a sequence of connected line segments.
        /// </summary>
        public void Flatten(FlattenArgs flattenArgs)
        {
            if (flattenArgs == null)
            {
                throw new ArgumentNullException("flattenArgs");
            }
            // A null Matrix means no transform. A converted matrix is a new native object and is
            // disposed when the block ends. Disposing null is allowed in a using statement.
            using (OTS.Matrix matrix = flattenArgs.Matrix != null ? flattenArgs.Matrix.ToGDI() : null)
            {
                // Flatness is the largest allowed gap between a curve and its line segments.
                // Smaller values give more points.
                path.Flatten(matrix, flattenArgs.Flatness);
            }
        }

        /// <summary>
        /// Returns a <see cref="RectangleF"/> structure that bounds this path.
        /// </summary>
        /// <returns>A <see cref="RectangleF"/> structure that represents a bounding rectangle for this path.</returns>
        public RectangleF GetBounds(PathBoundsArgs pathBoundsArgs)
        {
            if (pathBoundsArgs == null)
            {
                throw new ArgumentNullException("pathBoundsArgs");
            }
            // The matrix is created only for this call and disposed afterwards. A null Pen gives
            // the geometric bounds with no stroke width.
            using (OTS.Matrix matrix = pathBoundsArgs.Matrix != null ? pathBoundsArgs.Matrix.ToGDI() : null)
            {
                // The true argument to Pen.ToGDI is passed in every pen conversion in this file.
                return path.GetBounds(matrix, pathBoundsArgs.Pen != null ? pathBoundsArgs.Pen.ToGDI(true) : null).FromGDI();
            }
        }

        /// <summary>
        /// Returns a <see cref="RectangleF"/> structure that bounds this path.
        /// </summary>
        /// <param name="matrix">A <see cref="Drawing2D.Matrix"/> that specifies a
        /// transformation to be applied to this path before the bounding rectangle
        /// is calculated. This path is not changed.</param>
        /// <param name="pen">A <see cref="Pen"/> that specifies a line width and line style to be
        /// used in the calculation. This path is not changed.</param>
        /// <returns>A <see cref="RectangleF"/> structure that represents a bounding rectangle for this path.</returns>
        public RectangleF GetBounds(BriveVik.Drawing.Drawing2D.Matrix matrix, Pen pen)
        {
            // As in the PathBoundsArgs overload, the converted matrix is disposed after the call.
            // Both arguments go straight to the extension methods.
            using (OTS.Matrix gdipMatrix = matrix.ToGDI())
            {
                return path.GetBounds(gdipMatrix, pen.ToGDI(true)).FromGDI();
            }
        }

        /// <summary>
        /// Gets the last point in the <see cref="PathPoints"/> array of this <see cref="GraphicsPath"/> object.
        /// </summary>
        public PointF GetLastPoint()
        {
            return path.GetLastPoint().FromGDI();
        }

        /// <summary>
        /// Indicates whether the specified point is contained within the span of this <see cref="GraphicsPath"/>
        /// object when the path is outlined.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <param name="pen">The <see cref="Pen"/> that would be used to draw the path.</param>
        /// <param name="graphics"><see cref="Graphics"/> that would be used to draw the path.</param>
        /// <returns><b>True</b> if the point is contained within the span of this <see cref="GraphicsPath"/> object
        /// when the path is outlined; otherwise, false.</returns>
        public bool IsOutlineVisible(PointF pt, Pen pen, IGraphics graphics)
        {
            // The pen is required because the outline test measures against the stroked width. The
            // graphics is optional.
            if (pen == null)
            {
                throw new ArgumentNullException("pen");
            }
            return path.IsOutlineVisible(pt.ToGDI(), pen.ToGDI(true),
                graphics != null ? graphics.ToGDI() : null);
        }

        /// <summary>
        /// Indicates whether the specified point is contained within the span of this <see cref="GraphicsPath"/>
        /// object when the path is outlined.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <param name="pen">The <see cref="Pen"/> that would be used to draw the path.</param>
        /// <param name="graphics"><see cref="Graphics"/> that would be used to draw the path.</param>
        /// <returns><b>True</b> if the point is contained within the span of this <see cref="GraphicsPath"/> object
        /// when the path is outlined; otherwise, false.</returns>
        public bool IsOutlineVisible(Point pt, Pen pen, IGraphics graphics)
        {
            if (pen == null)
            {
                throw new ArgumentNullException("pen");
            }
            return path.IsOutlineVisible(pt.ToGDI(), pen.ToGDI(true),
                graphics != null ? graphics.ToGDI() : null);
        }

        /// <summary>
        /// Indicates whether the specified point is contained within this <see cref="GraphicsPath"/> object.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <param name="graphics"><see cref="Graphics"/> that would be used to draw the path.</param>
        /// <returns><b>True</b> if the point is contained within this <see cref="GraphicsPath"/> object;
        /// otherwise, false.</returns>
        public bool IsVisible(PointF pt, IGraphics graphics)
        {
            // With a graphics supplied, its world transform and page settings take part in the hit
            // test.
            return path.IsVisible(pt.ToGDI(), graphics != null ? graphics.ToGDI() : null);
        }

        /// <summary>
        /// Indicates whether the specified point is contained within this <see cref="GraphicsPath"/> object.
        /// </summary>
        /// <param name="pt">The point to test.</param>
        /// <param name="graphics"><see cref="Graphics"/> that would be used to draw the path.</param>
        /// <returns><b>True</b> if the point is contained within this <see cref="GraphicsPath"/> object;
        /// otherwise, false.</returns>
        public bool IsVisible(Point pt, IGraphics graphics)
        {
            // Integer coordinates are passed as separate values. This matches the PointF overload
            // for whole-number points.
            return path.IsVisible(pt.X, pt.Y, graphics != null ? graphics.ToGDI() : null);
        }

        /// <summary>
        /// Empties this <see cref="GraphicsPath"/> object.
        /// </summary>
        public void Reset()
        {
            path.Reset();
        }

        /// <summary>
        /// Reverses the order of points in the <see cref="PathPoints"/> array of this
        /// <see cref="GraphicsPath"/> object.
        /// </summary>
        public void Reverse()
        {
            path.Reverse();
        }

        /// <summary>
        /// Sets a marker on this <see cref="GraphicsPath"/> object.
        /// </summary>
        public void SetMarkers()
        {
            path.SetMarkers();
        }

        /// <summary>
        /// Starts a new figure without closing the current figure. All subsequent points
        /// added to the path are added to this new figure.
        /// </summary>
        public void StartFigure(PointF mo)
        {
            // Must precede the AddLine, so the point begins the new figure rather than extending
            // the current one.
            path.StartFigure();
            // A zero-length line at mo records the point as the start of the new figure.
            // Without it, the position would leave no trace in PathPoints.
            path.AddLine(mo.ToGDI(), mo.ToGDI());
        }

        /// <summary>
        /// Starts a new figure without closing the current figure. All subsequent points
        /// added to the path are added to this new figure.
        /// </summary>
        public void StartFigure()
        {
            path.StartFigure();
        }

        /// <summary>
        /// Applies the transform matrix transformation to a 
        /// GraphicsPath.
        /// </summary>
        public void Transform(Drawing2D.Matrix matrix)
        {
            // The converted matrix is disposed after use. The path keeps its transformed points,
            // not a reference to the matrix.
            using (OTS.Matrix gdipMatrix = matrix.ToGDI())
            {
                path.Transform(gdipMatrix);
            }
        }

        /// <summary>
        /// Applies a warp transform, defined by a rectangle and a parallelogram, to
        /// the geometry in this <see cref="IGraphicsPath"/> object.
        /// </summary>
        public void Warp(WarpArgs warpArgs)
        {
            if (warpArgs == null)
            {
                throw new ArgumentNullException("warpArgs");
            }
            using (OTS.Matrix matrix = warpArgs.Matrix != null ? warpArgs.Matrix.ToGDI() : null)
            {
                // DestinationPoints must hold 3 points (parallelogram) or 4 points (perspective),
                // mapped from SourceRect. The warp mode is cast by numeric value.
                path.Warp(warpArgs.DestinationPoints.ToGDI(), warpArgs.SourceRect.ToGDI(), matrix, (OTS.WarpMode)warpArgs.WarpMode, warpArgs.Flatness);
            }
        }

        /// <summary>
        /// Replaces this <see cref="IGraphicsPath"/> object with curves that enclose the area
        /// that is filled when this path is drawn by the specified pen.
        /// </summary>
        ///<param name="pen">The <see cref="Pen"/> used to widen this <see cref="IGraphicsPath"/>.</param>
        public void Widen(Pen pen)
        {
            // Replaces the geometry with the stroke outline. The original centre-line points are
            // lost.
            path.Widen(pen.ToGDI(true));
        }

        /// <summary>
        /// Replaces this <see cref="IGraphicsPath"/> object with curves that enclose the area
        /// that is filled when this path is drawn by the specified pen.
        /// </summary>
        ///<param name="pen">The <see cref="Pen"/> used to widen this <see cref="IGraphicsPath"/>.</param>
        ///<param name="matrix">The <see cref="Matrix"/> that specifies a transform applied
        ///to this <see cref="IGraphicsPath"/> object.</param>
        public void Widen(Pen pen, BriveVik.Drawing.Drawing2D.Matrix matrix)
        {
            // This overload requires a matrix. Its conversion is disposed after Widen runs.
            using (OTS.Matrix m = matrix.ToGDI())
            {
                path.Widen(pen.ToGDI(true), m);
            }
        }

        /// <summary>
        /// Replaces this <see cref="IGraphicsPath"/> object with curves that enclose the area
        /// that is filled when this path is drawn by the specified pen, using the desired flatness.
        /// </summary>
        public void Widen(WidenArgs widenArgs)
        {
            if (widenArgs == null)
            {
                throw new ArgumentNullException("widenArgs");
            }
            // Without a matrix the Flatness value in the args is ignored, because the one-argument
            // Widen uses its own default.
            if (widenArgs.Matrix == null)
            {
                path.Widen(widenArgs.Pen.ToGDI(true));
            }
            else
            {
                using (OTS.Matrix matrix = widenArgs.Matrix.ToGDI())
                {
                    path.Widen(widenArgs.Pen.ToGDI(true), matrix, widenArgs.Flatness);
                }
            }
        }
        #endregion
        #region IDispose Members
        /// <summary>
        /// Reads the private "nativePath" field of System.Drawing.GraphicsPath through reflection.
        /// This depends on that field name in the .NET Framework build in use. GetField returns
        /// null if the name differs, and the GetValue call would then fail.
        /// </summary>
        private static FieldInfo GetNativePathField()
        {
            return typeof(OTS.GraphicsPath).GetField("nativePath", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        private static HandleRef GetGdipHandle(OTS.GraphicsPath path)
        {
            // The HandleRef keeps the managed path alive for the length of the native call, so the
            // handle cannot be finalized while GDI+ uses it.
            IntPtr ptrGraphicsPath = (IntPtr)GetNativePathField().GetValue(path);
            HandleRef gdipHandle = new HandleRef(path, ptrGraphicsPath);
            return gdipHandle;
        }

        public void WindingModeOutline()
        {
            // IntPtr.Zero means no transform. 0.25 is the flatness used when curves are flattened
            // before outlining.
            GdipWindingModeOutline(GetGdipHandle(GraphicsPath), IntPtr.Zero, 0.25f);
        }

        /// <summary>
        /// Releases all resources used by this <see cref="WFGraphicsPath"/> object.
        /// </summary>
        public void Dispose()
        {
            // Disposes the wrapped path even when it was handed in through the constructor.
            path.Dispose();
        }
        #endregion
    }
}
