/*
 * Compares isoline requests by a formatted text of provider, range type, transport mode, range and
 * center, and hashes the same text so equality and hashing agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using BriveVik.GeocoderService.Models.Isoline;

namespace BriveVik.Maps.Analysis.Common
{
	public class IsolineRequestEqualityComparer : IEqualityComparer<IsolineRequest>
	{
		/// <summary>
		/// Two nulls are never equal. Equality compares the formatted descriptions.
		/// </summary>
		public bool Equals(IsolineRequest x, IsolineRequest y)
		{
			if(x == null || y == null) return false;
			return string.Equals(Describe(x), Describe(y), StringComparison.Ordinal);
		}

		private static string Describe(IsolineRequest obj)
		{
			// Range is rounded to a whole number and coordinates to five decimals, so 1500.4 and
			// 1499.6 both give "1500" and count as equal.
			return string.Format(CultureInfo.InvariantCulture,
				"{0};{1};{2};{3:F0};{4:F5};{5:F5}",
				obj.Provider, obj.RangeType, obj.TransportMode, obj.Range, obj.CenterLat, obj.CenterLon);
		}

		public int GetHashCode(IsolineRequest obj)
		{
			return Describe(obj).GetHashCode();
		}
	}
}
