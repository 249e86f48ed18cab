/*
 * Builds an IGraphics on a native device-context handle, with a flag for transferring settings.
 */
using System;

namespace BriveVik.Drawing
{
	public interface IHDCDrawingFactory
	{
		IGraphics CreateGraphicsFromHdc(IntPtr hdc, bool transferSettings);		
	}
}
