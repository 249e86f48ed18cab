using System;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Controls.GridControl
{
	/// <summary>
	/// In diesem Wizard-Schritt wird der Spaltenname geändert
	/// </summary>
	public partial class pageRenameColumn : WizardPage
	{
		public pageRenameColumn()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Erfasst den Spaltennamen
		/// </summary>
		public string ColumnName
		{
			get { return txtColumnName.Text; }
			set { txtColumnName.Text = value; }
		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			// Finish is allowed only for a non-empty name, though whitespace alone still counts.
			CanFinish = !string.IsNullOrEmpty(txtColumnName.Text);
		}

		private void pageRenameColumn_PageActivating(object sender, EventArgs e)
		{
			// Selecting all lets typing replace the preset name at once.
			txtColumnName.Focus();
			txtColumnName.SelectAll();
		}
	}
}
