using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
	using DataGridView = System.Windows.Forms.DataGridView;

	/// <summary>
	/// Context menu for a DataGridView with Cut, Copy and Paste for the cell under the mouse.
	/// Derived menus add items and react in <see cref="OnOpening(DataGridView, bool, DataGridView.HitTestInfo)"/>
	/// and <see cref="OnMenuItem"/>.
	/// </summary>
	public class DataGridViewContextMenu : ContextMenuStrip
	{
		private readonly ToolStripMenuItem m_cut;
		private readonly ToolStripMenuItem m_copy;
		private readonly ToolStripMenuItem m_paste;
		private DataGridView m_grid;
		private DataGridViewCell m_cell;
		private bool m_showCutPaste = true;

		public DataGridViewContextMenu()
		{
			m_cut = new ToolStripMenuItem("Ausschneiden", null, Item_Click, Keys.Control | Keys.X);
			m_copy = new ToolStripMenuItem("Kopieren", null, Item_Click, Keys.Control | Keys.C);
			m_paste = new ToolStripMenuItem("Einfügen", null, Item_Click, Keys.Control | Keys.V);
			Items.AddRange(new ToolStripItem[] { m_cut, m_copy, m_paste });
		}

		public DataGridViewContextMenu(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		/// <summary>When false only Copy is offered.</summary>
		[DefaultValue(true)]
		public bool ShowCutPaste
		{
			get { return m_showCutPaste; }
			set
			{
				m_showCutPaste = value;
				m_cut.Visible = value;
				m_paste.Visible = value;
			}
		}

		protected override void OnOpening(CancelEventArgs e)
		{
			base.OnOpening(e);
			m_grid = SourceControl as DataGridView;
			m_cell = null;
			if (m_grid == null)
				return;
			Point pt = m_grid.PointToClient(Control.MousePosition);
			DataGridView.HitTestInfo hti = m_grid.HitTest(pt.X, pt.Y);
			if (hti.RowIndex >= 0 && hti.ColumnIndex >= 0)
			{
				m_cell = m_grid[hti.ColumnIndex, hti.RowIndex];
				if (!m_cell.Selected)
				{
					m_grid.ClearSelection();
					m_grid.CurrentCell = m_cell;
				}
			}
			else
			{
				m_cell = m_grid.CurrentCell;
			}
			bool readOnly = m_cell == null || m_cell.ReadOnly || m_grid.ReadOnly;
			m_copy.Enabled = m_cell != null;
			m_cut.Enabled = !readOnly;
			m_paste.Enabled = !readOnly && Clipboard.ContainsText();
			OnOpening(m_grid, readOnly, hti);
		}

		/// <summary>
		/// Called when the menu opens over the grid; hti tells where the mouse is.
		/// </summary>
		protected virtual void OnOpening(DataGridView dataGridView, bool isReadOnlyCell, DataGridView.HitTestInfo hti)
		{
		}

		/// <summary>
		/// Called after a menu item was chosen for the cell the menu was opened on.
		/// </summary>
		protected virtual void OnMenuItem(DataGridView dataGridView, DataGridViewCell zelle, ToolStripItem tsi)
		{
		}

		private void Item_Click(object sender, EventArgs e)
		{
			if (m_grid == null || m_cell == null)
				return;
			if (sender == m_copy || sender == m_cut)
			{
				string text = Convert.ToString(m_cell.FormattedValue);
				if (!string.IsNullOrEmpty(text))
					Clipboard.SetText(text);
				else
					Clipboard.Clear();
				if (sender == m_cut && !m_cell.ReadOnly)
					SetCellText(string.Empty);
			}
			else if (sender == m_paste && Clipboard.ContainsText())
			{
				SetCellText(Clipboard.GetText());
			}
			OnMenuItem(m_grid, m_cell, (ToolStripItem)sender);
		}

		private void SetCellText(string text)
		{
			try
			{
				m_grid.CurrentCell = m_cell;
				if (!m_grid.BeginEdit(false))
					return;
				object value = m_cell.ParseFormattedValue(text, m_cell.InheritedStyle, null, null);
				m_cell.Value = value;
				m_grid.EndEdit();
			}
			catch (Exception)
			{
				// A text the cell cannot take leaves the cell unchanged.
				m_grid.CancelEdit();
			}
		}
	}
}
