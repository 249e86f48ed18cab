using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Draws a control's current look into a graphics, e.g. to paint inactive rows of the grid
	/// without live controls.
	/// </summary>
	internal static class ControlCapture
	{
		public static void Draw(Control control, System.Drawing.Graphics g, Point location)
		{
			if (control == null || g == null || control.Width <= 0 || control.Height <= 0)
				return;
			using (var bmp = new Bitmap(control.Width, control.Height))
			{
				control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
				g.DrawImage(bmp, location);
			}
		}
	}
}
