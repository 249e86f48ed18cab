/*
 * Produces the description a legend builder displays: a copy from the component's
 * builder-description support, passed through the builder's transformation when the builder
 * provides one. The original description is fetched only so the code can assert that the copy and
 * its first entry are separate objects.
 */
using System.Linq;

using BriveVik.Common.Logging;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;

public static class BuilderDescriptionHelper
{
    public static ILegendDescription GetDisplayDescription(LegendComponent component)
    {
        var support = component as IBuilderDescriptionSupport;
        var origLegendDescription = component.GetCurrentLegendDescription(true, LegendDescriptionRequirements.NoStatistics);
        var copyLegendDescription = support?.GetCurrentBuilderDescription(true);
        TraceHelper.Assert(copyLegendDescription != origLegendDescription, "Es wurde keine Kopie der Beschreibung erzeugt!");
        if (copyLegendDescription is ILegendEntryListDescription copyEntryList)
        {
            if (origLegendDescription is ILegendEntryListDescription origEntryList && (copyEntryList.Entries.FirstOrDefault() != null) && (origEntryList.Entries.FirstOrDefault() != null))
            {
                TraceHelper.Assert(copyEntryList.Entries.FirstOrDefault() != origEntryList.Entries.FirstOrDefault(), "Es wurde keine Kopie der Einträge der Beschreibung erzeugt!");
            }
        }

        // Components without IBuilderDescriptionSupport, or whose support returns no copy, yield
        // null.
        if (copyLegendDescription == null)
        {
            return null;
        }

        if (!(component.LegendBuilder is IBuilderTransformedDescriptionProvider transformer))
        {
            return copyLegendDescription;
        }

        // The transformer is handed the copy, not the original description.
        var displayObject = transformer.GetTransformedDescription(copyLegendDescription);
        return displayObject;
    }
}
