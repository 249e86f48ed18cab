/*
 * Wraps native graphics created over a device context. Both Cleanup and Dispose(true) call
 * ReleaseGraphics and then clear the native pointer.
 */
using BriteRo;

using _local;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace BriveVik.Drawing.Interop
{
	public partial class MGraphicsOnDcWrapper : IDisposable
	{
		unsafe BriteRo.IGraphics* m_pGraphics;
		IGraphics m_pMgdGraphics;
		object m_pMgdSysGraphics;
		unsafe HDC__* m_hdc;

		public unsafe MGraphicsOnDcWrapper()
		{
			m_hdc = default;
			m_pGraphics = default;
		}

		private unsafe void Cleanup()
		{
			ReleaseGraphics();
			m_pGraphics = default;
		}

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// With false nothing is released, so the native graphics stay until Dispose() or
			// Cleanup runs.
			if (A_0)
			{
				ReleaseGraphics();
				m_pGraphics = default;
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
