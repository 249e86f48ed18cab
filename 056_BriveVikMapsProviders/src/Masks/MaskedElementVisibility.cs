/*
 * Decides whether a masked element is shown from where its midpoint is now and where it originally
 * was. Option flags choose which midpoints count. A point inside the mask counts unless it is
 * PointF.Empty and NeverShowIfEmptyPoint is set. A null or infinite mask shows everything. The
 * single-point overloads all funnel into the polypolygon version, while the array version tests
 * all points at once through MaskGeometryOps.Contains.
 */
using System;

using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks
{
	public static class MaskedElementVisibility
	{
		public static bool IsVisible(IMask mask, PointF currentMidpoint, PointF originalMidpoint)
		{
			return IsVisible(
				mask, currentMidpoint, originalMidpoint, MaskedElementVisibilityOptions.Default);
		}

		/// <summary>
		/// Passes PointF.Empty as the original midpoint, so when NeverShowIfEmptyPoint is set that
		/// point can never make the element visible.
		/// </summary>
		public static bool IsVisible(IMask mask, PointF currentMidpoint)
		{
			return IsVisible(
				mask, currentMidpoint, PointF.Empty, MaskedElementVisibilityOptions.Default);
		}

		public static bool IsVisible(
			IMask mask, 
			PointF currentMidpoint, PointF originalMidpoint, 
			MaskedElementVisibilityOptions visOps)
		{
			if (mask == null || mask.IsInfinite)
			{
				return true;
			}
		
			return IsVisible(mask.Mask, currentMidpoint, originalMidpoint, visOps);
		}

		public static bool IsVisible(
			BriveVik.Geometry.PolyPolygonF mask,
			PointF currentMidpoint, PointF originalMidpoint,
			MaskedElementVisibilityOptions visOps)
		{
			if (mask == null)
			{
				return true;
			}

			// The original midpoint is tried first, and if it fails the current midpoint is still
			// tried. For example, with ShowIfOriginalMidpointVisible, ShowIfCurrentMidpointVisible
			// and NeverShowIfEmptyPoint set, an empty original midpoint inside the mask skips this
			// return. The current check then decides.
			if ((visOps & MaskedElementVisibilityOptions.ShowIfOriginalMidpointVisible) 
				== MaskedElementVisibilityOptions.ShowIfOriginalMidpointVisible)
			{
				if (mask.Contains(originalMidpoint))
				{
					if (!originalMidpoint.IsEmpty 
						|| ((visOps & MaskedElementVisibilityOptions.NeverShowIfEmptyPoint)
							!= MaskedElementVisibilityOptions.NeverShowIfEmptyPoint))
					{
						return true;
					}
				}
			}

			if ((visOps & MaskedElementVisibilityOptions.ShowIfCurrentMidpointVisible) 
				== MaskedElementVisibilityOptions.ShowIfCurrentMidpointVisible)
			{
				if (mask.Contains(currentMidpoint))
				{
					if (!currentMidpoint.IsEmpty 
						|| ((visOps & MaskedElementVisibilityOptions.NeverShowIfEmptyPoint)
							!= MaskedElementVisibilityOptions.NeverShowIfEmptyPoint))
					{
						return true;
					}
				}
			}

			return false;
		}

		static bool[] GetTrueForAllArray(int n)
		{
			bool[] res = new bool[n];
			for (int i = 0; i < n; ++i)
			{
				res[i] = true;
			}
			return res;
		}

		public static bool[] IsVisible(
			BriveVik.Geometry.PolyPolygonF mask,
			PointF[] currentMidpoints, PointF[] originalMidpoints,
			MaskedElementVisibilityOptions visOps)
		{
			if (currentMidpoints.Length != originalMidpoints.Length)
			{
				throw new ArgumentException();
			}

			if (mask == null)
			{
				return GetTrueForAllArray(currentMidpoints.Length);
			}

			// When this flag is set, the result rests only on the original midpoints and the
			// current midpoints are not examined, unlike the single-point version.
			if ((visOps & MaskedElementVisibilityOptions.ShowIfOriginalMidpointVisible) 
				== MaskedElementVisibilityOptions.ShowIfOriginalMidpointVisible)
			{
				bool[] is_inside = MaskGeometryOps.Contains(mask, originalMidpoints);
				for (int i = 0; i < is_inside.Length; ++i)
				{
					// Each inside flag survives only if its point is non-empty or empty points are
					// allowed.
					is_inside[i] &= !originalMidpoints[i].IsEmpty 
						|| ((visOps & MaskedElementVisibilityOptions.NeverShowIfEmptyPoint)
						!= MaskedElementVisibilityOptions.NeverShowIfEmptyPoint);
				}
				return is_inside;
			}

			if ((visOps & MaskedElementVisibilityOptions.ShowIfCurrentMidpointVisible) 
				== MaskedElementVisibilityOptions.ShowIfCurrentMidpointVisible)
			{
				bool[] is_inside = MaskGeometryOps.Contains(mask, currentMidpoints);
				for (int i = 0; i < is_inside.Length; ++i)
				{
					is_inside[i] &= !currentMidpoints[i].IsEmpty 
						|| ((visOps & MaskedElementVisibilityOptions.NeverShowIfEmptyPoint)
						!= MaskedElementVisibilityOptions.NeverShowIfEmptyPoint);
				}
				return is_inside;
			}

			// With neither midpoint flag set, every element is hidden.
			return new bool[currentMidpoints.Length];
		}
	}
}
