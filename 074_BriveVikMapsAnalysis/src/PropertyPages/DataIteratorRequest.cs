/*
 * Delegate that hands out an enumerable through its out parameter and reports success as its bool
 * result.
 */
using System.Collections;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	public delegate bool DataIteratorRequest(out IEnumerable en);
}
