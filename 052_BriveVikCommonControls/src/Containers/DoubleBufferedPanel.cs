/*
 * Double-buffered panel that paints its own background inside OnPaint, so the fill and the child
 * painting reach the screen in one pass.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Common.Controls.Containers
{
	public class DoubleBufferedPanel : Panel
	{
		public DoubleBufferedPanel()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Left empty on purpose: the background is filled in OnPaint into the buffer, which avoids
		/// a separate unbuffered erase.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (var brush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, Size));
			base.OnPaint(e);
		}
	}
}
