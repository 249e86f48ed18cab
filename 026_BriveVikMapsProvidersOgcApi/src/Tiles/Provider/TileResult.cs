
/*
 * Holds a single raster image tile in a settable property.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
    public class TileResult
    {
        public IGeographicRasterImageTile Tile
        {
            get; 
            set;
        }
    }
}
