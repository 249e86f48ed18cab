/*
 * Bundles the inputs of a hit test on one vector tile: the tile, the query point, the destination
 * quad and the render context, all set once by the constructor. Point stays writable, and
 * PickResults is the output slot, which stays null until something assigns it.
 */
using System.Collections.Generic;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;

namespace BriveVik.Maps.VectorTiles.Graphics
{
    public class PickArgs
    {
        public PickArgs(IVectorTile vectorTile, PointF point, ImageCorners destinationQuad, RenderContext renderContext)
        {
            VectorTile = vectorTile;
            Point = point;
            DestinationQuad = destinationQuad;
            RenderContext = renderContext;
        }

        public IVectorTile VectorTile { get; }
        public PointF Point { get; set; }
        public ImageCorners DestinationQuad { get; }

        /// <summary>
        /// Information about things like map scale or zoom level.
        /// </summary>
        public RenderContext RenderContext { get; }

        /// <summary>
        /// Features clicked
        /// </summary>
        public IEnumerable<PickResult> PickResults { get; set; }
    }
}
