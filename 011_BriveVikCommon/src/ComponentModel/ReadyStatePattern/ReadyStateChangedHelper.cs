using BriveVik.Common.Logging;
using System;

namespace BriveVik.Common.ComponentModel.ReadyStatePattern
{
	/// <summary>
	/// Helfer, um das Ereignis IReadyState.ReadyStateChanged selbst auslösen zu können
	/// </summary>
	public class ReadyStateChangedHelper
	{
		public ReadyStateChangedHelper(IReadyState rs, Action readyStateChangedFunc)
		{
			if (rs == null)
			{
				throw new ArgumentNullException("rs");
			}
			if (readyStateChangedFunc == null)
			{
				throw new ArgumentNullException("readyStateChangedFunc");
			}

			m_rs = rs;
			m_readyStateChangedFunc = readyStateChangedFunc;
			// The first call counts as a change only if Ready differs from the value read here.
			this.m_bReadyStateBefore = m_rs.Ready;
		}

		/// <summary>
		/// Wenn sich der Ready-Status seit dem letzten Aufruf geändert hat,
		/// wird readyStateChangedFunc aufgerufen
		/// </summary>
		public void RaiseReadyStateChangedMaybe()
		{
			// The stored state is updated before the callback runs, so an exception in the
			// callback does not repeat the event. Exceptions are traced and not rethrown.
			try
			{
				bool readyNow = m_rs.Ready;
				bool raiseEvent = !(readyNow == this.m_bReadyStateBefore);
				m_bReadyStateBefore = readyNow;

				if (raiseEvent)
				{
					m_readyStateChangedFunc();
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
			}
		}

		IReadyState m_rs;
		private Action m_readyStateChangedFunc;
		private bool m_bReadyStateBefore;
	}
}
