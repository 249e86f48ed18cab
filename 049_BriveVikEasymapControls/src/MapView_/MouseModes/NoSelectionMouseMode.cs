/*
 * Mouse mode that selects nothing and only turns drags into navigation. A left or middle press
 * records its start point. Once a drag moves past the drag size, a private MouseModeManager is set
 * up with a pan or zoom mode. That mode is given a replayed press at the start point plus the
 * current drag, and from then on it owns the gesture and the cursor. When the inner mode reports
 * it is finished, the manager is released and a new press can start the cycle again; key and other
 * mouse events are ignored.
 */
using System;
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Controls.MapView_.MouseModes
{
	internal class NoSelectionMouseMode : BriveVik.WindowlessComponents.Special.Mouse.BaseMouseMode
	{
		protected BriveVik.WindowlessComponents.Special.Mouse.IStatusReportCallback m_statusReportCallback;
		private BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager m_innerMgr;
		/// <summary>
		/// Set by an accepted press and cleared by a release or when an inner mode starts, so at
		/// most one inner mode begins per press.
		/// </summary>
		private bool m_bMonitoring;
		private BriveVik.Drawing.PointF m_ptStart = new BriveVik.Drawing.PointF(float.MaxValue, float.MaxValue);
		private System.Windows.Forms.Cursor m_currentCursor = System.Windows.Forms.Cursors.Default;

		public NoSelectionMouseMode(BriveVik.WindowlessComponents.WindowlessHostControl control, BriveVik.WindowlessComponents.Special.Mouse.IStatusReportCallback statusReportCallback)
			: base(control)
		{
			m_statusReportCallback = statusReportCallback;
		}

		public override System.Windows.Forms.Cursor Cursor
		{
			get
			{
				// While an inner mode runs, its cursor is shown instead of this mode's own.
				if (m_innerMgr?.EditMode!=null)
				{
					return m_innerMgr.EditMode.Cursor;
				}
				return m_currentCursor;
			}
		}

		protected override void OnKeyDown(BriveVik.WindowlessComponents.KeyEventArgsF e)
		{
		}

		protected override void OnKeyPress(BriveVik.WindowlessComponents.KeyPressEventArgsF e)
		{
		}

		protected override void OnKeyUp(BriveVik.WindowlessComponents.KeyEventArgsF e)
		{
		}

		protected override void OnMouseDoubleClick(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
		}

		protected override void OnMouseDown(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
			// Presses during an active inner mode are left to that mode.
			if (m_innerMgr != null)
			{
				return;
			}
			BriveVik.Drawing.Point pt = ((BriveVik.WindowlessComponents.PositionedWindowlessComponentEventArgs)e).Point.Ceiling();
			// Right presses and events already handled elsewhere never start monitoring.
			if ((e.Button == System.Windows.Forms.MouseButtons.Right) || ((BriveVik.WindowlessComponents.WindowlessComponentEventArgs)e).Handled)
			{
				return;
			}
			m_bMonitoring = true;
			m_ptStart = ((BriveVik.WindowlessComponents.PositionedWindowlessComponentEventArgs)e).Point;
		}

		private bool ActivateMode(Point current)
		{
			var diff = HighDPIExtensionMethods.DragSize;
			// The move must be strictly larger than the drag size on either axis: with a 4×4 size
			// and a start at (10,10), (14,12) stays below the threshold and (15,10) activates.
			return (Math.Abs(current.Y - m_ptStart.Y) > diff.Height) || (Math.Abs(current.X - m_ptStart.X) > diff.Width);
		}

		private void CreatePendingMouseDownMessage(BriveVik.WindowlessComponents.Special.Mouse.IMouseMode mm, System.Windows.Forms.MouseButtons mb)
		{
			// The inner mode was created after the real press, so it gets a synthesized press at
			// the rounded-up start point with a click count of one.
			Point pt = m_ptStart.Ceiling();
			var mea = new System.Windows.Forms.MouseEventArgs(mb, 1, pt.X, pt.Y, 0);
			BriveVik.WindowlessComponents.MouseEventArgsF pt_arg = new BriveVik.WindowlessComponents.MouseEventArgsF(mea, m_ptStart, false, false);
			mm.DispatchMessage(BriveVik.WindowlessComponents.MessageTypes.MouseDown, pt_arg);
		}

		private IMouseMode CreateInnerMode(MouseButtons btns)
		{
			// Shift takes precedence over the button, so Shift with any button gives a zoom mode
			// on its default button.
			if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
			{
				return new BriveVik.WindowlessComponents.Special.Mouse.ZoomMode(Host);
			}
			if (btns == System.Windows.Forms.MouseButtons.Middle)
			{
				var zm = new BriveVik.WindowlessComponents.Special.Mouse.ZoomMode(Host);
				zm.MouseButton = System.Windows.Forms.MouseButtons.Middle;
				return zm;
			}
			return new BriveVik.WindowlessComponents.Special.Mouse.PanMode(Host);
		}

		protected override void OnMouseDrag(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
			if (m_bMonitoring && (e.Button != System.Windows.Forms.MouseButtons.Right) && !((BriveVik.WindowlessComponents.WindowlessComponentEventArgs)e).Handled && null == m_innerMgr)
			{
				BriveVik.Drawing.Point pt = ((BriveVik.WindowlessComponents.PositionedWindowlessComponentEventArgs)e).Point.Ceiling();
				if (!ActivateMode(pt))
				{
					return;
				}

				// Cleared before setup so later drag events of the same press can't create a
				// second manager.
				m_bMonitoring = false;

				var pan_mode = CreateInnerMode(e.Button);
				if (pan_mode == null)
				{
					return;
				}
				m_innerMgr = new BriveVik.WindowlessComponents.Special.Mouse.MouseModeManager();
				m_innerMgr.SetControl(Host, true);
				m_innerMgr.Description = "NoSelectionMouseMode, innerer Modus";
				m_innerMgr.StatusReportCallback = m_statusReportCallback;
				m_innerMgr.EditMode = pan_mode;
				m_innerMgr.CurrentModeFinished += M_innerMgr_CurrentModeFinished;

				// The replayed press must reach the new mode before the triggering drag. That drag
				// is forwarded so the pan or zoom already follows the movement that crossed the
				// threshold.
				CreatePendingMouseDownMessage(m_innerMgr.EditMode, e.Button);
				m_innerMgr.EditMode.DispatchMessage(BriveVik.WindowlessComponents.MessageTypes.MouseDrag, e);
			}
		}

		private void M_innerMgr_CurrentModeFinished(object sender, EventArgs e)
		{
			// Unhooking, detaching and disposing before the field is cleared lets OnMouseDown
			// accept presses again; the host cursor then returns to this mode's cursor.
			m_innerMgr.CurrentModeFinished -= M_innerMgr_CurrentModeFinished;
			m_innerMgr.Control = null;
			m_innerMgr.Dispose();
			m_innerMgr = null;
			Host.Cursor = m_currentCursor;
		}

		protected override void OnMouseHover(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
		}

		protected override void OnMouseMove(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
		}

		protected override void OnMouseUp(BriveVik.WindowlessComponents.MouseEventArgsF e)
		{
			// A release before the threshold ends monitoring, so the press stays a plain click.
			m_bMonitoring = false;
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
		}
	}
}
