/*
 * Adds integer Rectangle and Point overloads for combining, hit-testing and translating regions,
 * and defines a horizontal or vertical Orientation.
 */
using System;

namespace BriveVik.Drawing
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1
	}

	public interface IIntegerRegion : IRegion, IDisposable, ICloneable
	{
		void Combine(Rectangle rect, Drawing2D.CombineMode combineMode);
		bool IsVisible(Point point, IGraphics g);
		bool IsVisible(Rectangle rect, IGraphics g);
		void Translate(int dx, int dy);
	}
}
