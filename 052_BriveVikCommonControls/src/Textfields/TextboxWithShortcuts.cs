/*
 * A TextBox that selects all of its text on Ctrl+A and marks that key press as handled.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// TextBox, die unter Strg+A alles selektiert.
	/// </summary>
	public class TextboxWithShortcuts :TextBox
	{
		public TextboxWithShortcuts()
		{			
			InitializeComponent();
		}

		void InitializeComponent()
		{
			SuspendLayout();
			this.ShortcutsEnabled = true;
			this.KeyPress +=new KeyPressEventHandler(TextboxWithShortcuts_KeyPress);
			
			ResumeLayout(false);
		}

		void TextboxWithShortcuts_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Ctrl+A arrives as character code 1. Only Control alone qualifies, so Ctrl+Shift+A is
			// ignored.
			if( ModifierKeys == Keys.Control && e.KeyChar == 1)
			{
				((TextBox)sender).SelectAll();
				e.Handled = true;
			}
		}
	}
}
