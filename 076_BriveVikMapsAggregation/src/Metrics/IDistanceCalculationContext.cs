/*
 * Read-only context that carries hint flags and the root geographic structure for distance
 * calculations.
 */
using Providers = BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Metrics
{
  public interface IDistanceCalculationContext
    {
    DistanceCalculationContextHints Hints { get; }

    Providers.IGeographicStructure RootLayer { get; }

    }
}
