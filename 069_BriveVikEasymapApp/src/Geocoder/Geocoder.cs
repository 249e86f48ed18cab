/*
 * Queues address geocode requests and works through them on a background task. AddRequest enqueues
 * a request and starts a run when none is active. GeocodeAsync then takes batches of up to 100,
 * posts each batch to the geocoder service and writes the answers back into the requests. It
 * stores them in a cache and in two location databases, and raises events through the captured
 * synchronization context. _Running, switched by compare-exchange, allows one run at a time.
 * _Semaphore serializes database writes, the closing of the contexts, and SuspendDb/ResumeDb.
 * GeocodeResult holds one answer with an ordering and a lazily parsed property bag, and
 * GeocodeRequest adds the requested address fields.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Spatial;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Properties;
using BriveVik.GeocoderService.Clients.Geocoder;
using BriveVik.GeocoderService.Models.Geocoder;
using BriveVik.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Geocoder
{
    internal sealed class Geocoder : IDisposable
    {
        /// <summary>
        /// automatically set to 1 when running
        /// </summary>
        private volatile int _Running = 0;

        /// <summary>
        /// the synchronizationcontext to use for ui invokes
        /// </summary>
        private SynchronizationContext _Context;

        /// <summary>
        /// a cancelsource
        /// </summary>
        private CancellationTokenSource _TokenSource;

        /// <summary>
        /// the current task
        /// </summary>
        private Task _CurrentTask;

        /// <summary>
        /// back reference
        /// </summary>
        private GeocodeManager _Manager;

        /// <summary>
        /// a items container
        /// </summary>
        private ConcurrentQueue<GeocodeRequest> _data = new ConcurrentQueue<GeocodeRequest>();

        /// <summary>
        /// the client
        /// </summary>
        private GeocoderClient _Client;

        /// <summary>
        /// the active work db context
        /// </summary>
        private LocationDbContext _globalDbContext;

        /// <summary>
        /// the active document db context
        /// </summary>
        private LocationDbContext _documentDbContext;

        /// <summary>
        /// the semaphore to prevent different tasks from editing the address db
        /// </summary>
        private SemaphoreSlim _Semaphore = new SemaphoreSlim(1);

        /// <summary>
        /// maximum items per geocode request to service
        /// </summary>
        private const int _NumItems = 100;

        /// <summary>
        /// Gets the trial licensekey for geocoder requests.
        /// </summary>
        internal const string TrialLicenseKey = "YOUR-TRIAL-LICENSE-KEY";

        #region Public Methods

        /// <summary>
        /// Captures SynchronizationContext.Current of the constructing thread. If there is none,
        /// _Context is null and every Post call is skipped, so RunFinished, ResultsAvailable and
        /// ProgressChanged never fire and the document progress is never updated. RunStarted is
        /// invoked directly and is unaffected.
        /// </summary>
        public Geocoder(GeocodeManager manager)
        {
            // hold a ref
            _Manager = manager;

            // we need a syncontext
            _Context = SynchronizationContext.Current;

            // make token source
            _TokenSource = new CancellationTokenSource();

            GeocoderClient.UserAgentProductName = "YOUR-PRODUCT-ID";
            _Client = GeocoderClient.Create();
        }

        /// <summary>
        /// announce started work
        /// </summary>
        public event EventHandler RunStarted;

        /// <summary>
        /// announce stopped work
        /// </summary>
        public event EventHandler<GeocodeRunFinishedArgs> RunFinished;

        /// <summary>
        /// time to update the results
        /// </summary>
        public event EventHandler<GeocodeResultsAvailableArgs> ResultsAvailable;

        /// <summary>
        /// starts the geocoder
        /// </summary>
        private void StartGeocoder()
        {
            // reset throttling
            _ExceptionTick = Environment.TickCount - _ExceptionDuration;
            // Callers must already have switched _Running from 0 to 1. The reset of _ExceptionTick
            // just above lets the first error of a new run be reported at once. The run executes
            // on a thread-pool thread.
            _CurrentTask = Task.Run(GeocodeAsync);
        }

        /// <summary>
        /// a task for geocoding
        /// </summary>
        private async Task GeocodeAsync()
        {
            // Start tick for the telemetry duration; the int subtraction at the end wraps
            // consistently even if TickCount overflows between the two reads.
            int t1 = Environment.TickCount;

            // get the token
            var cancelToken = _TokenSource.Token;

            // protokoll
            var _countProcessed = 0;

            // begin doing work
            bool bStarted = true;

            // set when the run ends because the queue was found empty
            bool bDrained = false;

            // the current batch
            IDictionary<string, GeocodeRequest> items = null;
            // Each loop pass handles one batch: dequeue, geocode, store, post. Whatever exits the
            // loop (drain, cancellation, exception) falls into the finally, which re-queues an
            // unfinished batch, closes the databases, clears _Running and reports.
            try
            {
                // Requests added within this first 200 ms are already queued when the first batch
                // is taken.
                await Task.Delay(200);

                do
                {
                    // get work
                    items = GetNextRequests();
                    // An empty batch ends the run. The return still goes through the finally
                    // block, and bDrained lets that block start a new run if requests arrived in
                    // the meantime.
                    if (items.Count == 0)
                    {
                        bDrained = true;
                        return;
                    }

                    // RunStarted is raised at most once per run, and only once a batch with at
                    // least one item exists, so a run that finds the queue empty never raises it.
                    if (bStarted)
                    {
                        bStarted = false;

                        // announce we started work
                        FireRunStarted();
                    }

                    // update progress
                    ReportProgress(_countProcessed, _ItemCount);
                    // Progress is reported before the batch is counted, so it shows items finished
                    // so far. Example: _ItemCount 250 with batches of 100, 100 and 50 reports
                    // 0/250, 100/250 and 200/250.
                    _countProcessed += items.Count;

                    try
                    {
                        // A cancellation is rethrown, not treated as a batch failure. Any other
                        // exception marks every item of the batch Failed with the exception
                        // message, and the loop goes on to store and post them.
                        await GeocodeJobAsync(items, cancelToken);
                    }
                    catch (OperationCanceledException) { throw; }
                    catch (Exception ex)
                    {
                        // throttling
                        if (Environment.TickCount - _ExceptionTick > _ExceptionDuration)
                        {
                            // Reports at most one batch error per 60000 ms. Example: errors at
                            // ticks 0, 30000 and 61000 after the reset report the first and the
                            // third.
                            _ExceptionTick = Environment.TickCount;
                            TraceHelper.TraceAndReportError(ex);
                        }

                        // report failure
                        foreach (var item in items.Values)
                        {
                            item.Status = GeocoderStatus.Failed;
                            item.ErrorMessage = ex.Message;
                        }
                    }

                    // if we got cancelled
                    if (cancelToken.IsCancellationRequested)
                    {
                        // Returning here leaves items non-null, so the finally block puts the
                        // whole batch back on the queue.
                        return;
                    }

                    await ProcessResultsAsync(items, cancelToken);

                    // send for post-processing
                    FireResultsAvailable(items, cancelToken);
                    // Clearing the reference marks this batch as handled, so the finally block
                    // does not re-queue it.
                    items = null;
                }
                while (!cancelToken.IsCancellationRequested);
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception ex)
            {
                // An unexpected exception ends the run; a batch still held in items is re-queued
                // by the finally block.
                TraceHelper.TraceAndReportError(ex);
            }
            finally
            {
                // requed left over items - only if active
                ReaddRequests(items);

                // close it
                _Semaphore.Wait();
                // Closing under _Semaphore keeps the contexts from being disposed while
                // ProcessResultsAsync or a SuspendDb caller holds the lock. The next run reopens
                // them lazily.
                try
                {
                    CloseGlobalDbConnection();
                    CloseDocumentDbConnection();
                }
                finally
                {
                    _Semaphore.Release();
                }

                // set it inactive
                Interlocked.Exchange(ref _Running, 0);

                // if we started work finish it
                FireRunFinished(_countProcessed);

                // Average milliseconds per address; example: 5000 ms for 250 addresses gives 20,
                // and zero addresses give 0 rather than a division by zero.
                int t2 = Environment.TickCount - t1;
                int addressDuration = _countProcessed > 0 ? t2 / _countProcessed : 0;
                BriveVik.Services.Telemetry.LogAction("GeocodeAsync", null, new Dictionary<string, double>() { { "GeocodeDuration", t2 }, { "GeocodeAddressCount", _countProcessed }, { "GeocodeAddressDuration", addressDuration } });

                // requests added while the drained run was ending start a new run
                if (bDrained && !cancelToken.IsCancellationRequested && !_data.IsEmpty && Interlocked.CompareExchange(ref _Running, 1, 0) == 0)
                {
                    // Covers a request enqueued after GetNextRequests found the queue empty but
                    // before _Running was cleared. That AddRequest saw _Running == 1 and did not
                    // start a run. The compare-exchange here makes sure only one of this block and
                    // a concurrent AddRequest starts the next run.
                    StartGeocoder();
                }
            }
        }

        /// <summary>
        /// sends the items to the geocoder service and copies the results back
        /// </summary>
        /// <param name="items"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task GeocodeJobAsync(IDictionary<string, GeocodeRequest> items, CancellationToken token)
        {
            // build request to geocoder service
            var request = new GeocoderRequest();

            // Uses the application's license ID when one is present, otherwise TrialLicenseKey.
            request.License = EMApplication.Current.License?.LicenseInfo?.ID ?? TrialLicenseKey;
            request.DefaultCountry = null;
            request.Language = CultureInfo.CurrentCulture.Name;
            // Only one candidate is asked for; below, only the first returned item of each result
            // is used.
            request.MaxResults = 1;
            foreach (var item in items)
            {
                var val = item.Value;
                // The first non-empty RequestDefaultCountry found in the batch becomes the
                // request-wide default. Each item still sends its own RequestCountry, or its own
                // default when that is blank.
                if (request.DefaultCountry == null && !string.IsNullOrEmpty(val.RequestDefaultCountry))
                {
                    request.DefaultCountry = val.RequestDefaultCountry;
                }

                request.Items.Add(new GeocoderRequestItem()
                {
                    ID = val.Id,
                    Street = val.RequestStreet,
                    Housenumber = val.RequestHousenumber,
                    Postal = val.RequestPostal,
                    City = val.RequestCity,
                    Country = string.IsNullOrWhiteSpace(val.RequestCountry) ? val.RequestDefaultCountry : val.RequestCountry,
                    District = val.RequestDistrict,
                    Provider = val.RequestProvider
                });
            }

            if (request.DefaultCountry == null)
            {
                // If no item supplies a default country, the request falls back to this fixed
                // value.
                request.DefaultCountry = "de";
            }

            // A cancelled job returns without touching the items; GeocodeAsync then sees the token
            // and re-queues the batch.
            if (token.IsCancellationRequested)
            {
                return;
            }

            using var operation = BriveVik.Services.Telemetry.StartOperation("Geocode");

            var response = await _Client.PostGeocodeAsync(request, token);

            if (token.IsCancellationRequested)
            {
                return;
            }

            // put data back in the request
            if (response != null)
            {
                foreach (var rItem in response.Items)
                {
                    // Answers are matched by ID. An ID not in the batch throws
                    // KeyNotFoundException, which GeocodeAsync turns into Failed for the whole
                    // batch.
                    var item = items[rItem.ID];
                    item.Status = rItem.Status;

                    var firstItem = rItem.Items.FirstOrDefault();
                    if (firstItem != null)
                    {
                        // Coordinates are copied only on Success. The address fields and quality
                        // are copied for any status that returns a candidate.
                        if (rItem.Status == GeocoderStatus.Success)
                        {
                            item.Lat = firstItem.Lat;
                            item.Lon = firstItem.Lon;
                        }

                        item.Street = firstItem.Street;
                        item.Housenumber = firstItem.Housenumber;
                        item.Postal = firstItem.Postal;
                        item.City = firstItem.City;
                        item.District = firstItem.District;
                        item.Country = firstItem.Country;
                        item.Quality = firstItem.Quality;

                        // Quality parts are set to -1 where the matching request field was blank.
                        // Example: a part Postal of 3 for a request without RequestPostal becomes
                        // -1 before the quality string is rebuilt.
                        var q = GeocodeResultQuality.FromString(item.Quality);
                        if (q != null)
                        {
                            // some quality parts like postal can also come from the requested if response is invalid
                            if (q.Postal >= 0 && string.IsNullOrWhiteSpace(item.RequestPostal)) { q.Postal = -1; }
                            if (q.City >= 0 && string.IsNullOrWhiteSpace(item.RequestCity)) { q.City = -1; }
                            if (q.Street >= 0 && string.IsNullOrWhiteSpace(item.RequestStreet)) { q.Street = -1; }
                            if (q.Housenumber >= 0 && string.IsNullOrWhiteSpace(item.Housenumber)) { q.Housenumber = -1; }
                            item.Quality = q.ToString();
                        }

                        // Candidate properties are stored as JSON and parsed back lazily by
                        // GeocodeResult.Properties.
                        if (firstItem.Properties?.Count > 0)
                        {
                            item.SerializedProperties = JsonConvert.SerializeObject(firstItem.Properties);
                        }
                    }
                }

                // The item-count metric is recorded only when the service returned a response.
                operation.Metrics.Add("GeocodeItemCount", response.Items.Count);
            }
        }

        /// <summary>
        /// Creates the two database contexts on the first batch of a run; the run's finally closes
        /// them.
        /// </summary>
        private async Task ProcessResultsAsync(IDictionary<string, GeocodeRequest> items, CancellationToken token)
        {
            if (_globalDbContext == null)
            {
                _globalDbContext = _Manager.CreateGlobalDbContext();
            }

            if (_documentDbContext == null)
            {
                _documentDbContext = _Manager.CreateDocumentDbContext();
            }

            // All writes happen under _Semaphore, so they cannot overlap with closing the contexts
            // or with a SuspendDb caller.
            await _Semaphore.WaitAsync();
            try
            {
                // Each BeginUpdateAsync is paired with the EndUpdateAsync in the inner finally, so
                // a batch's writes are grouped even when some fail.
                await _globalDbContext.BeginUpdateAsync();
                await _documentDbContext.BeginUpdateAsync();
                try
                {
                    // do all updates inside a begin end
                    int nErrors = 0;
                    foreach (var kvp in items)
                    {
                        var item = kvp.Value;

                        // Every item is cached, Failed ones included. Only Success or None items
                        // are written to the databases below.
                        _Manager.SetCacheValue(item.Id, item.ToResult());

                        // only write to global db if not failed
                        if (item.Status == GeocoderStatus.Success || item.Status == GeocoderStatus.None)
                        {
                            try
                            {
                                await _globalDbContext.AddLocationAsync(item);
                            }
                            catch (Exception ex)
                            {
                                // dont report many such errors
                                if (nErrors < 4)
                                {
                                    TraceHelper.TraceAndReportError(ex);
                                }
                                nErrors++;
                            }

                            try
                            {
                                await _documentDbContext.AddLocationAsync(item);
                            }
                            catch (Exception ex)
                            {
                                // dont report many such errors
                                if (nErrors < 4)
                                {
                                    TraceHelper.TraceAndReportError(ex);
                                }
                                nErrors++;
                            }
                        }
                    }
                }
                finally
                {
                    // The global context is ended before the document context; an exception from
                    // the first call skips the second.
                    await _globalDbContext.EndUpdateAsync();
                    await _documentDbContext.EndUpdateAsync();
                }
            }
            finally
            {
                _Semaphore.Release();
            }
        }

        #region Request handling

        /// <summary>
        /// adds a request and starts the geocoder if it is not running
        /// </summary>
        public void AddRequest(GeocodeRequest request)
        {
            // With services switched off, the request is dropped rather than queued.
            if (!GlobalSettings.ServicesEnabledSwitch.Value)
            {
                return;
            }

            _data.Enqueue(request);
            // _ItemCount only grows here until FireRunFinished resets it to the queue length,
            // giving the total used for the progress percentage.
            Interlocked.Increment(ref _ItemCount);

            // if not already running start now
            int ws = Interlocked.CompareExchange(ref _Running, 1, 0);
            // Only the caller that moves _Running from 0 to 1 starts a run; other callers just
            // leave their request on the queue for the active run.
            if (ws == 0)
            {
                StartGeocoder();
            }
        }

        /// <summary>
        /// gets a next amount of items
        /// </summary>
        /// <returns></returns>
        private IDictionary<string, GeocodeRequest> GetNextRequests()
        {
            // Takes up to _NumItems requests with distinct Ids. A repeated Id goes back to the
            // tail of the queue and closes the batch. Example: queue A, B, A gives the batch {A,
            // B}, with A queued again. An empty queue gives an empty dictionary.
            Dictionary<string, GeocodeRequest> ret = new Dictionary<string, GeocodeRequest>();

            for (int i = 0; i < _NumItems; i++)
            {
                if (!_data.TryDequeue(out GeocodeRequest val))
                {
                    break;
                }
                // A duplicate Id within one batch is put back on the queue and closes this batch,
                // so it is sent with a later batch.
                if (ret.ContainsKey(val.Id))
                {
                    _data.Enqueue(val);
                    break;
                }
                ret.Add(val.Id, val);
            }

            return ret;
        }

        /// <summary>
        /// Re-queued items go to the tail, behind any requests added while the batch was being
        /// processed.
        /// </summary>
        private void ReaddRequests(IDictionary<string, GeocodeRequest> items)
        {
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                _data.Enqueue(item.Value);
            }
        }

        /// <summary>
        /// returns true if items are improcessed
        /// </summary>
        /// <returns></returns>
        public bool HasRequests()
        {
            // Reflects only queued requests, not the batch being worked on.
            return !_data.IsEmpty;
        }

        #endregion

        #region work finish notification

        /// <summary>
        /// number of queued items used for progress
        /// </summary>
        private volatile int _ItemCount;

        /// <summary>
        /// time between exception reports in milliseconds
        /// </summary>
        private const int _ExceptionDuration = 60000;

        /// <summary>
        /// tics for exception followup
        /// </summary>
        private int _ExceptionTick;

        /// <summary>
        /// fires run started
        /// </summary>
        private void FireRunStarted()
        {
            // RunStarted runs on the worker thread. The progress background is switched on via
            // _Context.
            RunStarted?.Invoke(this, EventArgs.Empty);
            _Context?.Post((val) =>
            {
                _Manager?.Document?.EnableProgressBackground();
            }, null);
        }

        /// <summary>
        /// report progress
        /// </summary>
        /// <param name="processed"></param>
        /// <param name="total"></param>
        private void ReportProgress(int processed, int total)
        {
            // Clamped to 0..1 because _ItemCount can differ from the true total. Example: 100
            // processed of 80 counted reports 1.
            float percent = processed / (float)total;
            if (percent < 0)
            {
                percent = 0;
            }

            if (percent > 1)
            {
                percent = 1;
            }

            _Context?.Post((val) =>
            {
                // Runs on the captured context. The completion flag uses the captured percent,
                // which equals item.Percent.
                ReportProgressItem item = (ReportProgressItem)val;
                _Manager?.Document?.SetProgressBackground(item.Percent, item.Status);
                // percent is a 0..1 fraction, so completion is percent >= 1.
                ProgressChanged?.Invoke(this, new ProgressEventArgs(this, item.Status, percent, percent >= 1));
            }, new ReportProgressItem()
            {
                Status = string.Format(Resources.GeocodeProgress, processed, total),
                Percent = percent
            }
            );
        }

        /// <summary>
        /// Carries the formatted status text and the fraction into the posted callback.
        /// </summary>
        private class ReportProgressItem
        {
            public string Status;
            public float Percent;
        }

        /// <summary>
        /// announce progress
        /// </summary>
        public event ProgressEventHandler ProgressChanged;

        /// <summary>
        /// fires event
        /// </summary>
        /// <param name="numItems"></param>
        private void FireRunFinished(int numItems)
        {
            // After the reset, the next run's progress total counts only requests still waiting.
            _ItemCount = _data.Count;
            _Context?.Post((val) =>
            {
                // Handlers and DisableProgressBackground run on the captured context, not on the
                // worker thread.
                RunFinished?.Invoke(this, new GeocodeRunFinishedArgs() { NumItems = numItems });
                _Manager?.Document?.DisableProgressBackground();
            }, null);
        }

        /// <summary>
        /// fire event
        /// </summary>
        /// <param name="items"></param>
        /// <param name="cancelToken"></param>
        private void FireResultsAvailable(IDictionary<string, GeocodeRequest> items, CancellationToken cancelToken)
        {
            // The cancellation check runs when the callback executes, so batches posted before
            // Dispose but handled after cancellation are dropped. Handler exceptions are reported,
            // not rethrown into the context.
            _Context?.Post((itms) =>
            {
                try
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // itms is the same dictionary the worker filled, passed as the Post state.
                    ResultsAvailable?.Invoke(this, new GeocodeResultsAvailableArgs((IDictionary<string, GeocodeRequest>)itms));
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError(ex);
                }
            }, items);
        }

        #endregion

        #region Database

        /// <summary>
        /// reset connection to the database
        /// </summary>
        public void CloseDocumentDbConnection()
        {
            // These close methods take no lock themselves; GeocodeAsync calls them while holding
            // _Semaphore.
            if (_documentDbContext != null)
            {
                _documentDbContext.Dispose();
                _documentDbContext = null;
            }
        }

        /// <summary>
        /// reset connection to the database
        /// </summary>
        public void CloseGlobalDbConnection()
        {
            if (_globalDbContext != null)
            {
                _globalDbContext.Dispose();
                _globalDbContext = null;
            }
        }

        /// <summary>
        /// Blocks until no batch is being written or closed, then keeps database work paused. Each
        /// call must be paired with ResumeDb, or the worker's next write or its closing step waits
        /// forever.
        /// </summary>
        public void SuspendDb()
        {
            _Semaphore.Wait();
        }

        /// <summary>
        /// Releases the hold taken by SuspendDb; an unpaired call raises the semaphore count above
        /// one.
        /// </summary>
        public void ResumeDb()
        {
            _Semaphore.Release();
        }

        #endregion

        /// <summary>
        /// cleanup
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached first, so events posted later find no subscribers.
            ResultsAvailable = null;
            RunFinished = null;
            RunStarted = null;

            // Cancels the run and waits at most 5000 ms. A run that ended by cancellation makes
            // Wait throw, and that exception is reported here instead of escaping Dispose.
            try { _TokenSource?.Cancel(); } catch (Exception ex) { TraceHelper.TraceAndReportError(ex); }
            try { _CurrentTask?.Wait(5000); } catch (Exception ex) { TraceHelper.TraceAndReportError(ex); }
            _TokenSource?.Dispose();
            _Context = null;
            _CurrentTask = null;
            _Manager = null;

            _Client = null;
        }
        #endregion

        /// <summary>
        /// The task of the most recently started run; it is null before the first run and after
        /// Dispose.
        /// </summary>
        public Task CurrentTask
        {
            get { return _CurrentTask; }
        }
    }

    /// <summary>
    /// One geocoded address with its status, quality text and serialized extra properties; LatLng
    /// supplies the coordinates and emptiness test.
    /// </summary>
    public class GeocodeResult : LatLng, IComparable<GeocodeResult>
    {
        /// <summary>
        /// id from the source
        /// </summary>
        public string Id;

        /// <summary>
        /// the street
        /// </summary>
        public string Street;

        /// <summary>
        /// the housenumber
        /// </summary>
        public string Housenumber;

        /// <summary>
        /// the plz
        /// </summary>
        public string Postal;

        /// <summary>
        /// the city
        /// </summary>
        public string City;

        /// <summary>
        /// the country
        /// </summary>
        public string Country;

        /// <summary>
        /// the district
        /// </summary>
        public string District;

        /// <summary>
        /// the quality
        /// </summary>
        public string Quality;

        /// <summary>
        /// the status
        /// </summary>
        public GeocoderStatus Status;

        /// <summary>
        /// error if any
        /// </summary>
        public string ErrorMessage;

        /// <summary>
        /// JSON text of a string-to-string map; Properties parses it on first read.
        /// </summary>
        public string SerializedProperties;

        private Dictionary<string, string> _Properties;

        /// <summary>
        /// Parsed once and then cached. A later change to SerializedProperties is not reflected,
        /// and an empty or null string yields an empty dictionary.
        /// </summary>
        public IDictionary<string, string> Properties
        {
            get
            {
                if (_Properties == null)
                {
                    if (string.IsNullOrEmpty(SerializedProperties))
                    {
                        _Properties = new Dictionary<string, string>();
                    }
                    else
                    {
                        _Properties = JsonConvert.DeserializeObject<Dictionary<string, string>>(SerializedProperties);
                    }

                }
                return _Properties;
            }
        }

        /// <summary>
        /// Gets the result as label.
        /// </summary>
        public string Label
        {
            get
            {
                // Built from the address parts only, without district or coordinates.
                return GeocoderResponseResultItem.AddressToString(Street, Housenumber, Postal, City, Country);
            }
        }

        /// <summary>
        /// Registers the address icon for this type once, before the type is first used.
        /// </summary>
        static GeocodeResult()
        {
            TypeIconProviders.Register(typeof(GeocodeResult), (args) =>
            {
                return XamlImageCache.Instance.GetBitmap("Addresse", BriveVik.Common.Resources.Addresse, args.Size, args.BackColor);
            }
            );
        }

        /// <summary>
        /// Non-successful results display as an empty string, so only successful ones show an
        /// address.
        /// </summary>
        public override string ToString()
        {
            if (Status != GeocoderStatus.Success)
            {
                return string.Empty;
            }

            return Label ?? "";
        }

        public override string ToString(IFormatProvider provider)
        {
            return ToString();
        }

        /// <summary>
        /// Non-GeocodeResult objects become null and sort after this instance.
        /// </summary>
        public override int CompareTo(object obj)
        {
            return CompareTo(obj as GeocodeResult);
        }

        /// <summary>
        /// Empty or null results sort last. Otherwise results are ordered by country, postal code,
        /// city, street and house number, ignoring case.
        /// </summary>
        public int CompareTo(GeocodeResult other)
        {
            if (other == null || other.IsEmpty)
            {
                return -1;
            }

            if (IsEmpty)
            {
                return 1;
            }

            int res = string.Compare(Country, other.Country, StringComparison.CurrentCultureIgnoreCase);
            if (res == 0)
            {
                res = string.Compare(Postal, other.Postal, StringComparison.CurrentCultureIgnoreCase);

                if (res == 0)
                {
                    res = string.Compare(City, other.City, StringComparison.CurrentCultureIgnoreCase);

                    if (res == 0)
                    {
                        res = string.Compare(Street, other.Street, StringComparison.CurrentCultureIgnoreCase);

                        if (res == 0)
                        {
                            // House numbers compare as integers when both parse. Example: "9"
                            // sorts before "10", whereas a string comparison would put "10" first.
                            // "12a" against "9" falls back to the string comparison.
                            if (int.TryParse(Housenumber, out int i) && int.TryParse(other.Housenumber, out int u))
                            {
                                res = i.CompareTo(u);
                            }
                            else
                            {
                                res = string.Compare(Housenumber, other.Housenumber, StringComparison.CurrentCultureIgnoreCase);
                            }
                        }
                    }
                }
            }

            return res;
        }
    }

    /// <summary>
    /// The Request fields hold the address as sent. The inherited fields are filled from the
    /// service's answer by GeocodeJobAsync.
    /// </summary>
    internal class GeocodeRequest : GeocodeResult
    {
        public string RequestStreet;
        public string RequestHousenumber;
        public string RequestPostal;
        public string RequestCity;
        public string RequestDistrict;
        public string RequestCountry;
        public string RequestDefaultCountry;
        public string RequestProvider;

        /// <summary>
        /// Gets as item.
        /// </summary>
        /// <returns></returns>
        public GeocodeResult ToResult()
        {
            // Copies the result fields into a new plain GeocodeResult without the Request fields;
            // ProcessResultsAsync caches this copy.
            return new GeocodeResult()
            {
                Id = Id,
                Street = Street,
                Housenumber = Housenumber,
                Postal = Postal,
                City = City,
                Country = Country,
                District = District,
                Lat = Lat,
                Lon = Lon,
                ErrorMessage = ErrorMessage,
                Status = Status,
                Quality = Quality,
                SerializedProperties = SerializedProperties
            };
        }
    }
}
