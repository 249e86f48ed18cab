/*
 * Forwards the progress of one operation to its SimpleProgress as ProgressArgs. Each report
 * carries the operation title as header, a Guid created once per operation, and the cancellation
 * source. Dispose sends one final report with Finished set. After that, Progress and further
 * Dispose calls do nothing.
 */
using System;
using System.Threading;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// One operation of a SimpleProgress (see there).
	/// </summary>
	public class SimpleProgressOperation : IProgressOperation
	{
		private readonly SimpleProgress m_Owner;
		private bool m_Finished;

		internal SimpleProgressOperation(SimpleProgress owner, string title, CancellationTokenSource cancellationTokenSource)
		{
			m_Owner = owner;
			Title = title;
			CancellationTokenSource = cancellationTokenSource;
			ActionID = Guid.NewGuid();
		}

		public string Title { get; private set; }

		public Guid ActionID { get; private set; }

		public CancellationTokenSource CancellationTokenSource { get; private set; }

		public CancellationToken CancellationToken
		{
			// Without a source, this returns CancellationToken.None, which is never cancelled.
			get { return CancellationTokenSource?.Token ?? CancellationToken.None; }
		}

		public void Progress(ProgressOperationArgs args)
		{
			if (m_Finished)
				return;
			m_Owner.Report(CreateArgs(args, false));
		}

		private ProgressArgs CreateArgs(ProgressOperationArgs args, bool finished)
		{
			// Null args, as passed by Dispose, leave title, message and percent null and turn
			// marquee off.
			return new ProgressArgs
			{
				HeaderTitle = Title,
				Title = args?.Title,
				Message = args?.Message,
				Percent = args?.Percent,
				ProgressMarquee = args?.ProgressMarquee ?? false,
				CancellationTokenSource = CancellationTokenSource,
				ActionID = ActionID,
				Finished = finished
			};
		}

		public void Dispose()
		{
			if (m_Finished)
				return;
			m_Finished = true;
			m_Owner.Report(CreateArgs(null, true));
		}
	}
}
