/*
 * Turns the GeoPackage format into a shared MAPAPIGPKG variant that has no map browser. It adds
 * hierarchy support to the inherited capabilities and creates MapApiGpkgPhysicalMap instances.
 */
using BriveVik.Maps.Providers.SHP.Physical;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public class MapApiGpkgFormat : GeopackageFormat
    {
        public static MapApiGpkgFormat Instance { get; } = new MapApiGpkgFormat();
        protected MapApiGpkgFormat()
        {
            Name = "MAPAPIGPKG";
            MapBrowserFactory = null;
            SetCapabilities(GetCapabilities() | GeoFormatCapabilities.HierarchySupport);

            SetPhysicalMapFactory((_args) => CreatePhysicalMapRawAndInititialize(() => new MapApiGpkgPhysicalMap(), _args));
        } 
    }
}
