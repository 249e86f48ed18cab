/*
 * Exposes a native device-context handle as Hdc, with Release to give it back.
 */
using System;

namespace BriveVik.Drawing
{
	public interface IGdiDeviceContext: IDisposable
	{
		IntPtr Hdc
		{
			get;
		}
		void Release();
	}
}
