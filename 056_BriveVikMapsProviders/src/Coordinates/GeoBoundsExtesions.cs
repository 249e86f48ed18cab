using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers.Internal;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.Coordinates
{
	/// <summary>
	/// Erweiterungsmethoden für das Arbeiten mit Koordinaten in geografischer Projektion.
	/// </summary>
	public static class GeoBoundsExtesions
	{
		public static bool IsNormalized(this IGeoBounds bounds)
		{
			// Measured in the native reference. A negative width or height means not normalized.
			var frt = bounds.ToRectangle(bounds.GetNativeSpatialReference());

			return frt.Width >= 0 && frt.Height >= 0;
		}

		/// <summary>
		/// Shared by Intersect and Union. other is converted into the native reference of bounds,
		/// and the result keeps the cached type of bounds.
		/// </summary>
		private static IGeoBounds Intersect(this IGeoBounds bounds, IGeoBounds other, Func<RectangleF, RectangleF, RectangleF> rop)
		{
			var nativeProj = bounds.GetNativeSpatialReference();

            var frt1 = bounds.ToRectangle(nativeProj);
			var frt2 = other.ToRectangle(nativeProj);
			
			var frt3 = rop(frt1, frt2);

			if (bounds is GeoBoundsWithCache)
			{
				return new GeoBoundsWithCache(frt3, nativeProj);
			}
			else
			{
				return new GeoBounds(frt3, nativeProj);
			}
		}


		public static IGeoBounds Intersect(this IGeoBounds bounds, IGeoBounds other)
		{
			// Only bounds is asserted. other is not checked.
			TraceHelper.Assert(bounds.IsNormalized());
			return Intersect(bounds, other, RectangleF.Intersect);
		}


		public static IGeoBounds Intersect(this IGeoBounds bounds, RectangleF other)
		{
			
			TraceHelper.Assert(bounds.IsNormalized());

			var gb2 = new GeoBounds(other, bounds.GetNativeSpatialReference());
			return Intersect(bounds, gb2, RectangleF.Intersect);
		}

		public static bool Contains(this IGeoBounds bounds, IGeoBounds other)
		{
			TraceHelper.Assert(bounds.IsNormalized());
			TraceHelper.Assert(other.IsNormalized());

			// Um sicherzustellen, dass die Überprüfung separat vom konkreten Koordinatensystem erfolgt
			// wird dies in WGS84-Koordinaten überprüft.
			var frt1 = bounds.ToRectangle(SpatialReference.LatLonWGS84);
			var frt2 = other.ToRectangle(SpatialReference.LatLonWGS84);

			return frt1.Contains(frt2);
		}

		private static bool MustCheckEquivalentLatLonPoints(RectangleF frtLatLon)
		{
			// Only a rectangle reaching past ±180 needs shifted copies of the point.
			return frtLatLon.Left < -180 || frtLatLon.Right > 180;
		}

		private static IEnumerable<PointF> GetEquivalentLatLonPoints(PointF pt)
		{
			yield return pt;
			// Tries the point and its copies one full turn away. For a rectangle from -200 to
			// -160, a point at 170 matches through its copy at -190.
			yield return new PointF(pt.X - 360, pt.Y);
			yield return new PointF(pt.X + 360, pt.Y);
		}

		/// <summary>
		/// Überprüft, ob der Koordinate im RF enthalten ist.
		/// </summary>
		public static bool Contains(this IGeoBounds bounds, IGeoCoordinate other)
		{
			TraceHelper.Assert(bounds.IsNormalized());

			// Um sicherzustellen, dass die Überprüfung separat vom konkreten Koordinatensystem erfolgt
			// wird dies in WGS84-Koordinaten überprüft.
			PointF pt = other.ToPoint(SpatialReference.LatLonWGS84);
			RectangleF rt = bounds.ToRectangle(SpatialReference.LatLonWGS84);

			if (!MustCheckEquivalentLatLonPoints(rt))
			{
				return rt.Contains(pt);
			}

			// Single-Koordinate projiziert, so dass Längengrade außerhalb 180° bis -180° oder außerhalb 360° bis -360° liegen
			// e.g. bei Australien Koordinaten -180 bis 180 --> -240 bis -180 
			return GetEquivalentLatLonPoints(pt).Any(p => rt.Contains(p));
		}

		/// <summary>
		/// Reuses the shared helper with RectangleF.Union, without any normalization assert.
		/// </summary>
		public static IGeoBounds Union(this IGeoBounds bounds, IGeoBounds other)
		{
			return Intersect(bounds, other, RectangleF.Union);
		}

		public static IGeoBounds Scale(this IGeoBounds bounds, float factor)
		{
			var frt = bounds.ToRectangle(bounds.GetNativeSpatialReference());
			RectangleFExtensions.Scale(frt, factor, factor);

			if (bounds is GeoBoundsWithCache)
			{
				return new GeoBoundsWithCache(frt, bounds.GetNativeSpatialReference());
			}
			else
			{
				return new GeoBounds(frt, bounds.GetNativeSpatialReference());
			}
		}

		/// <summary>
		/// Berechnet den Anteil der Schnittfläche beider Bereiche an der Fläche von bounds
		/// (in WGS84-Koordinaten).
		/// </summary>
		public static float CommonAreaRate(
			this IGeoBounds bounds,
			IGeoBounds other)
		{
			var frt1 = bounds.ToRectangle(SpatialReference.LatLonWGS84);
			var frt2 = other.ToRectangle(SpatialReference.LatLonWGS84);
			var frtIntersect = RectangleF.Intersect(frt1, frt2);
			// The share is relative to the area of bounds. A 10×10 bounds overlapping another by
			// 5×10 gives 0.5, and 1 means bounds lies wholly inside other.
			var result = RectangleFExtensions.GetArea(frtIntersect) / RectangleFExtensions.GetArea(frt1);
			return result;
		}
	}
}
