using System.Collections.Generic;
using CYRINO.XServer.Client;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// One planned week of an employee: its days and the visit orders skipped in it. Times are
    /// seconds.
    /// </summary>
    internal class ResultWeek
    {
        /// <summary>
        /// Week number within the planning period, starting at 1.
        /// </summary>
        public int Week { get; set; }

        public int ServiceTime { get; set; }

        public int TravelTime { get; set; }

        public List<ResultDay> Days { get; } = new();

        public List<string> VisitOrderIdsNotPlanned { get; } = new();
    }

    /// <summary>
    /// One day of a week: the server's visit day and the events of the day in order (the start
    /// point first, then the visits, then the return or the hotel).
    /// </summary>
    internal class ResultDay
    {
        public int Week { get; set; }

        public VisitDay VisitDay { get; set; }

        public bool OvernightStay { get; set; }

        public List<ResultEvent> Events { get; } = new();

        /// <summary>
        /// Orders the tour optimization of this day could not place.
        /// </summary>
        public List<string> VisitOrderIDsNotPlanned { get; } = new();
    }

    /// <summary>
    /// One stop of a day. CustomerId is null at the employee location (start, return) and at a
    /// hotel. Time is the arrival in seconds since midnight, TravelTime the drive before the stop.
    /// </summary>
    internal class ResultEvent
    {
        public string CustomerId { get; set; }

        public Coordinate Location { get; set; }

        public int Time { get; set; }

        public int ServiceTime { get; set; }

        public int TravelTime { get; set; }

        public int VisitNumber { get; set; }
    }
}
