/*
 * Treats style links as equal when their style Ids match, and a null link, style or Id counts as a
 * null Id with hash 0.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap.Internal
{
	class StyleLinkIdEqualityComparer : IEqualityComparer<MapApiExtensionMethods.StyleLink>
	{
		public bool Equals(MapApiExtensionMethods.StyleLink x, MapApiExtensionMethods.StyleLink y)
		{
			return x?.Style?.Id == y?.Style?.Id;
		}

		public int GetHashCode(MapApiExtensionMethods.StyleLink obj)
		{
			return obj?.Style?.Id?.GetHashCode() ?? 0;
		}
	}
}
