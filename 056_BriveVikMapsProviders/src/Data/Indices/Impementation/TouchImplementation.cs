/*
 * Finds, for one spatial element, the indices of elements in an ISpatialQuerySource that touch it.
 * GetTouching requires that the element and the source either both have projection settings or
 * both lack them, takes a non-identity projection from ProjectionCache to move the element into
 * the source's coordinates, and dispatches on the element's geometric dimension. Each dimension
 * path projects or clones the element's geometry, asks the source for candidates by bounding box
 * or by point, and tests each candidate with the Touches overload for its own dimension. The
 * indices that pass are wrapped with the element in a GroupingElement.
 */
using System;
using System.Collections.Generic;
using BriveVik.Data.Common.Indexing;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.Data.Indices.Impementation;

using Projection = BriveVik.Projection.Projection;

class TouchImplementation
{
	/// <summary>
	/// Both branches return a new object, so the caller can dispose the result without touching the
	/// element's own polygon.
	/// </summary>
	static PolyPolygonF? TransformOrClone(PolyPolygonF? polygon, Projection? projection)
	{
		if (polygon == null)
			return null;

		if (projection != null)
		{
			return polygon.Transform(projection);
		}

		return (PolyPolygonF)polygon.Clone();
	}

	/// <summary>
	/// The element's polygon and its projected copy are disposed separately; only the copy is
	/// passed to the source query.
	/// </summary>
	GroupingElement? InternalGetAllAreal(ISpatialQuerySource source, ISpatialElement otherElem, Projection? projection)
	{
		if (otherElem.GetGeometricDimension() != GeometricDimension.Areal)
			throw new ArgumentOutOfRangeException(nameof(otherElem));

		var p2 = otherElem.GetPolygon();

		if (p2 == null)
			return null;

		using (p2)
		{
			List<int> objectsTouching = null!;

			using (var p2Transformed = TransformOrClone(p2, projection))
			{
				objectsTouching = InternalGetAll(source, p2Transformed);
			}

			return GroupingElement.Create(otherElem, objectsTouching);
		}
	}

	List<int> InternalGetAll(ISpatialQuerySource source, PolyPolygonF? checkPolygon)
	{
		var result = new List<int>();

		if (checkPolygon == null)
			return result;

		// The bounding-box query only narrows the candidates, and the Touches test below decides
		// which ones match.
		var elems = source.GetObjectsIn(checkPolygon.BoundingBox);

		foreach (var e in elems)
		{
			var dim = e.GetGeometricDimension();

			if (dim == GeometricDimension.Areal)
			{
				if (Touches(checkPolygon, e.GetPolygon))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Linear)
			{
				if (Touches(checkPolygon, e.GetPolyline))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Punctiform)
			{
				if (Touches(checkPolygon, e.GetCoordinate))
					result.Add(e.Index);
			}
			else
			{
				// A candidate of any other dimension aborts the whole query on the polygon and
				// polyline paths.
				throw new NotImplementedException();
			}
		}

		return result;
	}

	/// <summary>
	/// The delegate is invoked here, so each candidate's geometry is created and disposed within a
	/// single test.
	/// </summary>
	static bool Touches(PolyPolygonF polygon1, Func<PolyPolygonF> polygonSource2)
	{
		using var polygon2 = polygonSource2();
		
		if (polygon2 == null)
			return false;

		return polygon1.Touches(polygon2);
	}

	static bool Touches(PolyPolygonF polygon1, Func<PolyPolylineF?> polylineSource2)
	{
		using var polyline2 = polylineSource2();
		if (polyline2 == null)
			return false;

		return polyline2.Touches(polygon1);
	}

	/// <summary>
	/// A point candidate matches when the polygon contains it. An empty point never matches.
	/// </summary>
	static bool Touches(PolyPolygonF polygon1, Func<PointF> pointSource2)
	{
		var coord = pointSource2();
		if (coord.IsEmpty)
			return false;
		return polygon1.Contains(coord);
	}

