/*
 * Builds an IGraphics around an existing native GDI+ handle passed as HandleRef.
 */
using System.Runtime.InteropServices;

namespace BriveVik.Drawing
{
	public interface IGdiplusHandleDrawingFactory
	{
		IGraphics CreateFromGdiPlusHandle(HandleRef handle);
	}
}
