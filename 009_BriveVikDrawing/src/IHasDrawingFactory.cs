/*
 * Exposes an IDrawingFactory; IImage inherits this member through the interface.
 */
namespace BriveVik.Drawing
{
	public interface IHasDrawingFactory
	{
		IDrawingFactory DrawingFactory
		{
			get;
		}
	}
}
