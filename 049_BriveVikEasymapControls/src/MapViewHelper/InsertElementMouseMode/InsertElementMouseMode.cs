/*
 * Runs the mouse handling for one element insertion on a map container. Press, drag and move
 * events are swallowed, and the move position is kept so the cursor can be chosen. A mouse release
 * is passed to the manager's OnClick, and its result becomes the event's Handled flag. The Cursor
 * getter asks the manager whether a click at the last move position is allowed and returns a
 * positive or a negative cursor. Both cursors are built lazily from the manager's cursor image and
 * released in Dispose, while ForceFinish raises Finished for the manager.
 */
using System.Windows.Forms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;

namespace BriveVik.Easymap.Controls.MapViewHelper.InsertElementMouseMode {
	internal class InsertElementMouseMode : BaseMouseMode {
		private InsertElementMouseModeManager m_mgr;
		/// <summary>
		/// Last pointer position seen in OnMouseMove; it stays at the default point until the first
		/// move, and the Cursor getter tests it.
		/// </summary>
		private Drawing.PointF m_ptCurrent;
		public InsertElementMouseMode(InsertElementMouseModeManager mgr)
			: base (mgr.CurrentMapView.MapContainer) {
			m_mgr = mgr;
		}
		internal void ForceFinish() {
			FireFinished();
		}
		protected override void OnMouseDown(MouseEventArgsF e) {
			e.Handled = true;
		}
		protected override void OnMouseDrag(MouseEventArgsF e) {
			e.Handled = true;
		}
		protected override void OnMouseMove(MouseEventArgsF e) {
			m_ptCurrent = e.Point;
			e.Handled = true;
		}
		protected override void OnMouseUp(MouseEventArgsF e) {
			// The event stays unhandled when the manager has no click handler or the handler
			// returns false.
			e.Handled = m_mgr.OnClick(e.Point);
		}
		protected override void OnMouseDoubleClick(MouseEventArgsF e) {
		}
		protected override void OnMouseHover(MouseEventArgsF e) {
		}
		protected override void OnPaint(PaintEventArgs e) {
		}
		protected override void OnKeyPress(KeyPressEventArgsF e) {
		}
		protected override void OnKeyUp(KeyEventArgsF e) {
		}
		protected override void OnKeyDown(KeyEventArgsF e) {
		}

		private Cursor m_curPositive;
		private Cursor m_curNegative;
		private Cursor CursorPositive {
			get {
				if (m_curPositive == null) {
					if (m_mgr.CursorImage == null) {
						m_curPositive = Cursors.Arrow;
					} else {
						// Only the positive cursor carries the manager's text; the negative one is
						// built with null text.
						m_curPositive = Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(m_mgr.CursorImage, Cursors.Arrow, m_mgr.CursorText);
					}
				}
				return m_curPositive;
			}
		}
		private Cursor CursorNegative {
			get {
				if (m_curNegative == null) {
					if (m_mgr.CursorImage == null) {
						m_curNegative = Cursors.No;
					} else {
						m_curNegative = Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(m_mgr.CursorImage, Cursors.No, null);
					}
				}
				return m_curNegative;
			}
		}
		public override Cursor Cursor {
			get {
				if (m_mgr.IsClickAllowed(m_ptCurrent)) return CursorPositive;
				return CursorNegative;
			}
		}

		public override void Dispose() {
			// DisposeCursor is tried first, and the cursor is disposed directly only when that
			// returns false; nulling the fields makes a later getter call build a fresh cursor.
			if (m_curNegative != null && !Common.Graphics.Cursors.BitmapCursor.DisposeCursor(m_curNegative)) m_curNegative.Dispose();
			m_curNegative = null;
			if (m_curPositive != null && !Common.Graphics.Cursors.BitmapCursor.DisposeCursor(m_curPositive)) m_curPositive.Dispose();
			m_curPositive = null;
		}
	}
}
