using System;
using System.Collections.Generic;
using System.Linq;
using CYRINO.XServer.Client;
using DistanceMode = CYRINO.Easymap.Tours.Data.DistanceMode;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// The planning state of one employee (one part of the tour plan): key and name, the
    /// customers, the work days and workloads evaluated from the plan settings, the vacation days
    /// and the state of the compact visit distribution, which re-plans with extra free days.
    /// </summary>
    internal class TourDataPart
    {
        /// <summary>
        /// Per week (keyed by the week's first day) how many work days the compaction still uses.
        /// </summary>
        internal class CompactVisitDistributionData
        {
            public int MaxDays { get; set; }
            public int CurrentDays { get; set; }
            public int CurrentWorkTimeDay { get; set; }
        }

        public object Key { get; set; }

        public object Name { get; set; }

        /// <summary>
        /// The customers of this employee by customer id (the key as text).
        /// </summary>
        public Dictionary<string, CustomerData> CustomerKeys { get; } = new Dictionary<string, CustomerData>();

        public int PlanNumberOfWeeks { get; set; }

        /// <summary>
        /// Indexed by (int)DayOfWeek, Sunday first.
        /// </summary>
        public List<EmployeeWorkDay> EmployeeWorkDays { get; private set; } = new List<EmployeeWorkDay>();

        public Week WorkDays { get; set; }

        /// <summary>
        /// Weekly workload in seconds: the weekly setting, or with daily workloads and no weekly
        /// value the sum of the enabled days' maximum workload.
        /// </summary>
        public double MaximumWeeklyWorkload { get; private set; }

        public bool UseDailyWorkload { get; private set; }

        public bool CompactVisitDistribution { get; set; }

        /// <summary>
        /// Road distances of the visits are calculated only when the plan uses a road profile.
        /// </summary>
        public bool CalculateDistances { get; private set; }

        public List<DateTimeOffset> VacationDates { get; set; } = new List<DateTimeOffset>();

        /// <summary>
        /// Days freed by the compact visit distribution; they are kept for the following runs.
        /// </summary>
        public List<DateTimeOffset> AdditionalVacationDates { get; } = new List<DateTimeOffset>();

        public Dictionary<DateTimeOffset, CompactVisitDistributionData> CompactWeekDays { get; } = new Dictionary<DateTimeOffset, CompactVisitDistributionData>();

        public int CompactVisitDistributionRuns { get; set; }

        /// <summary>
        /// Set when a compaction run freed another day, so the part is planned again.
        /// </summary>
        public bool HasChanged { get; set; }

        /// <summary>
        /// Evaluates the employee's work days and workload settings against the current row of
        /// the filter row (the employee's first row).
        /// </summary>
        public void InitilaizeEmployeeWorkDays(TourDataRow filterRow)
        {
            EmployeeWorkDays = filterRow.GetEmployeeWorkDays();
            UseDailyWorkload = filterRow.UseEmployeeDailyWorkload;
            CompactVisitDistribution = filterRow.CompactVisitDistribution;
            CalculateDistances = filterRow.DistanceMode == DistanceMode.Road;

            double weeklyWorkload = filterRow.MaximumWeeklyWorkload ?? 0;
            if (weeklyWorkload <= 0 && UseDailyWorkload)
            {
                weeklyWorkload = EmployeeWorkDays.Where(d => d.Enabled).Sum(d => d.MaxWorkload);
            }
            MaximumWeeklyWorkload = weeklyWorkload;
        }
    }

    /// <summary>
    /// Key, name and visit settings of one customer of an employee.
    /// </summary>
    internal class CustomerData
    {
        public object Key { get; set; }

        public object Name { get; set; }

        public int NumberOfVisitsPerWeek { get; set; }

        public int VisitRhytm { get; set; }

        /// <summary>
        /// Indexed by (int)DayOfWeek, Sunday first.
        /// </summary>
        public List<CustomerOpeningHours> OpeningHours { get; private set; } = new List<CustomerOpeningHours>();

        /// <summary>
        /// Evaluates the opening hours settings against the customer's current row.
        /// </summary>
        public void InitializeCustomerOpeningHours(TourDataRow filterRow)
        {
            OpeningHours = filterRow.GetCustomerOpeningHours();
        }
    }
}
