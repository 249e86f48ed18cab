/*
 * Lets an object expose a settable GeographicLayer as its area layer.
 */
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis
{
    public interface IAreaLayerBound
    {
        GeographicLayer AreaLayer { get; set; }
    }
}
