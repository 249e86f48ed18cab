/*
 * Null-tolerant containment and touch tests for masks and polypolygons. A null or infinite mask,
 * or a null polypolygon, counts as covering everything, so these tests return true and callers
 * need no separate no-mask case.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry;

namespace BriveVik.Maps.Providers.Masks
{
	public static class MaskGeometryOps
	{
		public static bool Contains(IMask m, PointF pt)
		{
			if (m == null || m.IsInfinite)
			{
				return true;
			}
			return m.Mask.Contains(pt);
		}

		public static bool Contains(BriveVik.Geometry.PolyPolygonF p, PointF pt)
		{
			if (p == null)
			{
				return true;
			}
			return p.Contains(pt);
		}

		/// <summary>
		/// A null polygon yields an all-true array of the same length as pts. Otherwise the
		/// polygon's result must have exactly one entry per input point, or an exception is thrown.
		/// </summary>
		public static bool[] Contains(BriveVik.Geometry.PolyPolygonF p, PointF[] pts)
		{
			if (p == null)
			{
				var result = new bool[pts.Length];
				for (int i = 0; i < pts.Length; ++i)
				{
					result[i] = true;
				}
				return result;
			}
			var ret = p.Contains(pts);
			if (ret.Length != pts.Length)
			{
				throw new Exception("6503760437");
			}
			return ret;
		}

		public static bool Touches(IMask m, BriveVik.Geometry.PolyPolygonF q)
		{
			// A null q also counts as touching, so only two real shapes are actually tested.
			if (m == null || m.IsInfinite || q == null)
			{
				return true;
			}
			return GeometricFuncs.Touches(m.Mask, q);
		}

		public static bool Touches(
			BriveVik.Geometry.PolyPolygonF p,
			BriveVik.Geometry.PolyPolygonF q)
		{
			if (p == null || q == null)
			{
				return true;
			}
			return GeometricFuncs.Touches(p, q);
		}

		public static BriveVik.Geometry.PolyPolygonF ToPolyPolygon(this IMask m)
		{
			if (m == null)
			{
				return null;
			}
			return m.Mask;
		}

		public static BriveVik.Geometry.PolyPolygonF ToPolyPolygon(BriveVik.Geometry.PolyPolygonF p)
		{
			return p;
		}
	}
}
