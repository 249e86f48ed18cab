/*
 * Describes one vector tile feature: id, geometry as lists of point lists, bounds, an attribute
 * dictionary, geometry kind and its layer.
 */
using System.Collections.Generic;

using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles
{
  public interface IVectorTileFeature
  {
    ulong Id { get; }
    List<List<Point>> Geometry { get; }
    Rectangle Bounds { get; }

    IDictionary<string, object> Attributes { get; }

    GeometryType GeometryType { get; }
    IVectorTileLayer Layer { get; }
  }
}
