/*
 * A contract that draws a Klassifizierung's legend with a caption into a rectangle on IGraphics.
 */
using BriveVik.Drawing;

namespace BriveVik.Classify.WinForms.Legends
{
	public interface ILegendPainter
	{
		void DrawLegend(Klassifizierung k, string caption, RectangleF r, IGraphics g);
	}
}
