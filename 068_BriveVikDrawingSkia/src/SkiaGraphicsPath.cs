using System;
using System.Collections.Generic;
using SkiaSharp;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia.Extensions;
using BriveVik.Drawing.Skia.Internal;

namespace BriveVik.Drawing.Skia {

	/// <summary>
	/// Represents a path composed of a series of lines or curves.
	/// </summary>
	public class SkiaGraphicsPath : IGraphicsPath, ICloneable {

		/// <summary>
		/// Owned wrapper over the engine path; Widen replaces it with a new instance, so callers
		/// holding the SKPath from the property keep the old one.
		/// </summary>
		internal SKPath path;
		private WidenArgs _widenArgs;

		internal SkiaGraphicsPath(SKPath gp) {
			this.path = gp;
		}

		/// <summary>
		/// Gets the encapsulated SKPath instance.
		/// </summary>
		/// <returns>The SkiaSharp path.</returns>
		public SKPath SKPath {
			get {
				return this.path;
			}
		}

		/// <summary>
		/// Create a new instance of the SkiaGraphicsPath class.
		/// </summary>
		internal static SkiaGraphicsPath Create(FillMode fillMode) {
			var sk = new SKPath();
			sk.FillType = FillTypeExtensions.ToSkia(fillMode);
			return new SkiaGraphicsPath(sk);
		}

		/// <summary>
		/// Gets or sets a FillMode enumeration that determines how the interiors of shapes in this GraphicsPath are filled.
		/// </summary>
		public FillMode FillMode {
			get {
				return FillTypeExtensions.FromSkia(this.path.FillType);
			}
			set {
				this.path.FillType = FillTypeExtensions.ToSkia(value);
			}
		}
		/// <summary>
		/// Gets a PathData object that encapsulates both an array of points and an array of point types for the path.
		/// </summary>
		public PathData PathData {
			get {
				return new PathData() {
					Points = this.PathPoints,
					Types = this.PathTypes
				};
			}
		}
		/// <summary>
		/// Gets the points in the path.
		/// </summary>
		public PointF[] PathPoints {
			get {
				return this.path.GetPoints(this.path.PointCount).FromSkia();
			}
		}
		/// <summary>
		/// Gets the types of the corresponding points in the path.
		/// </summary>
		public byte[] PathTypes {
			get {
				// https://docs.microsoft.com/en-us/dotnet/api/system.drawing.drawing2d.graphicspath.pathtypes

				// Iterates the current verb an points, based on the current verb these points are modified and the iterator moves on.
				// These operations happen until the path is completely iterated.
				// Iterator.Close: Closes the path.

				// Next Move to the next verb in the path an mutate the path points accordingly.
				// Returns: The next verb in the path

				var points = new SKPoint[4];
				var verb = SKPathVerb.Done;
				List<byte> types = new List<byte>(this.path.PointCount);
				using (var it = path.CreateIterator(false))
				// Each verb is reported once, so this loop emits one type per verb, not per point;
				// only Move, Line and Close keep that count equal to PointCount.
				while ((verb = it.Next(points)) != SKPathVerb.Done) {
					switch (verb) {
					case SKPathVerb.Move:
					types.Add((byte)PathPointType.Start);// Start-Point einer Linie (bzw. Kontrollpunkt oder Endpunkt einer Linie)	000
					break;
					case SKPathVerb.Line:
					types.Add((byte)PathPointType.Line);// Normaler Punkt							001 (Kontrollpunkt oder Endpunkt einer Linie)
					break;
					case SKPathVerb.Quad:
					// Curved verbs carry two or three points per verb, so a path holding any quad,
					// conic or cubic segment cannot be mapped here.
					throw new NotImplementedException();
					case SKPathVerb.Conic:
					throw new NotImplementedException();
					case SKPathVerb.Cubic:
					throw new NotImplementedException();
					case SKPathVerb.Close:
					// Close adds no point, so it is folded into the type of the previous point as
					// a flag; a Close with no preceding point would index -1.
					types[types.Count-1]|= (byte)PathPointType.CloseSubpath;// End-Point einer Linie	10 x0000 000
					break;
					case SKPathVerb.Done:
					break;
					}
				}
				// just in case: the easy way
				if (types.Count != this.path.PointCount)
					throw new InvalidOperationException("9748982: Die Path-Types konnten nicht korrekt ermittelt werden.");
				return types.ToArray();
			}
		}

