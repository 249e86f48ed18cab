using System;
using System.Threading;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// The one progress window of the application. It runs on its own thread, so it keeps painting
	/// while the calling thread is busy, and appears only when the work lasts longer than
	/// <see cref="WaitTime"/>. Calls nest: each Show (or Resume) is ended by one Suspend (or Close).
	/// </summary>
	public static class ProgressDialog
	{
		private static readonly object s_lock = new object();
		private static int s_level;
		private static int s_waitCursorSuspended;
		private static Thread s_thread;
		private static ProgressDlg s_dlg;

		private static string s_action;
		private static string s_action2;
		private static float s_percent;
		private static bool s_showProgress;
		private static bool s_showCancel;
		private static bool s_cancelRequested;
		private static CancellationTokenSource s_cts;

		/// <summary>
		/// Time in milliseconds before the window appears.
		/// </summary>
		public static int WaitTime { get; set; } = 500;

		public static bool Showing
		{
			get { lock (s_lock) return s_level > 0; }
		}

		public static bool WaitCursorSupended
		{
			get { lock (s_lock) return s_waitCursorSuspended > 0; }
		}

		/// <summary>
		/// Needs <see cref="CancellationTokenSource"/> first; the cancel button cancels it.
		/// </summary>
		public static bool ShowCancel
		{
			get { lock (s_lock) return s_showCancel; }
			set
			{
				lock (s_lock)
					s_showCancel = value;
				Post(dlg => dlg.ShowCancel = value);
			}
		}

		public static CancellationTokenSource CancellationTokenSource
		{
			get { lock (s_lock) return s_cts; }
			set
			{
				lock (s_lock)
				{
					s_cts = value;
					s_cancelRequested = false;
				}
			}
		}

		public static bool CancelRequested
		{
			get
			{
				lock (s_lock)
					return s_cancelRequested || (s_cts != null && s_cts.IsCancellationRequested);
			}
		}

		public static bool ShowProgress
		{
			get { lock (s_lock) return s_showProgress; }
			set
			{
				lock (s_lock)
					s_showProgress = value;
				Post(dlg => dlg.ShowProgress = value);
			}
		}

		/// <summary>
		/// Shows the window (after <see cref="WaitTime"/>) with the action text; true when this call
		/// opened a level that a later Suspend or Close ends.
		/// </summary>
		public static bool Show(IWin32Window parent, string action, bool showProgress)
		{
			lock (s_lock)
			{
				s_level++;
				s_action = action;
				s_action2 = null;
				s_percent = 0;
				s_showProgress = showProgress;
				s_cancelRequested = false;
				EnsureThread();
			}
			Post(dlg => Apply(dlg));
			return true;
		}

		/// <summary>
		/// Ends one level; the window goes when no level is left.
		/// </summary>
		public static void Suspend()
		{
			lock (s_lock)
			{
				if (s_level > 0)
					s_level--;
				if (s_level > 0)
					return;
			}
			HideWindow();
		}

		/// <summary>
		/// Opens a level again after <see cref="Suspend"/>, with the texts last set.
		/// </summary>
		public static void Resume()
		{
			lock (s_lock)
			{
				s_level++;
				EnsureThread();
			}
		}

		public static void Close()
		{
			Suspend();
		}

		/// <summary>
		/// Hides the window whatever the nesting.
		/// </summary>
		public static void ForceHide()
		{
			lock (s_lock)
				s_level = 0;
			HideWindow();
		}

		public static void SetAction(string action)
		{
			lock (s_lock)
				s_action = action;
			Post(dlg => dlg.ActionText = action);
		}

		public static void SetAction2(string action2)
		{
			lock (s_lock)
				s_action2 = action2;
			Post(dlg => dlg.ActionText2 = action2);
		}

		public static void SetPercentReady(float percent100)
		{
			lock (s_lock)
				s_percent = percent100;
			Post(dlg => dlg.PercentReady = percent100);
		}

		public static void SuspendWaitCursor()
		{
			lock (s_lock)
				s_waitCursorSuspended++;
		}

		public static void ResumeWaitCursor()
		{
			lock (s_lock)
				if (s_waitCursorSuspended > 0)
					s_waitCursorSuspended--;
		}

		private static void Apply(ProgressDlg dlg)
		{
			lock (s_lock)
			{
				dlg.ActionText = s_action;
				dlg.ActionText2 = s_action2;
				dlg.PercentReady = s_percent;
				dlg.ShowProgress = s_showProgress;
				dlg.ShowCancel = s_showCancel;
			}
		}

		/// <summary>
		/// Runs the action on the window's thread when the window exists.
		/// </summary>
		private static void Post(Action<ProgressDlg> action)
		{
			ProgressDlg dlg;
			lock (s_lock)
				dlg = s_dlg;
			if (dlg == null)
				return;
			try
			{
				if (dlg.IsHandleCreated && !dlg.IsDisposed)
					dlg.BeginInvoke(action, dlg);
			}
			catch (InvalidOperationException)
			{
				// The window closed meanwhile.
			}
		}

		private static void HideWindow()
		{
			Post(dlg => dlg.Close());
		}

		// Called under s_lock.
		private static void EnsureThread()
		{
			if (s_thread != null)
				return;
			s_thread = new Thread(ThreadProc);
			s_thread.IsBackground = true;
			s_thread.Name = "ProgressDialog";
			s_thread.SetApartmentState(ApartmentState.STA);
			s_thread.Start();
		}

		private static void ThreadProc()
		{
			try
			{
				// Short work never shows the window.
				int waited = 0;
				while (waited < WaitTime)
				{
					lock (s_lock)
						if (s_level == 0)
							return;
					Thread.Sleep(20);
					waited += 20;
				}

				using (ProgressDlg dlg = new ProgressDlg())
				{
					dlg.TopMost = true;
					Apply(dlg);
					dlg.CancelClicked += delegate
					{
						lock (s_lock)
						{
							s_cancelRequested = true;
							s_cts?.Cancel();
						}
					};
					dlg.HandleCreated += delegate
					{
						lock (s_lock)
						{
							s_dlg = dlg;
							if (s_level == 0)
								dlg.BeginInvoke(new Action(dlg.Close));
						}
					};
					dlg.Shown += delegate { global::System.Windows.Forms.Progress.FireAfterDialogCreated(dlg); };
					Application.Run(dlg);
				}
			}
			catch (Exception ex)
			{
				Logging.TraceHelper.TraceError(ex, true);
			}
			finally
			{
				lock (s_lock)
				{
					s_dlg = null;
					s_thread = null;
					// A Show that came while the window was closing starts it again.
					if (s_level > 0)
						EnsureThread();
				}
			}
		}
	}
}
