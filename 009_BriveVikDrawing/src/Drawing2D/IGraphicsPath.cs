/*
 * Describes a float-coordinate path that arcs, curves, lines, shapes and text are added to, and
 * that can then be transformed, flattened, widened or warped and hit-tested. Added shapes build up
 * in PathPoints and PathTypes, and FillMode decides how overlapping figures are filled. Each path
 * exposes an IDrawingFactory and is IDisposable, so the caller must dispose it.
 */
using System;

namespace BriveVik.Drawing.Drawing2D
{
	public interface IGraphicsPath : IDisposable, ICloneable
	{
		void AddArc(RectangleF rect, float startAngle, float sweepAngle);
		void AddBezier(PointF pt1, PointF pt2, PointF pt3, PointF pt4);
		void AddBeziers(PointF[] points);
		void AddBeziers(PointF[] points, bool lineFirstInsteadOfMove);
		void AddClosedCurve(PointF[] points, float tension);
		void AddCurve(PointF[] points, int offset, int numberOfSegments, float tension);
		void AddEllipse(RectangleF rect);
		void AddLine(PointF pt1, PointF pt2);
		void AddLines(PointF[] points);
		void AddLines(PointF[] points, bool lineToFirstInsteadOfMoveTo);
		void AddPath(IGraphicsPath addingPath, bool connect);
		void AddPie(RectangleF rect, float startAngle, float sweepAngle);
		void AddPolygon(PointF[] points);
		void AddRectangle(RectangleF rect);		
		void AddString(
			string s, 
			FontFamily family, 
			int style, //System.Drawing.FontStyle
			float emSize, 
			RectangleF layoutRect, 
			StringFormat format);
			void AddString(string s, FontFamily family, int style, float emSize, PointF origin, StringFormat format);
		void ClearMarkers();
		void CloseAllFigures();
		void CloseFigure();
		void Flatten(FlattenArgs flattenArgs);
		RectangleF GetBounds(PathBoundsArgs pathBoundsArgs);		
		PointF GetLastPoint();
		/// <summary>
		/// Both hit tests take an IGraphics, so the graphics context they are given takes part in
		/// the result.
		/// </summary>
		bool IsOutlineVisible(PointF pt, Pen pen, IGraphics graphics);
		bool IsVisible(PointF pt, IGraphics graphics);
		void Reset();
		void Reverse();
		void SetMarkers();
		void StartFigure(PointF moveTo);
		void StartFigure();
		void Transform(Matrix matrix);
		void Warp(WarpArgs warpArgs);
		void Widen(WidenArgs widenArgs);
		void WindingModeOutline();

		FillMode FillMode { get; set; }
		PathData PathData {get;}
		PointF[] PathPoints {get;}
		byte[] PathTypes { get;}
		int PointCount {get;}
		IDrawingFactory DrawingFactory { get; }
	}
}
