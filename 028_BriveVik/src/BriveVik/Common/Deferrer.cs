using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Common
{
	/*
		Ziel ist es, eine Art Messageloop auf zu bauen.
		Der Deferrer ist quasi eine globale Message-Queue, basierend
		auf einem Windows-Timer.

		Actions werden nur vom Thread angenommen, auf dem der Deferrer
		initialisiert wurde (STA). Aufrufe von anderen Threads werden ignoriert.

		Benutzung:
			public static void MyFunc_Delegate() { ..... }
			Deferrer.EnqueueDeferredAction( MyFunc_Delegate );

		Wenn eine Action gleichen Schlüssels bereits in der Queue ist, so wird der neue Aufruf ignoriert

	 */

	/// <summary>
	/// Wird von der UI-MainThread ausgeführt
	/// </summary>
	public static class Deferrer
	{
		#region Static Variables

		private static System.Windows.Forms.Timer _Timer;

		private static List<ActionEntry> _DeferredActions;

		private static int nThreadID;

		private const int _IntervalEnabled = 200;
		/// <summary>
		/// One hour: "stopped" means a long interval rather than a stopped timer, so Enabled stays
		/// true while actions may still arrive.
		/// </summary>
		private const int _IntervalDisabled = 3600000;

		private static readonly DebugWriterSwitch Debug = new DebugWriterSwitch();

		/// <summary>
		/// Counter, not flag: each BeginIgnoreActions needs a matching EndIgnoreActions, and
		/// enqueues are dropped while it is above zero.
		/// </summary>
		private static int _Ignore;

		/// <summary>
		/// Above zero while a tick runs; the tick awaits, so it can stay above zero across several
		/// message loop turns.
		/// </summary>
		private static int _executingActions;

		#endregion Static Variables

		#region Static Constructor

		static Deferrer()
		{
			_DeferredActions = new List<ActionEntry>();
			// Fixes the owning thread to whichever thread first touches the class, so the first
			// use must come from the UI thread.
			nThreadID = Thread.CurrentThread.ManagedThreadId;
			InitTimer();
		}

		private static void InitTimer()
		{
			if (_Timer != null)
			{
				_Timer.Dispose();
			}
			_Timer = new System.Windows.Forms.Timer();
			_Timer.Interval = _IntervalDisabled;
			_Timer.Tick += _Timer_Tick;

			_Timer.Stop();
		}

		public static int StaThreadID { get { return nThreadID; } } //Diese Variable ist beabsichtigt auch public, so dass man sich davon überzeugen kann, dass es der MainThread ist.

		#endregion Static Constructor

		#region Sonstige PrivatePublic Members

		/// <summary>
		/// Wraps a synchronous action so both overloads share one queue; exceptions surface when
		/// the completed task is awaited.
		/// </summary>
		private static Func<Task> CreateActionFunc(Action action)
		{
			return delegate
			{
				action();
				return Task.CompletedTask;
			};
		}

		/// <summary>
		/// Empty on purpose: calling it runs the static constructor, which fixes the owning thread
		/// on the caller.
		/// </summary>
		public static void Initialize()
		{
		}

		public enum Priority
		{
			/// <summary>
			/// Exclusive sits one above High, so it sorts first; Low is the only value given the
			/// early-exit handling in the tick.
			/// </summary>
			Low = -1000000,
			Medium = 0,
			High = 1000000,
			Exclusive = 1000001,
			Normal = Medium,
			AfterLayot = Medium,
			Lowest = Low,
			Idle = Low,
			Dispose = Low,
			Default = Medium,
			Load = Medium,
			AfterLoad = Medium,
			Zeichnen = Medium,
			AfterDrawing = Medium,
			Invoke = Medium,
			System = Medium,
			Highest = High,
			VeryHigh = High,
			MaxPossible = Exclusive,
			Background = Low,
			DefaultIdle = Low,
			VeryLow = Low,
			Latest = Low,
		}

		public static void EnqueueDeferredAction(Action action, Priority priority = Priority.Medium)
		{
			EnqueueDeferredAction(null, action, (int)priority); //eine Action iss ein Delegate, welches auf eine Methode verweist
		}

		public static void EnqueueDeferredAction(Action action, int priority)
		{
			EnqueueDeferredAction(null, action, priority); //eine Action iss ein Delegate, welches auf eine Methode verweist
		}

		public static void EnqueueDeferredAction(string actionKey, Action action, int priority = 0)
		{
			if (action == null || _Ignore > 0) return;

			if (string.IsNullOrEmpty(actionKey))
			{
				actionKey = CreateActionKey(action);
			}
			_EnqueueDeferredAction(actionKey, CreateActionFunc(action), priority);
		}

		public static void EnqueueDeferredAction(Func<Task> func, Priority priority = Priority.Medium)
		{
			EnqueueDeferredAction(null, func, (int)priority); //eine Action iss ein Delegate, welches auf eine Methode verweist
		}

		public static void EnqueueDeferredAction(Func<Task> func, int priority)
		{
			EnqueueDeferredAction(null, func, priority); //eine Action iss ein Delegate, welches auf eine Methode verweist
		}

		public static void EnqueueDeferredAction(string actionKey, Func<Task> func, int priority = 0)
		{
			if (func == null || _Ignore > 0) return;

			if (string.IsNullOrEmpty(actionKey))
			{
				actionKey = CreateActionKey(func);
			}
			_EnqueueDeferredAction(actionKey, func, priority);
		}

		/// <summary>
		/// A key already queued is not replaced: the first action and its priority stay, later
		/// calls are dropped.
		/// </summary>
		private static void _EnqueueDeferredAction(string actionKey, Func<Task> func, int priority = 0)
		{
			if (nThreadID != Thread.CurrentThread.ManagedThreadId)
				return; //nur der MainThread darf interagieren

			// Executed entries stay in the list until the tick ends, so an enqueue made by a
			// running action is still dropped as a duplicate.
			if (_DeferredActions.Find(pair => pair.Key == actionKey) != null)
			{
				/*
					Bereits in der Queue: entweder läuft der Timer schon,
					oder die Actions werden gerade ausgeführt.
				 */
				TraceHelper.Assert(_executingActions > 0 || _Timer.Enabled);
				return;
			}

			_DeferredActions.Add(new ActionEntry() { Key = actionKey, Action = func, Priority = priority });
			StartTimer();
		}

		private static void StartTimer()
		{
			if (!_Timer.Enabled)
			{
				_Timer.Interval = _IntervalEnabled;
				_Timer.Start();
			}

			// Enabled checked again because Start can leave the timer disabled; the timer is then
			// rebuilt once.
			if (!_Timer.Enabled)
			{
				//sollte eigentlich immer enabled sein - sonst wird der Timer neu erzeugt
				string msg = "Deferrer: Timer corrupt";
				TraceHelper.TraceAndReportError(msg, new InvalidOperationException(msg), assert: true);

				InitTimer();
				_Timer.Interval = _IntervalEnabled;
				_Timer.Start();

				if (!_Timer.Enabled)
				{
					msg = "Deferrer: Timer restart failed";
					TraceHelper.TraceAndReportError(msg, new InvalidOperationException(msg), assert: true);
				}
			}
			// Reset even when already running, undoing the one-hour interval set by StopTimer at
			// the start of a tick.
			_Timer.Interval = _IntervalEnabled;
		}
		/// <summary>
		/// Only lengthens the interval; the timer stays enabled, which the assert at the end of a
		/// tick relies on.
		/// </summary>
		private static void StopTimer()
		{
			_Timer.Interval = _IntervalDisabled;
		}

		/// <summary>
		/// Erzeugt den Schlüssel, unter dem die Action in der Queue geführt wird.
		/// </summary>
		public static string CreateActionKey(Action action)
		{
			return DeferrerHelper.CreateActionKey(action);
		}

		public static string CreateActionKey(Func<Task> func)
		{
			return DeferrerHelper.CreateActionKey(func);
		}

		private static bool RemoveDeferredAction(ActionEntry actionEntry)
		{
			if (actionEntry != null)
				return _DeferredActions.Remove(actionEntry);

			return false;
		}

		public static bool RemoveDeferredAction(Action action)
		{
			string actionKey = CreateActionKey(action);

			return RemoveDeferredAction(actionKey);
		}
		public static bool RemoveDeferredAction(string actionKey)
		{
			return RemoveDeferredAction(_DeferredActions.Find(pair => pair.Key == actionKey));
		}

		public static void BeginIgnoreActions()
		{
			Interlocked.Increment(ref _Ignore);
		}
		public static void EndIgnoreActions()
		{
			Interlocked.Decrement(ref _Ignore);
		}

		#endregion Sonstige PrivatePublic Members

		#region DebuggerDisplay ActionEntry

		[DebuggerDisplay("{Key}, {Priority}")]
		private class ActionEntry
		{
			public string Key;
			public Func<Task> Action;
			public int Priority;
			public int NumExecutions;
		}

		#endregion DebuggerDisplay ActionEntry

		public static void RunPendingActions()
		{
			// Runs the queue at once on the caller's thread; it is not blocked, and it returns at
			// the first await.
			_Timer_Tick(null, EventArgs.Empty);
		}

		public static bool IsRunningActions()
		{
			return _executingActions > 0;
		}

		public static bool Suspended
		{
			get { return DeferrerHelper.Suspended; }
		}

		public static void BeginSuspendActions()
		{
			DeferrerHelper.BeginSuspendActions();
		}

		public static void EndSuspendActions()
		{
			DeferrerHelper.EndSuspendActions();
		}

		/// <summary>
		/// async void: an exception outside the per-action catch cannot reach a caller.
		/// </summary>
		private static async void _Timer_Tick(object sender, EventArgs e)
		{
			// While suspended the timer keeps ticking at its current interval and the queue is
			// left untouched.
			if (Suspended) return;

			int tStart;
			tStart = Environment.TickCount;
			var deleteActions = new List<ActionEntry>();
			_executingActions++;
			StopTimer();

			try
			{
				// Lazy query, evaluated again each round, so actions enqueued during a round run
				// in the next one; executed entries are skipped by NumExecutions.
				var listQuery = _DeferredActions.Where(entry => entry.NumExecutions == 0).OrderByDescending(entry => entry.Priority);
				List<ActionEntry> list;
				int retryCount = 0;
				bool firstLowPriorityItem = true;
				//wir parsen so lange die Deferredactions ab, bis alle Tasks abliefern und nichts mehr dazu gekommen ist.
				int tLow = Environment.TickCount;
				while ((list = listQuery.ToList()).Count > 0)
				{
					Trace.TraceInformation($"Deferrer: Executing {list.Count} Action(s)");
					retryCount++;
					// At most four rounds per tick, so actions that keep re-enqueueing cannot hold
					// the UI thread forever.
					if (retryCount > 4)
					{
						TraceHelper.Assert("Deferrer: RetryCount exceeded!");
						break;
					}
					foreach (var entry in list)
					{
						// Checked only for the first Low entry seen: if more than 200 ms passed,
						// the rest waits for the next tick.
						if (firstLowPriorityItem && entry.Priority == (int)Priority.Low)
						{
							firstLowPriorityItem = false; //es kommen u.U. Tasks nach, die Einträge enqueuen. Alle LowPriority-Items der 1. runde kommen zum Schluss.
							if (Environment.TickCount - tLow > _IntervalEnabled) //wir dürfen nach 200ms abbrechen
							{
								//aber wir starten den Timer, sonst ist ALLES tot
								StartTimer();
								// Early return still runs the finally, so executed entries are
								// removed and the rest stay queued.
								return;
							}
						}
						try
						{
							Trace.TraceInformation("Deferrer: Executing Action: " + entry.Key);
							entry.NumExecutions++;
							// Timer restarted before the exclusive action runs so the queue
							// continues even if the action does not return soon.
							if (entry.Priority == (int)Priority.Exclusive)
								StartTimer();
							Task task = entry.Action();
							bool ranSynchronous = task.Status == TaskStatus.RanToCompletion;
							// While awaiting, other messages and timer ticks can run;
							// _executingActions tells them a tick is in progress.
							await task; //wirft ggf. die Exception des Tasks
							Trace.TraceInformation("Deferrer: Executed Action-" + (ranSynchronous ? "Sync" : "Async") + ": " + entry.Key);
						}
						catch (Exception ex)
						{
							TraceHelper.TraceAndReportError("Deferrer Action: " + entry.Key, ex);
						}
						finally
						{
							// Removed whether it succeeded or threw, so a failing action is never
							// retried.
							deleteActions.Add(entry);
						}
						// An exclusive action ends this round; the while loop takes the rest in its
						// next round of the same tick (the aggregation plug-in's attach relies on it).
						if (entry.Priority == (int)Priority.Exclusive)
						{
							//wir wollen keine der folgenden Aktionen mehr ausführen
							StartTimer();
							break;
						}
					}
				}
			}
			finally
			{
				foreach (var s in deleteActions)
				{
					_DeferredActions.Remove(s); //nicht ausgeführte Actions bleiben in der Queue stehen
				}
				_executingActions--;
			}

			// Any remaining entry needs an enabled timer, otherwise nothing would ever run it.
			TraceHelper.Assert(_Timer.Enabled || _DeferredActions.Count == 0);

			Trace.TraceInformation($"Deferrer: Actions Complete: {Environment.TickCount - tStart} ms, {_DeferredActions.Count} new actions");
		}
		public static void ExecuteDelayed(Action action, int millisDelay)
		{
			ExecuteDelayedHelper helper = new ExecuteDelayedHelper(action, millisDelay);
			helper.Run();
		}
	}
}
