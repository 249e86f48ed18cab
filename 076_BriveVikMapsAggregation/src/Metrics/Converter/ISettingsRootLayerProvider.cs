/*
 * Declares a single source from which the root geographic structure is fetched.
 */
using Providers = BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Metrics.Converter
{
  public interface ISettingsRootLayerProvider
    {
    Providers.IGeographicStructure GetRootLayer();
    }
}
