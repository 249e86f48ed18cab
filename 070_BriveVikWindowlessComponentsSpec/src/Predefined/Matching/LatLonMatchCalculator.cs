using System;
using System.Globalization;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Matching
{
	/// <summary>
	/// Rates how well the latitude and longitude columns of a table fit a map: every row whose two
	/// values are numbers inside ValidCoordinateArea (longitude X, latitude Y) counts as usable.
	/// More than 95% usable rows give green, at least 50% yellow, less red. With
	/// CombinedQualityModes.ReduceByOne any unusable row lowers the quality by one step from green
	/// instead (all usable: green, some unusable: yellow, none usable: red).
	/// </summary>
	public class LatLonMatchCalculator
	{
		public IDataSource DataSource { get; set; }

		public string LatColumnName { get; set; }

		public string LonColumnName { get; set; }

		/// <summary>
		/// Area of valid coordinates; null or an empty area allows the whole globe.
		/// </summary>
		public RectangleF? ValidCoordinateArea { get; set; }

		public CombinedQualityModes CombinedQualityMode { get; set; } = CombinedQualityModes.Default;

		public LatLonMatchResult CalcMatch()
		{
			var result = new LatLonMatchResult();
			Column latCol = DataSource?.Columns?[LatColumnName ?? string.Empty];
			Column lonCol = DataSource?.Columns?[LonColumnName ?? string.Empty];
			if (latCol == null || lonCol == null)
			{
				result.HasError = true;
				return result;
			}

			RectangleF area = ValidCoordinateArea ?? RectangleF.Empty;
			if (area.Width <= 0 || area.Height <= 0)
				area = new RectangleF(-180f, -90f, 360f, 180f);

			for (int i = 0; i < DataSource.Count; i++)
			{
				object lat = latCol[i];
				object lon = lonCol[i];
				if (IsEmpty(lat) && IsEmpty(lon))
				{
					result.EmptyCount++;
					continue;
				}
				double dLat, dLon;
				if (TryGetDouble(lat, out dLat) && TryGetDouble(lon, out dLon)
					&& dLon >= area.Left && dLon <= area.Right && dLat >= area.Top && dLat <= area.Bottom)
					result.ValidCount++;
				else
					result.InvalidCount++;
			}

			int counted = result.ValidCount + result.InvalidCount;
			if (counted == 0 || result.ValidCount == 0)
			{
				result.Quality = AmpelValues.Red;
			}
			else if (CombinedQualityMode == CombinedQualityModes.ReduceByOne)
			{
				result.Quality = result.InvalidCount == 0 ? AmpelValues.Green : AmpelValues.Yellow;
			}
			else
			{
				double percent = 100.0 * result.ValidCount / counted;
				result.Quality = percent > 95 ? AmpelValues.Green : percent >= 50 ? AmpelValues.Yellow : AmpelValues.Red;
			}
			return result;
		}

		private static bool IsEmpty(object value)
		{
			return value == null || value is DBNull || (value is string s && s.Trim().Length == 0);
		}

		private static bool TryGetDouble(object value, out double d)
		{
			d = 0;
			if (IsEmpty(value))
				return false;
			if (value is string s)
			{
				return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
					|| double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			}
			if (value is IConvertible)
			{
				try
				{
					d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					return !double.IsNaN(d) && !double.IsInfinity(d);
				}
				catch (FormatException)
				{
					return false;
				}
				catch (InvalidCastException)
				{
					return false;
				}
			}
			return false;
		}
	}
}
