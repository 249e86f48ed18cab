using System.Windows.Forms;

namespace BriveVik.Common.Controls.PrintDialogs
{
	/// <summary>
	/// Page preview of <see cref="ExtendedPrintPreviewDialog"/>. The dialog reads the private page
	/// layout of the base class through reflection, so this class must derive directly from
	/// <see cref="PrintPreviewControl"/>. The mouse wheel turns the pages.
	/// </summary>
	public class ExtendedPagePreviewControl : PrintPreviewControl
	{
		public ExtendedPagePreviewControl()
		{
		}

		/// <summary>
		/// Raised after the pages are painted; the dialog fills its toolbar from it. Mono's
		/// PrintPreviewControl paints without raising <see cref="Control.Paint"/>.
		/// </summary>
		public new event PaintEventHandler Paint;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Paint?.Invoke(this, e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if ((ModifierKeys & Keys.Control) != 0)
			{
				// Ctrl + wheel zooms in steps of 10 percent.
				double zoom = Zoom + (e.Delta > 0 ? 0.1 : -0.1);
				if (zoom >= 0.1)
					Zoom = zoom;
				return;
			}
			int page = StartPage + (e.Delta > 0 ? -1 : 1);
			if (page >= 0)
				StartPage = page;
		}
	}
}
