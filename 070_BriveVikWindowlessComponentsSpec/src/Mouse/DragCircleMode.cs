/*
 * Base for a mouse mode in which the user drags out a circle with the left button. Pressing sets
 * the center and activates the mode. Dragging updates the radius, redraws the auxiliary ellipse
 * and reports the radius. Releasing deactivates the mode and passes center and radius to the
 * subclass's Finish. While the mode is in effect, key, move and double-click events are marked
 * handled, so they are not passed on.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace BriveVik.WindowlessComponents.Special.Mouse {
	public abstract class DragCircleMode : ActivatedMouseMode, IStatusReporter {
		/// <summary>
		/// Center in host pixels, set on left press; m_radius is the distance from it to the
		/// pointer in whole pixels.
		/// </summary>
		protected BriveVik.Drawing.Point m_mitte;
		protected int m_radius;
		private IStatusReportCallback m_src;

		public DragCircleMode(WindowlessHostControl c) : base(c) {
			this.ModeHint = Resources.MsgCircleMode;
		}

		/// <summary>
		/// Called once per completed drag, after DeactivateMode, with the center and radius in
		/// pixels.
		/// </summary>
		protected abstract void Finish(BriveVik.Drawing.Point pt, int radius);

		private Rectangle GetCircleRect() {
			// The bounding square of the circle: center ± radius, side 2 × radius.
			return new Rectangle(this.m_mitte.X - this.m_radius, this.m_mitte.Y - this.m_radius, 2 * this.m_radius, 2 * this.m_radius);
		}

		protected override Drawing.Drawing2D.IGraphicsPath GetCurrentAuxiliaries(Drawing.IDrawingFactory drawingFactory) {
			Drawing.Drawing2D.IGraphicsPath gp = drawingFactory.CreateGraphicsPath(Drawing.Drawing2D.FillMode.Alternate);
			gp.AddEllipse(this.GetCircleRect());
			return gp;
		}

		protected override void OnMouseDown(MouseEventArgsF e) {
			BriveVik.Drawing.Point pt = e.Point.Ceiling();
			// Non-left buttons are swallowed and do not start a circle.
			if (e.Button != MouseButtons.Left) {
				e.Handled = true;
				return;
			}
			this.m_mitte = pt;
			// The radius starts at 0, so the first drawn ellipse is a point at the center.
			this.m_radius = 0;
			this.ActivateMode();

			e.Handled = true;
		}

		protected override void OnMouseDrag(MouseEventArgsF e) {
			BriveVik.Drawing.Point pt = e.Point.Ceiling();
			if (e.Button != MouseButtons.Left) {
				e.Handled = true;
				return;
			}
			if (this.Active == false) {
				e.Handled = true;
				return;
			}
			// UpdateView runs once before and once after the radius changes, so it sees both the
			// old and the new auxiliary circle.
			UpdateView();
			// Euclidean distance, truncated by the int cast; center (10,10) and pointer (13,15)
			// give √34 ≈ 5.83, so 5.
			this.m_radius = (int)Math.Sqrt(Math.Pow(pt.X - this.m_mitte.X, 2) + Math.Pow(pt.Y - this.m_mitte.Y, 2));
			UpdateView();
			this.SetMausStatus();

			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgsF e) {
			e.Handled = true;
		}

		protected override void OnMouseHover(MouseEventArgsF e) {
		}

		protected override void OnMouseUp(MouseEventArgsF e) {
			BriveVik.Drawing.Point pt = e.Point.Ceiling();
			if (e.Button != MouseButtons.Left) {
				e.Handled = true;
				return;
			}
			UpdateView();
			// A release without an active drag only refreshes the view; Finish is not called.
			if (this.Active == false) {
				e.Handled = true;
				return;
			}
			this.DeactivateMode();
			this.Finish(this.m_mitte, this.m_radius);
			e.Handled = true;
		}

		protected override void OnMouseDoubleClick(MouseEventArgsF e) {
			e.Handled = true;
		}

		protected override void OnPaint(PaintEventArgs e) {
		}

		protected override void OnKeyPress(KeyPressEventArgsF e) {
			e.Handled = true;
		}

		protected override void OnKeyDown(KeyEventArgsF e) {
			e.Handled = true;
		}

		protected override void OnKeyUp(KeyEventArgsF e) {
			e.Handled = true;
		}

		public override Cursor Cursor => Cursors.Default;

		private float KmStringToFloat(string s) {
			// Takes the text before the first space as a number, for example "12.5 km" → 12.5. It
			// returns NaN if there is no space or the text cannot be parsed, and parsing uses the
			// current culture.
			int ind = s.IndexOf(' ');
			if (ind < 0) {
				return float.NaN;
			}
			s = s.Substring(0, ind);
			float f;
			if (float.TryParse(s, out f) == false) {
				return float.NaN;
			}
			return f;
		}

		private void SetMausStatus() {
			if (this.m_src == null) {
				return;
			}
			WindowlessContainer wc = this.Host.SelectionTarget;
			if (wc == null) {
				return;
			}
			// Radius converted from pixels into the selection target's units.
			float f = wc.InverseCompositeTransform.TransformSize(this.m_radius);
			string s = null;
			IGeographicFormatter geo = wc as IGeographicFormatter;
			IGeometricFormatter fmf = wc as IGeometricFormatter;
			if (geo != null) {
				BriveVik.Drawing.PointF p = new BriveVik.Drawing.PointF(this.m_mitte).TransformPoint(wc.InverseCompositeTransform);
				// For geographic targets, the diameter is measured twice: vertically (s1) and
				// horizontally (s2), each as a three-point path through the center.
				string s1 = geo.FormatDistance(new BriveVik.Drawing.PointF[] { new BriveVik.Drawing.PointF(p.X, p.Y + f), p, new BriveVik.Drawing.PointF(p.X, p.Y - f) });
				string s2 = geo.FormatDistance(new BriveVik.Drawing.PointF[] { new BriveVik.Drawing.PointF(p.X - f, p.Y), p, new BriveVik.Drawing.PointF(p.X + f, p.Y) });
				float f1 = this.KmStringToFloat(s1);
				float f2 = this.KmStringToFloat(s2);
				// If either value cannot be parsed, or they differ by more than 2% of the vertical
				// one (for example f1 = 10 and f2 = 10.5 differ by 0.5 > 0.2), width and height
				// are reported separately instead of a single radius.
				if (float.IsNaN(f1) || float.IsNaN(f2) || Math.Abs(f1 - f2) > (f1 / 50)) {
					this.m_src.SetStatus(this.ModeHint, string.Format("{0}: {1}, {2}: {3}", Resources.Breite, s2, Resources.Hoehe, s1));
					return;
				}
				// With both diameters close enough, a vertical path of half the radius above and
				// below the center has a total length of one radius.
				s1 = geo.FormatDistance(new BriveVik.Drawing.PointF[] { new BriveVik.Drawing.PointF(p.X, p.Y + (f / 2)), p, new BriveVik.Drawing.PointF(p.X, p.Y - (f / 2)) });
				s = s1;
			}
			else if (fmf != null) {
				s = fmf.FormatDistance(f);
			}
			else {
				s = DefaultFormatter.FormatDistance(f);
			}
			this.m_src.SetStatus(this.ModeHint, string.Format("{0}: {1}", Resources.Radius, s));
		}

		public IStatusReportCallback StatusReportCallback {
			get => this.m_src;
			set => this.m_src = value;
		}
	}
}