		/// <summary>
		/// Gets the number of elements in the <see cref="SkiaGraphicsPath.PathPoints"/> or <see cref="SkiaGraphicsPath.PathTypes"/> array.
		/// </summary>
		public int PointCount {
			get {
				return this.path.PointCount;
			}
		}

		/// <summary>
		/// Gets the IDrawingFactory instance which has been used to create that instance. This might happen implicitly by using ets.
		/// </summary>
		public IDrawingFactory DrawingFactory { get { return SkiaFactory.Default; } }


		/// <summary>
		/// Adds an elliptical arc to the current path.
		/// </summary>
		public void AddArc(RectangleF rect, float startAngle, float sweepAngle) {
			// The final false makes the arc connect to the current point with a line instead of
			// starting a new figure.
			path.ArcTo(rect.ToSkia(), startAngle, sweepAngle, false);
		}

		/// <summary>
		/// Adds a Bézier spline to the current path.
		/// </summary>
		public void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4) {
			BezierHelper.AddBezier(path, pt1.X, pt1.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);
		}

		/// <summary>
		/// Adds a sequence of connected Bézier splines to this path.
		/// </summary>
		public void AddBeziers(PointF[] points) {
			BezierHelper.AddBezier(path, points, false);
		}

		/// <summary>
		/// Adds a sequence of connected Bézier splines to this path.
		/// </summary>
		public void AddBeziers(PointF[] points, bool lineFirstInsteadOfMove) {
			BezierHelper.AddBezier(path, points, lineFirstInsteadOfMove);
		}

		/// <summary>
		/// Adds a closed curve to the current path.
		/// </summary>
		public void AddClosedCurve(PointF[] points, float tension) {
			var newCurve = CurveHelper.GetCurveAsClosedPath(points.ToSkia(), tension);
			path.AddPath(newCurve);
		}

		/// <summary>
		/// Adds a spline curve to the current path.
		/// </summary>
		/// <param name="points">An array of points that define the spline.</param>
		/// <param name="offset">The index of the <paramref name="points"/> array element that is used as the first element of the curve. This element is an anchor point.</param>
		/// <param name="numberOfSegments">The number of curve segments to draw.</param>
		/// <param name="tension">The value that specifies the tension of the curve.</param>
		public void AddCurve(PointF[] points, int offset, int numberOfSegments, float tension) {
			CurveHelper.AddCurve(path, CurveHelper.FromCurveParams(points, offset, numberOfSegments), tension);
		}

		/// <summary>
		/// Adds an ellipse to the current path.
		/// </summary>
		public void AddEllipse(RectangleF rect) {
			path.AddOval(rect.ToSkia());
		}

		/// <summary>
		/// Adds a line segment to the current path.
		/// </summary>
		public void AddLine(PointF pt1, PointF pt2) {
			// Each call starts its own figure, so consecutive AddLine calls never join into one
			// polyline.
			path.MoveTo(pt1.X, pt1.Y);
			path.LineTo(pt2.X, pt2.Y);
		}

		/// <summary>
		/// Adds a series of connected line segments to the current path.
		/// </summary>
		public void AddLines(PointF[] points) {
			// Fewer than two points cannot form a segment, so nothing is added, not even a MoveTo.
			if (points.Length < 2)
				return;
			path.MoveTo(points[0].X, points[0].Y);
			for (int i = 1; i < points.Length; i++) {
				path.LineTo(points[i].X, points[i].Y);
			}
		}

