using System;
using System.Windows.Forms;
using BriveVik.WinApi;

namespace BriveVik.Common.Winforms.CommandSupport
{
	/// <summary>
	/// Schaltet das Neuzeichnen eines Fensters (WM_SETREDRAW) ab, bis Dispose gerufen wird; dann
	/// wird es wieder eingeschaltet und das Fenster samt Kindern neu gezeichnet.
	/// </summary>
	public class SetRedrawHelper : IDisposable
	{
		private IWin32Window m_wnd;

		public SetRedrawHelper(IWin32Window wnd)
		{
			m_wnd = wnd;
			if (m_wnd != null)
			{
				Win32.SendMessage(m_wnd.Handle, Win32.WM_SETREDRAW, 0, 0);
			}
		}

		public void Dispose()
		{
			if (m_wnd == null)
				return;
			Control c = m_wnd as Control;
			if (c == null || !c.IsDisposed)
			{
				Win32.SendMessage(m_wnd.Handle, Win32.WM_SETREDRAW, 1, 0);
				if (c != null)
				{
					c.Refresh();
				}
			}
			m_wnd = null;
		}
	}
}
