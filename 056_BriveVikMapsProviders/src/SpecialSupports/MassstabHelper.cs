using System;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Defines the range of map scales as used by a specific tile provider
	/// </summary>
	public class MapScale
	{
		/// <summary>
		/// The circumference of the earth on the equator in meters.
		/// </summary>
		public const double ERDUMFANG = 40075016.6860;
		/// <summary>
		/// The size of square tiles in pixels.
		/// </summary>
		public const int DEFAULT_TILE_SIZE = 256;
		/// <summary>
		/// The default monitor resolution in dots per inch.
		/// </summary>
		public const double DEFAULT_DPI = 96d;
		/// <summary>
		/// Needed for calculating the scale denominator, which is based on inches instead of meters, so we have to convert this at least: 1 meter = 39.37 inch.
		/// </summary>
		private const double INCH_PER_METER = 39.370000d;
		/// <summary>
		/// the tile width in meter (per 256x256 witdh)
		/// </summary>
		private const double TILE_WIDTH_IN_METER = 0.067733468800270941138963582567114; // in Meter 256x256
		/// <summary>
		/// The inverse scale for zoom level 0.
		/// </summary>
		private const double INVSCALE_ZOOMLEVEL_0 = 591657527.59793252339209813528277;

		/// <summary>
		/// Initializes a new instance of the <see cref="MapScale"/> class.
		/// </summary>
		/// <param name="ranges">The ranges.</param>
		protected MapScale(System.Collections.Generic.IEnumerable<MapScaleRange> ranges)
		{
			// Ranges must be ordered from coarsest to finest. ScaleMin is the last range's max and
			// ScaleMax is the first range's max. An empty sequence throws, and a lazy sequence is
			// enumerated again on each use.
			Ranges = ranges;
			ScaleMin = Ranges.Last().ScaleDenominatorMax;
			ScaleMax = Ranges.First().ScaleDenominatorMax;
		}

		private static double GetCosLatitude(double latitude)
		{
			// The latitude is in degrees. At 0 the result is exactly 1, without calling Cos.
			if (latitude != 0)
				return Math.Cos(latitude * 3.1415926535897931 / 180d);
			return 1d;
		}

		/// <summary>
		/// Converts the zoom level to scale (custom version). This does only match the Mercator tile server.
		/// </summary>
		/// <param name="zoomLevel">The zoom level (0 = no zoom / fully zoomed out).</param>
		/// <param name="latitude">The latitude of the center point. Used to scale up the result based on cos(latitude).</param>
		/// <returns>The scale value for the specified zoom level.</returns>
		public static double MercatorTileZoomLevelToScale(double zoomLevel, double latitude = 0)
		{
			if (zoomLevel < 0)
				throw new ArgumentOutOfRangeException("zoomLevel");
			// The result is the scale as a fraction, 2^z / 591,657,527.6. Example: z=0 at the
			// equator gives 1:591,657,527. At latitude 60 the cosine 0.5 doubles the fraction.
			double result = (Math.Pow(2d, zoomLevel) / (MapScale.INVSCALE_ZOOMLEVEL_0 * GetCosLatitude(latitude)));
			return result;
		}

		/// <summary>
		/// Converts the zoom level to scale (custom version). This does not match any tile server, but it can be used to calculate your own tile server based on your tilesize.
		/// The default settings do match Mercator Tiles usually (if you leave all optional parameters on default).
		/// </summary>
		/// <param name="zoomLevel">The zoom level (0 = no zoom / fully zoomed out).</param>
		/// <param name="tileSize">Size of the tile in pixel, e.g. 256 pixel width and height</param>
		/// <param name="tileDpi">Dpi of the tiles (used to calculate the factor for scale, e.g. scale * DPI_TILE = number_of_pixel_per_meter) - default is 96</param>
		/// <param name="totalMeters">The totalMeters. Default is 40,075,016.6860 (the circumference of earth on equator, EPSG:3857)</param>
		/// <returns>
		/// The scale value for the specified zoom level.
		/// </returns>
		public static double CustomTileZoomLevelToScale(double zoomLevel, int tileSize, double tileDpi = DEFAULT_DPI, double totalMeters = MapScale.ERDUMFANG)
		{
			if (zoomLevel < 0)
				throw new ArgumentOutOfRangeException("zoomLevel");

			// Despite its name, this value is the tile's physical width in meters. Example: 256 /
			// (96 × 39.37) ≈ 0.0677 m.
			double tile_meters_per_pixel = tileSize / (tileDpi * MapScale.INCH_PER_METER);
			// Dividing the total meters by that width gives the scale denominator at zoom 0.
			// Example: 40,075,016.686 / 0.0677 ≈ 591.6 million.
			double tile_width_meter = totalMeters / tile_meters_per_pixel;
			double result = Math.Pow(2d, zoomLevel) / (tile_width_meter);
			return result;
		}

		/// <summary>
		/// Converts the scale to of zoom level (custom version) only matching the Mercator tile server.
		/// </summary>
		/// <param name="scale">The scale value .</param>
		/// <param name="latitude">The latitude of the center point. Used to scale up the result based on cos(latitude).</param>
		/// <returns>The zoom level the centerpoint is at the for the given scale. The zoom level will be at least 0, even if the scale is higher than 1:(1/scale_for_zoom_level_0)</returns>
		public static double ScaleToMercatorTileZoomLevel(double scale, double latitude = 0)
		{
			// Log needs a positive argument, so a scale of zero or below is rejected.
			if (scale <= 0)
				throw new ArgumentOutOfRangeException("scale");
			double result = Math.Log((scale) * MapScale.INVSCALE_ZOOMLEVEL_0 * GetCosLatitude(latitude), 2);
			// Scales coarser than the zoom-0 scale are clamped to 0 instead of giving a negative
			// level.
			return Math.Max(0d, result);
		}

		/// <summary>
		/// Converts the scale to of zoom level (custom version). This does not match any tile server, but it can be used to calculate your own tile server based on your tilesize and usual settings.
		/// </summary>
		/// <param name="scale">The scale value.</param>
		/// <param name="tileSize">Size of the tile in pixel, e.g. 256 pixel width and height</param>
		/// <param name="tileDpi">Dpi of the tiles (used to calculate the factor for scale, e.g. scale * DPI_TILE = number_of_pixel_per_meter) - default is 96</param>
		/// <param name="totalMeters">The totalMeters. Default is 40,075,016.6860 (the circumference of earth on equator, EPSG:3857)</param>
		/// <returns>
		/// The zoom level the centerpoint is at the for the given scale.  The zoom level will be at least 0, even if the scale is higher than 1:(1/scale_for_zoom_level_0)
		/// </returns>
		public static double ScaleToCustomTileZoomLevel(double scale, int tileSize, double tileDpi = DEFAULT_DPI, double totalMeters = MapScale.ERDUMFANG)
		{
			if (scale <= 0)
				throw new ArgumentOutOfRangeException("scale");

			double tile_meters_per_pixel = tileSize / (tileDpi * MapScale.INCH_PER_METER);
			double tile_width_meter = totalMeters / tile_meters_per_pixel;
			// scale × zoom-0 denominator = 2^z, so log2 recovers the zoom. This is clamped at 0
			// below.
			double result = Math.Log((scale) * (tile_width_meter), 2);
			return Math.Max(0d, result);
		}

		/// <summary>
		/// Create a custom MapScale object for arbitrary resolutions (using a base scale per zoom level of 2)
		/// </summary>
		/// <param name="scaleForZoomlevel0">The scale for zoomlevel0 (use this value to divide all other scales by 2.0 for each step into zoomlevel - e.g. configured to 500.000 => 1:500.000 for z-level 0, 1:250.000 for z-level 1, 1:125.000 for z-level 2 etc.</param>
		/// <returns></returns>
		public static MapScale Create(double scaleForZoomlevel0)
		{
			System.Collections.Generic.List<MapScaleRange> ranges = new System.Collections.Generic.List<MapScaleRange>();

			double scale = scaleForZoomlevel0;
			// The loop begins at level 1, so the first range covers half the given zoom-0 scale up
			// to a quarter of it. Example: with 500,000, level 1 spans [125,000, 250,000).
			scale /= 2.0;
			for (int ix = 1; ix <= 20; ix++)
			{
				int max = (int)(scale / 2.0);
				// The finest level reaches down to 0, so every small denominator still falls
				// inside a range.
				if (ix == 20)
					max = 0;
				// The values are truncated to int. A denominator above int.MaxValue overflows.
				ranges.Add(new MapScaleRange(ix, (int)max, (int)scale));
				scale /= 2;
			}

			return new MapScale(ranges);
		}




		/// <summary>
		/// Gets the map scale for mercator tiles (256 x 256 pixels).
		/// </summary>
		/// <value>
		/// The mercator tiles.
		/// </value>
		public static MapScale MercatorTiles
		{
			get
			{
				System.Collections.Generic.List<MapScaleRange> ranges = new System.Collections.Generic.List<MapScaleRange>();

				// Ranges run from coarsest to finest. The max of each range equals the min of the
				// range before it, with no gaps. This order fixes ScaleMin at 565 and ScaleMax at
				// 296,000,000.
				ranges.Add(new MapScaleRange(1, 148000000, 296000000));
				ranges.Add(new MapScaleRange(2, 74100000, 148000000));
				ranges.Add(new MapScaleRange(3, 37100000, 74100000));
				ranges.Add(new MapScaleRange(4, 18500000, 37100000));
				ranges.Add(new MapScaleRange(5, 9260000, 18500000));
				ranges.Add(new MapScaleRange(6, 4630000, 9260000));
				ranges.Add(new MapScaleRange(7, 2320000, 4630000));
				ranges.Add(new MapScaleRange(8, 1160000, 2320000));
				ranges.Add(new MapScaleRange(9, 579000, 1160000));
				ranges.Add(new MapScaleRange(10, 289000, 579000));
				ranges.Add(new MapScaleRange(11, 145000, 289000));
				ranges.Add(new MapScaleRange(12, 72400, 145000));
				ranges.Add(new MapScaleRange(13, 36200, 72400));
				ranges.Add(new MapScaleRange(14, 18100, 36200));
				ranges.Add(new MapScaleRange(15, 9050, 18100));
				ranges.Add(new MapScaleRange(16, 4520, 9050));
				ranges.Add(new MapScaleRange(17, 2260, 4520));
				ranges.Add(new MapScaleRange(18, 1130, 2260));
				ranges.Add(new MapScaleRange(19, 565, 1130));
				ranges.Add(new MapScaleRange(20, 0, 565));
				// A new instance is built on every access, so a Caption set on one instance is not
				// shared with the next.
				MapScale scale = new MapScale(ranges);
				scale.Caption = BriveVik.Maps.Providers.Properties.Resources.CaptionMapScaleMercatorTiles;
				return scale;
			}
		}

		/// <summary>
		/// Gets the available map scales.
		/// </summary>
		/// <value>
		/// The available map scales.
		/// </value>
		public static System.Collections.Generic.IEnumerable<MapScale> AvailableMapScales
		{
			get
			{
				MapScale[] result = new MapScale[]
				{
					MercatorTiles
				};
				return result;
			}
		}

		/// <summary>
		/// Gets or sets the caption to show in the user interface.
		/// </summary>
		/// <value>
		/// The caption.
		/// </value>
		public string Caption { get; set; }

		/// <summary>
		/// Gets the ranges.
		/// </summary>
		/// <value>
		/// The ranges.
		/// </value>
		public System.Collections.Generic.IEnumerable<MapScaleRange> Ranges { get; private set; }

		/// <summary>
		/// Gets the scale minimum.
		/// </summary>
		/// <value>
		/// The scale minimum.
		/// </value>
		public int ScaleMin
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the scale maximum.
		/// </summary>
		/// <value>
		/// The scale maximum.
		/// </value>
		public int ScaleMax
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the percent value in a logarithmic scale between (ScaleMin..ScaleMax) which is at zero at ScaleMax and is at one at ScaleMin.
		/// </summary>
		/// <param name="scale">The scale.</param>
		/// <returns></returns>
		public double GetPercentFromScale(int scale)
		{
			double scale_max = this.ScaleMax;
			double scale_min = this.ScaleMin;

			// A small denominator means a finer map, which maps to 1. A large denominator maps to
			// 0.
			if (scale < scale_min)
				return 1d;
			if (scale > scale_max)
				return 0d;
			double scale_max_log = Math.Log10(scale_max);
			double scale_min_log = Math.Log10(scale_min);

			double scale_log = Math.Log10(scale);

			// This interpolates log10 from 0 at ScaleMax to 1 at ScaleMin. Example, Mercator:
			// 1:100,000 gives about 0.56.
			double result = (scale_log - scale_max_log) / (scale_min_log - scale_max_log);
			// When ScaleMin equals ScaleMax the division is 0/0. The result then falls back to 1.
			if (!MathEx.IsFinite(result))
				result = 1;
			return result;
		}

		/// <summary>
		/// Determines if both scale values are the same value after converting both values to the exact MapScaleRange and retrieve the relative percent value.
		/// </summary>
		/// <param name="scale">The scale.</param>
		/// <param name="scaleA">The scale A.</param>
		/// <param name="scaleB">The scale B.</param>
		/// <returns></returns>
		public static bool Equals(MapScale scale, int scaleA, int scaleB)
		{
			if (scale == null)
				throw new ArgumentNullException();
			// Scales count as equal when their positions agree to 4 decimals. Values beyond either
			// end clamp to the same percent and so compare equal.
			return Math.Round(scale.GetPercentFromScale(scaleA), 4) == Math.Round(scale.GetPercentFromScale(scaleB), 4);
		}

		/// <summary>
		/// Determines if both scale values are the same value after converting both values to the exact MapScaleRange and retrieve the relative percent value.
		/// </summary>
		/// <param name="scaleA">The scale A.</param>
		/// <param name="scaleB">The scale B.</param>
		/// <returns></returns>
		public bool Equals(int scaleA, int scaleB)
		{
			return Equals(this, scaleA, scaleB);
		}


		/// <summary>
		/// Gets the scale denominator range from scale.
		/// </summary>
		/// <param name="scale">The scale.</param>
		/// <returns></returns>
		public MapScaleRange GetRangeFromScale(int scale)
		{
			double scale_max = this.ScaleMax;
			double scale_min = this.ScaleMin;

			// Out-of-range scales clamp to the finest or the coarsest range.
			if (scale < scale_min)
				return Ranges.Last();
			if (scale >= scale_max)
				return Ranges.First();
			foreach (MapScaleRange range in Ranges)
			{
				// Each range is half-open, [min, max). A scale equal to ScaleMax is clamped above
				// to the coarsest range.
				if (scale >= range.ScaleDenominatorMin && scale < range.ScaleDenominatorMax)
					return range;
			}
			return null;
		}


		/// <summary>
		/// Gets the scale denominator range from percent.
		/// </summary>
		/// <param name="percent">The percent.</param>
		/// <returns></returns>
		public MapScaleRange GetRangeFromPercent(double percent)
		{
			// Percent 0 maps to the coarsest range and 1 to the finest.
			if (percent <= 0)
				return Ranges.First();
			if (percent >= 1)
				return Ranges.Last();

			double scale_max = this.ScaleMax;
			double scale_min = this.ScaleMin;

			double scale_max_log = Math.Log10(scale_max);
			double scale_min_log = Math.Log10(scale_min);

			foreach (MapScaleRange range in Ranges)
			{
				// A range's max denominator gives its lower percent and its min denominator gives
				// its upper percent. A range whose min is 0 gives -Infinity as its log.
				double scale_min_range = Math.Log10(range.ScaleDenominatorMax);
				double range_min_percent = (scale_min_range - scale_max_log) / (scale_min_log - scale_max_log);
				double scale_max_range = Math.Log10(range.ScaleDenominatorMin);
				double range_max_percent = (scale_max_range - scale_max_log) / (scale_min_log - scale_max_log);

				// The bounds are inclusive, so at a shared edge the coarser range, listed first,
				// wins.
				if (percent <= range_max_percent && percent >= range_min_percent)
					return range;
			}
			return null;
		}

		/// <summary>
		/// Gets the scale from percent.
		/// </summary>
		/// <param name="percent">The percent.</param>
		/// <returns>The Scale denominator</returns>
		public int GetScaleFromPercent(double percent)
		{
			double scale_max = this.ScaleMax;
			double scale_min = this.ScaleMin;
			if (percent < 0)
				return (int)scale_max;
			if (percent > 1)
				return (int)scale_min;
			double scale_max_log = Math.Log10(scale_max);
			double scale_min_log = Math.Log10(scale_min);
			double result_log = (scale_min_log - scale_max_log) * percent + scale_max_log;
			// Example, Mercator: percent 0.5 gives 10^((2.75 + 8.47) / 2), which is about 409,000.
			// The fraction is truncated by the int cast.
			double result = Math.Pow(10, result_log);
			return (int)result;
		}

		/// <summary>
		/// Gets a scale denominator from a zoomlevel.
		/// </summary>
		/// <param name="zoomlevel">The zoomlevel.</param>
		/// <returns></returns>
		public MapScaleRange GetRangeFromZoomlevel(int zoomlevel)
		{
			// This returns the first range with a matching level and null if there is none. The
			// generated sets start at level 1, so level 0 is never found.
			foreach (MapScaleRange range in Ranges)
			{
				if (range.Zoomlevel == zoomlevel)
					return range;
			}
			return null;
		}
	}

	/// <summary>
	/// Represents a range for a scale denominator and the matching display zoom level.
	/// </summary>
	public class MapScaleRange
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MapScaleRange"/> class.
		/// </summary>
		public MapScaleRange()
		{
			// The defaults give an unbounded range, [0, int.MaxValue), with no zoom level.
			this.Zoomlevel = -1;
			this.ScaleDenominatorMin = 0;
			this.ScaleDenominatorMax = int.MaxValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MapScaleRange"/> class.
		/// </summary>
		/// <param name="zoomlevel">The zoomlevel.</param>
		/// <param name="scaleDenominatorMin">The scale denominator min.</param>
		/// <param name="scaleDenominatorMax">The scale denominator max.</param>
		public MapScaleRange(int zoomlevel, int scaleDenominatorMin, int scaleDenominatorMax)
		{
			this.Zoomlevel = zoomlevel;
			this.ScaleDenominatorMin = scaleDenominatorMin;
			this.ScaleDenominatorMax = scaleDenominatorMax;
		}

		/// <summary>
		/// Gets or sets the zoomlevel. May be -1 if not applicable.
		/// </summary>
		/// <value>
		/// The zoomlevel.
		/// </value>
		public int Zoomlevel { get; set; }

		/// <summary>
		/// Gets or sets the scale denominator min (so the range will be greater or equal).
		/// </summary>
		/// <value>
		/// The scale denominator min.
		/// </value>
		public int ScaleDenominatorMin { get; set; }

		/// <summary>
		/// Gets or sets the scale denominator max (so the range will be less than).
		/// </summary>
		/// <value>
		/// The scale denominator max.
		/// </value>
		public int ScaleDenominatorMax { get; set; }

		/// <summary>
		/// The same as <see cref="ScaleDenominatorMin"/>.
		/// </summary>
		public int ScaleMin
		{
			get { return ScaleDenominatorMin; }
			set { ScaleDenominatorMin = value; }
		}

		/// <summary>
		/// The same as <see cref="ScaleDenominatorMax"/>.
		/// </summary>
		public int ScaleMax
		{
			get { return ScaleDenominatorMax; }
			set { ScaleDenominatorMax = value; }
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		public string Description
		{
			get
			{
				if (this.Zoomlevel < 0)
					return string.Format("1:{0:N0}", this.Center);
				return string.Format("{0} - 1:{1:N0}", Zoomlevel, this.Center);
			}
		}

		/// <summary>
		/// Gets the description with scale denominator maximum.
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		public string DescriptionMax
		{
			get
			{
				if (this.Zoomlevel < 0)
					return string.Format("1:{0:N0}", this.ScaleDenominatorMax);
				return string.Format("{0} - 1:{1:N0}", Zoomlevel, this.ScaleDenominatorMax);
			}
		}

		/// <summary>
		/// Gets the center of the scale denominator range.
		/// </summary>
		/// <value>
		/// The center.
		/// </value>
		public int Center
		{
			get
			{
				// A range with a negative min or a non-positive max reports a center of 0.
				if ((this.ScaleDenominatorMax <= 0) || (this.ScaleDenominatorMin < 0))
					return 0;
				// This form avoids the int overflow of (min+max)/2 when max is int.MaxValue.
				return this.ScaleDenominatorMin + ((this.ScaleDenominatorMax - this.ScaleDenominatorMin) / 2);
			}
		}

		/// <summary>
		/// Normalizes this instance so the ScaleDenominatorMax is greater than or equal to ScaleDenominatorMin.
		/// </summary>
		public void Normalize()
		{
			if (this.ScaleDenominatorMax < this.ScaleDenominatorMin)
			{
				int swap = this.ScaleDenominatorMax;
				this.ScaleDenominatorMax = this.ScaleDenominatorMin;
				this.ScaleDenominatorMin = swap;
			}
		}
		/// <summary>
		/// Determines whether this instance is valid by checking, if the maximum is greater than or equal to minimum.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </returns>
		public bool IsValid()
		{
			// Ranges built by the constructor or setters are not checked. Call Normalize or
			// IsValid before relying on the order.
			return this.ScaleDenominatorMax >= this.ScaleDenominatorMin;
		}
	}
}
