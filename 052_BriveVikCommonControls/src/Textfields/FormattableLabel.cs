/*
 * Fills placeholders in the label's saved text, so repeated calls each start again from the same
 * format string.
 */
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
namespace BriveVik.Common.Controls.Textfields
{
	public class FormattableLabel : ResettableLabel
	{
		public void SetParameters(params object[] parameter)
		{
			// Restoring first matters: "{0} files" with 3 gives "3 files", and a later call with 5
			// gives "5 files" rather than reusing "3 files".
			Reset();
			if (string.IsNullOrEmpty(Text))
				return;
			Text = string.Format(Text, parameter);
		}
	}
}
