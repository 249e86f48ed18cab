/*
 * Shows a 3 by 3 grid of anchor choices, paints the current Value highlighted and the cell under
 * the mouse lightly, and reports clicks. s_cells maps each grid index to its anchor.
 * GetCellBounds, HitTest and IndexOf convert between index, pixel rectangle and value, and the
 * painting and mouse code share m_value and m_hotIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AnchorStyles = BriveVik.Drawing.AnchorStyles;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Drop-down with nine fields (3 x 3) for the anchor of an element: corners, edges and centre.
	/// A click sets <see cref="Value"/> and raises <see cref="StyleSelected"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class AnchorStylesPicker : UserControl
	{
		private const int CellSize = 24;

		/// <summary>
		/// Stored row by row, so index = row * 3 + column; the centre cell, index 4, is None.
		/// </summary>
		private static readonly AnchorStyles[] s_cells =
		{
			AnchorStyles.Top | AnchorStyles.Left, AnchorStyles.Top, AnchorStyles.Top | AnchorStyles.Right,
			AnchorStyles.Left, AnchorStyles.None, AnchorStyles.Right,
			AnchorStyles.Bottom | AnchorStyles.Left, AnchorStyles.Bottom, AnchorStyles.Bottom | AnchorStyles.Right,
		};

		private AnchorStyles m_value;
		private int m_hotIndex = -1;

		public AnchorStylesPicker()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			BackColor = SystemColors.Window;
			// 3 * 24 + 9 = 81 pixels square by default.
			Size = new Size(3 * CellSize + 9, 3 * CellSize + 9);
		}

		public event EventHandler StyleSelected;

		public AnchorStyles Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				Invalidate();
			}
		}

		private Rectangle GetCellBounds(int index)
		{
			// Leaves a 2 pixel border on each side; e.g. 81 pixels give cells of (81 - 4) / 3 =
			// 25, and index 5 (row 1, column 2) starts at (52, 27).
			int w = (ClientSize.Width - 4) / 3;
			int h = (ClientSize.Height - 4) / 3;
			return new Rectangle(2 + (index % 3) * w, 2 + (index / 3) * h, w, h);
		}

		private int HitTest(Point pt)
		{
			for (int i = 0; i < s_cells.Length; i++)
			{
				if (GetCellBounds(i).Contains(pt))
					return i;
			}
			// Returns -1 for the border and for the pixels left over by the integer division.
			return -1;
		}

		private int IndexOf(AnchorStyles value)
		{
			// Bits other than the four edges are ignored; combinations not in the table, such as
			// Top | Bottom, give -1, so no cell is highlighted.
			var relevant = value & (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			return Array.IndexOf(s_cells, relevant);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int selected = IndexOf(m_value);
			for (int i = 0; i < s_cells.Length; i++)
			{
				var r = GetCellBounds(i);
				// Shrinks each cell by 2 pixels so neighbouring cells are separated by a gap.
				r.Inflate(-2, -2);
				// The selected colour wins over the hover colour.
				Color back = i == selected ? SystemColors.Highlight : (i == m_hotIndex ? SystemColors.ControlLight : SystemColors.Window);
				using (var brush = new SolidBrush(back))
					e.Graphics.FillRectangle(brush, r);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
				var dot = new Rectangle(r.Left + r.Width / 2 - 2, r.Top + r.Height / 2 - 2, 5, 5);
				e.Graphics.FillEllipse(i == selected ? SystemBrushes.HighlightText : SystemBrushes.ControlText, dot);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int hot = HitTest(e.Location);
			// Repaints only when the hovered cell changes.
			if (hot != m_hotIndex)
			{
				m_hotIndex = hot;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			m_hotIndex = -1;
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = HitTest(e.Location);
			if (index < 0)
				return;
			// StyleSelected is raised even when the clicked cell already held the value.
			Value = s_cells[index];
			if (StyleSelected != null)
				StyleSelected(this, EventArgs.Empty);
		}
	}
}
