/*
 * Base for a mouse mode in which the user drags out a rectangle with the left button. Pressing
 * anchors a zero-size rectangle at the pointer and activates the mode. Dragging resizes it,
 * redraws the outline and reports width and height. Releasing deactivates the mode, normalizes the
 * rectangle and hands it to the subclass's Finish. While the mode is in effect, key, move and
 * double-click events are marked handled.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace BriveVik.WindowlessComponents.Special.Mouse {
	public abstract class DragRectMode : ActivatedMouseMode, IDisposable, IStatusReporter {
		/// <summary>
		/// Selection in host pixels; until mouse up, its width and height may be negative.
		/// </summary>
		protected BriveVik.Drawing.Rectangle m_selection;
		private IStatusReportCallback m_src;

		public DragRectMode(WindowlessHostControl c) : base(c) {
			this.ModeHint = Resources.MsgRectMode;
		}

		/// <summary>
		/// Called once per completed drag, after DeactivateMode, with the rectangle already
		/// normalized by GetNormalized.
		/// </summary>
		protected abstract void Finish(BriveVik.Drawing.Rectangle rt);

		protected override Drawing.Drawing2D.IGraphicsPath GetCurrentAuxiliaries(Drawing.IDrawingFactory drawingFactory) {
			Drawing.Drawing2D.IGraphicsPath gp = drawingFactory.CreateGraphicsPath(Drawing.Drawing2D.FillMode.Alternate);
			gp.AddRectangle(this.m_selection);
			return gp;
		}

		protected override void OnMouseDown(MouseEventArgsF e) {
			BriveVik.Drawing.Point pt = e.Point.Ceiling();
			// Non-left buttons are swallowed and do not start a selection.
			if (e.Button != MouseButtons.Left) {
				e.Handled = true;
				return;
			}
			this.m_selection = new BriveVik.Drawing.Rectangle(pt, new Size(0, 0));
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
			// UpdateView runs before and after resizing, so it sees the outline with the old size
			// and with the new one.
			UpdateView();
			// The size is the pointer minus the anchor, so dragging up or left gives negative
			// values; anchor (50,40) and pointer (30,60) give width -20 and height 20.
			this.m_selection.Width = pt.X - this.m_selection.X;
			this.m_selection.Height = pt.Y - this.m_selection.Y;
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
			// A release without an active drag only refreshes the view.
			if (this.Active == false) {
				e.Handled = true;
				return;
			}
			this.DeactivateMode();
			this.m_selection = this.m_selection.GetNormalized();
			this.Finish(this.m_selection);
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

		public override void Dispose() {
		}

		private void SetMausStatus() {
			if (this.m_src == null) {
				return;
			}
			WindowlessContainer wc = this.Host.SelectionTarget;
			if (wc == null) {
				return;
			}
			// The pixel selection is mapped into the selection target's units before its size is
			// measured.
			BriveVik.Drawing.RectangleF r = new BriveVik.Drawing.RectangleF(this.m_selection);
			r = r.TransformRect(wc.InverseCompositeTransform);
			string sDist1 = null;
			string sDist2 = null;
			IGeographicFormatter geo = wc as IGeographicFormatter;
			IGeometricFormatter fmf = wc as IGeometricFormatter;

			// Geographic targets measure height (sDist1) and width (sDist2) as three-point paths
			// through the center. Other targets format the plain height and width, using their own
			// IGeometricFormatter or DefaultFormatter.
			if (geo != null) {
				BriveVik.Drawing.PointF center = r.GetCenter();
				sDist1 = geo.FormatDistance(new BriveVik.Drawing.PointF[] { new BriveVik.Drawing.PointF(center.X, r.Top), center, new BriveVik.Drawing.PointF(center.X, r.Bottom) });
				sDist2 = geo.FormatDistance(new BriveVik.Drawing.PointF[] { new BriveVik.Drawing.PointF(r.Left, center.Y), center, new BriveVik.Drawing.PointF(r.Right, center.Y) });
			}
			else if (fmf != null) {
				sDist1 = fmf.FormatDistance(r.Height);
				sDist2 = fmf.FormatDistance(r.Width);
			}
			else {
				sDist1 = DefaultFormatter.FormatDistance(r.Height);
				sDist2 = DefaultFormatter.FormatDistance(r.Width);
			}

			// The width goes under Resources.Breite and the height under Resources.Hoehe.
			this.m_src.SetStatus(this.ModeHint, string.Format("{0}: {1}, {2}: {3}", Resources.Breite, sDist2, Resources.Hoehe, sDist1));
		}

		public IStatusReportCallback StatusReportCallback {
			get => this.m_src;
			set => this.m_src = value;
		}
	}
}
