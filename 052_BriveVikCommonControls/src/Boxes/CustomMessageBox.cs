/*
 * A dialog form that stands in for the standard message box. CreateMessageBox fills it with a
 * label sized to the text, a standard button set with German captions, an icon and optional help.
 * Buttons sit in a right-to-left flow panel, and AddButton, GetButton and ApplyDefaultButton treat
 * index 0 as the first button added, shown leftmost, while setting AcceptButton and CancelButton.
 * Each button carries a DialogResult, which closes the box when it is shown modally. The icon also
 * picks a system sound that plays when the box first appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Message box with free button texts, any control as content and an optional
	/// "don't show again" check box whose state the caller reads from <see cref="ShowAgainValue"/>.
	/// </summary>
	public class CustomMessageBox : Form
	{
		private const string TextDontShowAgain = "Diese Meldung nicht mehr anzeigen";
		private const string TextCancel = "Abbrechen";
		private const string TextAbort = "Abbrechen";
		private const string TextRetry = "Wiederholen";
		private const string TextIgnore = "Ignorieren";
		private const string TextYes = "Ja";
		private const string TextNo = "Nein";

		private readonly PictureBox m_Icon;
		private readonly Panel m_ContentPanel;
		private readonly FlowLayoutPanel m_ButtonPanel;
		private readonly CheckBox m_DontShowAgain;
		private Control m_Content;
		private MessageBoxIcon m_IconType = MessageBoxIcon.None;
		private MessageBoxDefaultButton m_DefaultButton = MessageBoxDefaultButton.Button1;
		private string m_HelpFilePath;
		private HelpNavigator m_HelpNavigator = HelpNavigator.Topic;
		private object m_HelpParam;
		private bool m_DisplayDontShowAgain;

		public CustomMessageBox()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoScaleMode = AutoScaleMode.Font;
			Padding = new Padding(10);
			ClientSize = new Size(420, 160);

			m_Icon = new PictureBox { Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.CenterImage, Dock = DockStyle.Left, Visible = false };
			m_ContentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8, 0, 0, 0) };
			m_DontShowAgain = new CheckBox { Text = TextDontShowAgain, AutoSize = true, Dock = DockStyle.Bottom, Visible = false };
			m_ButtonPanel = new FlowLayoutPanel
			{
				Dock = DockStyle.Bottom,
				FlowDirection = FlowDirection.RightToLeft,
				AutoSize = true,
				AutoSizeMode = AutoSizeMode.GrowAndShrink,
				WrapContents = false,
			};

			// Docked controls are laid out in reverse order of adding. The button panel takes the
			// bottom edge first, the check box sits above it, the icon takes the left edge, and
			// the content panel fills what is left.
			Controls.Add(m_ContentPanel);
			Controls.Add(m_Icon);
			Controls.Add(m_DontShowAgain);
			Controls.Add(m_ButtonPanel);

			// A box made with the parameterless constructor already has one OK button, which is
			// also its default and cancel button.
			SetButtons(MessageBoxButtons.OK);
		}

		/// <summary>
		/// Creates an OK box with the text and caption.
		/// </summary>
		public static CustomMessageBox CreateMessageBox(string text, string caption)
		{
			// Uses only an OK button, no icon, the first button as default, and no help file.
			return CreateMessageBox(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, null, HelpNavigator.Topic, null);
		}

		/// <summary>
		/// Creates a box like <see cref="MessageBox.Show(string, string, MessageBoxButtons, MessageBoxIcon, MessageBoxDefaultButton, MessageBoxOptions, string, HelpNavigator, object)"/>;
		/// with a help file path a Help button is added.
		/// </summary>
		public static CustomMessageBox CreateMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, string helpFilePath, HelpNavigator navigator, object param)
		{
			CustomMessageBox box = new CustomMessageBox();
			box.Text = caption ?? string.Empty;
			Label label = new Label { Text = text ?? string.Empty, AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
			box.SetContent(label);
			// The box grows with the text: lines wrap at about 400 pixels.
			Size textSize = TextRenderer.MeasureText(label.Text, label.Font, new Size(400, 0), TextFormatFlags.WordBreak);
			// Adds room for the icon, padding and buttons, with a minimum of 300 by 120. A text
			// measured at 250 by 40 gives 330 by 130, and one of 100 by 15 gives 300 by 120.
			box.ClientSize = new Size(Math.Max(300, textSize.Width + 80), Math.Max(120, textSize.Height + 90));
			// The buttons are set before DefaultButton, so ApplyDefaultButton can find the
			// requested button among them.
			box.SetButtons(buttons);
			box.IconType = icon;
			box.DefaultButton = defaultButton;
			box.m_HelpFilePath = helpFilePath;
			box.m_HelpNavigator = navigator;
			box.m_HelpParam = param;
			if (!string.IsNullOrEmpty(helpFilePath))
			{
				// Shows the caption bar's help button; its click is handled in
				// OnHelpButtonClicked.
				box.HelpButton = true;
			}
			return box;
		}

		/// <summary>
		/// Shows the check box "don't show again".
		/// </summary>
		public bool DisplayDontShowAgain
		{
			get { return m_DisplayDontShowAgain; }
			set
			{
				m_DisplayDontShowAgain = value;
				m_DontShowAgain.Visible = value;
			}
		}

		/// <summary>
		/// False when the user ticked "don't show again", else true.
		/// </summary>
		public bool ShowAgainValue
		{
			// The value is inverted: a ticked check box means the message should not be shown
			// again.
			get { return !m_DontShowAgain.Checked; }
			set { m_DontShowAgain.Checked = !value; }
		}

		public MessageBoxDefaultButton DefaultButton
		{
			get { return m_DefaultButton; }
			set
			{
				m_DefaultButton = value;
				// Applied at once to the current buttons. SetButtons and SetCustomButtons apply it
				// again after they replace the buttons.
				ApplyDefaultButton();
			}
		}

		public MessageBoxIcon IconType
		{
			get { return m_IconType; }
			set
			{
				m_IconType = value;
				Icon icon = GetSystemIcon(value);
				m_Icon.Image = icon != null ? icon.ToBitmap() : null;
				// Only the four icon kinds mapped in GetSystemIcon show an image. None hides the
				// picture box, so the content spans the full width.
				m_Icon.Visible = icon != null;
			}
		}

		/// <summary>
		/// Puts <paramref name="content"/> in place of the message text.
		/// </summary>
		public void SetContent(Control content)
		{
			// The previous content is taken out of the panel but is not disposed here.
			if (m_Content != null)
			{
				m_ContentPanel.Controls.Remove(m_Content);
			}
			m_Content = content;
			if (content != null)
			{
				content.Dock = DockStyle.Fill;
				m_ContentPanel.Controls.Add(content);
			}
		}

		/// <summary>
		/// Replaces the buttons by three with free texts; each closes the box with its result.
		/// </summary>
		public void SetCustomButtons(DialogResult result1, string text1, DialogResult result2, string text2, DialogResult result3, string text3)
		{
			ClearButtons();
			AddButton(text1, result1);
			AddButton(text2, result2);
			AddButton(text3, result3);
			ApplyDefaultButton();
		}

		private void SetButtons(MessageBoxButtons buttons)
		{
			ClearButtons();
			switch (buttons)
			{
				case MessageBoxButtons.OKCancel:
					AddButton("OK", DialogResult.OK);
					AddButton(TextCancel, DialogResult.Cancel);
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					AddButton(TextAbort, DialogResult.Abort);
					AddButton(TextRetry, DialogResult.Retry);
					AddButton(TextIgnore, DialogResult.Ignore);
					break;
				case MessageBoxButtons.YesNoCancel:
					AddButton(TextYes, DialogResult.Yes);
					AddButton(TextNo, DialogResult.No);
					AddButton(TextCancel, DialogResult.Cancel);
					break;
				case MessageBoxButtons.YesNo:
					AddButton(TextYes, DialogResult.Yes);
					AddButton(TextNo, DialogResult.No);
					break;
				case MessageBoxButtons.RetryCancel:
					AddButton(TextRetry, DialogResult.Retry);
					AddButton(TextCancel, DialogResult.Cancel);
					break;
				default:
					AddButton("OK", DialogResult.OK);
					break;
			}
			ApplyDefaultButton();
		}

		private void ClearButtons()
		{
			foreach (Control c in m_ButtonPanel.Controls)
			{
				c.Dispose();
			}
			// Accept and cancel buttons are cleared as well, because they referred to buttons that
			// are now gone.
			m_ButtonPanel.Controls.Clear();
			AcceptButton = null;
			CancelButton = null;
		}

		private void AddButton(string text, DialogResult result)
		{
			Button btn = new Button { Text = text ?? string.Empty, DialogResult = result, AutoSize = true, MinimumSize = new Size(75, 23) };
			// The panel flows right to left: the first button stands leftmost, so each new one goes in front.
			m_ButtonPanel.Controls.Add(btn);
			m_ButtonPanel.Controls.SetChildIndex(btn, 0);
			// The first button added always becomes the cancel button, and each later Cancel or No
			// button takes over. So Escape gives Cancel for YesNoCancel, No for YesNo, and OK for
			// a lone OK.
			if (result == DialogResult.Cancel || result == DialogResult.No || m_ButtonPanel.Controls.Count == 1)
			{
				CancelButton = btn;
			}
		}

		/// <summary>
		/// Buttons in the order they were added (left to right).
		/// </summary>
		private Button GetButton(int index)
		{
			int count = m_ButtonPanel.Controls.Count;
			if (index < 0 || index >= count)
			{
				return null;
			}
			// Each new button is inserted at child index 0, so the first one added ends up at the
			// highest index. With three buttons, index 0 maps to child 2.
			return m_ButtonPanel.Controls[count - 1 - index] as Button;
		}

		private void ApplyDefaultButton()
		{
			int index = 0;
			switch (m_DefaultButton)
			{
				case MessageBoxDefaultButton.Button2: index = 1; break;
				case MessageBoxDefaultButton.Button3: index = 2; break;
			}
			// A default beyond the button count, such as Button3 with only two buttons, falls back
			// to the first button. With no buttons at all, AcceptButton becomes null.
			Button btn = GetButton(index) ?? GetButton(0);
			AcceptButton = btn;
			if (btn != null)
			{
				// Giving the default button focus makes it the one marked as focused when the box
				// opens.
				ActiveControl = btn;
			}
		}

		protected override void OnHelpButtonClicked(System.ComponentModel.CancelEventArgs e)
		{
			base.OnHelpButtonClicked(e);
			if (!string.IsNullOrEmpty(m_HelpFilePath))
			{
				System.Windows.Forms.Help.ShowHelp(this, m_HelpFilePath, m_HelpNavigator, m_HelpParam);
				// Setting Cancel keeps the form from entering its own help mode once the help file
				// has been opened.
				e.Cancel = true;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The sound follows the icon. Error and Stop share Hand's value, Warning shares
			// Exclamation's and Information shares Asterisk's, so those play the same sounds.
			switch (m_IconType)
			{
				case MessageBoxIcon.Hand:
					System.Media.SystemSounds.Hand.Play();
					break;
				case MessageBoxIcon.Exclamation:
					System.Media.SystemSounds.Exclamation.Play();
					break;
				case MessageBoxIcon.Asterisk:
					System.Media.SystemSounds.Asterisk.Play();
					break;
				case MessageBoxIcon.Question:
					System.Media.SystemSounds.Question.Play();
					break;
			}
		}

		private static Icon GetSystemIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Hand: return SystemIcons.Error;
				case MessageBoxIcon.Question: return SystemIcons.Question;
				case MessageBoxIcon.Exclamation: return SystemIcons.Warning;
				case MessageBoxIcon.Asterisk: return SystemIcons.Information;
				default: return null;
			}
		}
	}
}
