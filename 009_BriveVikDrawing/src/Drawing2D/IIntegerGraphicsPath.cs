/*
 * Adds integer Point and Rectangle overloads to IGraphicsPath, so callers with whole-pixel
 * geometry need not convert to PointF or RectangleF first; all float members stay available
 * through the base interface.
 */
using System;

namespace BriveVik.Drawing.Drawing2D
{
	public interface IIntegerGraphicsPath: IGraphicsPath, IDisposable, ICloneable
	{
		void AddArc(Rectangle rect, float startAngle, float sweepAngle);
		void AddBezier(Point pt1, Point pt2, Point pt3, Point pt4);
		/// <summary>
		/// Unlike the float AddBeziers, this overload takes params, so points can be passed one by
		/// one, and it has no line-first flag.
		/// </summary>
		void AddBeziers(params Point[] points);
		void AddClosedCurve(Point[] points, float tension);
		void AddCurve(Point[] points, int offset, int numberOfSegments, float tension);
		void AddEllipse(Rectangle rect);
		void AddLine(Point pt1, Point pt2);
		void AddLines(Point[] points);
		void AddPie(Rectangle rect, float startAngle, float sweepAngle);
		void AddPolygon(Point[] points);
		void AddRectangle(Rectangle rect);
		void AddString(string s, FontFamily family, int style, float emSize, Point origin, StringFormat format);
		void AddString(string s, FontFamily family, int style, float emSize, Rectangle layoutRect, StringFormat format);
		bool IsOutlineVisible(Point pt, Pen pen, IGraphics graphics);
		bool IsVisible(Point pt, IGraphics graphics);
	}
}
