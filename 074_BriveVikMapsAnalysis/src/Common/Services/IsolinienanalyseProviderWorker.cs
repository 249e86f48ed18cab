/*
 * Runs isoline requests in the background. Callers queue BasicSettings items with AddRequest,
 * which starts at most one CalcAsync loop at a time. The loop takes batches of up to five,
 * calculates each batch concurrently through the subclass's per-item CalcJobAsync, and posts
 * results, progress, start and finish events to the SynchronizationContext captured when the
 * worker was constructed. Each item's State records whether its calculation finished or failed.
 * Cancellation works through a CancellationTokenSource that each run replaces, and through the
 * Cancel flag of the current progress arguments.
 */
using BriveVik.Common.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Projection;
using System.Net.Http;
using BriveVik.Maps.Providers;
using BriveVik.Services.Web;
using System.Net;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Geometry;
using BriveVik.Common.Collections;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Maps.Services;
using BriveVik.Common.Logging;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.EventHandlers;

namespace BriveVik.Maps.Analysis.Common.Services
{
	[DebuggerDisplay("ID={ID}, State={State}, Type={GetType()}")]
	class IsolineSettings : BasicSettings<IsolineRequest>
	{
		/// <summary>
		/// Set by IsolineProviderWorker only when a calculation returns an outline; the reference
		/// stored beside it describes its coordinates.
		/// </summary>
		public PolyPolygonF Outline { get; set; }
		public SpatialReference SpatialReference { get;set; }
	}

	class IsolineProviderWorker : BasicWorker<IsolineRequest>
	{
		public IsolineProviderWorker()
		{
		}

		protected override string InternalGetActionText()
		{
			return IsolinienanalyseImplementation_Resources.IsolinienAbrufen;
		}

		/// <summary>
		/// Handles one request; the base class runs this for every item of a batch at once. If
		/// cancellation arrives after the call returns, State stays unchanged. A null outline marks
		/// Error. An exception marks Error and is rethrown, so the batch loop can report it and
		/// mark the rest of the batch.
		/// </summary>
		protected override async Task CalcJobAsync(BasicSettings<IsolineRequest> item, CancellationToken token)
		{
			if (item == null)
			{
				return;
			}

			var request = item.Settings;
			if (request == null)
			{
				return;
			}

			try
			{
				var outline = await IsolineCalculation.Instance.CalcIsolineAsync(request, token);
				if (token.IsCancellationRequested)
				{
					return;
				}

				if (outline != null)
				{
					item.State = CalculationState.Finished;

					IsolineSettings itm = item as IsolineSettings;
					if (itm != null)
					{
						itm.Outline = outline;
						// The worker always records WGS84 latitude/longitude here, so consumers
						// must project from that reference.
						itm.SpatialReference = SpatialReference.LatLonWGS84;
					}
					else
					{
						TraceHelper.Assert("item sollte vom Typ IsolineSettings sein.", false);
					}
				}
				else
				{
					item.State = CalculationState.Error;
				}
			}
			catch
			{
				item.State = CalculationState.Error;
				throw;
			}
		}
	}

	public class AsynchronInvalidationArgs
	{
		public AsynchronInvalidationArgs(IEnumerable<IGeoBounds> invalidationZones)
		{
			InvalidationZones = invalidationZones;
		}
		public IEnumerable<IGeoBounds> InvalidationZones { get; private set; }
	}

	[DebuggerDisplay("ID={ID}, State={State}, Type={GetType()}")]
    class BasicSettings<SettingsClass>
    {
    	/// <summary>
    	/// Static fields of a generic class are separate for each constructed type, so IDs are
    	/// unique within one SettingsClass but not across all of them.
    	/// </summary>
    	static long _cnt;
    	
		public BasicSettings()
		{
			// Each request gets its own ID: the worker's batches are keyed by it.
			ID = Interlocked.Increment(ref _cnt).ToString();
		}

		public SettingsClass Settings { get;set; }
		public string ID { get; private set; }
		public CalculationState State { get; set; }
    }

