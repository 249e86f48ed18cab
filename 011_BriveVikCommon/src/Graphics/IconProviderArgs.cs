/*
 * Bundles the target size, background color and drawing factory given to icon-providing code. Size
 * and BackColor can be changed later, while DrawingFactory is fixed by the constructor.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
	public class IconProviderArgs : IHasDrawingFactory
	{
		#region Constructors
		public IconProviderArgs(
			Size size,
			Color backColor,
			IDrawingFactory fact
			)
		{
			Size = size;
			BackColor = backColor;
			DrawingFactory = fact;
		}
		#endregion//Constructors

		#region Public instance properties

		public Size Size { get; set; }

		public Color BackColor { get; set; }
		#endregion//Public instance properties

		#region IHasDrawingFactory Members

		public IDrawingFactory DrawingFactory { get; private set; }

		#endregion//IHasDrawingFactory Members
	}
}
