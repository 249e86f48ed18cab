/*
 * Plans the visits for one employee's customers on a remote planning service and turns the answer
 * into result rows. CalcVisitsAsync first checks the employee settings, read from the first data
 * row. It then turns each customer row into a location and a visit order, starts a job and polls
 * it until it ends. CollectVisitResult turns the answer into timed events per day, OptimizeTour
 * may rewrite days that break opening hours, and BuildVisitResultAsync writes the tables. If
 * compaction adds days off, BuildVisitResultAsync returns false and the same request, now with
 * more forbidden days, is planned again; TourDataPart holds the customer data, work days, vacation
 * dates and compaction state that these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Common;
using CYRINO.Easymap.Tours.Data;
using CYRINO.Easymap.Tours.Internal;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Providers;
using CYRINO.XServer.Client;
using CYRINO.Easymap.Tours.Properties;
using BriveVik.Data.Common;
using BriveVik.Common.Spatial;
using System.Windows.Forms;
using System.Text;
using Resources = CYRINO.Easymap.Tours.Properties.Resources;

namespace CYRINO.Easymap.Tours;

public partial class TourPlanWorker
{
    /// <summary>
    /// If a setting is invalid, the method adds a warning and returns, and this part gets no rows.
    /// Cancellation throws instead. Employee-level values are read while filterRow.Row points at
    /// the first data row, and customer values are read as the loop moves the row.
    /// </summary>
    private async Task CalcVisitsAsync(TourDataPart part, TourDataRow filterRow, IProgressOperation op)
    {
        if( op.CancellationToken.IsCancellationRequested )
        {
            throw new OperationCanceledException();
        }

        op.Progress(new ProgressOperationArgs
        {
            Title = GetCurrentOp(part) + ": " + Resources.prgPlanVisits,
            Percent = CalcProgress(0)
        });

        // Clearing this first means that a retry of the same part, started by RunAsync, does not
        // keep customers from the failed attempt.
        part.CustomerKeys.Clear();
        var tourResult = new TourResult();

        var request = new PlanVisitsRequest();
        request.InitializeRequestDefaults(filterRow);
        // Straight-line distance is the default. A matrix id left on the row by
        // CalcDistanceMatrixAsync switches the request to that road matrix.
        request.DistanceMode = new DirectDistance();

        if( !string.IsNullOrEmpty(filterRow.DistanceMatrixId) )
        {
            request.DistanceMode = new ExistingDistanceMatrix { Id = filterRow.DistanceMatrixId };
        }

        // The field worker id is fixed. OptimizeTour builds its vehicle location id from it by
        // adding the "vehicle_" prefix.
        request.FieldWorker.Id = "employee";
        // With no data rows the whole block is skipped, and nothing is planned or reported for
        // this part.
        if( filterRow.DataSource.Count > 0 )
        {
            filterRow.Row = filterRow.DataSource[0];
            var employeeLocation = filterRow.GetEmployeeLocation();
            if( !employeeLocation.IsValid() )
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrEmployeeLocationInvalid);
                return;
            }

            var employeePos = employeeLocation.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
            request.FieldWorker.Location = new OffRoadRouteLocation { OffRoadCoordinate = new Coordinate { X = employeePos.X, Y = employeePos.Y } };

            var planNumberOfWeeks = filterRow.PlanNumberOfWeeks;
            var maximumOvernightStaysPerWeek = filterRow.MaximumOvernightStaysPerWeek;
            var maximumWeeklyWorkload = filterRow.MaximumWeeklyWorkload;

            // A missing or non-positive number of weeks stops the part. Balance mode also needs a
            // positive weekly workload here, while Workload mode checks its own derived value
            // further down.
            if( planNumberOfWeeks is null or <= 0 )
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrNumberOfWeeksInvalid);
                return;
            }
            if( filterRow.TourPlanMode == TourPlanMode.Balance )
            {
                if( maximumWeeklyWorkload is null or <= 0 )
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrWeeklyWorkloadInvalid);
                    return;
                }
            }
            var plannedWeek = filterRow.PlanStartDate;
            request.PlanVisitsOptions.PlanningPeriod = new PlanningPeriod { StartDate = plannedWeek, NumberOfWeeks = planNumberOfWeeks.Value };

            part.PlanNumberOfWeeks = planNumberOfWeeks.Value;
            // Elsewhere in this class EmployeeWorkDays is indexed by (int)DayOfWeek, so slot 0 is
            // Sunday and slots 1 to 6 are Monday to Saturday. The assignments below map those
            // slots onto the named days.
            part.InitilaizeEmployeeWorkDays(filterRow);

            request.PlanVisitsOptions.WorkDays.Monday = part.EmployeeWorkDays[1].Enabled;
            request.PlanVisitsOptions.WorkDays.Tuesday = part.EmployeeWorkDays[2].Enabled;
            request.PlanVisitsOptions.WorkDays.Wednesday = part.EmployeeWorkDays[3].Enabled;
            request.PlanVisitsOptions.WorkDays.Thursday = part.EmployeeWorkDays[4].Enabled;
            request.PlanVisitsOptions.WorkDays.Friday = part.EmployeeWorkDays[5].Enabled;
            request.PlanVisitsOptions.WorkDays.Saturday = part.EmployeeWorkDays[6].Enabled;
            request.PlanVisitsOptions.WorkDays.Sunday = part.EmployeeWorkDays[0].Enabled;

            // If no weekday is enabled there is nothing to plan, so the part stops with a warning
            // before any per-day values are derived.
            if( request.PlanVisitsOptions.WorkDays.Sunday is false
                && request.PlanVisitsOptions.WorkDays.Monday is false
                && request.PlanVisitsOptions.WorkDays.Tuesday is false
                && request.PlanVisitsOptions.WorkDays.Wednesday is false
                && request.PlanVisitsOptions.WorkDays.Thursday is false
                && request.PlanVisitsOptions.WorkDays.Friday is false
                && request.PlanVisitsOptions.WorkDays.Saturday is false )
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrNoPlannedDays);
                return;
            }

            request.PlanVisitsOptions.DetermineShortestVisitSequencePerDay = filterRow.DetermineShortestVisitSequencePerDay;

            request.PlanVisitsOptions.IgnoreWeeklyImbalanceTolerance = filterRow.IgnoreWeeklyImbalanceTolerance;
            request.PlanVisitsOptions.WeeklyImbalanceTolerance = filterRow.WeeklyImbalanceTolerance;

            // The check runs only when the ignore flag is exactly false, so a null flag skips it.
            // A weekly tolerance outside 0..100 stops the part.
            if (request.PlanVisitsOptions.IgnoreWeeklyImbalanceTolerance == false && 
                    (request.PlanVisitsOptions.WeeklyImbalanceTolerance < 0 || request.PlanVisitsOptions.WeeklyImbalanceTolerance > 100))
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrWeeklyImbalance);
                return;
            }

            request.PlanVisitsOptions.IgnoreDailyImbalanceTolerance = filterRow.IgnoreDailyImbalanceTolerance;
            request.PlanVisitsOptions.DailyImbalanceTolerance = filterRow.DailyImbalanceTolerance;

            if (request.PlanVisitsOptions.IgnoreDailyImbalanceTolerance == false && 
                    (request.PlanVisitsOptions.DailyImbalanceTolerance < 0 || request.PlanVisitsOptions.DailyImbalanceTolerance > 100))
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrDailyImbalance);
            }
            // Both tolerances are clamped into 0..100 before sending. For example, a daily value
            // of 120 goes out as 100 and -5 goes out as 0.
            if (request.PlanVisitsOptions.DailyImbalanceTolerance > 100)
            {
                request.PlanVisitsOptions.DailyImbalanceTolerance = 100;
            }
            if (request.PlanVisitsOptions.DailyImbalanceTolerance < 0)
            {
                request.PlanVisitsOptions.DailyImbalanceTolerance = 0;
            }

            if (request.PlanVisitsOptions.WeeklyImbalanceTolerance > 100)
            {
                request.PlanVisitsOptions.WeeklyImbalanceTolerance = 100;
            }
            if (request.PlanVisitsOptions.WeeklyImbalanceTolerance < 0)
            {
                request.PlanVisitsOptions.WeeklyImbalanceTolerance = 0;
            }


            // CompactVisitDistributionForWeek and BuildVisitResultAsync read this flag from the
            // part later to decide whether days may be removed and planning repeated.
            part.CompactVisitDistribution = filterRow.CompactVisitDistribution;


            request.PlanVisitsOptions.OvernightStayOptions = new OvernightStayOptions
            {
                MaximumOvernightStaysPerWeek = maximumOvernightStaysPerWeek,
            };

            // The travel-time limits for overnight stays are sent only when stays are allowed.
            // Hotel options are attached only in Workload mode.
            if(maximumOvernightStaysPerWeek > 0)
            {

                request.PlanVisitsOptions.OvernightStayOptions.MaximumTravelTimeBetweenDays = filterRow.OvernightMaximumTravelTimeBetweenDays;
                request.PlanVisitsOptions.OvernightStayOptions.MinimumTimeSavingPerOvernightStay = filterRow.OvernightMinimumTimeSavingPerOvernightStay;
                request.PlanVisitsOptions.OvernightStayOptions.MinimumTravelTimeToFieldWorkerLocation = filterRow.OvernightMinimumTravelTimeToEmployeeLocation;

                if (filterRow.TourPlanMode == TourPlanMode.Workload)
                {
                    request.PlanVisitsOptions.OvernightStayOptions.HotelStayOptions = new HotelStayOptions();
                    request.PlanVisitsOptions.OvernightStayOptions.HotelStayOptions.MaximumTravelDistanceToHotel = 0;
                    request.PlanVisitsOptions.OvernightStayOptions.HotelStayOptions.MaximumTravelDistanceFromHotel = 10000000;
                }
            }


            if (filterRow.TourPlanMode == TourPlanMode.Balance)
            {
                request.PlanVisitsOptions.ImproveDailyWorkloadBalance = filterRow.ImproveDailyWorkloadBalance;
            }

            // Any allowed overnight stay clears the daily balance option, which overrides the
            // Balance-mode value set just above.
            if(request.PlanVisitsOptions.OvernightStayOptions.MaximumOvernightStaysPerWeek > 0)
            {
                request.PlanVisitsOptions.ImproveDailyWorkloadBalance = null;
            }

            // Workload mode derives a weekly cap in seconds and a list of per-day workloads with
            // one entry per enabled day, in Monday-to-Sunday order. GetValueOrDefault turns a
            // missing weekly value into 0.
            if( filterRow.TourPlanMode == TourPlanMode.Workload )
            {
                int maximumWeeklyWorkloadSeconds = 0;
                bool usEmployeeDailyWorkload = filterRow.UseEmployeeDailyWorkload;
                maximumWeeklyWorkloadSeconds = (int)maximumWeeklyWorkload.GetValueOrDefault();

                int maximumWeeklyWorkloadSecondsSum = maximumWeeklyWorkloadSeconds;
                // With per-day workloads, a missing weekly cap falls back to the sum of the
                // enabled days' maximums, and the cap must cover the sum of desired workloads.
                // Example: five days with maximum 36000 and desired 28800 give a cap of 180000
                // against a desired sum of 144000, which passes.
                if( usEmployeeDailyWorkload == true )
                {
                    if (maximumWeeklyWorkloadSeconds <= 0)
                    {
                        maximumWeeklyWorkloadSeconds = part.EmployeeWorkDays.Where(d => d.Enabled).Sum(d => d.MaxWorkload);
                    }

                    maximumWeeklyWorkloadSecondsSum = part.EmployeeWorkDays.Where(d => d.Enabled).Sum(d => d.DesiredWorkload);
                }
                if (maximumWeeklyWorkloadSeconds <= 0)
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrWeeklyWorkloadInvalid);
                    return;
                }

                if( usEmployeeDailyWorkload == true && maximumWeeklyWorkloadSeconds < maximumWeeklyWorkloadSecondsSum )
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrWeeklyWorkloadLessThanDailyWorkload);
                    return;
                }

                request.PlanVisitsOptions.WorkloadOptions = new WorkloadOptions { MaximumWeeklyWorkload = maximumWeeklyWorkloadSeconds, AllowSkippingVisits = true };
                request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay = new List<WorkloadByDay>();
                if( usEmployeeDailyWorkload == true )
                {
                    if( request.PlanVisitsOptions.WorkDays.Monday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[1].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[1].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Tuesday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[2].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[2].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Wednesday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[3].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[3].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Thursday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[4].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[4].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Friday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[5].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[5].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Saturday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[6].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[6].DesiredWorkload });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Sunday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = part.EmployeeWorkDays[0].MaxWorkload, DesiredWorkload = part.EmployeeWorkDays[0].DesiredWorkload });
                    }
                }
                else
                {

                    // Without per-day workloads, integer division splits the weekly cap evenly, so
                    // each enabled day gets the same maximum. Example: 144000 over five days gives
                    // 28800 per day.
                    var numdays = request.PlanVisitsOptions.WorkDays.NumDays();
                    if( request.PlanVisitsOptions.WorkDays.Monday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Tuesday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Wednesday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Thursday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Friday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Saturday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                    if( request.PlanVisitsOptions.WorkDays.Sunday == true )
                    {
                        request.PlanVisitsOptions.WorkloadOptions.WorkloadsByDay.Add(new WorkloadByDay { MaximumWorkload = maximumWeeklyWorkloadSeconds / numdays });
                    }
                }
            }

            // The part keeps its own copy of the final day selection for the steps that follow.
            part.WorkDays = request.PlanVisitsOptions.WorkDays.Copy();

            var numDaysInt = part.WorkDays.NumDays();
            // Overnight stays per week are capped at the number of work days. For example, 5 stays
            // with 3 work days become 3.
            if(request.PlanVisitsOptions?.OvernightStayOptions?.MaximumOvernightStaysPerWeek > numDaysInt)
            {
                request.PlanVisitsOptions.OvernightStayOptions.MaximumOvernightStaysPerWeek = numDaysInt;
            }
           

            // These are the employee's vacation dates inside the planning period. The customer
            // loop below turns the ones inside each order's window into forbidden days for that
            // order.
            var employeeVacationDates = Settings.EmployeeVacation.GetVacationDates(part, request.PlanVisitsOptions.PlanningPeriod);
            var locations = new List<ClusterPlanningLocation>();
            var orders = new List<VisitPlanningOrder>();

            // Counts, per weekday, how many orders have that weekday closed because of opening
            // hours. SetVisitPattern raises the counts and CheckForbiddenVisitDays compares them
            // with the number of orders. All seven keys are added first, so the lookup there
            // always finds its key.
            var allForbiddenVisitDays = new Dictionary<DayOfWeek, int>();
            allForbiddenVisitDays.Add(DayOfWeek.Sunday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Monday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Tuesday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Wednesday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Thursday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Friday, 0);
            allForbiddenVisitDays.Add(DayOfWeek.Saturday, 0);

            // Each data row is one customer of this employee. A row with invalid data adds a
            // warning and is skipped, so there can be fewer orders than rows.
            for( int customerIndex = 0; customerIndex < filterRow.DataSource.Count; customerIndex++ )
            {
                if( op.CancellationToken.IsCancellationRequested )
                {
                    throw new OperationCanceledException();
                }

                filterRow.Row = filterRow.DataSource[customerIndex];

                // The key, as a string, becomes the location id and the CustomerKeys key. A
                // repeated key replaces the earlier CustomerData. The entry is stored before the
                // checks, so skipped customers stay in CustomerKeys.
                var customerKey = Settings.CustomerKeyColumn.PropertyDescriptor.GetValue(filterRow.Row);
                var customerName = Settings.CustomerNameColumn?.PropertyDescriptor?.GetValue(filterRow.Row);

                string customerId = Convert.ToString(customerKey);

                part.CustomerKeys[customerId] = new CustomerData { Key = customerKey, Name = customerName };

                var customerLocation = filterRow.GetCustomerLocation();
                if( !customerLocation.IsValid() )
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrCustomerLocationInvalid, customerId));
                    continue;
                }

                var numberOfVisitsPerWeek = filterRow.VisitOrderNumberOfVisitsPerWeek;
                var serviceTime = filterRow.VisitOrderServiceTime;
                var rhytm = filterRow.VisitOrderRhythmInWeeks;
                var lastVisit = filterRow.LastVisit;

                if (numberOfVisitsPerWeek is null or <= 0)
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrCustomerVisitsperWeekInvalid, customerId));
                    continue;
                }
                if (serviceTime is null or < 0)
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrCustomerServicetimeInvalid, customerId));
                    continue;
                }
                if (rhytm is null or <=0)
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrCustomerRhytmInvalid, customerId));
                    continue;
                }
                // A rhythm longer than the planning period cannot repeat inside it. It is rejected
                // with the same message as a non-positive rhythm.
                if (rhytm > planNumberOfWeeks)
                {
                    AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrCustomerRhytmInvalid, customerId));
                    continue;
                }

                part.CustomerKeys[customerId].NumberOfVisitsPerWeek = numberOfVisitsPerWeek.Value;
                part.CustomerKeys[customerId].VisitRhytm = rhytm.Value;

                // The position is projected to WGS84 latitude and longitude. X holds longitude and
                // Y holds latitude, as for the employee, and BuildVisitResultAsync reads them the
                // same way.
                var cusPos = customerLocation.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
                locations.Add(new ClusterPlanningLocation { Id = customerId, RouteLocation = new OffRoadRouteLocation { OffRoadCoordinate = new Coordinate { X = cusPos.X, Y = cusPos.Y } } });

                var forbiddenVisitDays = new HashSet<DateTimeOffset>(DateEqualityComparer.Instance);

                // The row stores the negated option, so true becomes false and false becomes true.
                // Null stays null and leaves the choice unset.
                var flexibleChoiceOfVisitPatterns = filterRow.NoFlexibleChoiceOfVisitPatterns.HasValue ? !filterRow.NoFlexibleChoiceOfVisitPatterns.Value : filterRow.NoFlexibleChoiceOfVisitPatterns;

                
                // The order Id is the row index, while LocationId is the customer id. Later code
                // finds orders by Id, including a visit's OrderId and a day's HotelId, and finds
                // locations by LocationId.
                var order = new VisitPlanningOrder
                {
                    Id = customerIndex.ToString(),
                    LocationId = customerId,
                    NumberOfVisitsPerWeek = numberOfVisitsPerWeek.Value,
                    Score = filterRow.VisitOrderScore,
                    ServiceTimes = new List<double> { serviceTime.Value },
                    VisitRhythmInWeeks = rhytm.Value,
                    WeekOfPossibleFirstVisit = filterRow.VisitOrderWeekOfPossibleFirstVisit,
                    WeekOfPossibleLastVisit = filterRow.VisitOrderWeekOfPossibleLastVisit,
                    VisitPatternOptions = new VisitPatternOptions
                    {
                        FlexibleChoiceOfVisitPatterns = flexibleChoiceOfVisitPatterns,
                        MaximumNumberOfVisitPatternDeviations = filterRow.MaximumNumberOfVisitPatternDeviations,
                    }
                };

                // The single service time is replaced by one entry per weekly visit. For example,
                // 3 visits of 1800 seconds give [1800, 1800, 1800].
                var serviceTimes = new List<double>();
                for( int i = 0; i < order.NumberOfVisitsPerWeek; i++ )
                {
                    serviceTimes.Add(serviceTime.Value);
                }
                order.ServiceTimes = serviceTimes;

                part.CustomerKeys[customerId].InitializeCustomerOpeningHours(filterRow);

                var hasChanceToFinishPlanning = false;
                // Works out from the last visit the first week, counted from 1, in which the
                // rhythm allows the next visit. Example: last visit 10 days before the period
                // start with rhythm 4 gives days -10, floor(-10/7) = -2, then -2 + 4 = 2, and plus
                // 1 gives week 3.
                if( lastVisit != null )
                {
                    var lastVisitValue = (DateTime)lastVisit;
                    var days = (lastVisitValue.Date - plannedWeek.Date).TotalDays;
                    var weeks = Math.Floor(days / 7);
                    var numWeekInFuture = weeks + rhytm.Value;
                    var weekOfPossibleFirstVisit = (int)(numWeekInFuture + 1);
                    // If that week lies after the period, the customer id itself is listed as not
                    // planned and no order is created for this customer.
                    if( weekOfPossibleFirstVisit > planNumberOfWeeks )
                    {
                        hasChanceToFinishPlanning = true;
                        tourResult.VisitOrderIdsNotPlanned.Add(customerId);
                    }

                    // A first week of 1 keeps the row's own setting. If flexible choice is
                    // explicitly false, the first visit day is also pinned to the last visit plus
                    // the rhythm in weeks.
                    if (weekOfPossibleFirstVisit >= 1)
                    {
                        if (weekOfPossibleFirstVisit > 1)
                        {
                            order.WeekOfPossibleFirstVisit = weekOfPossibleFirstVisit;
                        }

                        if (order.VisitPatternOptions.FlexibleChoiceOfVisitPatterns == false)
                        {
                            order.VisitPatternOptions.FirstVisitDay = ((DateTime)lastVisit).Date.AddDays(rhytm.Value * 7);
                        }
                    }

                }


                if( !hasChanceToFinishPlanning )
                {
                    // SetVisitPattern adds days on which the customer is closed to
                    // forbiddenVisitDays first. The vacation loop below adds to the same set.
                    SetVisitPattern(request, order, forbiddenVisitDays, allForbiddenVisitDays, part, part.CustomerKeys[customerId], filterRow);



                    // The vacation window runs from the order's earliest allowed week to the end
                    // of the period. A vacation date on or before a pinned first visit day is not
                    // forbidden.
                    var start = request.PlanVisitsOptions.PlanningPeriod.StartDate;
                    var end = request.PlanVisitsOptions.PlanningPeriod.StartDate.AddDays(request.PlanVisitsOptions.PlanningPeriod.NumberOfWeeks * 7);

                    if( order.WeekOfPossibleFirstVisit > 0 )
                    {
                        start = start.AddDays((order.WeekOfPossibleFirstVisit.Value - 1) * 7);
                    }

                    foreach( DateTimeOffset vacationDate in employeeVacationDates )
                    {
                        var addVacationDate = (vacationDate >= start && vacationDate <= end);
                        if( addVacationDate && (order.VisitPatternOptions.FirstVisitDay.HasValue && order.VisitPatternOptions.FirstVisitDay.Value >= vacationDate) )
                        {
                            addVacationDate = false;
                        }
                        if( addVacationDate )
                        {
                            forbiddenVisitDays.Add(vacationDate);
                        }
                    }


                    // The set compares dates only, with no time of day. It is attached only when
                    // it has entries, so orders with no forbidden day send none.
                    if( forbiddenVisitDays.Count > 0 )
                    {
                        order.VisitPatternOptions.ForbiddenVisitDays = forbiddenVisitDays;
                    }
                    orders.Add(order);
                }
            }

            request.Locations = locations;
            request.Orders = orders;

            // If every customer was skipped or lies beyond its rhythm, there is nothing to plan.
            if( locations.Count <= 0 || orders.Count <= 0 )
            {
                AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrNoCustomerLocations);
                return;
            }

            // In Balance mode, a weekday that is closed for every order stops planning for this
            // part.
            if( !CheckForbiddenVisitDays(op, part, request, allForbiddenVisitDays, filterRow) )
            {
                return;
            }
            await Task.Delay(1000);


            // Each pass starts a new job from the same request object. The loop repeats only when
            // BuildVisitResultAsync returns false because compaction added forbidden days to the
            // orders, and the part's run counter limits how often that happens.
            while( true )
            {
                // Weeks are rebuilt from scratch on each pass, so a repeat does not keep the
                // previous answer's days.
                tourResult.Weeks.Clear();

                var job = await _XClient.StartPlanVisitsAsync(request, op.CancellationToken);

                op.Progress(new ProgressOperationArgs
                {
                    Percent = CalcProgress(0)
                });

                // Polls until the job completes. A stopped, timed-out or failed job leaves the
                // loop, and its response is then fetched the same way. On cancellation the job is
                // stopped, with stop errors only logged, and a TaskCanceledException, which is an
                // OperationCanceledException, propagates to RunAsync.
                while( job.Status != JobStatus.Completed )
                {
                    if( op.CancellationToken.IsCancellationRequested )
                    {
                        try
                        {
                            await _XClient.StopJobAsync(new JobRequest { Id = job.Id });
                        }
                        catch( Exception ex )
                        {
                            BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
                        }

                        throw new TaskCanceledException();
                    }
                    if( job.Status == JobStatus.Stopped || job.Status == JobStatus.TimedOut || job.Status == JobStatus.Failed )
                    {
                        break;
                    }

                    if( job.Progress is ClusterPlanningProgress cpProgress )
                    {
                        if( cpProgress.OptimizationProgress.HasValue )
                        {
                            op.Progress(new ProgressOperationArgs
                            {
                                Percent = CalcProgress((int)cpProgress.OptimizationProgress.Value)
                            });
                        }
                    }
                    job = await _XClient.WatchJobAsync(new WatchRequest { Id = job.Id }, op.CancellationToken);
                }

                // Errors when deleting the job are ignored, so the fetched response is used in any
                // case.
                var response = await _XClient.FetchVisitsResponseAsync(new JobRequest { Id = job.Id }, op.CancellationToken);
                try
                {
                    await _XClient.DeleteJobAsync(new JobRequest { Id = job.Id }, op.CancellationToken);
                }
                catch
                {
                }

                // The customer loop left the row on the last customer. This line points it at the
                // first row again, so the steps below read the employee's settings.
                filterRow.Row = filterRow.DataSource[0];

                // The order of these calls matters. Events are built first, OptimizeTour may then
                // replace the events of blocked days, and only after that are rows written.
                CollectVisitResult(part, tourResult, filterRow, request, response, op);

                await OptimizeTour(part, tourResult, filterRow, request, response, op);

                bool bOptimized = await BuildVisitResultAsync(part, tourResult, filterRow, request, response, op);
                if( !bOptimized )
                {
                    continue;
                }
                break;
                
            }
        }
    }
    #region VisitPattern Helper

    /// <summary>
    /// The returned comparison orders visit orders by the comparable distance of their locations
    /// from the employee, and is negative when t1 is nearer. The difference is cut to int, so
    /// distances less than one unit apart compare as equal. Each call searches locations one by one
    /// and throws if a location id is missing.
    /// </summary>
    private Comparison<VisitPlanningOrder> CompOrder(IDistanceCalculation distCalc, OffRoadRouteLocation employeeLocation, List<ClusterPlanningLocation> locations)
    {
        return (t1, t2) =>
        {
            var c1 = locations.First(l => l.Id == t1.LocationId);
            var c2 = locations.First(l => l.Id == t2.LocationId);

            PointF empl = new PointF((float)employeeLocation.OffRoadCoordinate.X, (float)employeeLocation.OffRoadCoordinate.Y);

            var distToEmployee1 = distCalc.GetComparableDistance(empl, new PointF((float)((OffRoadRouteLocation)c1.RouteLocation).OffRoadCoordinate.X, (float)((OffRoadRouteLocation)c1.RouteLocation).OffRoadCoordinate.Y));
            var distToEmployee2 = distCalc.GetComparableDistance(empl, new PointF((float)((OffRoadRouteLocation)c2.RouteLocation).OffRoadCoordinate.X, (float)((OffRoadRouteLocation)c2.RouteLocation).OffRoadCoordinate.Y));

            return (int)(distToEmployee1 - distToEmployee2);
        };
    }

    /// <summary>
    /// Forbids every date in the order's window on which the employee works but the customer is
    /// closed. It raises allForbiddenVisitDays by at most one per weekday per order. Example: over
    /// four weeks, a customer closed on Wednesdays gets four Wednesday dates forbidden, and
    /// Wednesday's count rises by 1. Nothing happens unless customer opening hours are in use.
    /// </summary>
    private void SetVisitPattern(PlanVisitsRequest request, VisitPlanningOrder order, HashSet<DateTimeOffset> forbiddenVisitDays, Dictionary<DayOfWeek, int> allForbiddenVisitDays, TourDataPart part, CustomerData customerData, TourDataRow row)
    {
        if( !row.UseCustomerOpeningHours )
        {
            return;
        }

        // The window is half-open. The end is the period start plus the number of weeks times 7,
        // and that end date itself is not visited.
        var start = request.PlanVisitsOptions.PlanningPeriod.StartDate;
        var end = request.PlanVisitsOptions.PlanningPeriod.StartDate.AddDays(request.PlanVisitsOptions.PlanningPeriod.NumberOfWeeks * 7);

        if( order.WeekOfPossibleFirstVisit > 0 )
        {
            start = start.AddDays((order.WeekOfPossibleFirstVisit.Value - 1) * 7); //Wenn Woche 2 dann muss der Besuch ATF in Woche 2 sein. D.h. Tag für Tag aus Woche 1 sind nciht erlaubt
        }

        // Records which weekdays were already counted for this order, so the counts mean orders
        // per weekday rather than dates.
        var countedDays = new HashSet<DayOfWeek>();
        while( start < end )
        {
            if( part.EmployeeWorkDays[(int)start.DayOfWeek].Enabled )
            {
                if( customerData.OpeningHours[(int)start.DayOfWeek].Enabled == false )
                {
                    forbiddenVisitDays.Add(start);

                    var numForbidden = allForbiddenVisitDays[start.DayOfWeek];
                    if( countedDays.Add(start.DayOfWeek) )
                    {
                        allForbiddenVisitDays[start.DayOfWeek] = numForbidden + 1;
                    }
                }
            }

            start = start.AddDays(1);
        }
    }

    /// <summary>
    /// Only Balance mode is checked. A weekday whose count equals the number of orders is closed
    /// for every customer. Such days are listed in one warning and the method returns false, which
    /// stops CalcVisitsAsync. Example: 3 orders that are all closed on Saturday give 3 == 3 for
    /// Saturday.
    /// </summary>
    private bool CheckForbiddenVisitDays(IProgressOperation op, TourDataPart part, PlanVisitsRequest request, Dictionary<DayOfWeek, int> allForbiddenVisitDays, TourDataRow row)
    {
        if( row.TourPlanMode != TourPlanMode.Balance )
        {
            return true;
        }

        int numOrders = request.Orders.Count();
        bool hasForbiddenDays = false;

        var forbiddenDaysList = new List<DayOfWeek>();
        foreach( var pair in allForbiddenVisitDays )
        {
            if( numOrders > 0 )
            {
                if( numOrders == pair.Value )
                {
                    hasForbiddenDays = true;
                    forbiddenDaysList.Add(pair.Key);
                }
            }
        }
        if( hasForbiddenDays )
        {
            var days = string.Join(", ", forbiddenDaysList.Select(d => d.FormatString()));
            AddWarning(op, GetCurrentOp(part) + ": " + string.Format(Resources.ErrDayUnplanned, days));
        }

        return !hasForbiddenDays;
    }

    /// <summary>
    /// Converts the response into weeks, days and events, with times in seconds of the day and
    /// weeks numbered from 1 in response order. A visit event's time is the clock plus any travel
    /// carried over from the previous day plus the travel to the visit. Example: a start of 28800,
    /// travel of 1200 and service of 3600 give an event at 30000 and move the clock to 33600.
    /// </summary>
    private TourResult CollectVisitResult(TourDataPart part, TourResult tourResult, TourDataRow row, PlanVisitsRequest request, VisitsResponse result, IProgressOperation op)
    {
        // Each day refers to its visits by the range [StartIndex, EndIndex) in this flat array.
        Visit[] visits = result.Visits.ToArray();
        var employeeLocation = (OffRoadRouteLocation)request.FieldWorker.Location;
        int idx = 0;
        foreach( var resumeWeek in result.VisitWeeks )
        {
            idx++;
            // bDayChanged and dayStartTime carry state from a day that ends in an overnight stay
            // into the next day: the kept start location, and any travel after the last visit,
            // which is added to the next day's first visit.
            bool bDayChanged = false;
            Coordinate dayStartLocation = null;
            int dayStartTime = 0;
            // bFirst decides whether a day begins with a start event. After an overnight stay it
            // is false, so the next day begins directly with its first visit.
            bool bFirst = true;
            var resultWeek = new Internal.ResultWeek { ServiceTime = (int)resumeWeek.ServiceTime.Value, TravelTime = (int)(resumeWeek.TravelTime ?? 0), Week = idx };
            if( resumeWeek.VisitOrderIdsSkipped != null )
            {
                resultWeek.VisitOrderIdsNotPlanned.AddRange(resumeWeek.VisitOrderIdsSkipped);
            }
            tourResult.Weeks.Add(resultWeek);

            for( int visitDayIndex = 0; visitDayIndex < resumeWeek.VisitDays.Count; visitDayIndex++ )
            {
                bool bDayFirst = true;

                var day = resumeWeek.VisitDays.ElementAt(visitDayIndex);

                double currentWorkTime = 0;
                var resultDay = new Internal.ResultDay { VisitDay = day, OvernightStay = day.OvernightStay.GetValueOrDefault(), Week = idx };
                resultWeek.Days.Add(resultDay);

                // After an overnight day the kept start location is reused. Otherwise the day
                // starts at the employee's home coordinate.
                dayStartLocation = bDayChanged && dayStartLocation != null ? dayStartLocation : employeeLocation.OffRoadCoordinate;
                dayStartTime = bDayChanged ? dayStartTime : 0;

                // The clock starts at the employee's start time for that weekday.
                currentWorkTime = part.EmployeeWorkDays[(int)day.VisitDate.Value.DayOfWeek].StartTime;

                bDayFirst = bFirst;

                bDayChanged = false;
                if( day.StartIndex.HasValue && day.EndIndex.HasValue )
                {
                    for( int visitsIndex = day.StartIndex.Value; visitsIndex < day.EndIndex.Value; visitsIndex++ )
                    {
                        Visit visit = visits[visitsIndex];
                        // The visit's OrderId is matched against the order Id, which is the
                        // customer row index. First throws if no order matches.
                        VisitPlanningOrder order = request.Orders.Where(o => o.Id == visit.OrderId).First();

                        // Visits of unknown customers are left out. The start event is added only
                        // with the first known visit, so a day with none has no events at all.
                        if( part.CustomerKeys.TryGetValue(order.LocationId, out CustomerData customerData) )
                        {
                            if( bDayFirst )
                            {
                                bDayFirst = false;

                                resultDay.Events.Add(new Internal.ResultEvent { Location = dayStartLocation, Time = (int)currentWorkTime });
                            }

                            var location = (OffRoadRouteLocation)request.Locations.Where(l => l.Id == order.LocationId).FirstOrDefault()?.RouteLocation;
                            if( location != null )
                            {
                                double travelTimeToVisit = visit.TravelTimeToVisit.GetValueOrDefault();

                                resultDay.Events.Add(new Internal.ResultEvent { CustomerId = order.LocationId, Location = location.OffRoadCoordinate, Time = (int)(currentWorkTime + dayStartTime + travelTimeToVisit), ServiceTime = (int)visit.ServiceTime, TravelTime = dayStartTime + (int)travelTimeToVisit, VisitNumber = visit.VisitNumber });

                                currentWorkTime = (int)(currentWorkTime + dayStartTime + travelTimeToVisit + visit.ServiceTime);
                                dayStartTime = 0;
                            }
                        }
                    }

                    // A day that ends at home gets a return event carrying the travel after the
                    // last visit. The next day then starts fresh.
                    if( !day.OvernightStay.GetValueOrDefault() )
                    {
                        if( resultDay.Events.Count > 0 )
                        {
                            resultDay.Events.Add(new Internal.ResultEvent { Time = (int)(currentWorkTime + day.TravelTimeAfterLastVisit.GetValueOrDefault()), TravelTime = (int)(day.TravelTimeAfterLastVisit.GetValueOrDefault()), Location = employeeLocation.OffRoadCoordinate });
                        }
                        bFirst = true;
                    }
                    else
                    {
                        bDayChanged = true;
                        bFirst = false;

                        // With a hotel and positive travel, the hotel is looked up as an order by
                        // HotelId and then through that order's location. If it is found, it gets
                        // an event and becomes the next start location. If not, the travel is
                        // carried into the next day's first visit.
                        if( !string.IsNullOrEmpty(day.HotelId) )
                        {
                            if( day.TravelTimeAfterLastVisit.HasValue )
                            {
                                if( day.TravelTimeAfterLastVisit.HasValue && day.TravelTimeAfterLastVisit > 0 )
                                {
                                    var bDone = false;
                                    var customerOrder = request.Orders.Where(o => o.Id == day.HotelId).FirstOrDefault();
                                    if( customerOrder is not null )
                                    {
                                        var hotel = request.Locations.Where(l => l.Id == customerOrder.LocationId).FirstOrDefault();
                                        if( hotel is not null )
                                        {
                                            resultDay.Events.Add(new Internal.ResultEvent { Time = (int)(currentWorkTime + day.TravelTimeAfterLastVisit.GetValueOrDefault()), TravelTime = (int)(day.TravelTimeAfterLastVisit.GetValueOrDefault()), Location = ((OffRoadRouteLocation)hotel.RouteLocation).OffRoadCoordinate });
                                            dayStartLocation = ((OffRoadRouteLocation)hotel.RouteLocation).OffRoadCoordinate;
                                            bDone = true;
                                        }
                                    }
                                    if( bDone )
                                    {
                                        dayStartTime = 0;
                                        continue;
                                    }

                                    dayStartTime = (int)day.TravelTimeAfterLastVisit.GetValueOrDefault();
                                    continue;
                                }
                            }
                        }
                        // Without a hotel, or without travel time, the travel after the last visit
                        // is added to the next day's first visit.
                        dayStartTime = (int)day.TravelTimeAfterLastVisit.GetValueOrDefault();
                    }
                }
            }


            // Rebuilds the week as the seven calendar dates starting at the period start plus
            // (week - 1) * 7, in date order. A date with no response day gets an empty day only
            // when CalcWorkTime reports work time for it. Response days outside these seven dates
            // are dropped.
            var results = new List<Internal.ResultDay>();
            var start = request.PlanVisitsOptions.PlanningPeriod.StartDate.AddDays((idx - 1) * 7);
            var end = start.AddDays(7);
            for( var currDay = start; currDay < end; currDay = currDay.AddDays(1) )
            {
                var day = resultWeek.Days.FirstOrDefault(d => d.VisitDay.VisitDate.Value.Date == currDay.Date);
                if( day == null )
                {
                    day = new Internal.ResultDay { Week = idx };
                    day.VisitDay = new VisitDay { VisitDate = currDay };

                    // prüfen, ob ein leerer Tag überhaupt geplant werden muss
                    var calcWorkTime = day.CalcWorkTime(part, null);
                    if( calcWorkTime <= 0 )
                    {
                        continue;
                    }
                }

                results.Add(day);
            }
            resultWeek.Days.Clear();
            resultWeek.Days.AddRange(results);

        }
        // Order ids that the response lists as not planned are added to the customer ids that
        // CalcVisitsAsync already listed.
        if( result.VisitOrderIdsNotPlanned != null )
        {
            tourResult.VisitOrderIdsNotPlanned.AddRange(result.VisitOrderIdsNotPlanned);
        }
        return tourResult;
    }

    /// <summary>
    /// If the week's service and travel time fits on fewer days, the latest days with work time
    /// become extra vacation days and are forbidden for every order. part.HasChanged is set so the
    /// visits are planned again. State per week lives in part.CompactWeekDays, keyed by the week's
    /// first result date. CurrentDays starts at the number of work days and only goes down.
    /// </summary>
    private void CompactVisitDistributionForWeek(TourDataPart part, PlanVisitsRequest request, Internal.ResultWeek resultWeek, double weekServiceTime, double weekTravelTime)
    {
        if( part.CompactVisitDistribution && part.CompactVisitDistributionRuns < _MaxCompactVisitDistributionRuns )
        {
            var start = resultWeek.Days.First().VisitDay.VisitDate.Value;
            var end = resultWeek.Days.Last().VisitDay.VisitDate.Value;

            if (!part.CompactWeekDays.TryGetValue(start, out TourDataPart.CompactVisitDistributionData compactWeekDay))
            {
                compactWeekDay = new TourDataPart.CompactVisitDistributionData
                {
                    CurrentDays = request.PlanVisitsOptions.WorkDays.NumDays(),
                    MaxDays = request.PlanVisitsOptions.WorkDays.NumDays(),
                };
                part.CompactWeekDays[start] = compactWeekDay;
            }
            if (compactWeekDay.CurrentDays > 1)
            {
                // Capacity is summed over the first CurrentDays dates. A valid day adds its
                // MaxWorkload, or _MaxWorkTimeDay when its DesiredWorkload is 0, and the total is
                // capped at the weekly maximum.
                double allWorkTime = 0;
                int numV = 0;
                for (var calcDay = start; calcDay <= end; calcDay = calcDay.AddDays(1))
                {
                    if (numV >= compactWeekDay.CurrentDays)
                    {
                        break;
                    }

                    var isValidDay = calcDay.IsValidDay(part, part.AdditionalVacationDates);
                    if (isValidDay)
                    {
                        var employeeWorkDay = part.EmployeeWorkDays[(int)calcDay.DayOfWeek];
                        if (employeeWorkDay.DesiredWorkload == 0)
                        {
                            allWorkTime += TourPlanWorker._MaxWorkTimeDay;
                        }
                        else
                        {
                            allWorkTime += employeeWorkDay.MaxWorkload;
                        }
                    }

                    numV++;
                }
                if (allWorkTime > part.MaximumWeeklyWorkload)
                {
                    allWorkTime = part.MaximumWeeklyWorkload;
                }

                // The cast applies before the division, so the capacity per day is a whole number.
                // numDays is the number of days the week's work needs, at least 1. Example: 144000
                // over 5 days gives 28800, and 50000 seconds of work needs ceil(1.74) = 2 days.
                compactWeekDay.CurrentWorkTimeDay = (int)allWorkTime / compactWeekDay.CurrentDays;
                var summeZeit = weekServiceTime + weekTravelTime;
                var numDays = (int)Math.Ceiling(summeZeit / compactWeekDay.CurrentWorkTimeDay);
                if (numDays <= 1)
                {
                    numDays = 1;
                }
                if (numDays < compactWeekDay.CurrentDays)
                {
                    //Statistik nach Wochentag erstellen
                    var visitDayList = new int[7];
                    // Marks, by offset from the week's first date, the dates that still have work
                    // time after earlier extra vacation days.
                    int numWochentag = 0;
                    for (var calcDay = start; calcDay <= end; calcDay = calcDay.AddDays(1))
                    {
                        numWochentag++;
                        var workTime = calcDay.CalcWorkTime(part, part.AdditionalVacationDates);
                        if (workTime > 0)
                        {
                            visitDayList[numWochentag - 1]++;
                        }
                    }

                    // Candidates are collected latest first. Removing numDays entries from the end
                    // of the list keeps the earliest days for work.
                    var orderedList = new List<DateTimeOffset>();
                    numWochentag = visitDayList.Length - 1;
                    while (numWochentag >= 0)
                    {
                        if (visitDayList[numWochentag] == 1)
                        {
                            orderedList.Add(start.AddDays(numWochentag));
                        }
                        numWochentag--;
                    }

                    if (orderedList.Count > 0)
                    {
                        for (int i = 1; i <= numDays; i++)
                        {
                            if (orderedList.Count > 0)
                            {
                                orderedList.RemoveAt(orderedList.Count - 1);
                            }
                        }

                        // Example: with Monday to Friday and numDays 2, the candidates are [Fri,
                        // Thu, Wed, Tue, Mon]. Dropping two leaves [Fri, Thu, Wed], the loop runs
                        // for ii = 2..4, all three become vacation days, and CurrentDays goes from
                        // 5 to 2.
                        numWochentag = 0;
                        if (orderedList.Count > 0)
                        {
                            for (int i = compactWeekDay.CurrentDays, ii = numDays; ii < i; ii++)
                            {
                                if (numWochentag < orderedList.Count)
                                {
                                    var day = orderedList[numWochentag];
                                    // A date already in either vacation list is skipped and does
                                    // not lower CurrentDays.
                                    if (!part.VacationDates.Contains(day, DateEqualityComparer.Instance) && !part.AdditionalVacationDates.Contains(day, DateEqualityComparer.Instance))
                                    {
                                        part.AdditionalVacationDates.Add(day);
                                        compactWeekDay.CurrentDays--;
                                        part.HasChanged = true;

                                        // The forbidden date reaches the server because
                                        // CalcVisitsAsync reuses this same request on its next
                                        // pass.
                                        foreach (var order in request.Orders)
                                        {
                                            if (order.VisitPatternOptions is not null)
                                            {
                                                if (order.VisitPatternOptions.ForbiddenVisitDays is null)
                                                {
                                                    order.VisitPatternOptions.ForbiddenVisitDays = new List<DateTimeOffset>();
                                                }

                                                if (!order.VisitPatternOptions.ForbiddenVisitDays.Contains(day, DateEqualityComparer.Instance))
                                                {
                                                    order.VisitPatternOptions.ForbiddenVisitDays.Add(day);
                                                }
                                            }
                                        }
                                    }
                                }
                                numWochentag++;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the events into visit rows, each a leg from the previous location to the event's
    /// location, then runs compaction for each week. A false result asks CalcVisitsAsync to plan
    /// again. Only a pass that returns true computes distances and writes to the tables, so
    /// repeated passes do not duplicate rows.
    /// </summary>
    private async Task<bool> BuildVisitResultAsync(TourDataPart part, TourResult tourResult, TourDataRow filterRow, PlanVisitsRequest request, VisitsResponse response, IProgressOperation op)
    {
        var sumServiceTime = 0.0;
        var sumTravelTime = 0.0;
        var sumWorkTime = 0.0;
        var week = -1;
        // Row ids continue from the rows already in VisitTable, so they stay unique across
        // employees in one run.
        var id = VisitTable.Rows.Count;
        var nVisits = 0;
        var tours = 0;
        Coordinate prevLocation = null;
        bool bOvernightStay = false;
        var customers = new HashSet<string>();
        var visits = new List<Dictionary<string, object>>();

        // Reset at the start so that HasChanged reports only changes made by this pass's
        // compaction.
        part.HasChanged = false;

        foreach( var resultWeek in tourResult.Weeks )
        {
            week = resultWeek.Week;

            double weekServiceTime = 0.0;
            double weekTravelTime = 0.0;
            foreach( var resultDay in resultWeek.Days )
            {
                int startTime = 0;

                var calcWorkTime = resultDay.CalcWorkTime(part, null);
                sumWorkTime += calcWorkTime;

                if( resultDay.Events.Count > 0 )
                {
                    var order = 0;
                    tours++;
                    int idx = 0;
                    foreach( var visitResult in resultDay.Events )
                    {
                        idx++;
                        sumTravelTime += visitResult.TravelTime;
                        weekTravelTime += visitResult.TravelTime;
                        sumServiceTime += visitResult.ServiceTime;
                        weekServiceTime += visitResult.ServiceTime;

                        // The first event of a chain only sets the start point and time and
                        // produces no row. prevLocation is reset after a day that ends at home but
                        // kept over an overnight stay, so the next day's first leg starts where
                        // that day ended.
                        if( prevLocation == null )
                        {
                            prevLocation = visitResult.Location;
                            startTime = visitResult.Time;
                            continue;
                        }
                        // After an overnight stay, the next leg starts at the employee's start
                        // time for the new day, not at the previous day's last event.
                        if( bOvernightStay )
                        {
                            startTime = part.EmployeeWorkDays[(int)resultDay.VisitDay.VisitDate.Value.DayOfWeek].StartTime;
                            bOvernightStay = false;
                        }

                        CustomerData cusData = null;
                        if( visitResult.CustomerId != null )
                        {
                            part.CustomerKeys.TryGetValue(visitResult.CustomerId, out cusData);

                            customers.Add(visitResult.CustomerId);
                        }

                        // order numbers the legs of the day from 1. nVisits counts only legs that
                        // reach a known customer.
                        order++;
                        if( cusData != null )
                        {
                            nVisits++;
                        }

                        var visitData = new Dictionary<string, object>();

                        visitData["id"] = id;
                        visitData["employeeId"] = part.Key;
                        visitData["customerId"] = cusData?.Key ?? DBNull.Value;
                        if (cusData?.Name != null)
                        {
                            visitData["customerName"] = cusData?.Name ?? DBNull.Value;
                        }
                        visitData["start"] = new LatLng { Lon = prevLocation.X, Lat = prevLocation.Y };
                        visitData["end"] = new LatLng { Lon = visitResult.Location.X, Lat = visitResult.Location.Y };
                        visitData["visitDate"] = resultDay.VisitDay.VisitDate.Value.Date;
                        visitData["week"] = week;
                        visitData["order"] = order;
                        // Visit numbers are shown counting from 1, and only on legs that have
                        // service time.
                        if (visitResult.ServiceTime > 0)
                        {
                            visitData["visit"] = visitResult.VisitNumber + 1;
                            visitData["serviceTime"] = visitResult.ServiceTime;
                        }
                        if (visitResult.TravelTime >= 0)
                        {
                            visitData["travelTime"] = visitResult.TravelTime;
                        }
                        // Only the last leg of a day carries the day's overnight flag.
                        visitData["overnightStay"] = idx == resultDay.Events.Count ? resultDay.OvernightStay : false;
                        visitData["startTime"] = startTime;
                        visitData["endTime"] = visitResult.Time;

                        // The next leg starts when this event's service ends.
                        startTime = visitResult.Time + visitResult.ServiceTime;

                        visits.Add(visitData);

                        prevLocation = visitResult.Location;
                        id++;
                    }

                    if( !resultDay.OvernightStay )
                    {
                        prevLocation = null;
                    }
                    else
                    {
                        bOvernightStay = true;
                    }
                }
            }

            CompactVisitDistributionForWeek(part, request, resultWeek, weekServiceTime, weekTravelTime);
        }

        // With compaction on, this pass uses one progress step. If the part changed and the run
        // limit is not yet reached, the method returns false to get another pass.
        if( part.CompactVisitDistribution )
        {
            _Step5Used = true;
            _currentStep++;
            if( part.HasChanged && part.CompactVisitDistributionRuns < _MaxCompactVisitDistributionRuns )
            {
                part.CompactVisitDistributionRuns += 1;
                return false;
            }
        }
        // If compaction was not used in this run, its progress step is removed, and only once.
        if( !_Step5Removed && !_Step5Used )
        {
            _Step5Removed = true;
            _Steps--;
        }

        // Distances are added to the row dictionaries before these are copied into VisitTable.
        await CalcDrivingDistancesAsync(part, filterRow, visits, op);

        foreach (Dictionary<string, object> visit in visits)
        {
            var row = VisitTable.NewRow();

            foreach( var visitPropertyKeyValue in visit )
            {
                row[visitPropertyKeyValue.Key] = visitPropertyKeyValue.Value;
            }

            VisitTable.Rows.Add(row);
        }

        // Each part adds one summary row, and only on the pass that returns true.
        var emplRow = EmployeeTable.NewRow();
        emplRow["id"] = part.Key;
        emplRow["name"] = part.Name;
        emplRow["serviceTime"] = sumServiceTime;
        emplRow["travelTime"] = sumTravelTime;
        emplRow["workingTime"] = sumTravelTime + sumServiceTime;
        // Utilization is working time divided by the available work time summed from CalcWorkTime.
        // For example, 100000 over 144000 gives about 0.69, shown as a percentage.
        emplRow["utilization"] = (sumServiceTime + sumTravelTime) / sumWorkTime;
        emplRow["tours"] = tours;
        emplRow["visits"] = nVisits;
        // Sums only the rows that got a distance. If no row has one, the result is null and DBNull
        // is stored.
        var distance = visits.Any(v => v.ContainsKey("travelDistance")) ? visits.Sum(v => v.ContainsKey("travelDistance") ? (double?)v["travelDistance"] : null) : null;
        emplRow["sumTravelDistance"] = distance.HasValue ? distance.Value : DBNull.Value;

        if( filterRow.TourPlanMode == TourPlanMode.Workload )
        {
            emplRow["plannedCustomers"] = customers.Count;
            emplRow["unplannedCustomers"] = response.VisitOrderIdsNotPlanned?.Count ?? 0;
        }

        var numUnplannedVisits = 0;
        if( filterRow.TourPlanMode == TourPlanMode.Workload )
        {
            var iUnpl = UnplannedVisitTable.Rows.Count;
            // Whole-period unplanned ids are either order ids or, for customers beyond their
            // rhythm, customer ids. Distinct removes repeats, and an id with no matching order is
            // treated as a location id.
            var unplannedVisits = tourResult.VisitOrderIdsNotPlanned.Distinct();
            foreach (var unplannedVis in unplannedVisits)
            {
                var ord = request.Orders.Where(o => o.Id == unplannedVis).FirstOrDefault();
                if ((ord == null) && (string.IsNullOrEmpty(unplannedVis) == false))
                {
                    ord = new VisitPlanningOrder()
                    {
                        LocationId = unplannedVis,
                    };
                }
                if (ord != null)
                {
                    if (ord.LocationId != null && part.CustomerKeys.TryGetValue(ord.LocationId, out CustomerData cusData))
                    {
                        var drI = UnplannedVisitTable.NewRow();
                        drI["id"] = iUnpl;
                        drI["employeeId"] = part.Key;
                        drI["customerId"] = cusData.Key;
                        if (cusData.Name != null)
                        {
                            drI["customerName"] = cusData.Name;
                        }
                        UnplannedVisitTable.Rows.Add(drI);
                        iUnpl++;

                        // Unplanned visits for the whole period are (weeks / rhythm) * visits per
                        // week, using integer division. For example, 12 weeks, rhythm 4 and 2
                        // visits give 6.
                        var numV = part.PlanNumberOfWeeks / cusData.VisitRhytm;
                        numUnplannedVisits += numV * cusData.NumberOfVisitsPerWeek;
                    }
                }
            }

            // An order skipped in one week adds that week's visits. An order that OptimizeTour
            // could not place on a day adds one visit.
            foreach( var unplannedVisWeek in tourResult.Weeks )
            {
                foreach( var unplannedVis in unplannedVisWeek.VisitOrderIdsNotPlanned )
                {
                    var ord = request.Orders.Where(o => o.Id == unplannedVis).FirstOrDefault();
                    if( ord != null )
                    {
                        if( ord.LocationId != null && part.CustomerKeys.TryGetValue(ord.LocationId, out CustomerData cusData) )
                        {
                            var drI = UnplannedVisitTable.NewRow();
                            drI["id"] = iUnpl;
                            drI["employeeId"] = part.Key;
                            drI["customerId"] = cusData.Key;
                            if( cusData.Name != null )
                            {
                                drI["customerName"] = cusData.Name;
                            }
                            drI["week"] = unplannedVisWeek.Week;
                            UnplannedVisitTable.Rows.Add(drI);
                            iUnpl++;

                            numUnplannedVisits += cusData.NumberOfVisitsPerWeek;
                        }
                    }
                }
                foreach (var resDay in unplannedVisWeek.Days)
                {
                    foreach (var unplannedVis in resDay.VisitOrderIDsNotPlanned)
                    {
                        var ord = request.Orders.Where(o => o.Id == unplannedVis).FirstOrDefault();
                        if (ord != null)
                        {
                            if (ord.LocationId != null && part.CustomerKeys.TryGetValue(ord.LocationId, out CustomerData cusData))
                            {
                                var drI = UnplannedVisitTable.NewRow();
                                drI["id"] = iUnpl; 
                                drI["employeeId"] = part.Key;
                                drI["customerId"] = cusData.Key;
                                if (cusData.Name != null)
                                {
                                    drI["customerName"] = cusData.Name;
                                }
                                drI["week"] = unplannedVisWeek.Week;
                                UnplannedVisitTable.Rows.Add(drI);
                                iUnpl++;

                                numUnplannedVisits += 1;
                            }
                        }
                    }
                }
            }
        }

        if( filterRow.TourPlanMode == TourPlanMode.Workload )
        {
            emplRow["unplannedVisits"] = numUnplannedVisits;
        }

        EmployeeTable.Rows.Add(emplRow);

        return true;
    }

    /// <summary>
    /// Runs only when the part asks for distances. Each visit row gets one car route from its start
    /// to its end, and the route distance is stored under "travelDistance". A failed route adds a
    /// warning and leaves that row without a distance; cancellation is rethrown, and any other
    /// error does not stop the loop.
    /// </summary>
    private async Task CalcDrivingDistancesAsync(TourDataPart part, TourDataRow filterRow, List<Dictionary<string, object>> visits, IProgressOperation op)
    {
        if( !part.CalculateDistances )
        {
            return;
        }

        op.Progress(new ProgressOperationArgs
        {
            Title = GetCurrentOp(part) + ": " + Resources.prgCalculatingDistance
        });

        // The route options, including the allowed countries from the filter row, are built once
        // and shared by every route request.
        var routeOptions = new CYRINO.XServer.Client.RouteOptions { RoutingType = RoutingType.Car, GeographicRestrictions = new GeographicRestrictions { AllowedCountries = filterRow.GeographicRestrictionsAllowedCountries } };
        foreach( var visitRow in visits )
        {
            var start = (LatLng)visitRow["start"];
            var end = (LatLng)visitRow["end"];

            var inputWaypoint1 = new OffRoadWaypoint
            {
                Location = new OffRoadRouteLocation
                {
                    OffRoadCoordinate = new Coordinate { X = start.Lon, Y = start.Lat }
                },
            };
            var inputWaypoint2 = new OffRoadWaypoint
            {
                Location = new OffRoadRouteLocation
                {
                    OffRoadCoordinate = new Coordinate { X = end.Lon, Y = end.Lat }
                },
            };

            var routeRequest = new RouteRequest();
            routeRequest.InitializeRequestDefaults(filterRow);

            routeRequest.Waypoints = new List<InputWaypoint> { inputWaypoint1, inputWaypoint2 };
            routeRequest.RouteOptions = routeOptions;

            try
            {
                // The cancellation check is inside the try, so the TaskCanceledException catch
                // below rethrows it rather than turning it into a warning.
                if( op.CancellationToken.IsCancellationRequested )
                {
                    throw new TaskCanceledException();
                }

                var route = await _XClient.CalculateRouteAsync(routeRequest, op.CancellationToken);
                if( route != null )
                {
                    visitRow["travelDistance"] = route.Distance;
                }
            }
            catch( ApiException<XServerError> ex )
            {
                string exMessage = ex.Result?.Message;
                HandleRouteCalculationXServerError(visitRow, op, exMessage, ex.Result?.FaultInfo?.GetType().Name);
            }
            catch( ApiException ex )
            {
                HandleRouteCalculationError(visitRow, op, ex.Message);
            }
            catch( TaskCanceledException )
            {
                throw;
            }
            catch( Exception ex )
            {
                HandleRouteCalculationError(visitRow, op, ex.GetBaseException()?.Message);
            }
        }
    }

    /// <summary>
    /// Chooses a resource key from the server's error type name; for an invalid-value error, the
    /// message must also mention a profile. If the resource is missing, the key itself is shown.
    /// </summary>
    private void HandleRouteCalculationXServerError(Dictionary<string, object> visitRow, IProgressOperation op, string exMessage, string faultTypeName)
    {
        var warningType = "WrnXServerRouteCalculationFailed";
        if( faultTypeName == "WaypointNotLinkableFault" )
        {
            warningType = "WrnXServerWaypointNotLinkable";
        }
        else if( faultTypeName == "InvalidValueFault" && exMessage?.Contains("profile") == true )
        {
            warningType = "WrnXServerInvalidProfile";
        }
        else if( faultTypeName == "TransformFault" )
        {
            warningType = "WrnXServerTransformFault";
        }

        var warningToShow = Resources.ResourceManager.GetString(warningType);
        var customerId = visitRow.ContainsKey("customerId") ? visitRow["customerId"] : "Unknown";
        AddWarning(op, string.Format(Resources.WrnRouteCalculationFailed, customerId, warningToShow ?? warningType));
    }

    /// <summary>
    /// Gives the same warning with the generic key, for errors that carry no server details.
    /// </summary>
    private void HandleRouteCalculationError(Dictionary<string, object> visitRow, IProgressOperation op, string exMessage)
    {
        var warningType = "WrnXServerRouteCalculationFailed";
        var warningToShow = Resources.ResourceManager.GetString(warningType);
        var customerId = visitRow.ContainsKey("customerId") ? visitRow["customerId"] : "Unknown";
        AddWarning(op, string.Format(Resources.WrnRouteCalculationFailed, customerId, warningToShow ?? warningType));
    }

    #endregion
}