		/// <summary>
		/// Adds a series of connected line segments to the current path.
		/// </summary>
		public void AddLines(PointF[] points, bool lineToFirstInsteadOfMoveTo) {
			// IsStrokeClosed (openSmoothFreehandLine == false) 
			// WICHTIG: hier das lineTo am Anfang, weil der Path sonst nicht zum ursprünglichen Endpunkt zeigt
			if (lineToFirstInsteadOfMoveTo)
				path.LineTo(points[0].X, points[0].Y);
			else
				path.MoveTo(points[0].X, points[0].Y);
			// A single point adds only the LineTo or MoveTo above; an empty array throws on
			// points[0] since there is no length check here.
			for (int i = 1; i < points.Length; i++)
				path.LineTo(points[i].X, points[i].Y);
		}

		/// <summary>
		/// Adds the specified GraphicsPath object to this path.
		/// </summary>
		public void AddPath(IGraphicsPath addingPath, bool connect) {
			var skPath = addingPath as SkiaGraphicsPath;
			if (skPath == null)
				throw new ArgumentException(nameof(addingPath));
			// Extend joins the added path's first point to this path's current point; Append keeps
			// it as separate figures.
			var addMode = connect
				? SKPathAddMode.Extend
				: SKPathAddMode.Append;
			path.AddPath(skPath.path, addMode);
		}

