/*
 * Registers the map API tiles format as a singleton whose factories create and initialize tile
 * physical maps and their browser.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MapApi.PhysicalMap.Browsing;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap;

public class MapApiTilesGeoFormat : GenericGeoDataFormat
{
	/// <summary>
	/// The constructor is private, so Instance is the only object of this format.
	/// </summary>
	private MapApiTilesGeoFormat()
		: base("MAPAPI_TILES",
		       "Map API Tiles",
		       (_args) => CreatePhysicalMapRawAndInititialize(( ) => new MapApiTilesPhysicalMap( ), _args),
		       capabilities: GeoFormatCapabilities.BrowseFiles)
	{
		MapBrowserFactory = _args => CreateMapBrowserRawAndInititialize(( ) => new MapApiTilesBrowser( ), _args);
	}

	public static MapApiTilesGeoFormat Instance { get; } = new MapApiTilesGeoFormat( );
}
