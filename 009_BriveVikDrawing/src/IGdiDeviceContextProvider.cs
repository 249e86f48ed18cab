/*
 * Hands out an IGdiDeviceContext, with a flag naming whether state is transferred.
 */
namespace BriveVik.Drawing
{
	public interface IGdiDeviceContextProvider
	{
		IGdiDeviceContext CreateGdiDeviceContext(bool transferState);
	}
}
