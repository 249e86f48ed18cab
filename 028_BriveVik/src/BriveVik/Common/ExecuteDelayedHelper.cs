/*
 * Runs one action a single time after a delay, using a Windows Forms timer, so the action runs on
 * the thread that pumps that timer's messages. Run starts the countdown. The first tick stops the
 * timer, unhooks it and disposes it before invoking the action, so no second tick can occur.
 */
using BriveVik.Common.Logging;
using System;
using System.Windows.Forms;

namespace BriveVik.Common
{
	public class ExecuteDelayedHelper : IDisposable
	{
		private Timer timer;
		private Action action;
		private bool disposedValue;

		public ExecuteDelayedHelper(Action action, int millisDelay)
		{
			this.action = action;

			timer = new Timer();
			timer.Interval = millisDelay;
			timer.Tick += timer_Tick;
		}

		public void Run()
		{
			timer.Start();
			TraceHelper.Assert(timer.Enabled);
		}
		public void Stop()
		{
			timer.Stop();
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			timer.Tick -= timer_Tick;
			timer.Dispose();
			if (action != null) action();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					timer.Dispose();
				}
				disposedValue = true;
			}
		}
		public void Dispose()
		{
			Dispose(disposing: true);
		}
	}
}
