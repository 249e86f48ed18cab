/*
 * Treats two physical layers as the same source when their connection strings name the same DSN
 * and, where one is given, the same Layer value.
 */
using System.Collections.Generic;

using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Special.Factories.Internal
{
	class DuplicateLayerEqualityComparer : IEqualityComparer<IPhysicalLayer>
	{
		public static readonly DuplicateLayerEqualityComparer Instance = new DuplicateLayerEqualityComparer();

		public bool Equals(IPhysicalLayer l1, IPhysicalLayer l2)
		{
			string csl1 = ConnectionStringHelper.GetConnectionString(l1);
			string csl2 = ConnectionStringHelper.GetConnectionString(l2);

			// A layer without a connection string or without a DSN never counts as equal to
			// anything, not even itself.
			if (csl1 == null || csl2 == null)
				return false;
			ArgumentDictionary cd1 = ConnectionStringParser.Parse(csl1);
			ArgumentDictionary cd2 = ConnectionStringParser.Parse(csl2);
			string v1;
			if (!ArgumentParser.TryGetFirstValue(cd1, "DSN", out v1, false))
				return false;
			string v2;
			if (!ArgumentParser.TryGetFirstValue(cd2, "DSN", out v2, false))
				return false;

			// DSN vergleichen
			if (v1 != v2)
				return false;

			// DataProvider.Layer "Layer" vergleichen
			string el1;
			// The Layer key is compared only when the first string has one; in that case the
			// second must carry the same value.
			if (ArgumentParser.TryGetFirstValue(cd1, "Layer", out el1, false))
			{
				string el2;
				if (!ArgumentParser.TryGetFirstValue(cd2, "Layer", out el2, false))
					return false;
				if (el1 != el2)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Only the DSN feeds the hash, so any layers Equals accepts share a hash; missing data
		/// gives 0.
		/// </summary>
		public int GetHashCode(IPhysicalLayer obj)
		{
			if (obj == null)
				return 0;
			string cs = ConnectionStringHelper.GetConnectionString(obj);
			if (cs == null)
				return 0;
			string v;
			if (!ArgumentParser.TryGetFirstValue(ConnectionStringParser.Parse(cs), "DSN", out v, false) || v == null)
				return 0;
			return v.GetHashCode();
		}
	}
}
