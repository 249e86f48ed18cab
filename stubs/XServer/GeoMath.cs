// Stand-in for the geocoding and routing servers (see LocalXServer): the plain geometry its answers are computed with
// (straight lines on the sphere instead of a road network).
using System;
using System.Collections.Generic;

namespace XServer
{
    internal static class GeoMath
    {
        private const double EarthRadius = 6371000.0;

        private const double MetersPerDegree = Math.PI * EarthRadius / 180.0;

        /// <summary>Great-circle distance in metres between two WGS84 positions.</summary>
        public static double Distance(double lon1, double lat1, double lon2, double lat2)
        {
            double p1 = lat1 * Math.PI / 180.0;
            double p2 = lat2 * Math.PI / 180.0;
            double dp = p2 - p1;
            double dl = (lon2 - lon1) * Math.PI / 180.0;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        /// <summary>Length in metres of the line through the points (each [lon, lat]).</summary>
        public static double Length(IList<double[]> points)
        {
            double length = 0;
            for (int i = 1; i < points.Count; i++)
                length += Distance(points[i - 1][0], points[i - 1][1], points[i][0], points[i][1]);
            return length;
        }

        /// <summary>Seconds it takes to cover the distance at the speed.</summary>
        public static double TravelTime(double meters, double speedKmh)
        {
            return speedKmh <= 0 ? 0 : meters / (speedKmh / 3.6);
        }

        /// <summary>Closed ring ([lon, lat] points, first equals last) of the circle of the radius around the centre.</summary>
        public static double[][] Circle(double lon, double lat, double radius, int segments)
        {
            var ring = new double[segments + 1][];
            double dLat = radius / MetersPerDegree;
            double dLon = radius / (MetersPerDegree * Math.Cos(lat * Math.PI / 180.0));
            for (int i = 0; i < segments; i++)
            {
                double angle = 2 * Math.PI * i / segments;
                ring[i] = new[] { lon + dLon * Math.Cos(angle), lat + dLat * Math.Sin(angle) };
            }
            ring[segments] = ring[0];
            return ring;
        }
    }
}
