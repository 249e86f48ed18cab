/*
 * Image of known size that renders a chosen section into a bitmap of the requested size.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
	public interface ISmartImage
	{
		Size Size { get; }

		IBitmap GetBitmap(Size destinationSize, Rectangle ausschnitt, IDrawingFactory fact);
	}
}
