using System.Windows.Forms;

namespace BriveVik.Common.Controls.Containers
{
	/// <summary>
	/// Panel that paints through a double buffer, so redrawing its contents does not flicker.
	/// </summary>
	public class FlickerFreePanel : Panel
	{
		public FlickerFreePanel()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			UpdateStyles();
		}
	}
}
