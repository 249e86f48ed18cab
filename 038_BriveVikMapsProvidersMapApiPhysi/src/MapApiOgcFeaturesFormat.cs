/*
 * Turns the OGC API Features format into a shared MAPAPIOAPIF variant with no map browser. It has
 * the inherited capabilities plus hierarchy support, and a factory that creates
 * MapApiOgcFeaturesPhysicalMap instances.
 */
using BriveVik.Maps.Providers.SHP.Physical;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
    public class MapApiOgcFeaturesFormat : OgcFeaturesGeoFormat
    {
        public static MapApiOgcFeaturesFormat Instance { get; } = new MapApiOgcFeaturesFormat();
        protected MapApiOgcFeaturesFormat()
        {
            Name = "MAPAPIOAPIF";
            MapBrowserFactory = null;
            SetCapabilities(GetCapabilities() | GeoFormatCapabilities.HierarchySupport);
            SetPhysicalMapFactory((_args) => CreatePhysicalMapRawAndInititialize(() => new MapApiOgcFeaturesPhysicalMap(), _args));
        } 
    }
}
