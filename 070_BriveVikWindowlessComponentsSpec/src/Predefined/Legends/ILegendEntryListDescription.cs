/*
 * Legend description that also exposes its entries as an ordered, read-only list.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public interface ILegendEntryListDescription: ILegendDescription
	{
		IReadOnlyList<ILegendListEntry> Entries { get; }
	}
}
