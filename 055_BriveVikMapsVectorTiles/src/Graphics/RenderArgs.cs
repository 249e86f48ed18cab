/*
 * Carries everything one tile draw needs: the graphics target, the tile, the destination quad and
 * the render context, all fixed at construction.
 */
using BriveVik.Maps.Layout.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles;

namespace BriveVik.Maps.VectorTiles.Graphics
{

    public class RenderArgs
    {
        public RenderArgs(Drawing.IGraphics graphics, IVectorTile vectorTile, ImageCorners destinationQuad, RenderContext renderContext)
        {
            Graphics = graphics;
            VectorTile = vectorTile;
            DestinationQuad = destinationQuad;
            RenderContext = renderContext;
        }

        public Drawing.IGraphics Graphics { get; }
        public IVectorTile VectorTile { get; }
        public ImageCorners DestinationQuad { get; }

        /// <summary>
        /// Information about things like map scale, zoom level or color transformation.
        /// </summary>
        public RenderContext RenderContext { get; }

        /// <summary>
        /// Created fresh with each RenderArgs, so delayed draw items collected for one RenderArgs
        /// instance are never shared with another.
        /// </summary>
        public DelayedItemsContainer DelayedDrawItems { get; } =
            new DelayedItemsContainer();
    }

}
