/*
 * Converts OGR geometries into the drawing types used for rendering: a representative point,
 * bounds, a filled PolyPolygonF optionally buffered by a visual extent, an outline, and a flat
 * list of vertices. Every method that takes a geometry returns an empty result for null instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.OGRWrapper.Geometries;

namespace BriveVik.Maps.Providers.SHP.Internal
{
	public static class GeometryHelper
	{
		public static PointF GetRepresentativePoint(BriveVik.OGRWrapper.Geometries.Geometry? geometrie)
		{
			if (geometrie == null)
				return PointF.Empty;
			return geometrie.GetInnerPoint();
		}
		public static RectangleF GetBounds(BriveVik.OGRWrapper.Geometries.Geometry? geometrie)
		{
			if (geometrie != null)
				return geometrie.GetBoundingBox();
			return RectangleF.Empty;
		}
		/// <summary>
		/// A buffer of 0 returns pp itself, not a copy. Otherwise each non-empty ring becomes a new
		/// buffered PolygonF, single-point rings use the point constructor with 24, and empty rings
		/// are dropped.
		/// </summary>
		public static PolyPolygonF GetWithBuffer(PolyPolygonF pp, float fBuffer)
		{
			if (fBuffer == 0)
				return pp;
			PolyPolygonF result = new PolyPolygonF();
			for (int i = 0; i < pp.PolygonCount; i++)
			{
				PointF[] pts = pp.GetPolygon(i).Points;
				if (pts.Length == 0)
					continue;
				PolygonF pf;
				if (pts.Length == 1)
					pf = new PolygonF(pts[0], fBuffer, 24);
				else
					pf = new PolygonF(pts, fBuffer);
				result.Add(pf);
			}
			return result;
		}
		public static PolyPolygonF GetShape(BriveVik.OGRWrapper.Geometries.Geometry? geometrie, SizeF visualExtent)
		{
			if (geometrie == null)
				return new PolyPolygonF();
			// The buffer is the larger side of the extent, e.g. 3×5 gives 5; a zero or negative
			// extent leaves the shape unbuffered.
			float fBuffer = Math.Max(visualExtent.Width, visualExtent.Height);
			PolyPolygonF ppf = geometrie.ToPolyPolygonF();
			if (ppf != null && fBuffer > 0)
				ppf = GetWithBuffer(ppf, fBuffer);
			if (ppf != null)
				return ppf;
			return new PolyPolygonF();
		}
		public static PolyPolylineF GetOutline(BriveVik.OGRWrapper.Geometries.Geometry? geometrie)
		{
			if (geometrie == null)
				return new PolyPolylineF();
			return geometrie.ToPolyPolylineF();
		}
		public static IEnumerable<PointF> GetTotalPoints(this BriveVik.OGRWrapper.Geometries.Geometry? geometrie)
		{
			// ToArray walks the whole tree at once, so the result is a snapshot; nested geometries
			// recurse through this method.
			return GetTotalPointsIntl(geometrie).ToArray();
		}
		/// <summary>
		/// Flattens in order: collections and polygon rings recurse, line strings and rings yield
		/// their point arrays, and points yield one PointF. Any other geometry type yields nothing.
		/// </summary>
		private static IEnumerable<PointF> GetTotalPointsIntl(BriveVik.OGRWrapper.Geometries.Geometry? geometrie)
		{
			if (geometrie == null)
				yield break;
			else if (geometrie is GeometryCollection)
			{
				GeometryCollection gCol = (GeometryCollection)geometrie;
				PolyPolygonF result = new PolyPolygonF();
				foreach (BriveVik.OGRWrapper.Geometries.Geometry g in gCol.Geometries)
				{
					foreach (PointF p in GetTotalPoints(g))
					{
						yield return p;
					}
				}
			}
			else if (geometrie is LinearRing)
			{
				LinearRing lr = (LinearRing)geometrie;
				foreach (PointF p in lr.PointArray)
				{
					yield return p;
				}
			}
			else if (geometrie is Polygon)
			{
				Polygon poly = (Polygon)geometrie;
				foreach (LinearRing lr in poly.Rings)
				{
					foreach (PointF p in GetTotalPoints(lr))
					{
						yield return p;
					}
				}
			}
			else if (geometrie is LineString)
			{
				LineString ls = (LineString)geometrie;
				foreach (PointF p in ls.PointArray)
				{
					yield return p;
				}
			}
			else if (geometrie is BriveVik.OGRWrapper.Geometries.Point)
			{
				BriveVik.OGRWrapper.Geometries.Point p = (BriveVik.OGRWrapper.Geometries.Point)geometrie;
				PointF pt = new PointF(p.X, p.Y);
				yield return pt;
			}
		}
	}
}
