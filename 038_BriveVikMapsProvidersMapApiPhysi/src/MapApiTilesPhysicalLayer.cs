/*
 * Holds one tile layer of a tiles physical map: its owning map, ID and URL.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.MapApi.PhysicalMap;

internal class MapApiTilesPhysicalLayer : IPhysicalLayer
{
	private MapApiTilesPhysicalMap _pm;
	public MapApiTilesPhysicalLayer(MapApiTilesPhysicalMap pm,
	                                string                  layerId,
	                                string                  url)
	{
		_pm = pm;
		ID = layerId;
		Url = url;
	}

	/// <summary>
	/// Always empty, so this layer contributes no logical layers through this method.
	/// </summary>
	public IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
	{
		yield break;
	}

	public string ID { get; private set; }

	public string Url { get; private set; }

	public string Name { get; private set; }
	/// <summary>
	/// Returns the map passed to the constructor, linking the layer back to its owner.
	/// </summary>
	public IPhysicalMap PhysicalMap => _pm;
}
