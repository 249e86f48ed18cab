using System;
using System.Collections;

using BriveVik.Geometry;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks
{
	public static class MaskToElementFilter
	{
		/// <summary>
		/// Converts a mask to a filter, that only contains elements inside the mask.
		/// </summary>
		/// <param name="m">the mask</param>
		/// <param name="ll">the geographic structure to use as filter with</param>
		/// <param name="exact">false to allow the returned filter to marginally contain more elements than inside the mask.
		/// on true it may still contain elements outside the mask, because some
		/// are not exactly deserialisable (precision loss)</param>
		/// <param name="elementFilter"></param>
		/// <returns></returns>
		public static bool TryGetAsElementFilter(
			IMask m, IGeographicStructure ll, bool exact, out IFilter elementFilter)
		{
			elementFilter = null;

			if (m == null || m.IsInfinite)
			{
				// A missing or infinite mask maps to a filter that accepts every key.
				elementFilter = new _AllFilter();
				return true;
			}

			var provider = ll as IMaskProvider;
			if (provider == null)
			{
				return false;
			}

			// get all polygons that lie inside the given mask
			var elementKeys = new ArrayList();
			// Each element counts as inside when its own mask has an inner point lying inside the
			// given mask; one point decides, not the whole shape.
			foreach (ILayerElement element in ll.Elements)
			{
				var mask = provider.GetMask(new object[] { element.Key });
				var inside = false;
				if (mask?.Mask != null)
				{
					var innerPt = mask.Mask.InnerPoint;
					inside = m.Mask.Contains(innerPt);
				}

				// Each per-element mask is disposed right after testing.
				if (mask is IDisposable)
				{
					((IDisposable) mask).Dispose();
				}

				if (inside)
				{ 
					elementKeys.Add(element.Key);
				}
			}

			if (elementKeys.Count == 0)
			{
				// if there are no elements inside the mask, we don't want to filter out all
				// elements of our source!
				return false;
			}

			// The union of the chosen elements is compared with the given mask; if it differs, no
			// key list can stand for the mask and the method fails.
			var calculatedMask = provider.GetMask(elementKeys);
			if (calculatedMask.Mask == null)
			{
				(calculatedMask as IDisposable)?.Dispose();
				return false;
			}

			// now check, whether we got the same mask combining all elements, that we have
			// been passed as input ... otherwise some elements must be excluded in any
			// case
			var same = IsEqual(calculatedMask.Mask, m.Mask, exact);
			(calculatedMask as IDisposable)?.Dispose();

			if (!same)
			{
				return false;
			}

			// The first key's type is used for every key.
			elementFilter = new ListElementFilter2(elementKeys, elementKeys[0].GetType());
			return true;
		}

		static bool IsEqual(PolyPolygonF p1, PolyPolygonF p2, bool bExakt)
		{
			if (bExakt)
			{
				return PolyPolygonF.EqualsVisually(p1, p2);
			}

			double area1 = p1.Area;
			double area2 = p2.Area;

			// Guards the division below; equal only if both areas are zero.
			if ((area1 + area2) == 0)
			{
				return area1 == 0 && area2 == 0;
			}

			// Relative area difference against the mean area; areas 100 and 100.005 give 0.00005,
			// under the 0.0001 limit.
			double errorArea = 2 * Math.Abs(area1 - area2) / (area1 + area2);

			if (errorArea > 0.0001)
			{
				return false;
			}

			var bb1 = p1.BoundingBox;
			var bb2 = p2.BoundingBox;

			// Besides close areas, the bounding boxes must match exactly.
			if (bb1 != bb2)
			{
				return false;
			}

			return true;
		}

		class _AllFilter : IFilter
		{
			public bool Contains(object key)
			{
				return true;
			}
		}
	}
}
