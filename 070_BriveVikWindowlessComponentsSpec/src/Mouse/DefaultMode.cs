/*
 * Reports what lies under the mouse pointer in a status callback and scrolls or zooms the zoom
 * target from the keyboard. Mouse moves feed ReportMouseInfos, which is throttled by an interval
 * that grows when hit testing is slow. It hit-tests the selection target's children, maps the
 * pointer into the coordinates of the last selected container hit, and passes the hit list to
 * SetMausStatus. SetMausStatus turns that list into a caption label and a formatted position. Key
 * presses are sent to OnArrowKey, which calls zoom and shift methods on the host's zoom target.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Mouse;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Mouse {
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "cannot be disposed anyway")]
	public class DefaultMode : BaseMouseMode, IStatusReporter {
		/// <summary>
		/// Receiver of the status text; while it is null, SetMausStatus returns at once and nothing
		/// is reported.
		/// </summary>
		private IStatusReportCallback m_src;
		/// <summary>
		/// Tick of the last status update that passed the throttle; it starts at construction time,
		/// so moves within the first interval after that are ignored.
		/// </summary>
		private int _LastMouseTick = Environment.TickCount;
		/// <summary>
		/// Minimum milliseconds between two status updates; it only grows, to twice the measured
		/// hit-test time whenever a hit test takes longer than the current value.
		/// </summary>
		private int _LastMouseTickDuration = 100;

		public DefaultMode(WindowlessHostControl c) : base(c) {
		}

		protected override void OnMouseDown(MouseEventArgsF e) {
		}

		protected override void OnMouseDrag(MouseEventArgsF e) {
		}

		protected override void OnMouseHover(MouseEventArgsF e) {
		}

		/// <summary>
		/// Of all the mouse handlers in this mode, only move and leave touch the status.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgsF e) {
			this.ReportMouseInfos(e);
		}

		protected override void OnMouseLeave(GetAtEventArgs e) {
			this.m_src?.SetStatus(string.Empty, string.Empty);
		}

		private void ReportMouseInfos(MouseEventArgsF e) {
			// A missing event, a disposed host or no selection target clears both fields, so no
			// stale text stays visible.
			if (e == null || this.Host.IsDisposed || this.Host.SelectionTarget == null) {
				this.m_src?.SetStatus(string.Empty, string.Empty);
				return;
			}
			// Math.Abs makes the comparison ignore the sign of the tick difference; calls closer
			// together than the interval are dropped.
			if (Math.Abs(Environment.TickCount - this._LastMouseTick) < this._LastMouseTickDuration) {
				return;
			}
			this._LastMouseTick = Environment.TickCount;

			int startTicks = Environment.TickCount;
			// The pointer in the selection target's coordinates; it is the reported position
			// unless a selected container is found below the pointer.
			PointF transperentPoint = this.Host.SelectionTarget.InverseCompositeTransform.TransformPoint(e.Point);
			HitTestArgs htx = new HitTestArgs(HitTestAccuracy.BelowMousePointer, e);
			htx.Transform(this.Host.SelectionTarget, TransformMethod.FromPixel);
			List<WindowlessComponent> wcs = this.Host.SelectionTarget.GetChildsAt(htx);
			WindowlessComponent wcParent = this.Host.SelectionTarget;
			PointF fptTrans = transperentPoint;
			// The last selected component in the hit list becomes wcParent, and its formatter is
			// used later. Only containers remap the point, first through the target's
			// child-specific inverse transform, then through the container's own inverse
			// transform.
			for (int i = 0; i < wcs.Count; i++) {
				if (wcs[i].Selected) {
					wcParent = wcs[i];
					if (wcParent is WindowlessContainer) {
						WindowlessContainer wcc = wcParent as WindowlessContainer;
						fptTrans = this.Host.SelectionTarget.GetChildSpecificInverseTransform(wcc).TransformPoint(transperentPoint);
						fptTrans = wcc.InverseTransform.TransformPoint(fptTrans);
					}
				}
			}
			int endTicks = Environment.TickCount;
			// Example: with an interval of 100 ms, a hit test that takes 150 ms raises the
			// interval to 300 ms.
			if (Math.Abs(endTicks - startTicks) > this._LastMouseTickDuration) {
				Trace.TraceInformation(string.Format("ReportMouseInfos: HitTest took longer than {0} and interval is set to {1} ms", this._LastMouseTickDuration, (endTicks - startTicks) * 2));
				this._LastMouseTickDuration = Math.Abs(endTicks - startTicks) * 2;
			}
			// If no child was hit but the target itself was, the target is listed, so its caption
			// is shown.
			if (wcs.Count == 0 && this.Host.SelectionTarget.HitTest(htx)) {
				wcs.Add(this.Host.SelectionTarget);
			}
			this.SetMausStatus(wcs, wcParent, fptTrans);
		}

		protected override void OnMouseUp(MouseEventArgsF e) {
		}

		protected override void OnMouseDoubleClick(MouseEventArgsF e) {
		}

		protected override void OnPaint(PaintEventArgs e) {
		}

		protected override void OnKeyPress(KeyPressEventArgsF e) {
		}

		protected override void OnKeyDown(KeyEventArgsF e) {
			// A key already handled upstream is left alone.
			if (e.Handled) {
				return;
			}

			switch (e.KeyEventArgs.KeyCode) {
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.Add:
				case Keys.Subtract:
					this.OnArrowKey(e);
					break;
			}

			// NumPad5 falls in this range too; OnArrowKey has no case for it and marks it
			// unhandled.
			if (e.KeyEventArgs.KeyCode >= Keys.NumPad1 && e.KeyEventArgs.KeyCode <= Keys.NumPad9) {
				this.OnArrowKey(e);
			}
		}

		protected virtual void OnArrowKey(KeyEventArgsF e) {
			// Delayed drawing is switched off while the view changes; finally restores the old
			// value, even on the early return when there is no zoom target.
			bool oldDrawDelayed = this.Host.DrawDelayed;
			this.Host.DrawDelayed = false;
			try {
				WindowlessZoomableContainer z = this.Host.ZoomTarget;
				if (z == null) {
					return;
				}

				bool handled = true;
				switch (e.KeyEventArgs.KeyCode) {
					case Keys.Home:
						z.ResetView();
						break;

					case Keys.Add:
						z.ZoomIn();
						break;

					case Keys.Subtract:
						z.ZoomOut();
						break;

					// Page keys shift by 1 on the vertical axis; arrow keys shift by 0.3.
					case Keys.PageUp:
						z.ShiftPercent(0, -1);
						break;

					case Keys.PageDown:
						z.ShiftPercent(0, 1);
						break;

					case Keys.Left:
						z.ShiftPercent(-0.3f, 0);
						break;

					case Keys.Right:
						z.ShiftPercent(0.3f, 0);
						break;

					case Keys.Up:
						z.ShiftPercent(0, -0.3f);
						break;

					case Keys.Down:
						z.ShiftPercent(0, 0.3f);
						break;

					// The numpad keys follow the keypad layout; for example 7 shifts up-left
					// (-0.3, -0.3), matching Up's negative vertical value.
					case Keys.NumPad1:
						z.ShiftPercent(-0.3f, 0.3f);
						break;

					case Keys.NumPad2:
						z.ShiftPercent(0, 0.3f);
						break;

					case Keys.NumPad3:
						z.ShiftPercent(0.3f, 0.3f);
						break;

					case Keys.NumPad4:
						z.ShiftPercent(-0.3f, 0);
						break;

					case Keys.NumPad6:
						z.ShiftPercent(0.3f, 0);
						break;

					case Keys.NumPad7:
						z.ShiftPercent(-0.3f, -0.3f);
						break;

					case Keys.NumPad8:
						z.ShiftPercent(0, -0.3f);
						break;

					case Keys.NumPad9:
						z.ShiftPercent(0.3f, -0.3f);
						break;

					default:
						handled = false;
						break;
				}

				// Any key without a case, such as NumPad5, is reported as not handled, so other
				// handlers can still act on it.
				e.Handled = handled;
			}
			finally {
				this.Host.DrawDelayed = oldDrawDelayed;
			}
		}

		protected override void OnKeyUp(KeyEventArgsF e) {
		}

		public override Cursor Cursor => Cursors.Default;

		public override void Dispose() {
		}

		/// <summary>
		/// Setting this enables status reporting; null turns it off.
		/// </summary>
		public IStatusReportCallback StatusReportCallback {
			get => this.m_src;
			set => this.m_src = value;
		}

		/// <summary>
		/// Builds a comma-separated label from the captions of the hit components. Types marked
		/// with NoMouseOverStatusReport are skipped. At list index 3 "..." is appended and the loop
		/// stops, so index 3 is never skipped. Example: A, B (marked), C, D, E gives "A,C,...".
		/// </summary>
		private void SetMausStatus(List<WindowlessComponent> wcs, WindowlessComponent wcParent, PointF fptWc) {
			if (this.m_src == null) {
				return;
			}
			StringBuilder sbLabel = new StringBuilder();
			string sPosition;
			for (int i = 0; i < wcs.Count; i++) {
				WindowlessComponent wc = wcs[i];
				if (i != 3 && wc.GetType().IsDefined(typeof(NoMouseOverStatusReport), true)) {
					continue;
				}

				if (sbLabel.Length > 0) {
					_ = sbLabel.Append(',');
				}
				if (i == 3) {
					_ = sbLabel.Append("...");
					break;
				}
				_ = sbLabel.Append(wc.Caption);
			}
			// The position is formatted by wcParent when it implements IGeometricFormatter, and by
			// DefaultFormatter otherwise.
			if (wcParent is IGeometricFormatter) {
				sPosition = (wcParent as IGeometricFormatter).FormatPosition(fptWc);
			}
			else {
				sPosition = DefaultFormatter.FormatPosition(fptWc);
			}
			this.m_src.SetStatus(sbLabel.ToString(), sPosition);
		}
	}
}
