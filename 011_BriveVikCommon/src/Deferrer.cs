/*
 * Runs callbacks a little later on the thread that first used the class, driven by a Windows Forms
 * timer that fires 200 ms after an enqueue. Pending actions sit in one shared list keyed by
 * string, so a key that is already waiting is not added again. Each tick runs the waiting entries,
 * highest priority first, then picks up actions enqueued meanwhile, and removes what it ran.
 * Counters let callers drop new actions or hold off running them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

namespace BriveVik.Common
{
	public static class Deferrer
	{
		/// <summary>
		/// Exclusive is one above High, so it sorts first; only the exact Low and Exclusive values
		/// get special handling, so an int priority such as 5 is ordinary.
		/// </summary>
		public enum Priority
		{
			Low = -1000000,
			Medium = 0,
			High = 1000000,
			Exclusive = 1000001,
		}

		[DebuggerDisplay("{Key}, {Priority}")]
		private class ActionEntry
		{
			public string Key;
			public Action Action;
			public int Priority;
			/// <summary>
			/// Becomes 1 once the entry has run; only entries still at 0 are picked by a tick or
			/// block a duplicate key.
			/// </summary>
			public int NumExecutions;
		}

		private static System.Windows.Forms.Timer _Timer;
		private static List<ActionEntry> _DeferredActions = new List<ActionEntry>();
		private static int nThreadID;
		private const int _IntervalEnabled = 200;
		private const int _IntervalDisabled = 3600000;
		public static readonly bool DoDebugOutput = true;
		/// <summary>
		/// Nesting counters: while _Ignore is above zero, new actions are discarded; while _Suspend
		/// is above zero, ticks return at once and leave the list intact.
		/// </summary>
		static int _Ignore = 0;
		static int _Suspend = 0;
		static int _executingActions = 0;

		/// <summary>
		/// Runs on first use of the class, so that thread becomes the only one whose enqueues are
		/// accepted.
		/// </summary>
		static Deferrer()
		{
			nThreadID = Thread.CurrentThread.ManagedThreadId;
			InitTimer();
		}

		static void InitTimer()
		{
			if (_Timer != null)
				_Timer.Dispose();
			_Timer = new System.Windows.Forms.Timer();
			_Timer.Interval = _IntervalDisabled;
			_Timer.Tick += new EventHandler(_Timer_Tick);
			_Timer.Stop();
		}

		public static int StaThreadID
		{
			get
			{
				return nThreadID;
			}
		}

		/// <summary>
		/// Has no body; calling it runs the static constructor if it has not run yet, which fixes
		/// the enqueue thread to the caller's thread.
		/// </summary>
		public static void Initialize()
		{
		}

		public static void EnqueueDeferredAction(Action action, Priority priority = Priority.Medium)
		{
			EnqueueDeferredAction(null, action, (int)priority);
		}

		public static void EnqueueDeferredAction(Action action, int priority)
		{
			EnqueueDeferredAction(null, action, priority);
		}

		/// <summary>
		/// Diese Funktion dient zur Aktion, die zu einem nicht sofortigen, aber zeitnahen Zeitpunkt
		/// der derzeitigen Anwendungsaktion ausgeführt werden muss.
		/// </summary>
		/// <param name="action">Die Aktion, die in den Message-Loop eingereiht und später ausgeführt werden soll.</param>
		/// <remarks>
		/// Um ein Ergebnis wie bei aufeinanderfolgenden Aufrufen von Invoke(...) und BeginInvoke(...) zu erhalten,
		/// wird die Aktion mit einem Timer ausgeführt.
		/// Der Timer wird derzeit immer nach 200 ms ausgelöst.
		/// </remarks>
		public static void EnqueueDeferredAction(string actionKey, Action action, int priority = 0)
		{
			if (action == null || _Ignore > 0)
				return;
			if (Thread.CurrentThread.ManagedThreadId != nThreadID)
				return;
			if (string.IsNullOrEmpty(actionKey))
			{
				actionKey = CreateActionKey(action);
			}
			// Prüfen, ob die Aktion schon geplant ist, um doppelte Ausführung zu verhindern.
			ActionEntry entry = _DeferredActions.Find(pair => pair.Key == actionKey && pair.NumExecutions == 0);
			if (entry != null)
			{
				return;
			}

			_DeferredActions.Add(new ActionEntry { Key = actionKey, Action = action, Priority = priority });
			StartTimer();
		}

		/// <summary>
		/// Ensures the timer runs at 200 ms; if Start leaves it disabled, the error is reported and
		/// the timer is rebuilt and started once more.
		/// </summary>
		private static void StartTimer()
		{
			if (_Timer.Enabled == false)
			{
				_Timer.Interval = _IntervalEnabled;
				_Timer.Start();
			}

			if (_Timer.Enabled == false)
			{
				string reason = "Deferrer: Timer corrupt";
				BriveVik.Common.Logging.TraceHelper.TraceAndReportError(reason, new InvalidOperationException(reason));
				InitTimer();
				_Timer.Interval = _IntervalEnabled;
				_Timer.Start();
				if (_Timer.Enabled == false)
				{
					reason = "Deferrer: Timer restart failed";
					BriveVik.Common.Logging.TraceHelper.TraceAndReportError(reason, new InvalidOperationException(reason));
				}
			}

			// Ein noch laufender Timer mit langem Intervall (siehe StopTimer) wird hier wieder auf das kurze Intervall gesetzt.
			_Timer.Interval = _IntervalEnabled;
		}

		/// <summary>
		/// Leaves the timer enabled with the one-hour interval instead of calling Stop, so
		/// StartTimer only has to shorten it again.
		/// </summary>
		private static void StopTimer()
		{
			_Timer.Interval = _IntervalDisabled;
		}

		/// <summary>
		/// Combines the target's type (or the declaring type for a static method), the method, and
		/// the target's hash code (0 when static), so two delegates to one method on one instance
		/// share a key.
		/// </summary>
		public static string CreateActionKey(Action action)
		{
			string key = String.Format("{0}.{1}.{2}",
				action.Target == null ? action.Method.DeclaringType : action.Target.GetType(),
				action.Method,
				action.Target == null ? 0 : action.Target.GetHashCode());
			return key;
		}

		private static bool RemoveDeferredAction(ActionEntry actionEntry)
		{
			if (actionEntry != null)
			{
				return _DeferredActions.Remove(actionEntry);
			}
			return false;
		}

		public static bool RemoveDeferredAction(Action action)
		{
			return RemoveDeferredAction(_DeferredActions.Find(pair => pair.Action == action));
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

		public static void BeginSuspendActions()
		{
			Interlocked.Increment(ref _Suspend);
		}

		public static void EndSuspendActions()
		{
			Interlocked.Decrement(ref _Suspend);
			// Clamps at zero, so a surplus End call does not cancel a later Begin;
			// EndIgnoreActions has no such clamp.
			if (_Suspend < 0)
				_Suspend = 0;
		}

		public static void RunPendingActions()
		{
			_Timer_Tick(null, EventArgs.Empty);
		}

		/// <summary>
		/// Ermittelt, ob gerade verzögerte Aktionen ausgeführt werden.
		/// </summary>
		public static bool IsRunningActions()
		{
			return _executingActions > 0;
		}

		static void _Timer_Tick(object sender, EventArgs e)
		{
			if (_Suspend > 0)
				return;

			int tickCount = Environment.TickCount;

			List<ActionEntry> actionsDone = new List<ActionEntry>();

			_executingActions++;
			// The long interval is set before anything runs; an action that enqueues calls
			// StartTimer, which brings the next tick back to 200 ms, and that is how entries left
			// over after the pass limit get run.
			StopTimer();
			try
			{
				// The query is lazy, so each ToList below re-reads the list and sees actions
				// enqueued during the previous pass, while the foreach walks a copy that removals
				// and enqueues do not disturb.
				var actionsToRun = from ActionEntry entry in _DeferredActions
								   where entry.NumExecutions == 0
								   orderby entry.Priority descending
								   select entry;
				List<ActionEntry> actions;
				int cPass = 0;
				bool doCheckLowTasks = true;
				int deferActionsTickCount = Environment.TickCount;

				while ((actions = actionsToRun.ToList()).Count > 0)
				{
					Trace.TraceInformation(string.Format("Deferrer: Executing {0} Action(s)", actions.Count));
					cPass++;
					// At most three passes run per tick.
					if (cPass > 3)
						break;
					foreach (ActionEntry entry in actions)
					{
						if (doCheckLowTasks)
						{
							// Checked only at the first Low entry: if the tick has already taken
							// more than 200 ms, for example 350 ms of higher-priority work, every
							// Low entry waits for the next tick.
							if (entry.Priority == (int)Priority.Low)
							{
								doCheckLowTasks = false;
								if ((Environment.TickCount - deferActionsTickCount) > _IntervalEnabled)
								{
									StartTimer();
									return;
								}
							}
						}
						try
						{
							string key = entry.Key;
							var action = entry.Action;
							Trace.TraceInformation(string.Format("Deferrer: Executing Action {0}", key));
							// An Exclusive entry is removed and the timer rearmed before it runs;
							// afterwards the tick returns, so the remaining entries wait for the
							// next tick.
							if (entry.Priority == (int)Priority.Exclusive)
							{
								_DeferredActions.Remove(entry);
								StartTimer();
							}
							action.Invoke();
						}
						catch (Exception ex)
						{
							BriveVik.Common.Logging.TraceHelper.TraceAndReportError("DeferredAction", ex);
						}
						finally
						{
							// Counted as done even when it threw, so a failing action is removed
							// and not retried.
							actionsDone.Add(entry);
							entry.NumExecutions++;
						}

						if (entry.Priority == (int)Priority.Exclusive)
						{
							StartTimer();
							return;
						}
					}
				}
			}
			finally
			{
				// Die Aktionen aus der _deferredActions-Liste entfernen
				foreach (ActionEntry actionDone in actionsDone)
				{
					// Runs on every exit, including the early returns; an Exclusive entry is
					// already gone, and Remove simply returns false for it.
					_DeferredActions.Remove(actionDone);
				}

				_executingActions--;
			}

			Trace.TraceInformation(string.Format("Deferrer: Actions Complete: {0} ms, {1} new actions",
				Environment.TickCount - tickCount, _DeferredActions.Count));
		}

		/// <summary>
		/// Einen Aufruf einer Routine verzögern.
		/// </summary>
		/// <param name="action">Die auszuführende Aktion.</param>
		/// <param name="millisDelay">Die Verzögerung in Millisekunden.</param>
		public static void ExecuteDelayed(Action action, int millisDelay)
		{
			ExecuteDelayedHelper helper = new ExecuteDelayedHelper(action, millisDelay);
			helper.Run();
		}
	}

	/// <summary>
	/// One-shot timer wrapper: the first tick stops, unhooks and disposes the timer before it
	/// invokes the action, so the action runs at most once.
	/// </summary>
	class ExecuteDelayedHelper : IDisposable
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public ExecuteDelayedHelper(Action action, int millisDelay)
		{
			this.action = action;
			timer = new System.Windows.Forms.Timer();
			timer.Interval = millisDelay;
			timer.Tick += new EventHandler(timer_Tick);
		}

		/// <summary>
		/// Verzögerte Ausführung starten
		/// </summary>
		public void Run()
		{
			timer.Start();
		}

		void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			timer.Tick -= timer_Tick;
			timer.Dispose();
			if (action != null)
				action();
		}

		#region IDisposable Members
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					timer.Dispose();
				}
			}
			disposedValue = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		System.Windows.Forms.Timer timer;

		Action action;

		bool disposedValue = false;
	}
}
