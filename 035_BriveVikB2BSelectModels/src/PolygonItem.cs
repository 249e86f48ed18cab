/*
 * Wraps a GeoJson MultiPolygon geometry as one polygon entry of SpatialSelect.
 */
using BriveVik.Services.GeoJson;

namespace BriveVik.B2BSelect.Models
{
    public class PolygonItem
    {
        public MultiPolygon geometry { get; set; }
    }
}
