/*
 * Supplies predefined WMTS services as a sequence for callers to enumerate.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems
{
  public interface IPredefinedRasterSystems
  {
    IEnumerable<PredefinedWmtsService> GetServices();
  }
}
