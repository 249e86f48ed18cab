/*
 * Extends IDualReference with a filtered ContainedSegments that keeps only base keys checkAgainst
 * has an element for, optionally deduplicated by default equality; the filter runs lazily on
 * enumeration.
 */
using BriveVik.Maps.Providers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Maps.Aggregation.References
{
	public static class DualReferenceExtensions
	{
		public static IEnumerable ContainedSegmentsEx(this IDualReference referenz, object aggregateKey, IGeographicStructure checkAgainst, bool distinct)
		{
			var result = referenz.ContainedSegments(aggregateKey).Cast<object>().Where(baseKey => checkAgainst.Elements[baseKey] != null);
			return distinct ? result.Distinct() : result;
		}
	}
}
