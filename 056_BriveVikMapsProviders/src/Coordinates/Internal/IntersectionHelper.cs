/*
 * Checks whether two point arrays touch by wrapping each in a polygon.
 */
using BriveVik.Geometry;
using VectorDrawing = BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Coordinates.Internal
{
	public static class IntersectionHelper
	{
		public static bool Intersects(VectorDrawing.PointF[] poly1, VectorDrawing.PointF[] poly2)
		{
			using var poly11 = new PolygonF(poly1);
			using var poly21 = new PolygonF(poly2);
			// Touches is asked of a PolyPolygonF that wraps the second polygon.
			using var poly2Poly = new PolyPolygonF(poly21);
			return poly2Poly.Touches(poly11);
		}
	}
}
