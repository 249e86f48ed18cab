/*
 * Holds one decoded feature: its id, geometry parts, bounding box, attributes, geometry type and
 * owning layer, with setters limited to this assembly.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;
using BriveVik.Maps.VectorTiles.IO.Pbf;
using Tile = Mapbox.Vector.Tile.Tile;

namespace BriveVik.Maps.VectorTiles.IO.Model
{
    class VectorTileFeature : IVectorTileFeature
    {
        internal VectorTileFeature()
        {
        }

        public ulong Id { get; internal set; }

        public List<List<Drawing.Point>> Geometry { get; internal set; }

        public Rectangle Bounds { get; internal set; }

        public IDictionary<string, object> Attributes { get; internal set; }

        internal static GeometryType ToGeometryType(Tile.GeomType gt)
        {
            // A plain numeric cast, so it is correct only while GeometryType and Tile.GeomType
            // keep the same underlying values.
            return (GeometryType)gt;
        }

        public GeometryType GeometryType { get; internal set; }

        public IVectorTileLayer Layer { get; internal set; }
    }
}