    abstract class BasicWorker<SettingsClass> : IProgressReporter
    {
    	ConcurrentQueue<BasicSettings<SettingsClass>> _data = new ConcurrentQueue<BasicSettings<SettingsClass>>();
    	/// <summary>
    	/// 1 while a CalcAsync loop is scheduled or running, 0 otherwise; AddRequest flips it from
    	/// 0 to 1 atomically, so only one caller starts a run.
    	/// </summary>
    	volatile int _Running;
    	/// <summary>
    	/// Captured on the constructing thread. When it is null, results, progress and finish
    	/// events are dropped, while RunStarted is raised directly on the worker thread.
    	/// </summary>
    	SynchronizationContext _Context;
    	CancellationTokenSource _TokenSource;
    	Task _CurrentTask;
    	
    	public bool Enabled { get; set; } = true;

		abstract protected string InternalGetActionText();
		abstract protected Task CalcJobAsync(BasicSettings<SettingsClass> item, CancellationToken token);

		public BasicWorker()
		{
			_Context = SynchronizationContext.Current;

			// This calls the overridden InternalGetActionText during base construction, before
			// subclass constructors run, so the override must not rely on subclass state.
			ActionText = InternalGetActionText();
		}

		internal bool Initialized { get; set; }

		public event EventHandler RunStarted;
		public event EventHandler<WorkerRunFinishedArgs> RunFinished;
    	public event EventHandler<WorkerResultsAvailableArgs<SettingsClass>> ResultsAvailable;
		public string ActionText { get; set; }

		void StartCalculation()
		{
			// Setting the last report time 60 s back lets the first failure of a new run pass the
			// throttle in HandleException.
			_ExceptionTick = Environment.TickCount - _ExceptionDuration;
			// A new run waits until a cancelled previous run has finished, so runs never overlap.
			var previousTask = _CurrentTask;
			_CurrentTask = Task.Run(async () =>
			{
				if (previousTask != null)
				{
					try
					{
						await previousTask;
					}
					catch (Exception)
					{
						// The outcome of the previous run is not of interest here.
					}
				}
				await CalcAsync();
			});
		}

		/// <summary>
		/// Batch size: with 12 queued requests, the loop processes batches of 5, 5 and 2.
		/// </summary>
		private const int _NumItems  = 5;
		/// <summary>
		/// Total used for progress percentages; AddRequest increments it and FireRunFinished resets
		/// it to the number of requests still queued.
		/// </summary>
		volatile int _ItemCount;

		[System.ComponentModel.DefaultValue(false)]
		public bool Cancelled { get; set; }

		[System.ComponentModel.DefaultValue(false)]
		public bool RaiseErrorEventIfCancelled { get; set; }

