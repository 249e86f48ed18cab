/*
 * Tracks the axis-aligned bounding box of a set of coordinates, tests points against it with
 * inclusive edges, and clamps points into it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Maps.DistanceMatrix
{
	[DebuggerDisplay("Lat={LatMin}...{LatMax}, Lon={LonMin}...{LonMax}")]
	public class CoordinateRange
	{
		public double LatMin { get; set; }
		public double LatMax { get; set; }

		public double LonMin { get; set; }
		public double LonMax { get; set; }

		public double ExtentLat { get { return LatMax - LatMin; } }
		public double ExtentLon { get { return LonMax - LonMin; } }

		public void Calculate(IEnumerable<Coordinate> coordinates)
		{
			// Starting from the opposite extremes lets the first coordinate set all four bounds.
			// An empty sequence leaves each Min above its Max, so extents are negative and
			// Contains is false for every point.
			LatMin = double.MaxValue;
			LonMin = double.MaxValue;

			LatMax = double.MinValue;
			LonMax = double.MinValue;

			foreach (var c in coordinates)
			{
				LatMin = Math.Min(c.Lat, LatMin);
				LonMin = Math.Min(c.Lon, LonMin);

				LatMax = Math.Max(c.Lat, LatMax);
				LonMax = Math.Max(c.Lon, LonMax);
			}
		}

		public bool Contains(Coordinate c)
		{
			return c.Lat >= this.LatMin && c.Lat <= this.LatMax && c.Lon >= this.LonMin && c.Lon <= this.LonMax;
		}

		/// <summary>
		/// Returns a clamped copy and leaves c unchanged; with Lat 0..10, a point at Lat 12 snaps
		/// to 10.
		/// </summary>
		public Coordinate SnapToRange(Coordinate c)
		{
			Coordinate r = new Coordinate(c.Lat, c.Lon);
			r.Lat = Math.Max(r.Lat, this.LatMin);
			r.Lat = Math.Min(r.Lat, this.LatMax);

			r.Lon = Math.Max(r.Lon, this.LonMin);
			r.Lon = Math.Min(r.Lon, this.LonMax);

			return r;
		}
	}
}