	/// <summary>
	/// Throws on a null source. Returns null for a null element, when only one side has projection
	/// settings, or when the dimension is not handled.
	/// </summary>
	public GroupingElement? GetTouching(ISpatialQuerySource source, ISpatialElement? checkedObject)
	{

		if (source == null)
			throw new InvalidOperationException();

		if (checkedObject == null)
			return null;

		// Example: an element with settings and a source without them gives true != false, so the
		// result is null because the two coordinate systems can't be related.
		if ((checkedObject.ProjectionSettings == null) != (source.ProjectionSettings == null))
			return null;

		var projection = GetProjectionCheckedToSource(source, checkedObject);

		var checkedObjectDim = checkedObject.GetGeometricDimension();
		if (checkedObjectDim == GeometricDimension.Punctiform)
		{
			return InternalGetAllPunctiform(source, checkedObject, projection);
		}
		else if (checkedObjectDim == GeometricDimension.Linear)
		{
			return InternalGetAllLinear(source, checkedObject, projection);
		}
		else if (checkedObjectDim == GeometricDimension.Areal)
		{
			return InternalGetAllAreal(source, checkedObject, projection);
		}

		return null;

	}

	/// <summary>
	/// Also returns null for an identity projection, so the callers clone the geometry instead of
	/// transforming it.
	/// </summary>
	static Projection? GetProjectionCheckedToSource(ISpatialQuerySource source, ISpatialElement checkedObject)
	{
		if(checkedObject.ProjectionSettings == null || source.ProjectionSettings == null)
			return null;

		var projection = ProjectionCache.Instance.Get(checkedObject.ProjectionSettings, source.ProjectionSettings);
		
		if (projection != null && !projection.IsIdentity)
		{
			return projection;
		}

		return null;
	}

	private static PolyPolylineF? TransformOrClone(PolyPolylineF? polygon, Projection? projection)
	{
		if (polygon == null)
			return null;

		if (projection != null)
		{
			return polygon.Transform(projection);
		}
		
		return (PolyPolylineF)polygon.Clone();
	}

	GroupingElement? InternalGetAllLinear(ISpatialQuerySource source, ISpatialElement otherElem, Projection? projection)
	{
		if (otherElem.GetGeometricDimension() != GeometricDimension.Linear)
			throw new ArgumentOutOfRangeException(nameof(otherElem));

		var p2 = otherElem.GetPolyline();

		if (p2 == null)
			return null;

		using (p2)
		{
			// Alle abgedeckte Objekte aus src dazuzählen

			List<int> objectsTouching = null!;

			using (var p2Transformed = TransformOrClone(p2, projection))
			{
				objectsTouching = InternalGetAll(source, p2Transformed);
			}
			return GroupingElement.Create(otherElem, objectsTouching);
		}
	}