		private async Task CalcAsync()
    	{
			TraceHelper.Assert(_Running == 1, false);

			int tickStart = Environment.TickCount;

			// Any earlier run's source is cancelled first, so results that run still posts are
			// dropped by FireResultsAvailable.
			var _tokenSource1 = _TokenSource;
			_tokenSource1?.Cancel();

			var tokenSource = new CancellationTokenSource();
			_TokenSource = tokenSource;
			CancellationToken cancelToken = tokenSource.Token;

			int _countProcessed = 0;
			int _runCount = 0;

			bool bFiredRunStarted = false;

			IDictionary<string, BasicSettings<SettingsClass>> items = null;

			try
			{
				// The short delay lets requests that arrive in quick succession be collected into
				// the first batch.
				await Task.Delay(200);

				do
				{
					items = GetNextRequests();
					// An empty queue or a disabled worker ends the loop normally, and the finally
					// block then clears _Running so the next AddRequest starts a new run.
					if (items.Count==0 || !Enabled)
					{
						return;
					}

					_runCount++;

					if (!bFiredRunStarted)
					{
						bFiredRunStarted = true;
						FireRunStarted();
					}

					// Example: after one batch of 5 with 12 items counted, this reports 5 of 12,
					// about 41.7 percent.
					ReportProgress(_countProcessed, _ItemCount);

					// Cancel is set by a ProgressChanged handler; the batch already taken is
					// returned to the queue by the finally block.
					if (IsCancelRequested())
					{
						Cancelled=true;
						if (RaiseErrorEventIfCancelled)
						{
							RaiseErrorOccured(new OperationCanceledException(cancelToken));
						}
						return;
					}

					try
					{
						await CalcJobAsync(items.Values, cancelToken);
					}
					catch (OperationCanceledException)
					{
						throw;
					}
					catch (HttpClientResponseException ex)
					{
						HandleException(ex, items);

						// A 403 response disables the worker, so AddRequest ignores new requests
						// and the loop ends at its next pass.
						if (ex.ResponseMessage.StatusCode == HttpStatusCode.Forbidden)
						{
							Enabled = false;
						}
					}
					catch (Exception ex)
					{
						HandleException(ex, items);
					}

					if (cancelToken.IsCancellationRequested)
					{
						return;
					}

					_countProcessed += items.Count;

					FireResultsAvailable(items, cancelToken);
					// Cleared so the finally block does not queue the delivered batch again.
					items = null;
				}
				while(!cancelToken.IsCancellationRequested);
			}
			catch(OperationCanceledException)
			{
				throw;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}
			finally
			{
				// Puts back a batch that was taken but not delivered, such as after a cancel
				// request or an unexpected exception.
				ReaddRequests(items);
				// Only this loop's own source is cleared, so a later run does not cancel results
				// already posted.
				Interlocked.CompareExchange(ref _TokenSource, null, tokenSource);
				// Cleared before RunFinished, so a handler that adds requests can start a new run.
				// A cancelled loop leaves it alone, since a newer run may already hold it.
				if (!cancelToken.IsCancellationRequested)
				{
					Interlocked.Exchange(ref _Running, 0);
				}

				if (bFiredRunStarted)
				{
					// Reports whether requests are still queued, including ones put back above or
					// added during the run.
					FireRunFinished(!_data.IsEmpty);
				}

				if (_countProcessed != 0)
				{
					int durationTotal = Environment.TickCount - tickStart;
					// CalcItemDuration uses integer division: 1000 ms for 3 items gives 333.
					var dict = new Dictionary<string, double>() { { "CalcDuration", durationTotal }, { "CalcCount", _countProcessed }, { "CalcItemDuration", durationTotal / _countProcessed } };
					BriveVik.Services.Telemetry.LogAction("CalcAsync", null, dict);
				}
			}
		}

		private const int _ExceptionDuration = 60000;
		int _ExceptionTick;

		private void HandleException(Exception ex, IDictionary<string, BasicSettings<SettingsClass>> items)
		{
			// Error reports are throttled to one per 60 s window, but every item of the failed
			// batch is still marked Error.
			if (Environment.TickCount - _ExceptionTick > _ExceptionDuration)
			{
				_ExceptionTick = Environment.TickCount;
				var hr = RaiseErrorOccured(ex);
				
				if (hr != ErrorProcessingOptions.ErrorProcessed)
				{
					TraceHelper.TraceAndReportError(ex, true, true);
				}
			}
			foreach (var item in items.Values)
			{
				item.State = CalculationState.Error;
			}
		}

		/// <summary>
		/// Runs a batch: a single item is awaited directly, while several are started together and
		/// awaited with Task.WhenAll, which rethrows if any of them fails. Elapsed time is added to
		/// the totals only when the batch completes without an exception.
		/// </summary>
		private async Task CalcJobAsync(IEnumerable<BasicSettings<SettingsClass>> items, CancellationToken token)
		{
			System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
			sw.Start();
			

			if (items.Count()==1)
			{
				await CalcJobAsync(items.First(), token);
			}
			else
			{ 
				var tasks = items.Select(_itm => CalcJobAsync(_itm, token)).ToArray();
				await Task.WhenAll(tasks);
			}
			
			sw.Stop();

			TotalRequests += items.Count();
			TotalMillis += sw.ElapsedMilliseconds; 
		}
		public long TotalRequests { get; private set; }
		public long TotalMillis { get; private set; }
		/// <summary>
		/// Average milliseconds per request over completed batches; for example, 900 ms over 4
		/// requests gives 225, and the value is 0 before any batch.
		/// </summary>
		public float MillisPerRequest
		{
			get
			{
				if (TotalRequests == 0)
				{
					return 0;
				}
				return (float)TotalMillis / TotalRequests;
			}
		}

