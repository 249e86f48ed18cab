/*
 * Builds the text of a tileMatrixSetLimits JSON array for the Web Mercator tile system. For each
 * zoom from min to max inclusive, it asks GetTileAddressArea for the tiles covering the lat/lon
 * bounds and writes that range's rows and columns as limits.
 */
using System.Text;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Tools
{
	public static class TileMatrixSetLimitsCalculator
	{
		public static string GetWebMercatorQuadTileMatrixSetLimitsAsJson(int zoomlevelMin, int zoomlevelMax, RectangleF latLonBounds)
		{
			var sb = new StringBuilder();
			sb.AppendLine("\"tileMatrixSetLimits\": [");
			for(int z = zoomlevelMin; z <= zoomlevelMax; z++)
			{
				var ta = TileSetRasterProvider.GetTileAddressArea(TileSystem.VirtualEarthTileSystem, z, latLonBounds);
				sb.AppendLine("{");
				sb.AppendFormat("\"tileMatrix\": \"{0}\",\n", z);
				sb.AppendFormat("\"minTileRow\": {0},\n", ta.Item1.Row);
				sb.AppendFormat("\"maxTileRow\": {0},\n", ta.Item2.Row);
				sb.AppendFormat("\"minTileCol\": {0},\n", ta.Item1.Col);
				sb.AppendFormat("\"maxTileCol\": {0},\n", ta.Item2.Col);
				// Both limits are inclusive: columns 3 to 5 and rows 10 to 11 give 3 × 2 = 6
				// tiles.
				sb.AppendFormat("\"numberOfTiles\": {0}\n", (ta.Item2.Col-ta.Item1.Col+1)*(ta.Item2.Row - ta.Item1.Row +1));
				// Only the last entry omits the separating comma.
				if(z<zoomlevelMax)
					sb.AppendLine("},");
				else
					sb.AppendLine("}");
			}
			sb.AppendLine("]");
			return sb.ToString();
		}
	}
}
