/*
 * Sets a pen to zero width with round line caps, dash caps and line joins.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.SHP.div
{
	public static class GraphicObjectInitialization
	{
		public static void InitPen(Pen p)
		{
			p.Width=0;
			p.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
			p.LineJoin=BriveVik.Drawing.Drawing2D.LineJoin.Round;
		}
	}
}