		public void AddRequest(BasicSettings<SettingsClass> request)
		{
			if (!Enabled)
			{
				return;
			}
			_data.Enqueue(request);
			Interlocked.Increment(ref _ItemCount);

			int running1 = _Running;

			// Only the caller that changes _Running from 0 to 1 starts a run; while Cancelled is
			// set, the request stays queued and no run is started.
			int cmp = Interlocked.CompareExchange(ref _Running, 1, 0);
			TraceHelper.Assert(running1 == cmp, "In den meisten Fällen müsste das so sein...", false);

			if (cmp == 0 && !Cancelled)
			{
				StartCalculation();
			}
		}

		/// <summary>
		/// Cancels the running loop, drops every queued request and installs a fresh token source;
		/// the cancelled loop then leaves _Running alone, since it has already been reset here.
		/// </summary>
		public void RemoveAllRequests()
		{
			if (!Enabled)
			{
				return;
			}
			_TokenSource?.Cancel();
			_TokenSource = null;

			Interlocked.Exchange(ref _Running, 0);

			BasicSettings<SettingsClass> item;
			while(_data.TryDequeue(out item))
			{ }

			_TokenSource = new CancellationTokenSource();
		}

		/// <summary>
		/// Dequeues up to five requests keyed by ID, which BasicSettings makes distinct for each
		/// request object.
		/// </summary>
		private IDictionary<string, BasicSettings<SettingsClass>> GetNextRequests()
    	{
        	var dict = new Dictionary<string, BasicSettings<SettingsClass>>();
        	
    		for( int i = 0; i < _NumItems; i++ )
            {
    			BasicSettings<SettingsClass> item;
    			if (!_data.TryDequeue(out item))
    			{
	                break;
    			}
    			dict.Add(item.ID, item);
            }
            return dict;
		}
        
        private void ReaddRequests(IDictionary<string, BasicSettings<SettingsClass>> items)
        {
        	if (items==null)
        	{
				return;
        	}
        	foreach( var item in items)
        	{
        		_data.Enqueue(item.Value);
        	}
        }

		public bool HasRequests()
		{
			return !_data.IsEmpty;
		}

		
        
    	/// <summary>
    	/// Without a context, no progress session is started, so IsCancelRequested stays false for
    	/// this run.
    	/// </summary>
    	void FireRunStarted()
    	{
    		var context = _Context;
    		if (context == null)
    		{
    			RunStarted?.Invoke(this, EventArgs.Empty);
    			return;
    		}
    		context.Post(val =>
    		{
    			RunStarted?.Invoke(this, EventArgs.Empty);
    			StartProgress(ActionText);
    		}, null);
    	}

	    /// <summary>
	    /// The percentage is clamped to the range 0 to 100 and posted with the progress text, whose
	    /// placeholders receive the processed count and the total.
	    /// </summary>
	    void ReportProgress(int processed, int total)
    	{
    		float f = (processed*100.0f)/total;
	        if (f < 0)
	        {
	           	f = 0;
	        }
	        if (f >= 100)
	        {
        		f = 100;
	        }
	        _Context?.Post(val =>
	        {
		        var tuple = (Tuple<string, float>)val;
		        RaisePercentFinished(tuple.Item1, tuple.Item2);
	        }, new Tuple<string, float>(string.Format(ProgressText, processed, total), f));
    	}

		protected virtual string ProgressText
		{
			get
			{
				return IsolinienanalyseImplementation_Resources.Isolinienberechnung;
			}
		}

