/*
 * A visibility cache keyed by arbitrary objects, built on the dictionary-backed generic cache.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Masks.VisibilityCache
{
	public class KeyBasedVisibilityCache : GenericVisibilityCache<object>
	{
		public KeyBasedVisibilityCache()
		{
		}

		public KeyBasedVisibilityCache(int nCapacity) : base(nCapacity)
		{
		}

	}
}
