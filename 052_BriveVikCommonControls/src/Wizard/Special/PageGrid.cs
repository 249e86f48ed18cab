using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard.Special
{
	/// <summary>
	/// Wizard page showing a read-only grid that fills the page; callers set its data source.
	/// </summary>
	public class PageGrid : WizardPage
	{
		private readonly System.Windows.Forms.DataGridView m_grid;

		public PageGrid()
		{
			m_grid = new System.Windows.Forms.DataGridView();
			m_grid.Dock = DockStyle.Fill;
			m_grid.ReadOnly = true;
			m_grid.AllowUserToAddRows = false;
			m_grid.AllowUserToDeleteRows = false;
			m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
			m_grid.BorderStyle = BorderStyle.None;
			m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			Controls.Add(m_grid);
		}

		/// <summary>The grid of the page.</summary>
		public System.Windows.Forms.DataGridView Grid
		{
			get { return m_grid; }
		}
	}
}
