using BriveVik.Drawing;
using BriveVik.Projection;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Provides static methods to simplify usage and implementation of the <see cref="IGeoProjectionSupport"/> interface.
	/// </summary>
	public static class GeoProjectionSupportHelper
	{
		/// <summary>
		/// Determines whether the specified current projection can be transformed into the specified new spatial reference (projection and datum).
		/// </summary>
		/// <param name="srCurrent">The current projection.</param>
		/// <param name="srNew">The new spatial reference.</param>
		/// <param name="currentBounds">The current bounds of the object.</param>
		/// <returns><c>true</c> if current projection can be transformed into the specified new spatial reference; otherwise, <c>false</c>.</returns>
		public static bool CanProjectTo(SpatialReference srCurrent, SpatialReference srNew, RectangleF currentBounds)
		{
			// Without both references there is nothing to compare, so this returns false instead
			// of throwing.
			if (srCurrent == null || srNew == null)
				return false;
			// An identical projection is always reachable, so the bounds check is skipped.
			if (ProjectionComparer.Instance.Equals(srCurrent, srNew))
				return true;

			// we use the current bounds - but transform it into a non-projected coordinate system (LatLonWGS84), so we have a metric for the "size" of the bounds.
			// we will try to project it then, to determine if any projection has problems to transform such a big area.
			var metricRectF = ProjectionCache.Instance.Get(srCurrent, SpatialReference.LatLonWGS84).TransformBounds(currentBounds);

			// Both projections must be valid for the same lat/lon extent. An area too large for
			// either projection rules out the transform.
			var forCurrent = srCurrent.IsProjectionValidFor(metricRectF);
			var forNew = srNew.IsProjectionValidFor(metricRectF);
			return forCurrent && forNew;
		}

		/// <summary>
		/// Gets the possible spatial references for the specified map object.
		/// </summary>
		/// <param name="current">The current spatial reference..</param>
		/// <param name="currentBounds">The current bounds of the object to transform (in to <paramref name="current"/> projection).</param>
		/// <returns></returns>
		public static IEnumerable<SpatialReference> GetAvailableSpatialReferences(SpatialReference current, RectangleF currentBounds)
		{
			// The predefined references are checked lazily, one per iteration, so each enumeration
			// repeats every CanProjectTo check. A null current reference yields nothing.
			foreach (var sp in SpatialReference.PredefinedSpatialReferences)
			{
				if (CanProjectTo(current, sp, currentBounds))
					yield return sp;
			}
		}
	}
}