		/// <summary>
		/// Adds a pie to the current path.
		/// </summary>
		public void AddPie(RectangleF rect, float startAngle, float sweepAngle) {
			var pie = PieHelper.GetPieAsPath(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
			path.AddPath(pie);
		}

		/// <summary>
		/// Adds a polygon to the current path.
		/// </summary>
		public void AddPolygon(PointF[] points) {
			path.AddPoly(points.ToSkia(), close: true);
		}

		/// <summary>
		/// Adds a rectangle to the current path.
		/// </summary>
		public void AddRectangle(RectangleF rect) {
			path.AddRect(rect.ToSkia());
		}

		/// <summary>
		/// Adds the outline of a string to this path.
		/// </summary>
		public void AddString(string s, FontFamily family, int style, float emSize, RectangleF layoutRect, StringFormat format) {
			// The anchor is computed from the unwrapped layout rectangle before wrapping changes
			// the line count.
			var origin = SkiaGraphics.GetAnchor(layoutRect, format);

			// Insert wordwraps into the string
			using (var font = new Font(family, emSize, (FontStyle)style, GraphicsUnit.Pixel)) // See comment about GraphicsUnit.Pixel
				s = SkiaGraphics.InsertWordWraps(s, format, layoutRect.Width, font);

			// The wrapped text is laid out from the anchor point, so line breaks come only from
			// the inserted wraps.
			AddString(s, family, style, emSize, origin, format);
		}

		/// <summary>
		/// Adds the outline of a string to this path.
		/// </summary>
		public void AddString(string s, FontFamily family, int style, float emSize, PointF origin, StringFormat format) {
			// See comment in SkiaGraphics.FillPath() about GraphicsUnit.Pixel
			var ltFont = new Font(family, emSize, (FontStyle)style, GraphicsUnit.Pixel);
			var skFont = ltFont.ToSkia();
			// Line spacing is the vertical step between lines; e.g. spacing 12 places line 2 at
			// origin.Y + 24.
			var height = ltFont.GetMetrics(SkiaFactory.Default).LineSpacing;

			// Split the text into its lines with the SkiaGraphics.PerLineAction delegate
			// because there is alo a delegate action required which must be executed once
			SkiaGraphics.TextSplitter(s, delegate (int lineCnt) { // Once per text: Calc the vertical offset
				// Runs once before the per-line delegate, shifting the shared origin by the
				// vertical alignment for the whole block.
				origin.Y += SkiaGraphics.GetVerticalAlignOffset(format, height, lineCnt);
			}, delegate (string text, int i) {         // Once per text line: Calc the horizontal offset and calc the path
				var p1 = origin;
				p1 = new PointF(p1.X, p1.Y + i * height);
				// The horizontal scale is set per line on the shared font, so each line's path
				// uses its own factor.
				skFont.ScaleX = SkiaGraphics.GetFactorToReferenceGraphics(text, ltFont, skFont, format);
				(float left, float baseY) = SkiaGraphics.CalcPosAndExtension(text, p1.X, p1.Y, format, skFont);
				using (var skTextPath = skFont.GetTextPathShaped(text, left, baseY))
					path.AddPath(skTextPath);
			});
			skFont.Dispose();
			ltFont.Dispose();
		}

		/// <summary>
		/// Creates an identical copy of this System.Drawing.Drawing2D.GraphicsPath.
		/// </summary>
		public object Clone() {
			var newPath = new SKPath(path);
			// Fill type is copied explicitly so the clone fills the same way as the source.
			newPath.FillType = path.FillType;
			return new SkiaGraphicsPath(newPath);
		}

		/// <summary>
		/// Closes the current figure by appending a line segment connecting the current point with the start point of the current figure. Begins a new figure.
		/// </summary>
		public void CloseFigure() {
			path.Close();
		}

		/// <summary>
		/// Releases all resources used by this <see cref="SkiaGraphicsPath"/>.
		/// </summary>
		public void Dispose() {
			this.path.Dispose();
		}

		/// <summary>
		/// The arguments are not used; the bounds are those of the stored points, without any pen
		/// width.
		/// </summary>
		public RectangleF GetBounds(PathBoundsArgs pathBoundsArgs) {
			return path.Bounds.FromSkia();
		}

		/// <summary>
		/// Indicates whether the specified point is contained within this <see cref="IGraphicsPath"/> element.
		/// </summary>
		public bool IsVisible(PointF pt, IGraphics graphics) {
			// The point is tested against the filled interior using the current fill type; the
			// graphics argument does not take part.
			bool contains = path.Contains(pt.X, pt.Y);
			return contains;
		}

		/// <summary>
		/// Removes all the points and types from this path and sets the fill mode to the default value (<see cref="FillMode.Winding"/>).
		/// </summary>
		public void Reset() {
			path.Reset();
		}

		/// <summary>
		/// Starts a new figure without closing the current figure. All subsequent points added to the path are added to this new figure.
		/// </summary>
		/// <param name="moveTo">Setzt den Startpunkt/MoveTo der neuen Figur.</param>
		public void StartFigure(PointF moveTo) {
			// A MoveTo right after another MoveTo replaces the start point, so repeated calls open
			// only one new figure.
			path.MoveTo(moveTo.X, moveTo.Y);
		}

		/// <summary>
		/// Starts a new figure without closing the current figure. All subsequent points added to the path are added to this new figure.
		/// </summary>
		public void StartFigure() {
		}

		public void Transform(Matrix matrix) {
			path.Transform(matrix.ToSkia());
		}

		/// <summary>
		/// The pen outline replaces the path in place; the previous path is not disposed here and
		/// the fill type is not carried over.
		/// </summary>
		public void Widen(WidenArgs widenArgs) {
			_widenArgs = widenArgs;
			var wideningPath = new SKPath();
			using (var paint = widenArgs.Pen.ToSkia().PenOnly()) {
				// The paint is used only to compute the stroked outline and is released right
				// after.
				paint.GetFillPath(path, wideningPath);
			}
			this.path = wideningPath;
		}

		/// <summary>
		/// Skia paths have no subpath markers; there is nothing to clear.
		/// </summary>
		public void ClearMarkers() {
		}

		/// <summary>
		/// Skia paths have no subpath markers; there is nothing to set.
		/// </summary>
		public void SetMarkers() {
		}

		/// <summary>
		/// Closes every open figure of the path, as CloseFigure does for the last one.
		/// </summary>
		public void CloseAllFigures() {
			var closed = new SKPath { FillType = path.FillType };
			bool open = false;
			using (var it = path.CreateRawIterator()) {
				var pts = new SKPoint[4];
				SKPathVerb verb;
				while ((verb = it.Next(pts)) != SKPathVerb.Done) {
					switch (verb) {
						case SKPathVerb.Move:
							if (open)
								closed.Close();
							closed.MoveTo(pts[0]);
							open = true;
							break;
						case SKPathVerb.Line:
							closed.LineTo(pts[1]);
							break;
						case SKPathVerb.Quad:
							closed.QuadTo(pts[1], pts[2]);
							break;
						case SKPathVerb.Conic:
							closed.ConicTo(pts[1], pts[2], it.ConicWeight());
							break;
						case SKPathVerb.Cubic:
							closed.CubicTo(pts[1], pts[2], pts[3]);
							break;
						case SKPathVerb.Close:
							closed.Close();
							open = false;
							break;
					}
				}
			}
			if (open)
				closed.Close();
			this.path = closed;
		}

		/// <summary>
		/// Transforms the path by the matrix (if any) and replaces every curve by line segments.
		/// </summary>
		public void Flatten(FlattenArgs flattenArgs) {
			if (flattenArgs?.Matrix != null)
				path.Transform(flattenArgs.Matrix.ToSkia());
			this.path = FlattenPath(path, flattenArgs?.Flatness ?? 0.25f);
		}

		public PointF GetLastPoint() {
			return path.LastPoint.FromSkia();
		}

		/// <summary>
		/// Tests the point against the outline the pen would stroke.
		/// </summary>
		public bool IsOutlineVisible(PointF pt, Pen pen, IGraphics graphics) {
			using (var paint = pen.ToSkia().PenOnly())
			using (var outline = new SKPath()) {
				paint.GetFillPath(path, outline);
				outline.FillType = SKPathFillType.Winding;
				return outline.Contains(pt.X, pt.Y);
			}
		}

		/// <summary>
		/// Reverses the order of the points of the path.
		/// </summary>
		public void Reverse() {
			var reversed = new SKPath { FillType = path.FillType };
			reversed.AddPathReverse(path);
			this.path = reversed;
		}

		/// <summary>
		/// Maps the source rectangle onto the destination points (three points: parallelogram,
		/// four points: quadrilateral) and warps the flattened path with that mapping.
		/// </summary>
		public void Warp(WarpArgs warpArgs) {
			if (warpArgs.Matrix != null)
				path.Transform(warpArgs.Matrix.ToSkia());
			var flat = FlattenPath(path, warpArgs.Flatness);
			var src = warpArgs.SourceRect;
			var dst = warpArgs.DestinationPoints;
			if (dst == null || dst.Length < 3 || src.Width == 0 || src.Height == 0) {
				this.path = flat;
				return;
			}
			PointF p0 = dst[0], p1 = dst[1], p2 = dst[2];
			PointF p3 = dst.Length > 3 ? dst[3] : new PointF(p1.X + p2.X - p0.X, p1.Y + p2.Y - p0.Y);
			bool bilinear = warpArgs.WarpMode == WarpMode.Bilinear;
			SKMatrix persp = bilinear ? SKMatrix.Identity : PerspectiveFromUnitSquare(p0, p1, p2, p3);

			Func<SKPoint, SKPoint> map = p => {
				float u = (p.X - src.X) / src.Width;
				float v = (p.Y - src.Y) / src.Height;
				if (bilinear) {
					float x = (1 - u) * (1 - v) * p0.X + u * (1 - v) * p1.X + (1 - u) * v * p2.X + u * v * p3.X;
					float y = (1 - u) * (1 - v) * p0.Y + u * (1 - v) * p1.Y + (1 - u) * v * p2.Y + u * v * p3.Y;
					return new SKPoint(x, y);
				}
				return persp.MapPoint(u, v);
			};

			var warped = new SKPath { FillType = path.FillType };
			using (var it = flat.CreateRawIterator()) {
				var pts = new SKPoint[4];
				SKPathVerb verb;
				while ((verb = it.Next(pts)) != SKPathVerb.Done) {
					switch (verb) {
						case SKPathVerb.Move:
							warped.MoveTo(map(pts[0]));
							break;
						case SKPathVerb.Line:
							warped.LineTo(map(pts[1]));
							break;
						case SKPathVerb.Close:
							warped.Close();
							break;
					}
				}
			}
			flat.Dispose();
			this.path = warped;
		}

		/// <summary>
		/// Replaces the path by the outline of its area under winding fill.
		/// </summary>
		public void WindingModeOutline() {
			var source = new SKPath(path) { FillType = SKPathFillType.Winding };
			var outline = source.Simplify();
			source.Dispose();
			if (outline != null)
				this.path = outline;
		}

		/// <summary>
		/// A copy of the path with every curve replaced by line segments; the number of segments of
		/// a curve follows its length and the flatness (the allowed deviation).
		/// </summary>
		private static SKPath FlattenPath(SKPath source, float flatness) {
			if (flatness <= 0)
				flatness = 0.25f;
			var flat = new SKPath { FillType = source.FillType };
			using (var it = source.CreateIterator(false)) {
				var pts = new SKPoint[4];
				SKPathVerb verb;
				while ((verb = it.Next(pts)) != SKPathVerb.Done) {
					switch (verb) {
						case SKPathVerb.Move:
							flat.MoveTo(pts[0]);
							break;
						case SKPathVerb.Line:
							flat.LineTo(pts[1]);
							break;
						case SKPathVerb.Close:
							flat.Close();
							break;
						default: {
							var segment = new SKPath();
							segment.MoveTo(pts[0]);
							if (verb == SKPathVerb.Quad)
								segment.QuadTo(pts[1], pts[2]);
							else if (verb == SKPathVerb.Conic)
								segment.ConicTo(pts[1], pts[2], it.ConicWeight());
							else
								segment.CubicTo(pts[1], pts[2], pts[3]);
							using (var measure = new SKPathMeasure(segment, false)) {
								float length = measure.Length;
								int n = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(length / flatness)));
								for (int i = 1; i <= n; i++) {
									if (measure.GetPosition(length * i / n, out var p))
										flat.LineTo(p);
								}
							}
							segment.Dispose();
							break;
						}
					}
				}
			}
			return flat;
		}

		/// <summary>
		/// The projective mapping of the unit square onto the quadrilateral q0 (0,0), q1 (1,0),
		/// q2 (0,1), q3 (1,1).
		/// </summary>
		private static SKMatrix PerspectiveFromUnitSquare(PointF q0, PointF q1, PointF q2, PointF q3) {
			// Corners in the usual order (0,0), (1,0), (1,1), (0,1).
			float x0 = q0.X, y0 = q0.Y, x1 = q1.X, y1 = q1.Y, x2 = q3.X, y2 = q3.Y, x3 = q2.X, y3 = q2.Y;
			float sx = x0 - x1 + x2 - x3;
			float sy = y0 - y1 + y2 - y3;
			float a, b, c, d, e, f, g, h;
			if (sx == 0 && sy == 0) {
				a = x1 - x0; b = x2 - x1; c = x0;
				d = y1 - y0; e = y2 - y1; f = y0;
				g = 0; h = 0;
			} else {
				float dx1 = x1 - x2, dx2 = x3 - x2, dy1 = y1 - y2, dy2 = y3 - y2;
				float den = dx1 * dy2 - dx2 * dy1;
				g = (sx * dy2 - dx2 * sy) / den;
				h = (dx1 * sy - sx * dy1) / den;
				a = x1 - x0 + g * x1; b = x3 - x0 + h * x3; c = x0;
				d = y1 - y0 + g * y1; e = y3 - y0 + h * y3; f = y0;
			}
			return new SKMatrix(a, b, c, d, e, f, g, h, 1);
		}
	}
}
