/*
 * Maps signed deltas to unsigned values and back: 0 to 0, -1 to 1, 1 to 2, -2 to 3, and Decode(3)
 * gives -2.
 */
namespace BriveVik.Maps.VectorTiles.IO.Pbf
{
    static class ZigZag
    {
        public static long Decode(long n)
        {
            //From https://github.com/mapbox/pbf/blob/master/index.js#L223

            return (((n) >> 1) ^ (-((n) & 1)));
        }

        public static long Encode(long n)
        {
            //From https://github.com/mapbox/pbf/blob/master/index.js#L239

            return (((n) << 1) ^ ((n) >> 31));
        }
    }
}
