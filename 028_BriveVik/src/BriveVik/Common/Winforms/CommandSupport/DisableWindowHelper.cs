using System;
using System.Windows.Forms;

namespace BriveVik.Common.Winforms.CommandSupport
{
	/// <summary>
	/// Sperrt ein Fenster für Eingaben, bis Dispose gerufen wird; ein vorher schon gesperrtes
	/// Fenster bleibt gesperrt.
	/// </summary>
	public class DisableWindowHelper : IDisposable
	{
		private Control m_control;
		private bool m_wasEnabled;

		public DisableWindowHelper(IWin32Window wnd)
		{
			// A window that is no Control is looked up by its handle; an unknown one is left alone.
			m_control = wnd as Control ?? (wnd != null ? Control.FromHandle(wnd.Handle) : null);
			if (m_control != null)
			{
				// A control reads as disabled while its parent is; its own state then counts as enabled.
				m_wasEnabled = m_control.Enabled || (m_control.Parent != null && !m_control.Parent.Enabled);
				m_control.Enabled = false;
			}
		}

		public void Dispose()
		{
			if (m_control != null && !m_control.IsDisposed && m_wasEnabled)
			{
				m_control.Enabled = true;
			}
			m_control = null;
		}
	}
}
