/*
 * A visibility cache keyed by PointF, so lookups rely on PointF's default equality and hashing.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
	public class PointBasedVisibilityCache : GenericVisibilityCache<BriveVik.Drawing.PointF>
	{
		public PointBasedVisibilityCache()
		{
		}

		public PointBasedVisibilityCache(int nCapacity) : base(nCapacity)
		{
		}
	}
}
