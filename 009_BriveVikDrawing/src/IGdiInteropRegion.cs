/*
 * Region that yields a native region handle for a graphics, given back through ReleaseHrgn.
 */
using System;

namespace BriveVik.Drawing
{
	public interface IGdiInteropRegion : IRegion, IDisposable, ICloneable
	{
		IntPtr GetHrgn(IGraphics g);
		void ReleaseHrgn(IntPtr regionHandle);
	}
}
