/*
 * Represents one raster tile by its key, geographic corners, availability state, tile source,
 * zoom, row and column. Both constructors lead into the first, which rejects an empty key and
 * corners that are null, empty, not convertible to WGS84 lat/lon or out of range before any
 * property is set. Dispose releases the tile source only when the tile owns it.
 */
using System;
using System.Diagnostics;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Maps.Providers.OgcApi.Common;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
	[DebuggerDisplay("Key={Key}, TileState={TileState}, ImageCorners={ImageCorners}, Type={GetType()}")]
	public class GeographicRasterImageTile : IGeographicRasterImageTile, IDisposable
	{
		/// <summary>
		/// Prüft die Eckenkoordinaten auf Validität (nur lat/lonWGS84).
		/// </summary>
		/// <param name="gic"></param>
		/// <param name="argName"></param>
		private static void CheckImageCorners(GeoImageCorners gic, string argName)
		{
			if(gic == null)
				throw new ArgumentNullException(argName);
			if(gic.IsEmpty)
				throw new ArgumentException("ImageCorners are empty", argName);
			try
			{
				var ic = gic.ToImageCornersLatLonWgs84();
				foreach(var pt in ic.Points)
				{
					// Longitude may span -360 to 360, so corners past the antimeridian pass, while
					// latitude must stay within -90 to 90; a corner at (10, 95) is rejected.
					if(pt.X < -360 || pt.X > 360 || pt.Y < -90 || pt.Y > 90)
						throw new ArgumentException("ImageCorners are out of range", argName);
				}
			}
			catch(Exception ex)
			{
				// This also catches the out-of-range exception thrown above, so every failure
				// reaches the caller as "invalid" with the cause as inner exception.
				throw new ArgumentException("ImageCorners are invalid", argName, ex);
			}
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public GeographicRasterImageTile(string key, GeoImageCorners ic, TileStates tileState, ITileSource tileSource, bool ownsTileSource, int zoom, int row, int col)
		{
			if(String.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");
			CheckImageCorners(ic, "ic");
			Key = key;
			ImageCorners = ic;
			TileSource = tileSource;
			TileState = tileState;
			OwnsTileSource = ownsTileSource;
			Zoom = zoom;
			Row = row;
			Column = col;
		}

		/// <summary>
		/// The state is Unavailable when no source is given and Available otherwise.
		/// </summary>
		public GeographicRasterImageTile(string key, GeoImageCorners ic, ITileSource tileSource, bool ownsTileSource, int zoom, int row, int col)
			: this(key, ic, (tileSource == null) ? TileStates.Unavailable : TileStates.Available, tileSource, ownsTileSource, zoom, row, col)
		{
		}

		#region ITileSources Members

		public string Key
		{
			get;
			private set;
		}

		public TileStates TileState
		{
			get;
			private set;
		}

		public GeoImageCorners ImageCorners
		{
			get;
			private set;
		}

		public ITileSource TileSource
		{
			get;
			private set;
		}

		public bool OwnsTileSource
		{
			get;
			private set;
		}

		public int Zoom
		{
			get;
			private set;
		}

		public int Row
		{
			get;
			private set;
		}

		public int Column
		{
			get;
			private set;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if(OwnsTileSource && TileSource != null)
			{
				TileSource.Dispose();
				// Clearing the reference makes a repeated Dispose do nothing.
				TileSource = null;
			}
		}

		#endregion
	}

}
