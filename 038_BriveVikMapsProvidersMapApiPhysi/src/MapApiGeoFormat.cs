/*
 * Registers the MAPAPI data format as one shared instance. Its physical-map factory builds
 * MapApiPhysicalMap objects, its browser factory builds MapApiFeaturesBrowser objects, and it adds
 * hierarchy support.
 */
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Browsing;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap
{
	public class MapApiGeoFormat : GenericGeoDataFormat
	{
		public static MapApiGeoFormat Instance { get; } = new MapApiGeoFormat();
		private MapApiGeoFormat() 
			: base("MAPAPI", "Map API Data", (_args)=>CreatePhysicalMapRawAndInititialize(()=>new MapApiPhysicalMap(), _args),GeoFormatCapabilities.HierarchySupport)
		{
			MapBrowserFactory = (_args) => CreateMapBrowserRawAndInititialize(()=>new MapApiFeaturesBrowser(), _args);
		}
	}
}
