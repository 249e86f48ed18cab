/*
 * Collects logical border layers and returns a float for two points under a given spatial
 * reference.
 */
using Drawing = BriveVik.Drawing;


using Projection = BriveVik.Projection;

using Providers = BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Calculations
{
  public interface IBarrierendistanz
    {
    void AddBarriereLayer(Providers.ILogicalBorderLayer layer);

    float GetWegverlaengerung(Drawing.PointF ptVon, Drawing.PointF ptNach, Projection.SpatialReference projectionSettings);
    }
}
