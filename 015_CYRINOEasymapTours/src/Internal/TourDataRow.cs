/*
 * Represents one joined employee and customer row for tour planning and exposes the plan settings
 * evaluated against it. Many settings are expressions evaluated per row through Eval(this), with
 * fixed fallbacks where the expression yields null. Compiled expressions and filters run as
 * functions of this row. Locations come from the configured geocoders, applied to the left
 * (employee) and right (customer) side of the join.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using BriveVik.Data.Common.Scripting;
using DayOfWeek = System.DayOfWeek;
using CYRINO.Easymap.Tours.Data;
using BriveVik.Data.Common.Specialized;

namespace CYRINO.Easymap.Tours.Internal
{
    internal class TourDataRow : EMFilterRow
    {

        public TourDataRow(TourPlanSettings tourPlanSettings, EMDocument doc, DataSourceBase ds) : base(doc, ds)
        {
            this.TourPlanSettings = tourPlanSettings;
        }

        public TourPlanSettings TourPlanSettings { get; }

        public string? DistanceMatrixId { get; set; }

        /// <summary>Applies to limit sequential visits</summary>
        public string[]? GeographicRestrictionsAllowedCountries { get; set; }

        /// <summary>
        /// Clears both settable options back to null; the plan settings are read-only and stay
        /// untouched.
        /// </summary>
        public void ResetDefaults()
        {
            DistanceMatrixId = null;

            GeographicRestrictionsAllowedCountries = null;
        }

        /// <summary>
        /// Both locations need the row to come from a JoinedDataSource; otherwise the casts throw
        /// InvalidCastException.
        /// </summary>
        public IGeoCoordinate GetEmployeeLocation() =>
            TourPlanSettings.EmployeeGeocoder.GetPosition(((JoinedDataSource)DataSource).LeftInnerTypedList, ((JoinedDataSource.JoinedDataRow)Row).LeftInnerRow);
        public IGeoCoordinate GetCustomerLocation() =>
            TourPlanSettings.CustomerGeocoder.GetPosition(((JoinedDataSource)DataSource).RightInnerTypedList, ((JoinedDataSource.JoinedDataRow)Row).RightInnerRow);


        /// <summary>
        /// An empty profile or "direct" means straight-line distance; any other profile name means
        /// road distance.
        /// </summary>
        public DistanceMode DistanceMode => string.IsNullOrEmpty(RouteProfile) || RouteProfile == "direct" ? DistanceMode.Direct : DistanceMode.Road;

        public string RouteProfile => TourPlanSettings.RouteProfile;

        public DateTime PlanStartDate => TourPlanSettings.StartDate;

        public int? PlanNumberOfWeeks => TourPlanSettings.NumberOfWeeks.Eval(this);

        /// <summary>
        /// The Use flag falls back to true, so tolerances are applied unless the expression yields
        /// false.
        /// </summary>
        public bool IgnoreWeeklyImbalanceTolerance => !(TourPlanSettings.UseWeeklyImbalanceTolerance.Eval(this) ?? true);

        /// <summary>
        /// The fraction becomes a percentage, and a null expression falls back to 0.8, giving 80.
        /// </summary>
        public double WeeklyImbalanceTolerance => (TourPlanSettings.WeeklyImbalanceTolerance.Eval(this) ?? 0.8) * 100;

        public bool IgnoreDailyImbalanceTolerance => !(TourPlanSettings.UseDailyImbalanceTolerance.Eval(this) ?? true);

        public double DailyImbalanceTolerance => (TourPlanSettings.DailyImbalanceTolerance.Eval(this) ?? 0.8) * 100;

        /// <summary>
        /// Both fall back to true when their expressions yield null.
        /// </summary>
        public bool DetermineShortestVisitSequencePerDay => TourPlanSettings.DetermineShortestVisitSequencePerDay.Eval(this) ?? true;
        public bool ImproveDailyWorkloadBalance => TourPlanSettings.ImproveDailyWorkloadBalance.Eval(this) ?? true;

        /// <summary>
        /// Falls back to false, and the overnight stay limit below falls back to 0, when the
        /// expressions yield null.
        /// </summary>
        public bool CompactVisitDistribution => TourPlanSettings.CompactVisitDistribution.Eval(this) ?? false;

        public int MaximumOvernightStaysPerWeek => TourPlanSettings.MaximumOvernightStaysPerWeek.Eval(this) ?? 0;


        /// <summary>
        /// The overnight limits have no fallback and stay null when unset.
        /// </summary>
        public double? OvernightMaximumTravelTimeBetweenDays => TourPlanSettings.OvernightMaximumTravelTimeBetweenDays.Eval(this);
        public double? OvernightMinimumTimeSavingPerOvernightStay => TourPlanSettings.OvernightMinimumTimeSavingPerOvernightStay.Eval(this);

        public double? OvernightMinimumTravelTimeToEmployeeLocation => TourPlanSettings.OvernightMinimumTravelTimeToEmployeeLocation.Eval(this);


        public bool UseEmployeeDailyWorkload => TourPlanSettings.UseDailyWorkload;

        /// <summary>
        /// Seven entries in DayOfWeek order starting with Sunday, so each list index equals
        /// (int)DayOfWeek.
        /// </summary>
        public List<EmployeeWorkDay> GetEmployeeWorkDays() => [
                EmployeeWorkDay.FromRow(this, DayOfWeek.Sunday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Monday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Tuesday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Wednesday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Thursday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Friday),
                EmployeeWorkDay.FromRow(this, DayOfWeek.Saturday),
            ];

        public bool UseCustomerOpeningHours => TourPlanSettings.UseOpeningHours;

        /// <summary>
        /// Uses the same Sunday-first order as the work days, so both lists line up by index.
        /// </summary>
        public List<CustomerOpeningHours> GetCustomerOpeningHours() => [
                CustomerOpeningHours.FromRow(this, DayOfWeek.Sunday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Monday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Tuesday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Wednesday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Thursday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Friday),
                CustomerOpeningHours.FromRow(this, DayOfWeek.Saturday),
            ];

        public TourPlanMode TourPlanMode => TourPlanSettings.Mode;

        public int? VisitOrderNumberOfVisitsPerWeek => TourPlanSettings.NumberOfVisitsPerWeek.Eval(this);

        public int? VisitOrderRhythmInWeeks => TourPlanSettings.VisitRhythmInWeeks.Eval(this);

        public DateTime? LastVisit => TourPlanSettings.LastVisit.Eval(this);

        public int? VisitOrderScore => TourPlanSettings.Score.Eval(this);

        public double? VisitOrderServiceTime => TourPlanSettings.ServiceTime.Eval(this);

        /// <summary>
        /// Both possible-visit week bounds are always null for this row type.
        /// </summary>
        public int? VisitOrderWeekOfPossibleFirstVisit => null;

        public int? VisitOrderWeekOfPossibleLastVisit => null;

        public double? MaximumWeeklyWorkload => TourPlanSettings.WeeklyWorkload.Eval(this);

        public bool? NoFlexibleChoiceOfVisitPatterns => TourPlanSettings.NoFlexibleChoiceOfVisitPatterns.Eval(this);

        public int? MaximumNumberOfVisitPatternDeviations => TourPlanSettings.MaximumNumberOfVisitPatternDeviations.Eval(this);


        /// <summary>
        /// The stored delegate must be a Func taking a TourDataRow; any other delegate type throws
        /// InvalidCastException here.
        /// </summary>
        protected override T ExecuteExpressionDelegate<T>(Delegate lambdaExpressionDelegate) =>
                    ((Func<TourDataRow, T>)lambdaExpressionDelegate)(this);

        protected override bool ExecuteFilterDelegate(Delegate lambdaExpressionDelegate) =>
            ((Func<TourDataRow, bool>)lambdaExpressionDelegate)(this);
    }
}
