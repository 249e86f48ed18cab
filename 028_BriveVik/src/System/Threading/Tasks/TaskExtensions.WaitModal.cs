using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using static BriveVik.WinApi.Win32.User32;
using BriveVik.WinApi;

namespace System.Threading.Tasks {
	public static class TaskExtensionsWf {
		/// <summary>
		/// The same task instance comes back, so its Result can be read once the wait returns.
		/// </summary>
		public static Task<T> WaitModal<T> (this Task<T> task) {
			return (Task<T>)WaitModal((Task)task);
		}

		/// <summary>
		/// This does not guarantee execution on the same thread if SynchronizationContext.Post/Send is overridden
		/// </summary>
		public static Task WaitModal (this Task task) {
			// A finished task returns at once, without pumping messages and without rethrowing its
			// fault.
			if (task.IsCompleted) {
				return task;
			}

			using (var args = new RunTaskArgs(task)) {
				// RunTask is async void and runs synchronously until its first await, so a task
				// that finishes by then has Completed set before the check below.
				RunTask(args);

				if (!args.Completed) {
					// _RefCount is per thread, so only nested waits on the same thread are
					// refused. The count is undone before the throw so that later waits still
					// work.
					if (Interlocked.Increment(ref _RefCount) > 1) // überlappende Awaits verhindern. Passiert, wenn man, z.B. in einem MultiLine-Update-Pattern, an verschiedenen Orten immer Async.Update(await ExecuteAsync, args...) aufruft.
					{
						Interlocked.Decrement(ref _RefCount); // Zurücksetzen bevor es in der Gui-Message geht und entgleiste.
						throw new InvalidOperationException($"20220609: Reenetrant wait");
					}

					try {
						// Original-Text:
						// "DoEvents-Loop does a fairly good job simulating a message pump, but one case where it falls down is when the application is displaying a modal dialog (...)".
						BeginModalMessageLoop();

						try {
							while (!args.Completed) {
								// Looping via WaitOne works fairly well, but WaitOne also causes a small, but
								// non-trivial CPU load (5%) while the GUI thread waits. Using MsgWaitForMultipleObjectsEx
								// fixes this issue, but probably introduces some others.
								System.Windows.Forms.Application.DoEvents();
								if (!args.Completed) {
									var startMsgWait = Environment.TickCount;

									//don't permit closing of the WaitHandle until we're done with this
									//see this comment for more info:
									//http://msdn.microsoft.com/en-us/library/system.threading.waithandle.safewaithandle.aspx#b82aa44d-828b-4923-ba2a-1c1c991a7e8b
									var wh = args.CompletedEvent.GetSafeWaitHandle();
									bool release = false;
									// The added reference keeps the handle open while its raw
									// value is in use. DangerousRelease runs only if the reference
									// was taken.
									wh.DangerousAddRef(ref release);
									if (release) {
										try {
											var arrayWhandles = new IntPtr[] { wh.DangerousGetHandle() };
											// The timeout is infinite. MWMO_INPUTAVAILABLE also
											// wakes on input already in the queue, so the loop
											// returns to DoEvents.
											var result1 = Win32.User32.MsgWaitForMultipleObjectsEx((uint)arrayWhandles.Length, arrayWhandles, uint.MaxValue, MsgWaitWakeMask.QS_ALLINPUT, MsgWaitFlags.MWMO_INPUTAVAILABLE);
										} finally {
											wh.DangerousRelease();
										}
									}
								}
							}
						} finally {
							EndModalMessageLoop();
						}
					} finally {
						Interlocked.Decrement(ref _RefCount);
					}
				}

				if (args.Failed) {
					// The task's exception is always wrapped in a new AggregateException.
					throw new AggregateException(args.Exception?.Message, args.Exception);
				}
			}

			return task;
		}

		[ThreadStatic] static volatile int _RefCount = 0;

		/// <summary>
		/// Failures are recorded instead of thrown. The event is set after Completed, so the loop
		/// sees Completed when it wakes.
		/// </summary>
		static async void RunTask (RunTaskArgs args) {
			try {
				await args.Task;
			} catch (Exception exc) {
				args.Exception = exc;
				args.Failed = true;
			} finally {
				args.Completed = true;
				args.CompletedEvent?.Set();
			}
		}

		#region MessageLoop-Reflexiongs
		/// <summary>
		/// These Application methods are non-public and found by name. If one is missing, the
		/// Begin/End helpers do nothing. Errors while invoking them are traced, not thrown.
		/// </summary>
		static Lazy<System.Reflection.MethodInfo> _BeginModalMessageLoop =
				new Lazy<System.Reflection.MethodInfo>(
						() => {
							var methodInfo = typeof(System.Windows.Forms.Application).GetMethod("BeginModalMessageLoop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
							return methodInfo;
						});

		static Lazy<System.Reflection.MethodInfo> _EndModalMessageLoop =
				new Lazy<System.Reflection.MethodInfo>(
						() => {
							var methodInfo = typeof(System.Windows.Forms.Application).GetMethod("EndModalMessageLoop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
							return methodInfo;
						});

		private static void BeginModalMessageLoop () {
			// The modal loop is entered only when UserInteractiveExclusive is set.
			// EndModalMessageLoop checks the same flag, so calls stay paired.
			if (!GlobalConfig.UserInteractiveExclusive) {
				return;
			}

			try {
				var methodInfo = _BeginModalMessageLoop.Value;
				if (methodInfo != null) {
					methodInfo.Invoke(null, null);
				}
			} catch (Exception exc) {
				TraceHelper.TraceError(exc, true);
			}
		}

		private static void EndModalMessageLoop () {
			if (!GlobalConfig.UserInteractiveExclusive) {
				return;
			}

			try {
				var methodInfo = _EndModalMessageLoop.Value;
				if (methodInfo != null) {
					methodInfo.Invoke(null, null);
				}
			} catch (Exception exc) {
				TraceHelper.TraceError(exc, true);
			}
		}
		#endregion

		#region class RunTaskArgs

		class RunTaskArgs : IDisposable {
			public readonly Task Task;
			public readonly ManualResetEvent CompletedEvent = new ManualResetEvent(false);
			public Exception Exception;
			public bool Completed;
			public bool Failed;



			public RunTaskArgs (Task t) {
				this.Task = t;
			}

			public void Dispose () {
				CompletedEvent?.Dispose();
			}
		}
		#endregion
	}
}
