using System;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// I wrap this in a using at places where the the Dialog might be open. This Suspends the please wait Dialog for the duration of these operations. It also ensures that it is only resumed if it was suspended.
	/// </summary>
	public class PleaseWaitSuspend : IDisposable
	{
		/// <summary>
		/// Captured once at construction, so Dispose resumes only a dialog this instance suspended,
		/// even if the dialog closes meanwhile.
		/// </summary>
		readonly bool m_b;

		public PleaseWaitSuspend()
		{
			m_b = PleaseWaitDialog.Showing;
			if (m_b)
				{
				PleaseWaitDialog.Suspend();
				}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Without this check, disposing would resume a dialog that was never suspended here.
			if (m_b)
				{
				PleaseWaitDialog.Resume();
				}
		}

		#endregion
	}
}
