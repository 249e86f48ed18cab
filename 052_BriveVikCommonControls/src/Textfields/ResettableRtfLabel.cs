/*
 * RTF label with auto-sizing turned off that remembers the first non-empty text assigned, so Reset
 * restores it; SetOriginalText can overwrite it.
 */
using System.Drawing.Printing;
namespace BriveVik.Common.Controls.Textfields
{
	public class ResettableRtfLabel : RtfLabel
	{
		private string m_originalText;
		private bool m_nonEmptyTextWasSet;

		public ResettableRtfLabel()
		{
			AutoSize = false;
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				// Only the first non-empty assignment is saved; Reset and any later text leave the
				// saved value as it is.
				if (!string.IsNullOrEmpty(value) && !m_nonEmptyTextWasSet)
				{
					SetOriginalText(value);
					m_nonEmptyTextWasSet = true;
				}

				base.Text = value;
			}
		}

		public void SetOriginalText(string s)
		{
			m_originalText = s;
		}

		public void Reset()
		{
			Text = m_originalText;
		}
	}
}
