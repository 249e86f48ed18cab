// Stand-in for the routing server (see LocalXServer): the isoline and route parts of the program's geocoder service, as
// 039's IsolineClient and RouteClient call them. Routes are straight lines through the points; their duration is the
// length at the speed of the transport mode. An isoline is the circle of the range around the centre: the range in
// metres (RangeType 0, Distance) or the distance covered in the range's seconds at the mode's speed (RangeType 1, Time).
// JSON names and numbers are those of the 029 models (RangeTypes, RouteDetails, Isoline/RouteResponseStates).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace XServer
{
    public sealed partial class LocalXServer
    {
        private const int RangeTypeDistance = 0;
        private const int RangeTypeTime = 1;
        private const int RouteDetailsGeometry = 1;
        private const int IsolineSegments = 72;

        private readonly Dictionary<string, int> _isolinesUsed = new Dictionary<string, int>(StringComparer.Ordinal);

        private JObject Isoline(JObject request)
        {
            string license = GetString(request, "License") ?? "";
            double lat = GetDouble(request, "CenterLat");
            double lon = GetDouble(request, "CenterLon");
            double range = GetDouble(request, "Range");
            int rangeType = Get(request, "RangeType") == null ? RangeTypeDistance : (int)Get(request, "RangeType");
            string mode = GetString(request, "TransportMode") ?? "Car";
            lock (_lock)
                _isolinesUsed[license] = (_isolinesUsed.ContainsKey(license) ? _isolinesUsed[license] : 0) + 1;

            double radius;
            if (rangeType == RangeTypeDistance)
                radius = range;
            else if (rangeType == RangeTypeTime)
                radius = SpeedOf(mode) / 3.6 * range;
            else
                return new JObject { ["ID"] = Guid.NewGuid().ToString(), ["Status"] = 2, ["Geometry"] = null };

            if (radius <= 0)
                return new JObject { ["ID"] = Guid.NewGuid().ToString(), ["Status"] = 0, ["Geometry"] = null };

            var ring = GeoMath.Circle(lon, lat, radius, IsolineSegments);
            return new JObject {
                ["ID"] = Guid.NewGuid().ToString(),
                ["Status"] = 1,
                ["Geometry"] = new JObject {
                    ["Type"] = "MultiPolygon",
                    ["coordinates"] = JArray.FromObject(new[] { new[] { ring } }),
                },
            };
        }

        private JObject IsolineQuotaAnswer(string license)
        {
            int used;
            lock (_lock)
                _isolinesUsed.TryGetValue(license ?? "", out used);
            return new JObject {
                ["Products"] = new JArray(new JObject {
                    ["Description"] = "Isolines",
                    ["Remaining"] = Math.Max(0, IsolineQuota - used),
                    ["Total"] = IsolineQuota,
                })
            };
        }

        private JObject Route(JObject request)
        {
            var points = new List<double[]>();
            AddPoint(points, Get(request, "Start"));
            var waypoints = Get(request, "Waypoints") as JArray;
            if (waypoints != null)
            {
                foreach (var waypoint in waypoints)
                    AddPoint(points, waypoint);
            }
            AddPoint(points, Get(request, "End"));
            if (points.Count < 2)
                return new JObject { ["ID"] = Guid.NewGuid().ToString(), ["Status"] = 0, ["Routes"] = new JArray() };

            var profile = Get(request, "Profile") as JObject;
            string mode = GetString(profile, "TransportMode") ?? "Car";
            double distance = GeoMath.Length(points);
            bool geometry = Get(request, "Details") != null && (int)Get(request, "Details") == RouteDetailsGeometry;
            var route = new JObject {
                ["Duration"] = GeoMath.TravelTime(distance, SpeedOf(mode)),
                ["Distance"] = distance,
                ["Geometry"] = geometry
                    ? new JObject { ["Type"] = "MultiLineString", ["coordinates"] = JArray.FromObject(new[] { points.ToArray() }) }
                    : null,
            };
            return new JObject { ["ID"] = Guid.NewGuid().ToString(), ["Status"] = 1, ["Routes"] = new JArray(route) };
        }

        /// <summary>
        /// A point of the request: a GeoJSON point ("coordinates": [lon, lat]) or the text "lon,lat" that 034's Coordinate
        /// turns into through its type converter (the form the program's client sends).
        /// </summary>
        private static void AddPoint(List<double[]> points, JToken point)
        {
            if (point == null)
                return;
            if (point.Type == JTokenType.String)
            {
                string[] parts = ((string)point).Split(',');
                if (parts.Length == 2)
                    points.Add(new[] { ParseDouble(parts[0].Trim()), ParseDouble(parts[1].Trim()) });
                return;
            }
            var coordinates = Get(point as JObject, "coordinates") as JArray;
            if (coordinates != null && coordinates.Count >= 2)
                points.Add(new[] { (double)coordinates[0], (double)coordinates[1] });
        }

        private JObject SupportedTransportations()
        {
            List<string> modes;
            lock (_lock)
                modes = SpeedsKmh.Keys.ToList();
            if (modes.Count == 0)
                modes.Add("Car");
            var items = new JArray();
            foreach (string mode in modes)
            {
                items.Add(new JObject { ["TransportMode"] = mode, ["RangeType"] = RangeTypeDistance });
                items.Add(new JObject { ["TransportMode"] = mode, ["RangeType"] = RangeTypeTime });
            }
            return new JObject { ["SupportedTransportations"] = items };
        }
    }
}
