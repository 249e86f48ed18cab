using System;
using System.Threading;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// IProgress that hands every report of its operations to one handler, as ProgressArgs with
	/// the operation's title as header, its id and cancellation source; disposing an operation
	/// reports it finished.
	/// </summary>
	public class SimpleProgress : IProgress
	{
		private readonly Action<ProgressArgs> m_Handler;

		public SimpleProgress(Action<ProgressArgs> handler)
		{
			m_Handler = handler ?? throw new ArgumentNullException(nameof(handler));
		}

		public IProgressOperation BeginOperation(string title, CancellationTokenSource cancelationTokenSource = null)
		{
			var op = new SimpleProgressOperation(this, title, cancelationTokenSource);
			op.Progress(new ProgressOperationArgs { ProgressMarquee = true });
			return op;
		}

		internal void Report(ProgressArgs args)
		{
			m_Handler(args);
		}
	}
}
