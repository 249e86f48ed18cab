/*
 * From the given legend entries, returns those that match the supplied component keys, linking
 * elements back to legend entries.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse
{
	public interface IMatchingElementsProvider
	{
		IEnumerable<ILegendListEntry> GetMatchingEntriesForElements(IEnumerable<object> componentKeys, IEnumerable<ILegendListEntry> entries);
	}
}
