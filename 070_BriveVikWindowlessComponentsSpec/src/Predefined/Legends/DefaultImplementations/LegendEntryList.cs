/*
 * Holds a legend description made of a list of entries plus a property bag for extra data, tagged
 * with one shared DescriptionType that builders test to decide whether they support it.
 */
using System.Collections.Generic;

using BriveVik.Common.Collections;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;

public class LegendEntryList : ILegendEntryListDescription
{
    public LegendEntryList(IEnumerable<ILegendListEntry> entries)
    {
        // The sequence is copied at construction, so later changes to the caller's collection do
        // not reach Entries.
        Entries = new List<ILegendListEntry>(entries);
        ExtendedProperties = new();
    }

    public IReadOnlyList<ILegendListEntry> Entries
    {
        get;
    }

    public PropertyBag ExtendedProperties
    {
        get; private set;
    }

    /// <summary>
    /// This is the shared tag instance that LegendEntryListBuilder.IsSupported compares against.
    /// </summary>
    public static readonly DescriptionType DescriptionType_LegendEntryList = new("LegendEntryList");
    public DescriptionType DescriptionType => DescriptionType_LegendEntryList;
}
