using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Key
{
	/// <summary>
	/// Host control whose view can be scrolled stepwise (mouse wheel with modifier keys, keys):
	/// the viewport of the zoom target is moved by a fraction of its own extent.
	/// </summary>
	public class ScrollableWindowlessHostCtrl : WindowlessHostControl
	{
		/// <summary>
		/// Share of the visible extent by which one scroll step moves the view.
		/// </summary>
		public float ScrollStep { get; set; } = 0.1f;

		/// <summary>Scrolls horizontally towards the left edge.</summary>
		public void ScrollUpH()
		{
			Scroll(-ScrollStep, 0f);
		}

		/// <summary>Scrolls horizontally towards the right edge.</summary>
		public void ScrollDownH()
		{
			Scroll(ScrollStep, 0f);
		}

		/// <summary>Scrolls vertically towards the top edge.</summary>
		public void ScrollUpV()
		{
			Scroll(0f, -ScrollStep);
		}

		/// <summary>Scrolls vertically towards the bottom edge.</summary>
		public void ScrollDownV()
		{
			Scroll(0f, ScrollStep);
		}

		/// <summary>
		/// Moves the viewport of the zoom target by the given shares of its horizontal and
		/// vertical span, so the direction follows the screen even for rotated or flipped views.
		/// </summary>
		protected virtual void Scroll(float shareH, float shareV)
		{
			WindowlessZoomableContainer zoomCon = ZoomTarget;
			if (zoomCon == null)
				return;

			ParallelogramF vp = zoomCon.Viewport;
			if (vp == null)
				return;

			float dx = vp.SpanClockwise.X * shareH + vp.SpanAntiClockwise.X * shareV;
			float dy = vp.SpanClockwise.Y * shareH + vp.SpanAntiClockwise.Y * shareV;
			if (dx == 0f && dy == 0f)
				return;

			zoomCon.Viewport = vp.Translate(dx, dy);
		}
	}
}
