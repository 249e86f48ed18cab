using System;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// The work day settings of one weekday (TourPlanSettings.EmployeeWorkDays) evaluated for one
    /// employee row. Times and workloads are seconds.
    /// </summary>
    internal class EmployeeWorkDay
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Seconds since midnight.
        /// </summary>
        public int StartTime { get; set; }

        public int MaxWorkload { get; set; }

        public int DesiredWorkload { get; set; }

        public static EmployeeWorkDay FromRow(TourDataRow row, DayOfWeek day)
        {
            var settings = row.TourPlanSettings.EmployeeWorkDays[(int)day];
            return new EmployeeWorkDay
            {
                Enabled = settings.Enabled.Eval(row),
                StartTime = settings.StartTime.Eval(row),
                MaxWorkload = settings.MaxWorkload.Eval(row),
                DesiredWorkload = settings.DesiredWorkload.Eval(row),
            };
        }
    }
}
