/*
 * Draws a small open arrowhead as two antialiased lines through three points, centered in the
 * given rectangle and sized from the system's vertical scroll-bar arrow height. The shape is built
 * pointing down. For other directions the Graphics transform is rotated about the center, and the
 * caller's transform and smoothing mode are restored before returning.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;

namespace BriveVik.Theming.Winforms.Glyphs {
	public static class DropDownArrow {
		static StringFormat s_sfCenter;
		static DropDownArrow() {
			s_sfCenter = (StringFormat)StringFormat.GenericTypographic.Clone();

			s_sfCenter.Alignment = StringAlignment.Center;
			s_sfCenter.LineAlignment = StringAlignment.Center;

		}

		public static void RenderWin10(Graphics g,Rectangle r, ArrowDirection direction, int percent, Color c, bool emphasize) {
			RenderWin10(g,r,direction,percent,c, (emphasize) ? 2f : 1.5f);
		}

		/// <summary>
		/// Down and any unlisted direction need no turn, since the base shape points down.
		/// </summary>
		static float GetRotation(ArrowDirection direction) {
			switch(direction) {
			case ArrowDirection.Up: return 180f;
			case ArrowDirection.Left: return 90f;
			case ArrowDirection.Right: return -90f;
			}
			return 0f;
		}

		public static void RenderWin10(Graphics g, Rectangle r, ArrowDirection direction, int percent, Color c, float lineWeight) {
			float arrowHeigt = SystemInformation.VerticalScrollBarArrowHeight;
			// Example: an arrow height of 17 gives 8.5 here and 6.375 at 75 percent, so the arrow
			// spans 3.1875 to each side and 1.59375 up and down.
			arrowHeigt = arrowHeigt * 6f / 12f;
			arrowHeigt = arrowHeigt * percent / 100f;
			int x = r.Left + r.Width / 2;
			int y = r.Top + r.Height / 2;

			float horizontal = arrowHeigt / 2f;
			float vertical = arrowHeigt / 4f;
			PointF[] ppf = new PointF[] {
				new PointF(x - horizontal, y - vertical),
				new PointF(x, y + vertical),
				new PointF(x + horizontal, y - vertical)
			};

			var smoothingMode = g.SmoothingMode;
			var m = g.Transform;
			if(direction != ArrowDirection.Down) {
				using(Matrix mx = new Matrix()) {
					mx.RotateAt(GetRotation(direction), new PointF(x, y));
					g.MultiplyTransform(mx, MatrixOrder.Append);
					PointF[] pp = (PointF[])ppf.Clone();
					g.TransformPoints(CoordinateSpace.World, CoordinateSpace.Page, pp);
				}
			}
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using(Pen p = new Pen(c, lineWeight)) {
				g.DrawLines(p, ppf);
			}

			if(direction != ArrowDirection.Down) {
				g.Transform = m;
			}
			g.SmoothingMode = smoothingMode;
			m.Dispose();
		}

	}
}
