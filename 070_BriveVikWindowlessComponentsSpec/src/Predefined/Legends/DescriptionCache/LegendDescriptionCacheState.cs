/*
 * Last cached description; a fresh instance has no description, so it never produces a cache hit.
 */
#nullable enable
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DescriptionCache;

public class LegendDescriptionCacheState
{
    public ulong ChangeTrackId = ulong.MaxValue;
    public ILegendDescription? LegendDescription;
    public LegendDescriptionRequirements DescriptionRequirements = LegendDescriptionRequirements.Default;
}
