using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Label that does not copy its text to the clipboard when double-clicked (the Windows label
	/// does so by default), so a double-click can be used for something else.
	/// </summary>
	public class LabelWithoutCopyAtDblClick : Label
	{
		private const int WM_LBUTTONDBLCLK = 0x0203;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_LBUTTONDBLCLK)
			{
				// Raise the managed events without letting the native label copy its text.
				OnDoubleClick(EventArgs.Empty);
				System.Drawing.Point pt = PointToClient(Control.MousePosition);
				OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, pt.X, pt.Y, 0));
				return;
			}
			base.WndProc(ref m);
		}
	}
}