		void FireRunFinished(bool hasRemainingItems)
    	{
    		// Resets the progress total to what is still queued, so a following run counts only
    		// those requests.
    		_ItemCount = _data.Count;
    		
    		_Context?.Post(val =>
	        {
	        	RunFinished?.Invoke(this, new WorkerRunFinishedArgs(hasRemainingItems));
				EndProgress();
	        }, null);
    	}
    	void FireResultsAvailable(IDictionary<string, BasicSettings<SettingsClass>> items, CancellationToken cancelToken)
    	{
    		_Context?.Post(itms =>
	        {
	        	try
	        	{
					// The token is checked on the context thread, so a batch from a run that was
					// cancelled in the meantime is not delivered.
					if (cancelToken.IsCancellationRequested)
					{
						return;
					}
					ResultsAvailable?.Invoke(this, new WorkerResultsAvailableArgs<SettingsClass>((IDictionary<string, BasicSettings<SettingsClass>>)itms));
					
	        	}
	        	catch(Exception ex)
	        	{
					TraceHelper.TraceAndReportError(ex, true, true);
	        	}
	        }, items);
        }

		#region Dispose pattern

		/// <summary>
		/// Detaches all handlers, cancels the current run and waits up to 5 s for it to end;
		/// failures are traced, not thrown.
		/// </summary>
		public void Dispose()
		{
			ResultsAvailable = null;
			RunFinished = null;
			RunStarted = null;

			try
			{
				_TokenSource?.Cancel();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}

			try
			{
				_CurrentTask?.Wait(5000);
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}

			_TokenSource = null;
			_Context = null;
			_CurrentTask = null;
		}

		#endregion Dispose pattern

		public Task CurrentTask
		{
			get { return _CurrentTask; }
		}

		#region IProgressServices
		ProgressEventArgs m_currentPea;

		public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; } = new WeakEvent<ProgressEventHandler>();

		protected void StartProgress(string action)
		{
			m_currentPea = new ProgressEventArgs(this, action);
			ProgressChanged.Fire(this, m_currentPea);
		}
		/// <summary>
		/// True once a ProgressChanged handler sets Cancel on the current arguments; false when no
		/// progress session exists.
		/// </summary>
		protected bool IsCancelRequested()
		{
			return m_currentPea?.Cancel ?? false;
		}
		protected void EndProgress()
		{
			if (m_currentPea == null)
			{
				return;
			}
			m_currentPea.Finished = true;
			m_currentPea.Percent = 100;
			ProgressChanged.Fire(this, m_currentPea);
			m_currentPea = null;
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool AllowCancellation { get; set; } = true;

		protected void RaisePercentFinished(string action, float f)
		{
			if (m_currentPea == null)
			{
				return;
			}

			m_currentPea.CancelSupported = AllowCancellation;

			m_currentPea.Text = action;
			m_currentPea.Percent = f;
			ProgressChanged.Fire(this, m_currentPea);
		}

		public WeakEvent<ErrorEventHandler> ErrorOccured { get;  set; } = new WeakEvent<ErrorEventHandler>();

		/// <summary>
		/// Handlers report through args.ErrorProcessing whether they dealt with the error;
		/// otherwise HandleException traces it itself.
		/// </summary>
		protected ErrorProcessingOptions RaiseErrorOccured(Exception e)
		{
			if (ErrorOccured == null)
			{
				return ErrorProcessingOptions.NotProccessed;
			}
			var args = new ErrorEventArgs(e);
			ErrorOccured.Fire(this, args);
			return args.ErrorProcessing;
		}

		#endregion IProgressServices
	}

	class WorkerCreatedArgs<SettingsClass> 
	{
		public WorkerCreatedArgs(BasicWorker<SettingsClass> workerInstance)
		{
			WorkerInstance = workerInstance;
		}

		public BasicWorker<SettingsClass> WorkerInstance { get; private set; }
		
	}

	class WorkerResultsAvailableArgs<SettingsClass> : EventArgs
	{
		public WorkerResultsAvailableArgs(IDictionary<string, BasicSettings<SettingsClass>> results)
		{
			AvailableItems = results;
		}

		public IDictionary<string, BasicSettings<SettingsClass>> AvailableItems { get; private set; }
	}

	class WorkerRunFinishedArgs : EventArgs 
	{
		public WorkerRunFinishedArgs(bool hasRemainingItems)
		{
			HasRemainingItems = hasRemainingItems;
		}
		public bool HasRemainingItems { get; private set; }
		
	}
}
