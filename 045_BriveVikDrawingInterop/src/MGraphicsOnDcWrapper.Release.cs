using System;

namespace BriveVik.Drawing.Interop
{
	public partial class MGraphicsOnDcWrapper
	{
		/// <summary>
		/// Gives up the graphics made on the device context: the managed graphics are disposed,
		/// the native pointer and the device context are dropped (the context belongs to the
		/// caller).
		/// </summary>
		private unsafe void ReleaseGraphics()
		{
			(m_pMgdGraphics as IDisposable)?.Dispose();
			m_pMgdGraphics = null;
			(m_pMgdSysGraphics as IDisposable)?.Dispose();
			m_pMgdSysGraphics = null;
			m_pGraphics = null;
			m_hdc = null;
		}
	}
}