	List<int> InternalGetAll(ISpatialQuerySource source, PolyPolylineF? checkPolyline)
	{
		var result = new List<int>();

		if (checkPolyline == null)
			return result;

		var elems = source.GetObjectsIn(checkPolyline.BoundingBox);

		foreach (var e in elems)
		{
			var dim = e.GetGeometricDimension();

			if (dim == GeometricDimension.Areal)
			{
				if (Touches(checkPolyline, e.GetPolygon))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Linear)
			{
				if (Touches(checkPolyline, e.GetPolyline))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Punctiform)
			{
				if (Touches(checkPolyline, e.GetCoordinate))
					result.Add(e.Index);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		return result;
	}

	static bool Touches(PolyPolylineF polyline1, Func<PolyPolygonF?> polygonSource2)
	{
		using var polygon2 = polygonSource2();
		
		if (polygon2 == null)
			return false;

		return polyline1.Touches(polygon2);
	}

	static bool Touches(PolyPolylineF polyline1, Func<PolyPolylineF?> polylineSource2)
	{
		using var polyline2 = polylineSource2();
		if (polyline2 == null)
			return false;

		return polyline1.Touches(polyline2);
	}

	/// <summary>
	/// The point lies on the polyline when its distance to any part is exactly 0. The |= keeps an
	/// earlier match, and the loop still visits every part. Because the comparison is exact, a
	/// point only counts when the distance computes to exactly zero.
	/// </summary>
	static bool Touches(PolyPolylineF polyline1, Func<PointF> pointSource2)
	{
		var coord = pointSource2();
		if (coord.IsEmpty)
			return false;

		bool result = false;
		foreach (var pl in polyline1.Polylines)
		{
			result |= (((PolygonF)pl).GetDistanceTo(coord) == 0);
		}
		return result;
	}

	/// <summary>
	/// An empty point stays empty, so InternalGetAll returns an empty list for it without querying
	/// the source.
	/// </summary>
	private static PointF Transform(PointF coordinate, Projection? projection)
	{
		if (coordinate.IsEmpty) return PointF.Empty;

		if (projection != null)
		{
			return projection.Transform(coordinate);
		}

		return coordinate;
	}

	GroupingElement? InternalGetAllPunctiform(ISpatialQuerySource source, ISpatialElement otherElem, Projection? projection)
	{
		if (otherElem.GetGeometricDimension() != GeometricDimension.Punctiform)
			throw new ArgumentOutOfRangeException(nameof(otherElem));

		var coord = otherElem.GetCoordinate();
		if (coord.IsEmpty)
			return null;

		// Alle abgedeckte Objekte aus src dazuzählen

		var objectsTouching = new List<int>();

		var coordTransformed = Transform(coord, projection);
		objectsTouching = InternalGetAll(source, coordTransformed);

		return GroupingElement.Create(otherElem, objectsTouching);
	}

	/// <summary>
	/// Candidates come from a point query. Unlike the polygon and polyline paths, candidates of an
	/// unhandled dimension are skipped here without throwing.
	/// </summary>
	List<int> InternalGetAll(ISpatialQuerySource source, PointF checkCoordinate)
	{
		var result = new List<int>();

		if (checkCoordinate.IsEmpty)
			return result;

		var elems = source.GetObjectsAt(checkCoordinate);

		foreach (var e in elems)
		{
			var dim = e.GetGeometricDimension();

			if (dim == GeometricDimension.Areal)
			{
				if (Touches(checkCoordinate, e.GetPolygon))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Linear)
			{
				if (Touches(checkCoordinate, e.GetPolyline))
					result.Add(e.Index);
			}
			else if (dim == GeometricDimension.Punctiform)
			{
				if (Touches(checkCoordinate, e.GetCoordinate))
					result.Add(e.Index);
			}
		}

		return result;
	}

	static bool Touches(PointF coordinate1, Func<PolyPolygonF?> polygonSource2)
	{
		using var polygon2 = polygonSource2();
		if (polygon2 == null)
			return false;

		return polygon2.Contains(coordinate1);
	}

	/// <summary>
	/// Same exact zero-distance rule as for a point checked against a polyline, with the roles
	/// swapped.
	/// </summary>
	static bool Touches(PointF coordinate1, Func<PolyPolylineF?> polylineSource2)
	{
		using var polyline2 = polylineSource2();
		if (polyline2 == null)
			return false;

		bool result = false;
		foreach (var pl in polyline2.Polylines)
		{
			result |= (((PolygonF)pl).GetDistanceTo(coordinate1) == 0);
		}
		return result;
	}

	/// <summary>
	/// Exact coordinate equality is required, and an empty point on either side never matches.
	/// </summary>
	static bool Touches(PointF coordinate1, Func<PointF> pointSource2)
	{
		var coord = pointSource2();
		if (coord.IsEmpty || coordinate1.IsEmpty)
			return false;

		return coord == coordinate1;
	}
}
