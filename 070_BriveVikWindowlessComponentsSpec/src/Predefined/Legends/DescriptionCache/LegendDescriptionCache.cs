/*
 * Decides whether a stored legend description can be reused. A hit needs a stored non-null
 * description, the same change-track id, and requested requirements that the stored requirements
 * include. Storing wraps the three values in a new state object each time.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DescriptionCache;

public static class LegendDescriptionCache
{
    public static ILegendDescription GetCachedDescription(LegendDescriptionRequirements legendDescriptionRequirements, ulong changeTrackId, LegendDescriptionCacheState lastLegendDescriptionCacheState)
    {
        // No state yet means a cache miss.
        if (lastLegendDescriptionCacheState == null)
        {
            return null;
        }

        var requirementsMet = legendDescriptionRequirements.IsIncludedBy(lastLegendDescriptionCacheState.DescriptionRequirements);

        return lastLegendDescriptionCacheState.LegendDescription != null && changeTrackId == lastLegendDescriptionCacheState.ChangeTrackId && requirementsMet
            ? lastLegendDescriptionCacheState.LegendDescription
            : null;
    }

    public static LegendDescriptionCacheState StoreCachedDescription(ILegendDescription description, LegendDescriptionRequirements legendDescriptionRequirements, ulong changeTrackId)
    {
        var state = new LegendDescriptionCacheState();
        state.LegendDescription = description;
        state.ChangeTrackId = changeTrackId;
        state.DescriptionRequirements = legendDescriptionRequirements;
        return state;
    }
}
