/*
 * Restores the RTF label's saved text, then fills its placeholders with the given arguments; empty
 * text is left unformatted.
 */
using System.Drawing.Printing;

namespace BriveVik.Common.Controls.Textfields
{
	public class FormattableRtfLabel : ResettableRtfLabel
	{
		public void SetParameters(params object[] parameter)
		{
			Reset();
			if (string.IsNullOrEmpty(Text))
				return;
			Text = string.Format(Text, parameter);
		}
	}
}
