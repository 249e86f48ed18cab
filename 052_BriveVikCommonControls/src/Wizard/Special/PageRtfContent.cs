using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard.Special
{
	/// <summary>
	/// Wizard page showing rich text below a tool strip to which callers add their commands.
	/// </summary>
	public class PageRtfContent : WizardPage
	{
		private readonly RichTextBox m_richTextBox;
		private readonly ToolStrip m_toolstrip;

		public PageRtfContent()
		{
			m_richTextBox = new RichTextBox();
			m_richTextBox.Dock = DockStyle.Fill;
			m_richTextBox.BorderStyle = BorderStyle.None;
			m_toolstrip = new ToolStrip();
			m_toolstrip.Dock = DockStyle.Top;
			m_toolstrip.GripStyle = ToolStripGripStyle.Hidden;
			Controls.Add(m_richTextBox);
			Controls.Add(m_toolstrip);
		}

		public RichTextBox RichTextBox
		{
			get { return m_richTextBox; }
		}

		public ToolStrip Toolstrip
		{
			get { return m_toolstrip; }
		}

		/// <summary>
		/// Shows RTF body text that has no document header: the header is put around it.
		/// </summary>
		public void SetIncompleteRtf(string rtfBody)
		{
			m_richTextBox.Rtf = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Segoe UI;}}\\f0\\fs18 " + rtfBody + "}";
		}
	}
}
