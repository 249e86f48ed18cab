/*
 * Runs tour planning for each employee in turn. RunAsync builds an aggregated data source,
 * resolves the key and name columns, collects one TourDataPart per distinct employee key and
 * creates the result tables. For each part it then filters the data source to that employee,
 * builds a road distance matrix if needed, plans visits and deletes the matrix in a finally block.
 * Progress comes from CalcProgress, using shared counters for the current part, the current step
 * and the total steps, and the stages lower that total when they skip work. Each part's failures
 * go to ErrorHandler, whose answer chooses retry, skip or abort.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using BriveVik.Common;
using BriveVik.Common.Spatial;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using CYRINO.Easymap.Tours.Data;
using CYRINO.Easymap.Tours.Internal;
using BriveVik.Data;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Providers;
using CYRINO.XServer.Client;
using CYRINO.Easymap.Tours.Properties;
using BriveVik.Data.FormatSettings;
using DistanceMode = CYRINO.Easymap.Tours.Data.DistanceMode;
using Resources = CYRINO.Easymap.Tours.Properties.Resources;

namespace CYRINO.Easymap.Tours;

#region Helper
public partial class TourPlanWorker : IDisposable
{
    #region Properties
    /// <summary>
    /// RunAsync fills in the resolved key and name columns at the start of each run, and the
    /// planning steps read them from here.
    /// </summary>
    public TourPlanSettings Settings { get; set; }

    /// <summary>
    /// Cleared at the start of RunAsync and filled by AddWarning.
    /// </summary>
    public List<Error> Warnings { get; } = new List<Error>();

    /// <summary>
    /// Receives the error of each failing part. Retry repeats the part, Abort or Cancel ends the
    /// run with the exception, and any other answer skips the part. With no handler set, the run
    /// aborts.
    /// </summary>
    public Func<TourPlanWorker, Error, DialogResult> ErrorHandler { get; set; }
    #endregion

    #region Private properties

    private EMDocument Document;

    internal const int _MaxWorkTimeDay = 36000; // Default max workload of one day 10 Hours
    /// <summary>
    /// The largest number of extra planning passes that visit compaction may cause for one part.
    /// </summary>
    private const int _MaxCompactVisitDistributionRuns = 2;

    /// <summary>
    /// Zero-based index of the part being planned. Together with _currentCount it feeds
    /// CalcProgress and GetCurrentOp.
    /// </summary>
    private int _currentIndex;
    private int _currentCount;
    /// <summary>
    /// Steps finished within the current part. It is reset to 0 for each part and each retry.
    /// </summary>
    private int _currentStep;
    /// <summary>
    /// Number of steps per part. It is lowered once per run for each stage that is skipped.
    /// </summary>
    private int _Steps = _DefaultSteps;
    private const int _DefaultSteps = 5;
    /// <summary>
    /// Each removal flag makes sure one kind of step is subtracted from _Steps only once per
    /// run, not once per employee.
    /// </summary>
    private bool _Step0Removed; // Straßenfahrzeit
    private bool _Step4Removed; // Aussendienst-Besuchstage optimieren
    private bool _Step5Removed; // Fahrzeiten berechnen 
    /// <summary>
    /// Set when compaction ran, so that its progress step stays counted.
    /// </summary>
    private bool _Step5Used; // Fahrzeiten berechnen 
    /// <summary>
    /// Created at the start of each run and used by every stage to reach the planning service.
    /// </summary>
    private XServerClient _XClient;
    #endregion

    #region Tables
    /// <summary>
    /// Holds one summary row per employee. All three tables are reset at the start of each run and
    /// built by CreateResultTables.
    /// </summary>
    public DataTable EmployeeTable;
    public DataTable VisitTable;
    public DataTable UnplannedVisitTable;
    #endregion

    #region Methods

    public TourPlanWorker(EMDocument doc, TourPlanSettings settings)
    {
        Document = doc;
        Settings = settings;
    }

    /// <summary>
    /// Only drops references; nothing is closed here.
    /// </summary>
    public void Dispose()
    {
        _XClient = null;
        Document = null;
        Settings = null;
        EmployeeTable = null;
        VisitTable = null;
        UnplannedVisitTable = null;
    }

    internal static XServerClient CreateClient(IServiceProvider doc)
    {
        var xserverClient = doc.CreateXServerClient();
        return xserverClient;
    }

    /// <summary>
    /// Runs every employee part in turn. A cancellation or an aborted error ends the whole run,
    /// while skipped parts leave no rows.
    /// </summary>
    public async Task RunAsync(IProgressOperation op)
    {
        op.Progress(new ProgressOperationArgs
        {
            Title = Resources.prgInitalize,
            ProgressMarquee = true
        });

        Warnings.Clear();

        EmployeeTable = null;
        VisitTable = null;
        UnplannedVisitTable = null;

        TourWorkerDataSource dataSource = CreateDatasource(Settings, Document);

        // Employee columns are looked up with the "L." prefix and customer columns with "R.". The
        // key columns are required, and the name columns may be null.
        Settings.EmployeeKeyColumn = dataSource.Columns["L." + Settings.EmployeeKeyColumnName] ?? throw new Exception(Resources.ErrInvalidSettings);
        Settings.EmployeeNameColumn = dataSource.Columns["L." + Settings.EmployeeNameColumnName];

        Settings.CustomerKeyColumn = dataSource.Columns["R." + Settings.CustomerKeyColumnName] ?? throw new Exception(Resources.ErrInvalidSettings);
        Settings.CustomerNameColumn = dataSource.Columns["R." + Settings.CustomerNameColumnName];

        Settings.EmployeeVacation.Initialize(Document);

        var parts = await BuildTourPartsAsync(Settings, dataSource, op);

        // The progress counters and stage flags are reset for each run, so removed steps from an
        // earlier run do not carry over.
        _currentIndex = 0;
        _lastPercent = 0;
        _currentCount = parts.Count;
        _Steps = _DefaultSteps;
        _Step0Removed = false;
        _Step4Removed = false;
        _Step5Removed = false;
        _Step5Used = false;

        _XClient = TourPlanWorker.CreateClient(Document);

        // Tables are created only when there is at least one part, so a run with no employees
        // leaves them null.
        if( parts.Count > 0 && EmployeeTable is null )
        {
            CreateResultTables(Settings);
        }

        foreach( var part in parts )
        {
            // The loop repeats only when the error handler answers Retry. Success breaks out of
            // it.
            while( true )
            {
                _currentStep = 0;
                var title = GetCurrentOp(part);
                op.Progress(new ProgressOperationArgs
                {
                    Title = title,
                    Percent = CalcProgress(0)
                });

                try
                {
                    // Limits the rows to this employee, so the filter row created next iterates
                    // only that employee's customers.
                    dataSource.FilterExpression = FilterRow.GetFormattedExpressionText(Settings.EmployeeKeyColumn, part.Key, "==");

                    using( var filterRow = dataSource.CreateFilterRow() )
                    {
                        await CalcDistanceMatrixAsync(part, filterRow, op);

                        // The finally block deletes the matrix even when visit planning fails or
                        // is cancelled.
                        try
                        {
                            await CalcVisitsAsync(part, filterRow, op);
                            
                        }
                        finally
                        {
                            await DeleteDistanceMatrixAsync(part, filterRow, op);

                        }
                    }

                    break;
                }
                catch( OperationCanceledException )
                {
                    throw;
                }
                catch( Exception ex )
                {
                    Exception exception = ex;

                    // Server errors that carry a message are wrapped in TourPlanWorkerException
                    // together with the server result.
                    if( ex is ApiException<XServerError> apiException )
                    {
                        if( apiException.Result?.Message != null )
                        {
                            exception = new TourPlanWorkerException(apiException.Result, apiException);
                        }
                    }

                    var result = ErrorHandler?.Invoke(this, new Error { Exception = exception, Message = title + ": " + exception.Message }) ?? DialogResult.Abort;
                    if( result == DialogResult.Retry )
                    {
                        continue;
                    }
                    if( result is DialogResult.Abort or DialogResult.Cancel )
                    {
                        throw exception;
                    }
                    break;
                }
            }

            _currentIndex++;
            _currentStep = 0;
            op.Progress(new ProgressOperationArgs
            {
                Percent = CalcProgress(0)
            });
        }

        // Reached only when every part succeeded or was skipped.
        Settings.LastRun = DateTime.Now;
    }

    /// <summary>
    /// Wraps the employee data source in an aggregated source. Every column except the employee key
    /// is grouped with FirstFixedOrder, and captions are left without the aggregation mode.
    /// </summary>
    internal static TourWorkerDataSource CreateDatasource(TourPlanSettings settings, EMDocument document)
    {
        var baseDataSource = new AggregatedDataSource(settings.EmployeeDataSource, true);
        foreach( AggregatedColumn column in baseDataSource.Columns )
        {
            column.DecorateCaptionWithAggregationMode = false;
            if( column.Name != settings.EmployeeKeyColumnName )
            {
                column.GroupByMode = GroupByMode.FirstFixedOrder;
            }
        }

        var dataSource = new TourWorkerDataSource(settings, baseDataSource, document);
        return dataSource;
    }

    /// <summary>
    /// Creates one part per distinct employee key, named from the first row with that key. The
    /// location getters are called for each row and their results discarded. After that, the
    /// document's current geocode task, if there is one, is awaited, and its failures are only
    /// logged.
    /// </summary>
    private async Task<List<TourDataPart>> BuildTourPartsAsync(TourPlanSettings settings, TourWorkerDataSource dataSource, IProgressOperation op)
    {
        if( op.CancellationToken.IsCancellationRequested )
        {
            throw new OperationCanceledException();
        }

        var list = new List<TourDataPart>();
        var keyColumn = settings.EmployeeKeyColumn;
        var nameColumn = settings.EmployeeNameColumn;
        var hashTable = new Dictionary<object, object>();

        using( var filterRow = dataSource.CreateFilterRow() )
        {
            for( int i = 0; i < dataSource.Count; i++ )
            {
                if( op.CancellationToken.IsCancellationRequested )
                {
                    throw new OperationCanceledException();
                }

                filterRow.Row = filterRow.DataSource[i];

                var row = dataSource[i];
                var key = keyColumn.PropertyDescriptor.GetValue(row);
                var name = nameColumn?.PropertyDescriptor?.GetValue(row);
                if( !hashTable.ContainsKey(key) )
                {
                    hashTable.Add(key, name);
                }

                filterRow.GetEmployeeLocation();
                filterRow.GetCustomerLocation();
            }
        }

        var geocodeTask = Document.GeocodeManager.CurrentTask;
        if( geocodeTask != null )
        {
            try
            {
                await geocodeTask;
            }
            catch( Exception ex )
            {
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
            }
        }

        list.AddRange(hashTable.Select(pair => new TourDataPart { Key = pair.Key, Name = pair.Value }));
        return list;
    }

    private int _lastPercent = 0;
    /// <summary>
    /// Maps a stage-local percent to an overall percent. Each part gets 1/_currentCount of the
    /// range, and each step gets 1/_Steps of that share. Example: part 2 of 4, step 1 of 5, at 50%
    /// gives 0.25 + 0.25 * (0.2 + 0.2 * 0.5) = 0.325, which is 32. The result is never below the
    /// last value returned and never above 100.
    /// </summary>
    private int CalcProgress(int percentLocal)
    {
        // current step
        float fStepLocal = ((float)_currentStep / (float)_Steps);
        fStepLocal += ((1.0f / _Steps) * ((float)percentLocal / 100));

        // currentIndex
        float fIndexLocal = ((float)_currentIndex / (float)_currentCount);
        float fLocalPerIndex = (1.0f / _currentCount);

        float fTotal = fIndexLocal + fLocalPerIndex * fStepLocal;
        int iResult = (int)(fTotal * 100);

        if( _lastPercent > iResult )
        {
            return _lastPercent;
        }
        if( iResult > 100 )
        {
            iResult = 100;
        }

        _lastPercent = iResult;
        return iResult;
    }

    /// <summary>
    /// Records the warning, shows it in the progress display if there is an operation, and writes
    /// it to the trace.
    /// </summary>
    public void AddWarning(IProgressOperation op, string message, Exception exception = null)
    {
        Warnings.Add(new Error { Message = message, Exception = exception });
        op?.Progress(new ProgressOperationArgs { Message = message });
        BriveVik.Common.Logging.TraceHelper.TraceWarning(message, exception);
    }

    /// <summary>
    /// Builds the label put in front of progress titles and warnings: the part number counting from
    /// 1, the part count, and the key and name.
    /// </summary>
    private string GetCurrentOp(TourDataPart part)
    {
        return $"{Resources.prgLocation} {_currentIndex + 1}/{_currentCount} ({part.Key} {part.Name})";
    }

    /// <summary>
    /// Runs only for road distances. It builds one matrix from the employee's location followed by
    /// each valid customer location, and stores the matrix id on the filter row for the visit and
    /// tour requests. In that case it advances two progress steps; in any other mode it removes one
    /// step, once per run.
    /// </summary>
    private async Task CalcDistanceMatrixAsync(TourDataPart part, TourDataRow filterRow, IProgressOperation op)
    {
        // ResetDefaults runs for every part, before the distance mode is checked.
        filterRow.ResetDefaults();

        if( filterRow.DistanceMode != DistanceMode.Road )
        {
            if( !_Step0Removed )
            {
                _Step0Removed = true;
                _Steps--;
            }
            return;
        }

        if( op.CancellationToken.IsCancellationRequested )
        {
            throw new OperationCanceledException();
        }

        op.Progress(new ProgressOperationArgs
        {
            Title = GetCurrentOp(part) + ": " + Resources.prgDistanceMatrix,
        });

        await CalcGeographicRestrictions(part, filterRow, op);

        var createDistanceMatrixRequest = new CreateDistanceMatrixRequest();
        createDistanceMatrixRequest.InitializeRequestDefaults(filterRow);
        var startLocations = new List<RouteLocation>();

        for( int i = 0; i < filterRow.DataSource.Count; i++ )
        {
            if( op.CancellationToken.IsCancellationRequested )
            {
                throw new OperationCanceledException();
            }

            filterRow.Row = filterRow.DataSource[i];

            // The employee location is taken from the first row. If it is invalid the loop stops,
            // no location is collected, and the part gets a warning and no matrix.
            if( startLocations.Count == 0 )
            {
                var employeeLocation = filterRow.GetEmployeeLocation();
                if( !employeeLocation.IsValid() )
                {
                    break;
                }
                var employeePos = employeeLocation.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
                startLocations.Add(new OffRoadRouteLocation { OffRoadCoordinate = new Coordinate { X = employeePos.X, Y = employeePos.Y } });

            }

            var customerLocation = filterRow.GetCustomerLocation();
            if( customerLocation.IsValid() )
            {
                var customerPos = customerLocation.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
                startLocations.Add(new OffRoadRouteLocation { OffRoadCoordinate = new Coordinate { X = customerPos.X, Y = customerPos.Y } });
            }
        }

        if( startLocations.Count == 0 )
        {
            AddWarning(op, GetCurrentOp(part) + ": " + Resources.ErrNoCustomerLocations);
            return;
        }

        createDistanceMatrixRequest.StartLocations = startLocations;
        createDistanceMatrixRequest.DistanceMatrixOptions = new DistanceMatrixOptions { RoutingType = RoutingType.Car };

        if( filterRow.GeographicRestrictionsAllowedCountries != null )
        {
            createDistanceMatrixRequest.DistanceMatrixOptions.GeographicRestrictions = new GeographicRestrictions { AllowedCountries = filterRow.GeographicRestrictionsAllowedCountries };
        }

        var job = await _XClient.StartCreateDistanceMatrixAsync(createDistanceMatrixRequest, op.CancellationToken);

        _currentStep++;
        op.Progress(new ProgressOperationArgs
        {
            Percent = CalcProgress(0)
        });

        // Polls like the visit job does. Cancellation stops the job and throws, and the failure
        // states leave the loop.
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

            if( job.Progress is DistanceMatrixProgress dmProgress )
            {
                if( dmProgress.CalculationProgress.HasValue )
                {
                    op.Progress(new ProgressOperationArgs
                    {
                        Percent = CalcProgress((int)dmProgress.CalculationProgress.Value)
                    });
                }
            }

            job = await _XClient.WatchJobAsync(new WatchRequest { Id = job.Id }, op.CancellationToken);
        }

        var distanceMatrixResponse = await _XClient.FetchDistanceMatrixResponseAsync(new JobRequest { Id = job.Id}, op.CancellationToken);

        // The id is kept after the job is deleted. DeleteDistanceMatrixAsync removes the matrix
        // itself later.
        filterRow.DistanceMatrixId = distanceMatrixResponse.Summary.Id;
        try
        {
            await _XClient.DeleteJobAsync(new JobRequest { Id = job.Id }, op.CancellationToken);
        }
        catch
        {
        }

        _currentStep++;
        op.Progress(new ProgressOperationArgs
        {
            Percent = CalcProgress(0)
        });
    }

    /// <summary>
    /// Failures are only logged, so this cleanup in RunAsync's finally block does not replace an
    /// error already thrown.
    /// </summary>
    private async Task DeleteDistanceMatrixAsync(TourDataPart part, TourDataRow filterRow, IProgressOperation op)
    {
        if( string.IsNullOrEmpty(filterRow.DistanceMatrixId) )
        {
            return;
        }

        try
        {
            await _XClient.DeleteDistanceMatrixAsync(new DeleteDistanceMatrixRequest { Id = filterRow.DistanceMatrixId });
        }
        catch( Exception ex )
        {
            BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
        }
    }

    /// <summary>
    /// Sets a fixed one-entry country list on the filter row. The matrix request and the distance
    /// routes both read it.
    /// </summary>
    private Task CalcGeographicRestrictions(TourDataPart part, TourDataRow filterRow, IProgressOperation op)
    {
        filterRow.GeographicRestrictionsAllowedCountries = new[] { "ZZ-EUR" };
        return Task.CompletedTask;
    }

    /// <summary>
    /// Works only in Workload mode with customer opening hours; otherwise its step is removed once
    /// per run. It replays each day's clock to find visits outside opening hours. Such days, an
    /// overnight day just before them, and the day after a blocked overnight day are re-planned one
    /// at a time as single-vehicle tours with opening intervals, and their events in tourResult are
    /// replaced.
    /// </summary>
    private async Task OptimizeTour(TourDataPart part, TourResult tourResult, TourDataRow filterRow, PlanVisitsRequest pvRequest, VisitsResponse pvResponse, IProgressOperation op)
    {
        if( filterRow.TourPlanMode != TourPlanMode.Workload || !filterRow.UseCustomerOpeningHours )
        {
            if( !_Step4Removed )
            {
                _Step4Removed = true;
                _Steps--;
            }
            return;
        }

        if( op.CancellationToken.IsCancellationRequested )
        {
            throw new OperationCanceledException();
        }

        _currentStep++;
        op.Progress(new ProgressOperationArgs
        {
            Title = GetCurrentOp(part) + ": " + Resources.prgOptimizeTour,
            Percent = CalcProgress(0)
        });

        Visit[] visits = pvResponse.Visits.ToArray();
        var visitDaysToOptimize = new List<VisitDay>();

        foreach( var visitWeek in pvResponse.VisitWeeks )
        {
            bool isOvernightStay = false;
            VisitDay prevVisitDay = null;
            for( int visitDayIndex = 0; visitDayIndex < visitWeek.VisitDays.Count; visitDayIndex++ )
            {
                bool bFirst = true;
                VisitDay visitDay = visitWeek.VisitDays.ElementAt(visitDayIndex);
                var currentWorkTime = 0.0;
                // The day after a blocked overnight day is queued without its own check.
                if( isOvernightStay )
                {
                    visitDaysToOptimize.Add(visitDay);
                    isOvernightStay = false;
                    continue;
                }
                if( visitDay.StartIndex is null || visitDay.EndIndex is null )
                {
                    continue;
                }

                bool bBlocked = false;
                for( int visitsIndex = visitDay.StartIndex.Value; visitsIndex < visitDay.EndIndex.Value; visitsIndex++ )
                {
                    Visit visit = visits[visitsIndex];
                    VisitPlanningOrder order = pvRequest.Orders.Where(o => o.Id == visit.OrderId).First();

                    if( part.CustomerKeys.TryGetValue(order.LocationId, out CustomerData customerData) )
                    {
                        if( bFirst )
                        {
                            bFirst = false;
                            currentWorkTime = part.EmployeeWorkDays[(int)visit.VisitDate.DayOfWeek].StartTime;
                        }

                        // Arrival time = current time + travel; the open check covers arrival
                        // through the end of service. Example: start 28800, travel 1800, service
                        // 3600 gives a check from 30600 to 34200, and the clock moves to 34200.
                        double visitTravelTime = currentWorkTime + (visit.TravelTimeToVisit ?? 0);
                        double openingTime = visit.ServiceTime + (visit.TravelTimeToVisit ?? 0);
                        currentWorkTime += openingTime;

                        var hourDay = customerData.OpeningHours[(int)visit.VisitDate.DayOfWeek];
                        bool bOpen = hourDay.IsOpen((int)visitTravelTime, (int)(visitTravelTime + visit.ServiceTime));
                        if( !bOpen )
                        {
                            bBlocked = true;
                        }
                    }
                }
                if( bBlocked )
                {
                    // A blocked day that follows an overnight stay also queues that earlier day,
                    // and only once.
                    if( prevVisitDay?.OvernightStay == true && !visitDaysToOptimize.Contains(prevVisitDay) )
                    {
                        visitDaysToOptimize.Add(prevVisitDay);
                    }
                    visitDaysToOptimize.Add(visitDay);
                    if( visitDay.OvernightStay == true )
                    {
                        isOvernightStay = true;
                    }
                }

                prevVisitDay = visitDay;
            }
        }

        if( visitDaysToOptimize.Count == 0 )
        {
            op.Progress(new ProgressOperationArgs
            {
                Percent = CalcProgress(100)
            });
            return;
        }

        if( op.CancellationToken.IsCancellationRequested )
        {
            throw new OperationCanceledException();
        }

        // lastStartLocation carries the end point of a re-planned overnight day into the next
        // re-planned day. prevDay decides whether that day's start event is skipped.
        VehicleLocation lastStartLocation = null;
        ResultDay prevDay = null;
        for( int i = 0; i < visitDaysToOptimize.Count; i++ )
        {
            VisitDay visitDay = visitDaysToOptimize[i];

            op.Progress(new ProgressOperationArgs
            {
                Percent = CalcProgress((int)(i * (100f / visitDaysToOptimize.Count))),
            });

            //Get current day from result
            var currentDay = tourResult.Weeks.SelectMany(w => w.Days).Where(o => o.VisitDay.VisitDate == visitDay.VisitDate).FirstOrDefault();
            if( currentDay is not null )
            {
                var request = new PlanToursRequest();
                request.InitializeRequestDefaults(filterRow);
                request.DistanceMode = new DirectDistance();

                if( !string.IsNullOrEmpty(filterRow.DistanceMatrixId) )
                {
                    request.DistanceMode = new ExistingDistanceMatrix { Id = filterRow.DistanceMatrixId };
                }

                // Vehicle location ids start with "vehicle_", which lets the event loop below tell
                // them apart from customer sites.
                var vehicleLocation = new VehicleLocation { Id = "vehicle_" + pvRequest.FieldWorker.Id, RouteLocation = pvRequest.FieldWorker.Location };

                var startVehicleLocation = vehicleLocation;
                var endVehicleLocation = vehicleLocation;

                // A day with an overnight stay gets no end location.
                if( currentDay.OvernightStay )
                {
                    endVehicleLocation = null;
                }

                if( lastStartLocation != null )
                {
                    startVehicleLocation = lastStartLocation;
                }

                request.Locations = new List<TourPlanningLocation> { startVehicleLocation };
                // On ordinary days the start and the end share the home location id, so that
                // location is added only once.
                if( endVehicleLocation != null && startVehicleLocation.Id != endVehicleLocation.Id )
                {
                    request.Locations.Add(endVehicleLocation);
                }
                request.Fleet.Vehicles = new List<Vehicle>();
                request.Fleet.Vehicles.Add(new Vehicle { Ids = new List<string> { "vehicle1" }, StartLocationId = startVehicleLocation.Id, EndLocationId = endVehicleLocation?.Id });

                request.Orders = new List<Order>();
                // Order ids are indexes into the visit array. Customers without a CustomerKeys
                // entry are left out of the tour.
                for( int visitsIndex = visitDay.StartIndex.Value; visitsIndex < visitDay.EndIndex.Value; visitsIndex++ )
                {
                    Visit visit = visits[visitsIndex];
                    VisitPlanningOrder order = pvRequest.Orders.Where(o => o.Id == visit.OrderId).First();
                    var locations = pvRequest.Locations.Where(l => l.Id == order.LocationId).First();

                    if( part.CustomerKeys.TryGetValue(order.LocationId, out CustomerData customerData) )
                    {
                        var customerSite = new CustomerSite();
                        customerSite.Id = locations.Id;
                        customerSite.RouteLocation = locations.RouteLocation;
                        customerSite.CustomerId = locations.Id;
                        var hourDay = customerData.OpeningHours[(int)visit.VisitDate.DayOfWeek];

                        customerSite.OpeningIntervals = new List<Interval>();
                        // Intervals are seconds counted from midnight of the visit date. The first
                        // interval is read with .Value and so must be present; the second is
                        // optional.
                        customerSite.OpeningIntervals.Add(new StartEndInterval { Start = visitDay.VisitDate.Value.AddSeconds(hourDay.From1.Value), End = visitDay.VisitDate.Value.AddSeconds(hourDay.To1.Value) });
                        if( hourDay.From2.HasValue && hourDay.To2.HasValue )
                        {
                            customerSite.OpeningIntervals.Add(new StartEndInterval { Start = visitDay.VisitDate.Value.AddSeconds(hourDay.From2.Value), End = visitDay.VisitDate.Value.AddSeconds(hourDay.To2.Value) });
                        }
                        request.Locations.Add(customerSite);
                        request.Orders.Add(new VisitOrder { Id = visitsIndex.ToString(), LocationId = customerSite.Id, ServiceTime = visit.ServiceTime });
                    }
                }

                request.PlanToursOptions = new PlanToursOptions
                {
                    IgnoreRouteViolations = true,
                    IgnoreReachabilityViolations = true,
                    Restrictions = new TourRestrictions
                    {
                        SingleTripPerTour = true
                    }
                };
                // The planning horizon runs from the start time to the start time plus the day's
                // maximum workload, or, without per-day workloads, plus the weekly maximum split
                // evenly. Example: a start of 28800 and 144000 over 5 days give 28800 to 57600.
                if( part.UseDailyWorkload )
                {
                    request.PlanToursOptions.PlanningHorizon = new StartEndInterval
                    {
                        Start = visitDay.VisitDate.Value.AddSeconds(part.EmployeeWorkDays[(int)visitDay.VisitDate.Value.DayOfWeek].StartTime),
                        End = visitDay.VisitDate.Value.AddSeconds(part.EmployeeWorkDays[(int)visitDay.VisitDate.Value.DayOfWeek].StartTime).AddSeconds(part.EmployeeWorkDays[(int)visitDay.VisitDate.Value.DayOfWeek].MaxWorkload)
                    };
                }
                else
                {
                    var numDays = pvRequest.PlanVisitsOptions.WorkDays.NumDays();
                    request.PlanToursOptions.PlanningHorizon = new StartEndInterval
                    {
                        Start = visitDay.VisitDate.Value.AddSeconds(part.EmployeeWorkDays[(int)visitDay.VisitDate.Value.DayOfWeek].StartTime),

                        End = visitDay.VisitDate.Value.AddSeconds(part.EmployeeWorkDays[(int)visitDay.VisitDate.Value.DayOfWeek].StartTime).AddSeconds(part.MaximumWeeklyWorkload / numDays)
                    };
                }

                var job = await _XClient.StartPlanToursAsync(request, op.CancellationToken);

                op.Progress(new ProgressOperationArgs
                {
                    Percent = CalcProgress(0)
                });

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

                var toursResponse = await _XClient.FetchToursResponseAsync(new JobRequest { Id = job.Id }, op.CancellationToken);

                // Only the first tour report is used. Without one, the day keeps its previous
                // events.
                var tourReport = toursResponse.TourReports?.FirstOrDefault();
                if( tourReport != null )
                {
                    var results = new List<ResultEvent>();
                    var travelTime = 0.0;
                    Coordinate lastLocation = null;
                    string lastCustomerId = null;

                    //We have to ensure, that the results fit with the results of BuildVisitResultAsync

                    foreach( var tourEvent in tourReport.TourEvents )
                    {
                        // Server event types: TOUR_START is the day's start point (after an overnight stay the
                        // hotel, already recorded as the last visit of the previous day), SERVICE a visit at
                        // a customer, TOUR_END the return (or, with an overnight stay, the hotel), DRIVING the
                        // drive before the next stop.
                        if( tourEvent.IsEventType(TourEventType.TOUR_START) || tourEvent.IsEventType(TourEventType.SERVICE) || tourEvent.IsEventType(TourEventType.TOUR_END) )
                        {
                            // Events at vehicle locations get no customer id, which is also how a
                            // start or end event differs from a visit in the rows.
                            lastCustomerId = tourEvent.LocationId?.StartsWith("vehicle_") == true ? null : tourEvent.LocationId;

                            if( currentDay.OvernightStay && tourEvent.IsEventType(TourEventType.TOUR_END) ) //Handled by last visit
                            {
                                continue;
                            }

                            if( prevDay?.OvernightStay == true && tourEvent.IsEventType(TourEventType.TOUR_START) ) //Handled by last visit of prev day
                            {
                                continue;
                            }
                            // Time is the event's start as seconds of the day. TravelTime is the
                            // duration of the DRIVING event just before it, or 0.
                            lastLocation = ((OffRoadRouteLocation)request.Locations.Where(l => l.Id == tourEvent.LocationId).FirstOrDefault()?.RouteLocation).OffRoadCoordinate;
                            var visitNumber = 0;
                            // The visit number is copied from the existing event for the same
                            // customer, or is 0 if there is none.
                            var day = currentDay.Events.Where(e => e.CustomerId == lastCustomerId).FirstOrDefault();
                            if( day is not null )
                            {
                                visitNumber = day.VisitNumber;
                            }
                            results.Add(new ResultEvent
                            {
                                CustomerId = lastCustomerId,
                                Location = lastLocation,
                                ServiceTime = (int)tourEvent.Duration,
                                Time = (int)tourEvent.StartTime.TimeOfDay.TotalSeconds,
                                TravelTime = (int)travelTime,
                                VisitNumber = visitNumber
                            });
                            travelTime = 0;
                        }
                        if( tourEvent.IsEventType(TourEventType.DRIVING) )
                        {
                            travelTime = tourEvent.Duration;
                        }
                    }

                    currentDay.Events.Clear();
                    currentDay.Events.AddRange(results);

                    // Orders the tour planner could not place are recorded on the day.
                    // BuildVisitResultAsync counts them as one unplanned visit each.
                    if( toursResponse.OrderIdsNotPlannable?.Count > 0 )
                    {
                        currentDay.VisitOrderIDsNotPlanned.AddRange(toursResponse.OrderIdsNotPlannable);
                    }
                    if( toursResponse.OrderIdsNotPlanned?.Count > 0 )
                    {
                        currentDay.VisitOrderIDsNotPlanned.AddRange(toursResponse.OrderIdsNotPlanned);
                    }

                    // After an overnight day, its last location becomes the start of the next
                    // re-planned day.
                    if( currentDay.OvernightStay && lastLocation != null )
                    {
                        lastStartLocation = new VehicleLocation { Id = "vehicle_" + lastCustomerId, RouteLocation = new OffRoadRouteLocation { OffRoadCoordinate = lastLocation } };
                    }
                    else
                    {
                        lastStartLocation = null;
                    }

                    prevDay = currentDay;
                }
            }
        }
        op.Progress(new ProgressOperationArgs
        {
            Percent = CalcProgress(100)
        });
        return;
    }

    /// <summary>
    /// Builds any table that is missing: the employee summary, the visit legs and, in Workload mode
    /// only, the unplanned visits. The key columns take the data types of the source columns, and
    /// id is the primary key in each table. Time columns hold seconds, formatted as durations or as
    /// clock times.
    /// </summary>
    private void CreateResultTables(TourPlanSettings settings)
    {
        if( EmployeeTable is null )
        {
            var tblEmployee = new DataTable(Resources.tblTitleTours);
            var col = tblEmployee.Columns.Add("id", settings.EmployeeKeyColumn.DataType);
            col.Caption = Resources.colId;
            if( settings.EmployeeNameColumn != null )
            {
                col = tblEmployee.Columns.Add("name", settings.EmployeeNameColumn.DataType);
                col.Caption = Resources.colName;
            }

            var colServiceTime = tblEmployee.Columns.Add("serviceTime", typeof(double));
            colServiceTime.Caption = Resources.colServiceTime;
            colServiceTime.ExportAsText();
            var colTravelTime = tblEmployee.Columns.Add("travelTime", typeof(double));
            colTravelTime.Caption = Resources.colTravelTime;
            colTravelTime.ExportAsText();
            var colWorkingTime = tblEmployee.Columns.Add("workingTime", typeof(double));
            colWorkingTime.Caption = Resources.colWorkingTime;
            colWorkingTime.ExportAsText();
            var colSumTravelDistance = tblEmployee.Columns.Add("sumTravelDistance", typeof(double));
            colSumTravelDistance.Caption = Resources.colSumTravelDistance;
            colSumTravelDistance.ExportAsText();

            col = tblEmployee.Columns.Add("utilization", typeof(double));
            col.Caption = Resources.colUtilization;
            col = tblEmployee.Columns.Add("tours", typeof(double));
            col.Caption = Resources.colTours;
            col = tblEmployee.Columns.Add("visits", typeof(double));
            col.Caption = Resources.colVisits;

            // The planned and unplanned columns exist only in Workload mode, and
            // BuildVisitResultAsync fills them only in that mode.
            if( settings.Mode == TourPlanMode.Workload )
            {
                col = tblEmployee.Columns.Add("plannedCustomers", typeof(double));
                col.Caption = Resources.colPlannedCustomers;
                col = tblEmployee.Columns.Add("unplannedCustomers", typeof(double));
                col.Caption = Resources.colUnplannedCustomers;
                col = tblEmployee.Columns.Add("unplannedVisits", typeof(double));
                col.Caption = Resources.colUnplannedVisits;
            }

            tblEmployee.PrimaryKey = new[] { tblEmployee.Columns["id"] };

            FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["id"], settings.EmployeeKeyColumn);
            FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["name"], settings.EmployeeNameColumn);
            FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["utilization"], new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Prozentzahl });
            FormatSettingsProvider.Current.ToDataColumn(colServiceTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Zeitspanne });
            FormatSettingsProvider.Current.ToDataColumn(colTravelTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Zeitspanne });
            FormatSettingsProvider.Current.ToDataColumn(colWorkingTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Zeitspanne });
            FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["tours"], new EMZahlFormatSetting { Dezimalstellen = 0 });
            FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["visits"], new EMZahlFormatSetting { Dezimalstellen = 0 });
            FormatSettingsProvider.Current.ToDataColumn(colSumTravelDistance, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Distanz });
            if( settings.Mode == TourPlanMode.Workload )
            {
                FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["plannedCustomers"], new EMZahlFormatSetting { Dezimalstellen = 0 });
                FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["unplannedCustomers"], new EMZahlFormatSetting { Dezimalstellen = 0 });
                FormatSettingsProvider.Current.ToDataColumn(tblEmployee.Columns["unplannedVisits"], new EMZahlFormatSetting { Dezimalstellen = 0 });
            }

            EmployeeTable = tblEmployee;
        }

        if( VisitTable is null )
        {
            var tblVisit = new DataTable(Resources.tblTitleVisits);

            var col = tblVisit.Columns.Add("id", typeof(int));
            col.Caption = Resources.colId;
            col = tblVisit.Columns.Add("employeeId", settings.EmployeeKeyColumn.DataType);
            col.Caption = Resources.colEmployeeId;
            col = tblVisit.Columns.Add("customerId", settings.CustomerKeyColumn.DataType);
            col.Caption = Resources.colCustomerId;
            if( settings.CustomerNameColumn != null )
            {
                col = tblVisit.Columns.Add("customerName", settings.CustomerNameColumn.DataType);
                col.Caption = Resources.colName;
            }
            col = tblVisit.Columns.Add("start", typeof(LatLng));
            col.Caption = Resources.colStart;
            col = tblVisit.Columns.Add("end", typeof(LatLng));
            col.Caption = Resources.colEnd;
            col = tblVisit.Columns.Add("visitDate", typeof(DateTime));
            col.Caption = Resources.colVisitDate;
            var colStartTime = tblVisit.Columns.Add("startTime", typeof(double));
            colStartTime.Caption = Resources.colStartTime;
            colStartTime.ExportAsText();
            var colEndTime = tblVisit.Columns.Add("endTime", typeof(double));
            colEndTime.Caption = Resources.colEndTime;
            colEndTime.ExportAsText();
            var colTravelTime = tblVisit.Columns.Add("travelTime", typeof(double));
            colTravelTime.Caption = Resources.colTravelTime;
            colTravelTime.ExportAsText();
            var colServiceTime = tblVisit.Columns.Add("serviceTime", typeof(double));
            colServiceTime.Caption = Resources.colServiceTime;
            colServiceTime.ExportAsText();
            var colTravelDistance = tblVisit.Columns.Add("travelDistance", typeof(double));
            colTravelDistance.Caption = Resources.colTravelDistance;
            colTravelDistance.ExportAsText();
            col = tblVisit.Columns.Add("week", typeof(int));
            col.Caption = Resources.colWeek;
            col = tblVisit.Columns.Add("order", typeof(int));
            col.Caption = Resources.colOrder;
            col = tblVisit.Columns.Add("visit", typeof(int));
            col.Caption = Resources.colVisit;
            col = tblVisit.Columns.Add("overnightStay", typeof(bool));
            col.Caption = Resources.colOvernightStay;

            tblVisit.PrimaryKey = new[] { tblVisit.Columns["id"] };

            FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["employeeId"], Settings.EmployeeKeyColumn);
            FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["customerId"], Settings.CustomerKeyColumn);
            FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["customerName"], Settings.CustomerNameColumn);
            FormatSettingsProvider.Current.ToDataColumn(colStartTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.UhrzeitHHmm });
            FormatSettingsProvider.Current.ToDataColumn(colEndTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.UhrzeitHHmm });
            FormatSettingsProvider.Current.ToDataColumn(colServiceTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Zeitspanne });
            FormatSettingsProvider.Current.ToDataColumn(colTravelTime, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Zeitspanne });
            FormatSettingsProvider.Current.ToDataColumn(colTravelDistance, new EMZahlFormatSetting { Dezimalstellen = 0, NumberType = NumberType.Fliesskommazahl, SonderformatType = SonderformatType.Distanz });

            VisitTable = tblVisit;
        }

        if( settings.Mode == TourPlanMode.Workload )
        {
            if( UnplannedVisitTable is null )
            {
                var tblVisit = new DataTable(Resources.tblTitleUnplannedVisits);

                var col = tblVisit.Columns.Add("id", typeof(int));
                col.Caption = Resources.colId;
                col = tblVisit.Columns.Add("employeeId", settings.EmployeeKeyColumn.DataType);
                col.Caption = Resources.colEmployeeId;
                col = tblVisit.Columns.Add("customerId", settings.CustomerKeyColumn.DataType);
                col.Caption = Resources.colCustomerId;
                if( settings.CustomerNameColumn != null )
                {
                    col = tblVisit.Columns.Add("customerName", settings.CustomerNameColumn.DataType);
                    col.Caption = Resources.colName;
                }
                col = tblVisit.Columns.Add("week", typeof(double));
                col.Caption = Resources.colWeek;

                FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["employeeId"], settings.EmployeeKeyColumn);
                FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["customerId"], settings.CustomerKeyColumn);
                FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["customerName"], settings.CustomerNameColumn);
                FormatSettingsProvider.Current.ToDataColumn(tblVisit.Columns["week"], new EMZahlFormatSetting(0, false));

                tblVisit.PrimaryKey = new[] { tblVisit.Columns["id"] };

                UnplannedVisitTable = tblVisit;
            }
        }
    }

    /// <summary>
    /// Creates its own client, so it does not depend on a run in progress.
    /// </summary>
    internal static async Task<ProfilesResponse> GetRouteProfilesAsync(EMDocument doc)
    {
        var client = CreateClient(doc);

        var response = await client.ProfilesAsync();

        return response;
    }

    /// <summary>
    /// Completes at once with true.
    /// </summary>
    public Task<bool> ValidateAsync(IProgressOperation op)
    {
        bool isValid = true;
        return Task.FromResult(isValid);
    }

    #endregion

    #region Error Class
    /// <summary>
    /// Holds a warning or error message with its optional exception, for Warnings and ErrorHandler.
    /// </summary>
    public class Error
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
    #endregion
}
#endregion
