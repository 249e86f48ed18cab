/*
 * Shifts zoom levels by one between the two scales: 14 maps to 15 and back to 14.
 */
namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    internal class ZoomlevelHelper
    {
        static double ZoomLevelOffset = 1d;

        public static double ToMercatorQuadZoomlevel(double f)
        {
            return f + ZoomLevelOffset;
        }

        public static double FromMercatorQuadZoomlevel(double f)
        {
            return f - ZoomLevelOffset;
        }
    }
}
