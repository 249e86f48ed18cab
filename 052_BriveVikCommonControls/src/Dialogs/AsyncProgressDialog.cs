using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Progress window that runs an asynchronous work when shown and closes when it ends: OK when
	/// it ran to the end, Cancel when it was cancelled (Abbrechen cancels the token source) or
	/// failed. Task is the work; awaiting it gives its exception.
	/// </summary>
	public class AsyncProgressDialog : ProgressDlg
	{
		private readonly Func<IWin32Window, IProgressOperation, Task> m_Work;
		private readonly CancellationTokenSource m_CancellationTokenSource;
		private readonly string m_Title;

		public AsyncProgressDialog(string title, Func<IWin32Window, IProgressOperation, Task> work, CancellationTokenSource cancellationTokenSource)
		{
			m_Work = work ?? throw new ArgumentNullException(nameof(work));
			m_CancellationTokenSource = cancellationTokenSource;
			m_Title = title;
			Text = title ?? Text;
			ActionText = title;
			ShowCancel = cancellationTokenSource != null;
			CancelClicked += (s, e) => m_CancellationTokenSource?.Cancel();
		}

		/// <summary>
		/// The running work; completed when the dialog has closed, null before it was shown.
		/// </summary>
		public Task Task { get; private set; }

		protected override async void OnShown(EventArgs e)
		{
			base.OnShown(e);
			var progress = new SimpleProgress(ShowProgress);
			var op = progress.BeginOperation(m_Title, m_CancellationTokenSource);
			Task = m_Work(this, op);
			DialogResult result = DialogResult.OK;
			try
			{
				await Task;
			}
			catch (Exception)
			{
				// The caller awaits Task and gets the exception there.
				result = DialogResult.Cancel;
			}
			finally
			{
				op.Dispose();
			}
			if (m_CancellationTokenSource != null && m_CancellationTokenSource.IsCancellationRequested)
				result = DialogResult.Cancel;
			DialogResult = result;
		}

		private void ShowProgress(ProgressArgs args)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new Action<ProgressArgs>(ShowProgress), args);
				return;
			}
			if (args.Finished)
				return;
			if (!string.IsNullOrEmpty(args.Title))
				ActionText = args.CombinedTitle;
			ActionText2 = args.Message;
			if (args.Percent.HasValue)
				PercentReady = args.Percent.Value;
		}
	}
}
