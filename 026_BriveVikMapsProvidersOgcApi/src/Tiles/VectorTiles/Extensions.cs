using System;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.VectorTiles
{
	public static class Extensions
	{
		/// <summary>
		/// Liefert die Eckpunkte in Layerkoordinaten ([0...4096]) des Layers.
		/// </summary>
		public static Rectangle GetViewport(this IVectorTileLayer vectorTileLayer)
		{
			if(vectorTileLayer == null)
				throw new ArgumentNullException("vectorTileLayer");
			// A zero extent would give an empty viewport.
			TraceHelper.Assert(vectorTileLayer.Extent != 0);

			//viewport has top-down orientation!

			return new Rectangle(Point.Empty, new Size((int)vectorTileLayer.Extent, (int)vectorTileLayer.Extent));
		}
	}
}
