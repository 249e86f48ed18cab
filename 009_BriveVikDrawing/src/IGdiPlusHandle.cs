/*
 * Exposes an object's native GDI+ handle as a HandleRef for interop calls.
 */
using System.Runtime.InteropServices;

namespace BriveVik.Drawing
{
	public interface IGdiPlusHandle
	{
		HandleRef GetGdiPlusHandle();
	}
}
