/*
 * Gives access by unsigned index to elements. It offers an overall validity check plus each
 * element's visibility, bounds, shape, key and simple name.
 */
using BriveVik.Drawing;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	public interface IVirtualElementAccess
	{
		bool InternalIsValid();
		bool IsVisible(uint n);
		RectangleF GetBounds(uint n);
		PolyPolygonF GetShape(uint n);
		object IndexToKey(uint n);
		string GetSimpleName(uint n);
	}
}
