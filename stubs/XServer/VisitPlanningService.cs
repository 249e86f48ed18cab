// Stand-in for the PTV xServer (see LocalXServer): the visit planning of XCluster (startPlanVisits,
// fetchVisitsResponse) as 015's tour planning calls it. The plan is computed from the request: in every week of the
// planning period the orders due that week (rhythm in weeks, first and last possible week) are put on the work days in
// date order; each day starts at the field worker, takes the nearest open visit next (straight-line distance, travel
// time at the speed of the request's stored profile from SpeedsKmh) and ends when the next visit plus the way back would
// exceed the day's maximum workload (WorkloadOptions.WorkloadsByDay, in the order of the work days); without workloads
// the due visits are shared evenly over the work days. Visits left over in a week are reported as skipped. The job is
// computed when it starts, so it answers SUCCEEDED at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace XServer
{
    public sealed partial class LocalXServer
    {
        private static readonly string[] WeekDayNames = { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "saturday" };

        private sealed class PlannedVisit
        {
            public string OrderId;
            public double[] Point;
            public double ServiceTime;
        }

        private JObject StartPlanVisits(JObject request)
        {
            JObject response = PlanVisits(request);
            string jobId = Guid.NewGuid().ToString("N");
            lock (_lock)
                _jobs[jobId] = new XServerJob { Service = "XCluster", Status = "SUCCEEDED", Response = response };
            // The job is stored already finished and answered as SUCCEEDED, so a caller never sees
            // it waiting; the PTV xServer instead returns a job that may still be queued or
            // running, which the client has to watch until it succeeds before fetching the result.
            return new JObject { ["id"] = jobId, ["status"] = "SUCCEEDED" };
        }

        private JObject FetchVisitsResponse(string jobId, out string error)
        {
            error = null;
            XServerJob job;
            lock (_lock)
            {
                if (jobId == null || !_jobs.TryGetValue(jobId, out job) || job.Response == null)
                {
                    error = "No visit planning job '" + jobId + "'.";
                    return null;
                }
            }
            return job.Response;
        }

        private static DateTime GetDate(JObject o, string name)
        {
            JToken value = Get(o, name);
            if (value == null)
                return DateTime.Today;
            if (value.Type == JTokenType.Date)
                return ((DateTime)value).Date;
            return DateTime.Parse((string)value, CultureInfo.InvariantCulture).Date;
        }

        private JObject PlanVisits(JObject request)
        {
            double speed = SpeedOfRequest(request);
            var options = Get(request, "planVisitsOptions") as JObject;
            var period = Get(options, "planningPeriod") as JObject;
            DateTime startDate = GetDate(period, "startDate");
            int weeks = Math.Max(1, (int)(Get(period, "numberOfWeeks") ?? 1));
            var workDays = Get(options, "workDays") as JObject;
            var workloads = (Get(Get(options, "workloadOptions") as JObject, "workloadsByDay") as JArray ?? new JArray()).OfType<JObject>()
                .Select(_w => GetDouble(_w, "maximumWorkload")).ToList();

            double[] home = LocationPoint(Get(Get(request, "fieldWorker") as JObject, "location") as JObject);
            var points = new Dictionary<string, double[]>(StringComparer.Ordinal);
            foreach (var location in (Get(request, "locations") as JArray ?? new JArray()).OfType<JObject>())
                points[GetString(location, "id")] = LocationPoint(Get(location, "routeLocation") as JObject);
            var orders = (Get(request, "orders") as JArray ?? new JArray()).OfType<JObject>().ToList();

            var visits = new JArray();
            var visitWeeks = new JArray();
            var notPlanned = new JArray();
            var visitNumbers = new Dictionary<string, int>(StringComparer.Ordinal);
            foreach (var order in orders)
            {
                if (!points.ContainsKey(GetString(order, "locationId") ?? "") || points[GetString(order, "locationId")] == null)
                    notPlanned.Add(GetString(order, "id"));
            }

            for (int week = 1; week <= weeks; week++)
            {
                // The work days of this week in date order, each with its maximum workload (in the order of the work days).
                var days = new List<DateTime>();
                for (int d = 0; d < 7; d++)
                {
                    DateTime date = startDate.AddDays((week - 1) * 7 + d);
                    if ((bool?)Get(workDays, WeekDayNames[(int)date.DayOfWeek]) == true)
                        days.Add(date);
                }
                var ordered = days.OrderBy(_d => ((int)_d.DayOfWeek + 6) % 7).ToList();
                var capacity = days.ToDictionary(_d => _d, _d => {
                    int i = ordered.IndexOf(_d);
                    return i < workloads.Count ? workloads[i] : double.MaxValue;
                });

                var due = new List<PlannedVisit>();
                foreach (var order in orders)
                {
                    double[] point;
                    string locationId = GetString(order, "locationId");
                    if (locationId == null || !points.TryGetValue(locationId, out point) || point == null)
                        continue;
                    int rhythm = Math.Max(1, (int)(Get(order, "visitRhythmInWeeks") ?? 1));
                    int first = (int?)Get(order, "weekOfPossibleFirstVisit") ?? 1;
                    int last = (int?)Get(order, "weekOfPossibleLastVisit") ?? weeks;
                    if (week < first || week > last || (week - first) % rhythm != 0)
                        continue;
                    var serviceTimes = (Get(order, "serviceTimes") as JArray ?? new JArray()).Select(_s => (double)_s).ToList();
                    int perWeek = Math.Max(1, (int)(Get(order, "numberOfVisitsPerWeek") ?? 1));
                    for (int k = 0; k < perWeek; k++)
                        due.Add(new PlannedVisit { OrderId = GetString(order, "id"), Point = point, ServiceTime = serviceTimes.Count == 0 ? 0 : serviceTimes[Math.Min(k, serviceTimes.Count - 1)] });
                }

                // Without workloads the due visits are shared evenly over the work days.
                int perDay = days.Count == 0 ? 0 : (due.Count + days.Count - 1) / days.Count;
                var visitDays = new JArray();
                double weekTravel = 0, weekService = 0;
                foreach (DateTime date in days)
                {
                    double max = capacity[date];
                    double[] at = home;
                    double time = 0, travel = 0, service = 0;
                    int startIndex = visits.Count;
                    var onDay = new HashSet<string>(StringComparer.Ordinal);
                    while (due.Count > 0)
                    {
                        PlannedVisit next = due.Where(_v => !onDay.Contains(_v.OrderId))
                            .OrderBy(_v => GeoMath.Distance(at[0], at[1], _v.Point[0], _v.Point[1])).FirstOrDefault();
                        if (next == null)
                            break;
                        double way = GeoMath.TravelTime(GeoMath.Distance(at[0], at[1], next.Point[0], next.Point[1]), speed);
                        double back = GeoMath.TravelTime(GeoMath.Distance(next.Point[0], next.Point[1], home[0], home[1]), speed);
                        bool fits = max == double.MaxValue ? onDay.Count < perDay : time + way + next.ServiceTime + back <= max;
                        if (!fits)
                            break;
                        due.Remove(next);
                        onDay.Add(next.OrderId);
                        int number;
                        visitNumbers.TryGetValue(next.OrderId, out number);
                        visitNumbers[next.OrderId] = number + 1;
                        visits.Add(new JObject {
                            ["visitDate"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                            ["serviceTime"] = next.ServiceTime,
                            ["orderId"] = next.OrderId,
                            ["visitNumber"] = number,
                            ["travelTimeToVisit"] = way,
                        });
                        time += way + next.ServiceTime;
                        travel += way;
                        service += next.ServiceTime;
                        at = next.Point;
                    }
                    if (visits.Count == startIndex)
                        continue;
                    double wayBack = GeoMath.TravelTime(GeoMath.Distance(at[0], at[1], home[0], home[1]), speed);
                    travel += wayBack;
                    weekTravel += travel;
                    weekService += service;
                    visitDays.Add(new JObject {
                        ["visitDate"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        ["startIndex"] = startIndex,
                        ["endIndex"] = visits.Count,
                        ["travelTime"] = travel,
                        ["serviceTime"] = service,
                        ["travelTimeAfterLastVisit"] = wayBack,
                        ["overnightStay"] = false,
                    });
                }
                visitWeeks.Add(new JObject {
                    ["visitDays"] = visitDays,
                    ["visitOrderIdsSkipped"] = new JArray(due.Select(_v => _v.OrderId).Distinct()),
                    ["travelTime"] = weekTravel,
                    ["serviceTime"] = weekService,
                });
            }

            return new JObject {
                ["$type"] = "VisitsResponse",
                ["visits"] = visits,
                ["visitWeeks"] = visitWeeks,
                ["visitOrderIdsNotPlanned"] = notPlanned,
            };
        }
    }
}
