// Stand-in for the PTV xServer (see LocalXServer): the JSON API as 003's XServerClient calls it, POST
// services/rs/{service}/{operation}. Routes are straight lines through the waypoints ([x, y] = [lon, lat]); the travel
// time is the length at the speed of the request's stored profile (or routing type) from SpeedsKmh. A distance matrix
// holds those distances and times between all start locations; it is computed when its job starts, so the job answers
// SUCCEEDED at once. Visit planning (XCluster) is computed in VisitPlanningService.cs; tour planning (XTour) is not
// computed here and answers an xServer error.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace XServer
{
    public sealed partial class LocalXServer
    {
        private sealed class DistanceMatrix
        {
            public double[,] Distances;
            public double[,] TravelTimes;
        }

        private sealed class XServerJob
        {
            public string Service;
            public string Status;
            public string MatrixId;
            public JObject Response;
        }

        private readonly Dictionary<string, DistanceMatrix> _matrices = new Dictionary<string, DistanceMatrix>(StringComparer.Ordinal);
        private readonly Dictionary<string, XServerJob> _jobs = new Dictionary<string, XServerJob>(StringComparer.Ordinal);

        /// <summary>Ids of the distance matrices stored now (created and not deleted).</summary>
        public IList<string> DistanceMatrixIds
        {
            get { lock (_lock) { return _matrices.Keys.ToList(); } }
        }

        /// <summary>Distance in metres from start location <paramref name="from"/> to <paramref name="to"/> of a stored matrix.</summary>
        public double GetMatrixDistance(string id, int from, int to)
        {
            lock (_lock)
                return _matrices[id].Distances[from, to];
        }

        /// <summary>The answer to one xServer operation; null (with the error text) for an operation not offered.</summary>
        private object AnswerXServer(string service, string operation, JObject request, out string error)
        {
            error = null;
            switch (service + "/" + operation)
            {
                case "XRoute/calculateRoute":
                    return CalculateRoute(request);
                case "XDima/startCreateDistanceMatrix":
                    return StartCreateDistanceMatrix(request);
                case "XDima/fetchDistanceMatrixResponse":
                    return FetchDistanceMatrixResponse(GetString(request, "id"), out error);
                case "XDima/deleteDistanceMatrix":
                    return DeleteDistanceMatrix(GetString(request, "id"), out error);
                case "XRuntime/getProfiles":
                    return GetProfiles();
                case "XCluster/startPlanVisits":
                    return StartPlanVisits(request);
                case "XCluster/fetchVisitsResponse":
                    return FetchVisitsResponse(GetString(request, "id"), out error);
            }
            switch (operation)
            {
                case "watchJob":
                    return JobAnswer(service, GetString(request, "id"), null, out error);
                case "stopJob":
                    return JobAnswer(service, GetString(request, "id"), "STOPPING", out error);
                case "deleteJob":
                    return DeleteJob(service, GetString(request, "id"), out error);
            }
            error = "The operation " + service + "/" + operation + " is not offered by this server.";
            return null;
        }

        private double SpeedOfRequest(JObject request)
        {
            string profile = GetString(request, "storedProfile");
            if (profile != null && SpeedsKmh.ContainsKey(profile))
                return SpeedOf(profile);
            var options = (Get(request, "routeOptions") ?? Get(request, "distanceMatrixOptions")) as JObject;
            return SpeedOf(GetString(options, "routingType"));
        }

        /// <summary>[lon, lat] of a route location: off road ("offRoadCoordinate") or on road ("coordinate").</summary>
        private static double[] LocationPoint(JObject location)
        {
            var coordinate = (Get(location, "offRoadCoordinate") ?? Get(location, "coordinate")) as JObject;
            if (coordinate == null)
                return null;
            return new[] { GetDouble(coordinate, "x"), GetDouble(coordinate, "y") };
        }

        private JObject CalculateRoute(JObject request)
        {
            var points = new List<double[]>();
            foreach (var waypoint in (Get(request, "waypoints") as JArray ?? new JArray()).OfType<JObject>())
            {
                var location = Get(waypoint, "location") as JObject;
                if (location != null)
                {
                    double[] point = LocationPoint(location);
                    if (point != null)
                        points.Add(point);
                }
                foreach (var coordinate in (Get(waypoint, "coordinates") as JArray ?? new JArray()).OfType<JObject>())
                    points.Add(new[] { GetDouble(coordinate, "x"), GetDouble(coordinate, "y") });
            }
            double distance = GeoMath.Length(points);
            return new JObject {
                ["$type"] = "RouteResponse",
                ["distance"] = distance,
                ["travelTime"] = GeoMath.TravelTime(distance, SpeedOfRequest(request)),
            };
        }

        private JObject StartCreateDistanceMatrix(JObject request)
        {
            var points = (Get(request, "startLocations") as JArray ?? new JArray()).OfType<JObject>()
                .Select(LocationPoint).Where(_p => _p != null).ToList();
            double speed = SpeedOfRequest(request);
            var matrix = new DistanceMatrix {
                Distances = new double[points.Count, points.Count],
                TravelTimes = new double[points.Count, points.Count],
            };
            for (int f = 0; f < points.Count; f++)
            {
                for (int t = 0; t < points.Count; t++)
                {
                    // Each cell comes from the straight line between the two start locations at
                    // one speed for the whole matrix, whereas the real xDima computes distances
                    // and travel times over its road network.
                    matrix.Distances[f, t] = GeoMath.Distance(points[f][0], points[f][1], points[t][0], points[t][1]);
                    matrix.TravelTimes[f, t] = GeoMath.TravelTime(matrix.Distances[f, t], speed);
                }
            }
            string matrixId = Guid.NewGuid().ToString("N");
            string jobId = Guid.NewGuid().ToString("N");
            lock (_lock)
            {
                _matrices[matrixId] = matrix;
                _jobs[jobId] = new XServerJob { Service = "XDima", Status = "SUCCEEDED", MatrixId = matrixId };
            }
            return new JObject { ["id"] = jobId, ["status"] = "SUCCEEDED" };
        }

        private JObject FetchDistanceMatrixResponse(string jobId, out string error)
        {
            error = null;
            XServerJob job;
            lock (_lock)
            {
                if (jobId == null || !_jobs.TryGetValue(jobId, out job) || job.MatrixId == null)
                {
                    error = "No distance matrix job '" + jobId + "'.";
                    return null;
                }
            }
            return new JObject { ["$type"] = "DistanceMatrixResponse", ["summary"] = new JObject { ["id"] = job.MatrixId } };
        }

        private JObject DeleteDistanceMatrix(string matrixId, out string error)
        {
            error = null;
            lock (_lock)
            {
                if (matrixId == null || !_matrices.Remove(matrixId))
                {
                    error = "No distance matrix '" + matrixId + "'.";
                    return null;
                }
            }
            return new JObject { ["$type"] = "DistanceMatrixResponse", ["summary"] = new JObject { ["id"] = matrixId } };
        }

        /// <summary>The job's state; a stop request only changes a job that has not finished.</summary>
        private JObject JobAnswer(string service, string jobId, string newStatus, out string error)
        {
            error = null;
            XServerJob job;
            lock (_lock)
            {
                if (jobId == null || !_jobs.TryGetValue(jobId, out job) || job.Service != service)
                {
                    error = "No job '" + jobId + "' at " + service + ".";
                    return null;
                }
                if (newStatus != null && job.Status != "SUCCEEDED" && job.Status != "FAILED")
                    job.Status = newStatus;
            }
            return new JObject { ["id"] = jobId, ["status"] = job.Status };
        }

        private JObject DeleteJob(string service, string jobId, out string error)
        {
            error = null;
            lock (_lock)
            {
                XServerJob job;
                if (jobId == null || !_jobs.TryGetValue(jobId, out job) || job.Service != service)
                {
                    error = "No job '" + jobId + "' at " + service + ".";
                    return null;
                }
                _jobs.Remove(jobId);
            }
            return new JObject { ["$type"] = "VoidResponse" };
        }

        /// <summary>One stored profile per transport mode the server knows a speed for.</summary>
        private JObject GetProfiles()
        {
            List<string> names;
            lock (_lock)
                names = SpeedsKmh.Keys.ToList();
            if (names.Count == 0)
                names.Add("car");
            return new JObject {
                ["$type"] = "ProfilesResponse",
                ["profiles"] = new JArray(names.Select(_n => new JObject { ["name"] = _n, ["displayName"] = _n })),
            };
        }
    }
}
