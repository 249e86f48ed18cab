/*
 * Describes a disposable, cloneable area that regions, rectangles and paths are merged into by
 * CombineMode. It can be moved by Translate or a Matrix and tested for emptiness, infinity,
 * equality and point or rectangle visibility. Most of these queries take an IGraphics, and they
 * are computed against that context.
 */
using System;

namespace BriveVik.Drawing
{
	public interface IRegion:IDisposable, ICloneable
	{
		void Combine(IRegion region, Drawing2D.CombineMode combineMode);
		void Combine(RectangleF rectf, Drawing2D.CombineMode combineMode);
		void Combine(Drawing2D.IGraphicsPath path, Drawing2D.CombineMode combineMode);
		bool Equals(IRegion region, IGraphics g);
		RectangleF GetBounds(IGraphics g);
		Drawing2D.RegionData GetRegionData();
		RectangleF[] GetRegionScans(Drawing2D.Matrix matrix);
		bool IsEmpty(IGraphics g);
		bool IsInfinite(IGraphics g);
		bool IsVisible(PointF point, IGraphics g);
		bool IsVisible(RectangleF rect, IGraphics g);
		void MakeEmpty();
		void MakeInfinite();
		void Transform(Drawing2D.Matrix matrix);
		void Translate(float dx, float dy);
	}
}
