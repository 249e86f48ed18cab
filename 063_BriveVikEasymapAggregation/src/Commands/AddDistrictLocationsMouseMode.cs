/*
 * A map-container mouse mode that lets the user pick points by clicking. Mouse down, drag and move
 * are swallowed so the container does not act on them. Each move records the pointer position,
 * which the cursor getter uses to ask the manager whether a map lies under the pointer. Mouse-up
 * passes the point to the manager, whose answer decides whether the event counts as handled. The
 * cursors are built lazily from the manager's image and text, and are released in Dispose.
 */
using PointF = BriveVik.Drawing.PointF;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Graphics.Cursors;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.Maps.Layout;

namespace BriveVik.Easymap.Aggregation.Commands
{
	internal class AddDistrictLocationsMouseMode : BaseMouseMode
	{
		AddDistrictLocationsMouseModeManager m_mgr;
		/// <summary>
		/// Last pointer position seen by OnMouseMove; the Cursor getter reads it to pick between
		/// the two cursors.
		/// </summary>
		PointF m_ptCurrent;

		Cursor m_curPositive;
		Cursor m_curNegative;

		public AddDistrictLocationsMouseMode(AddDistrictLocationsMouseModeManager mgr) : base(mgr.CurrentMapView.MapContainer)
		{
			m_mgr = mgr;
		}

		/// <summary>
		/// Lets the manager end the mode itself by raising the base class's finished notification.
		/// </summary>
		internal void ForceFinish()
		{
			FireFinished();
		}

		protected override void OnMouseDown(MouseEventArgsF e)
		{
			e.Handled = true;
		}

		protected override void OnMouseDrag(MouseEventArgsF e)
		{
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgsF e)
		{
			// Stored for the Cursor getter, which reads it when the pointer stops over or leaves a
			// map.
			m_ptCurrent = e.Point;
			e.Handled = true;
		}

		protected override void OnMouseUp(MouseEventArgsF e)
		{
			// The manager handles the click; if it returns false, the event is left unhandled and
			// the container may process it further.
			e.Handled = m_mgr.OnClick(e.Point);
		}

		protected override void OnMouseDoubleClick(MouseEventArgsF e)
		{
		}

		protected override void OnMouseHover(MouseEventArgsF e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		protected override void OnKeyPress(KeyPressEventArgsF e)
		{
		}

		protected override void OnKeyUp(KeyEventArgsF e)
		{
		}

		protected override void OnKeyDown(KeyEventArgsF e)
		{
		}


		Cursor CursorPositive
		{
			get
			{
				if (m_curPositive == null)
				{
					// Without an image, the stock arrow is used; otherwise the image is combined
					// with the arrow and the manager's text. The result is cached until Dispose.
					if (m_mgr.CursorImage == null)
						m_curPositive = Cursors.Arrow;
					else
						m_curPositive = BitmapCursor.CreateIconCursor(m_mgr.CursorImage, Cursors.Arrow, m_mgr.CursorText);
				}

				return m_curPositive;
			}
		}

		Cursor CursorNegative
		{
			get
			{
				if (m_curNegative == null)
				{
					// Same as the positive cursor, but built on the stock "No" cursor and without
					// text.
					if (m_mgr.CursorImage == null)
						m_curNegative = Cursors.No;
					else
						m_curNegative = BitmapCursor.CreateIconCursor(m_mgr.CursorImage, Cursors.No, null);
				}

				return m_curNegative;
			}
		}


		public override Cursor Cursor
		{
			get
			{
				// Positive when the manager finds a map under the last pointer position, negative
				// otherwise.
				if (m_mgr.GetMapFromPoint(m_ptCurrent) != null)
					return CursorPositive;

				return CursorNegative;
			}
		}

		public override void Dispose()
		{
			// A cursor that BitmapCursor.DisposeCursor does not release (for example the stock
			// cursors) is disposed directly. The field is then cleared so the getter would build a
			// new one.
			if (m_curNegative != null && !BitmapCursor.DisposeCursor(m_curNegative))
				m_curNegative.Dispose();
			m_curNegative = null;
			
			if (m_curPositive != null && !BitmapCursor.DisposeCursor(m_curPositive))
				m_curPositive.Dispose();
			m_curPositive = null;
		}
	}
}
