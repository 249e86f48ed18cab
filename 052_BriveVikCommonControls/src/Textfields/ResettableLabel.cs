/*
 * Label that remembers the first non-empty text it was given, so Reset can restore it after later
 * changes; SetOriginalText can replace the remembered text directly.
 */
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
namespace BriveVik.Common.Controls.Textfields
{
	public class ResettableLabel : Label
	{
		private string m_originalText;
		private bool m_nonEmptyTextWasSet;
		
		public override string Text {
			get { return base.Text; }
			set
			{
				// Null or empty values never save, and only the first non-empty one does, so later
				// assignments such as formatted results keep the saved text.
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
