using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Buttons
{
	/// <summary>
	/// A question with one command link per answer; ShowDialog returns the DialogResult of the
	/// chosen link (Cancel when the dialog is closed otherwise).
	/// </summary>
	public class CommandLinkDialog : Form
	{
		private readonly FlowLayoutPanel m_panel;
		private readonly Label m_question;

		public CommandLinkDialog(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Padding = new Padding(12);

			m_panel = new FlowLayoutPanel();
			m_panel.FlowDirection = FlowDirection.TopDown;
			m_panel.WrapContents = false;
			m_panel.AutoSize = true;
			m_panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_panel.Dock = DockStyle.Fill;

			m_question = new Label();
			m_question.AutoSize = true;
			m_question.MaximumSize = new Size(420, 0);
			m_question.Margin = new Padding(0, 0, 0, 12);
			m_question.Visible = false;
			m_panel.Controls.Add(m_question);

			Controls.Add(m_panel);
		}

		/// <summary>The question shown above the options.</summary>
		public void AddQuestion(string question)
		{
			m_question.Text = question;
			m_question.Visible = !string.IsNullOrEmpty(question);
		}

		/// <summary>
		/// Adds an option; choosing it closes the dialog with result. The default option gets the
		/// focus and answers the Enter key.
		/// </summary>
		public CommandLink AddOption(string header, string description, Image image, DialogResult result, bool isDefault = false)
		{
			CommandLink link = new CommandLink();
			link.HeaderText = header;
			link.DescriptionText = description;
			link.Image = image;
			link.DialogResult = result;
			link.Width = 420;
			m_panel.Controls.Add(link);
			if (isDefault)
			{
				AcceptButton = link;
				ActiveControl = link;
			}
			return link;
		}
	}
}
