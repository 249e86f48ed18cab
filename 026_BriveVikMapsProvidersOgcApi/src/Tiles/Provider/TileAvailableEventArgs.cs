/*
 * Wraps one TileResult, fixed at construction, as event data for handlers.
 */
namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
    public class TileAvailableEventArgs
    {
        public TileAvailableEventArgs(TileResult tileResult)
        {
            this.TileResult = tileResult;
        }

        public TileResult TileResult
        {
            get;
        }
    }
}
