/*
 * A description that holds a fixed list of legend entries. The list is copied from the given
 * sequence at construction, so later changes to that sequence are not seen. All instances report
 * one shared DescriptionType.
 */
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	public class SimpleLegendEntryList : BaseAnalysisDescription, ILegendEntryListDescription
	{
		public SimpleLegendEntryList(IEnumerable<LegendListEntry> entries)
		{
			this.Entries = new List<LegendListEntry>(entries);
		}

		public IReadOnlyList<ILegendListEntry> Entries { get; }

		public override DescriptionType DescriptionType =>
			DescriptionType_SimpleLegendEntryList;

		public static readonly DescriptionType DescriptionType_SimpleLegendEntryList = new DescriptionType("SimpleLegendEntryList");

	}
}
