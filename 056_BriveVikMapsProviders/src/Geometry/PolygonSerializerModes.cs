/*
 * Two polygon serialization modes, WKT (0) and Legacy (1).
 */
namespace BriveVik.Maps.Providers.Geometry
{
    public enum PolygonSerializerModes
    {
        WKT,
        Legacy
    }
}
