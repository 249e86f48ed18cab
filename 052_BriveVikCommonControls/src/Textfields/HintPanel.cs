using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Help;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// Panel for a hint on a page: light background, a system icon and a text; optionally a link to
	/// a help topic.
	/// </summary>
	public class HintPanel : Panel
	{
		private LTHelpProvider m_helpProvider;
		private LinkLabel m_helpLink;

		public HintPanel()
		{
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			BorderStyle = BorderStyle.FixedSingle;
			Padding = new Padding(4);
		}

		/// <summary>
		/// Hint with the given text and icon, docked at the top of its parent.
		/// </summary>
		public HintPanel(string text, MessageBoxIcon icon)
			: this()
		{
			Text = text;
			Dock = DockStyle.Top;

			SystemIconBox iconBox = new SystemIconBox();
			iconBox.IconType = icon;
			iconBox.Dock = DockStyle.Left;
			iconBox.Width = 40;

			Label label = new Label();
			label.Text = text;
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleLeft;

			Controls.Add(label);
			Controls.Add(iconBox);

			using (System.Drawing.Graphics g = CreateGraphics())
			{
				int w = Math.Max(200, (Parent != null ? Parent.ClientSize.Width : 400) - 50);
				SizeF s = g.MeasureString(text ?? string.Empty, Font, w);
				Height = Math.Max(40, (int)Math.Ceiling(s.Height) + Padding.Vertical + 8);
			}
		}

		/// <summary>
		/// A hint placed by a page's designer shows its Text (the other constructor's label covers it).
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			TextRenderer.DrawText(e.Graphics, Text, Font, DisplayRectangle, ForeColor,
				TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		/// <summary>
		/// Adds a link to the help topic helpKeyword (in helpNamespace, or the application's help).
		/// </summary>
		public void SetHelpProvider(string helpKeyword, string helpNamespace)
		{
			if (m_helpProvider == null)
				m_helpProvider = new LTHelpProvider();
			if (helpNamespace != null)
				m_helpProvider.HelpNamespace = helpNamespace;
			m_helpProvider.SetHelpKeyword(this, helpKeyword);
			m_helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			m_helpProvider.SetShowHelp(this, !string.IsNullOrEmpty(helpKeyword));

			if (m_helpLink == null)
			{
				m_helpLink = new LinkLabel();
				m_helpLink.Text = "Hilfe";
				m_helpLink.AutoSize = true;
				m_helpLink.Dock = DockStyle.Right;
				m_helpLink.LinkClicked += (s, e) => OnHelpRequested(new HelpEventArgs(PointToScreen(Point.Empty)));
				Controls.Add(m_helpLink);
			}
			m_helpLink.Visible = !string.IsNullOrEmpty(helpKeyword);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_helpProvider != null)
			{
				m_helpProvider.Dispose();
				m_helpProvider = null;
			}
			base.Dispose(disposing);
		}
	}
}
