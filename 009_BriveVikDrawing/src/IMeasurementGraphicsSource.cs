/*
 * Hands out an IGraphics and takes it back through ReleaseGraphics.
 */
namespace BriveVik.Drawing
{
	public interface IMeasurementGraphicsSource
	{
		IGraphics CreateGraphics();
		void ReleaseGraphics(IGraphics g);
	}
}
