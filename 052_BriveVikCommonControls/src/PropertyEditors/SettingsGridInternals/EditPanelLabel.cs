using System.Drawing;
using System.Windows.Forms;


namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Subcomponent of a EditPanel
	/// </summary>
	class EditPanelLabel : Textfields.LabelWithoutCopyAtDblClick
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EditPanelLabel()
		{
		}

		/// <summary>
		/// Umbruch?
		/// </summary>
		public bool AllowWordWrap
		{
			get;
			set;
		}

		/// <summary>
		/// Ownerdraw
		/// </summary>
		/// <param name="e">Argument</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (AllowWordWrap)
			{
				base.OnPaint(e);
				return;
			}
			// Without word wrap the text is drawn on one line with default flags, filling
			// BackColor behind it.
			TextFormatFlags flags = TextFormatFlags.Default;
            // TextRenderer
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.DisplayRectangle, this.ForeColor, this.BackColor, flags);
		}
	}
}
