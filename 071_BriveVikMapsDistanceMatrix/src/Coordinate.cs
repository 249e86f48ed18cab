/*
 * Treats a latitude/longitude pair as a point in a flat plane, with Lon as x and Lat as y.
 * Distances, vector sums and differences, turn angles and line sides are all computed with plane
 * geometry on raw degree values. Equality compares both values exactly, which lets coordinates
 * serve as dictionary keys.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Maps.DistanceMatrix
{
	[DebuggerDisplay("Lat={Lat}, Lon={Lon}")]
	public class Coordinate
	{
		public Coordinate()
		{
		}

		public Coordinate(double lat,double lon)
		{
			this.Lat = lat;
			this.Lon = lon;
		}		

		public double Lon { get; set; }
		public double Lat { get; set; }

		/// <summary>
		/// Squared planar distance in degree units; from (Lat 0, Lon 0) to (Lat 3, Lon 4) it is 25,
		/// and DistanceTo gives 5.
		/// </summary>
		public double SquareDistanceTo(Coordinate c)
		{
			double d = Math.Pow(c.Lon - this.Lon,2)+Math.Pow(c.Lat - this.Lat,2);
			return d;
		}

		public double DistanceTo(Coordinate c)
		{
			double d = this.SquareDistanceTo(c);
			return Math.Sqrt(d);
		}

		public override bool Equals(object obj)
		{
			Coordinate c = obj as Coordinate;
			if(c==null)return false;
			return this.Lat == c.Lat && this.Lon == c.Lon;
		}

		public static bool operator==(Coordinate a, Coordinate b)
		{
			// Object.Equals gives true for two nulls and false when only one side is null, before
			// it calls Equals.
			return Object.Equals(a, b);
		}
		public static bool operator !=(Coordinate a, Coordinate b)
		{
			return !Object.Equals(a, b);
		}
		private static int CircularShift(int i, int n)
		{
			return i << n | i >> 4-n;
		}
		public override int GetHashCode()
		{
			int h1 = this.Lat.GetHashCode();
			int h2 = CircularShift(this.Lat.GetHashCode(), 2);
			return h1 ^ h2;
		}

		public static Coordinate operator +(Coordinate c1, Coordinate c2)
		{
			return new Coordinate() { Lat=c1.Lat+c2.Lat, Lon=c1.Lon+c2.Lon};
		}
		public static Coordinate operator -(Coordinate c1, Coordinate c2)
		{
			return new Coordinate() { Lat = c1.Lat - c2.Lat, Lon = c1.Lon - c2.Lon };
		}

		private static double AcosApprox(double x)
		{
			double p = (-0.6981317007977321 * x * x - 0.8726646259971648) * x + 1.5707963267948966;
			return p;
		}

		public static double GetAngleQuick(Coordinate a, Coordinate b, Coordinate c)
		{
			return InternalGetAngle(a, b, c, (x)=> AcosApprox(x));
		}
		public static double GetAngle(Coordinate a, Coordinate b, Coordinate c)
		{
			return InternalGetAngle(a, b, c, (x)=> Math.Acos(x));
		}

		/// <summary>
		/// Angle in degrees between segment a→b and segment b→c, so going straight on gives 0 and a
		/// right-angle turn gives 90; a zero-length segment divides by zero and yields NaN.
		/// </summary>
		private static double InternalGetAngle(Coordinate a, Coordinate b, Coordinate c, Func<double, double> acos)
		{
			double d01a = b.Lon - a.Lon;
			double d01b = b.Lat - a.Lat;
			double v2a = c.Lon - b.Lon;
			double v2b = c.Lat - b.Lat;
			double v1Abs = Math.Sqrt((d01a * d01a) + (d01b * d01b));
			double v2Abs = Math.Sqrt((v2a * v2a) + (v2b * v2b));
			double cosAngleRad = ((d01a*v2a) + (d01b*v2b))/(v1Abs*v2Abs);

			double angle = Math.Acos(cosAngleRad) * 180 / Math.PI;
			return angle;
		}

		/// <summary>
		/// Sign of the cross product of a→b and a→q: +1 when q lies left of the directed line, -1
		/// when it lies right, 0 when it is on the line; a=(0,0), b=(Lon 1, Lat 0), q=(Lon 0, Lat
		/// 1) gives +1.
		/// </summary>
		public static int GetSide(Coordinate a, Coordinate b, Coordinate q)
		{
			double r = (q.Lon * (a.Lat - b.Lat) + q.Lat * (b.Lon - a.Lon) + a.Lon * b.Lat - a.Lat * b.Lon);
			return Math.Sign(r);
		}
	}
}
