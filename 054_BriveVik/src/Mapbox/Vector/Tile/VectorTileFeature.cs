/*
 * Holds one decoded feature: its id text, coordinate lists, attribute pairs in tag order, geometry
 * type and extent.
 */
using System.Collections.Generic;
using Mapbox.Vector.Tile;

namespace Mapbox.Vector.Tile
{
	public class VectorTileFeature
	{
		public string Id { get; set; }

		public List<List<Coordinate>> Geometry { get; set; }

		public List<KeyValuePair<string, object>> Attributes { get; set; }

        public Tile.GeomType GeometryType { get; set; }
        
        public uint Extent { get; set; }
    }
}
