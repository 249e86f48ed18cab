/*
 * Wraps a PolyPolylineF as an IPolylineGroup; only this assembly can replace the group after
 * construction.
 */
using BriveVik.Geometry;

namespace BriveVik.Maps.Providers
{
    public class DefaultPolylineGroup : IPolylineGroup
    {
        public DefaultPolylineGroup(PolyPolylineF plg)
        {
            this.PolylineGroup = plg;
        }

        public PolyPolylineF PolylineGroup { get; internal set; }
    }
}
