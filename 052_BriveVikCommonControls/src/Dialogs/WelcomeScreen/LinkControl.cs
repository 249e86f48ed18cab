/*
 * Combines a small picture on the left with a link label filling the rest and presents them as one
 * link. A click on either child raises the single LinkClicked event, and tooltip and colour
 * settings are passed on to the children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
	public partial class LinkControl : UserControl
	{
		public LinkControl()
		{
			InitializeComponent();
		}

	    [System.ComponentModel.Browsable(true)]
	    [System.ComponentModel.Category("Appearance")]
		public Image Image
		{
			get { return linkImage.Image; }
			// A non-null image resizes the image column and the control height to fit it, never
			// below 16 pixels. For example, a 24-wide, 32-high image gives height 32 and column
			// width 24. Setting null leaves the sizes as they are.
			set
           {
              linkImage.Image = value;
              if (value != null)
              {
                  Height = Math.Max(16, value.Height);
                  linkImage.Width = Math.Max(16, value.Width);
              }
           }
		}

	    [System.ComponentModel.Browsable(true)]
	    [System.ComponentModel.Category("Appearance")]
		public override string Text
		{
			get { return linkText.Text; }
			set { linkText.Text = value; }
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Action")]
		public event EventHandler LinkClicked;

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Action")]
		public string ToolTip
		{
			get { return m_ToolTip; }
			set
			{
				m_ToolTip = value;
				toolTip1.SetToolTip(linkText, m_ToolTip);
				toolTip1.SetToolTip(linkImage, m_ToolTip);
			}
		}

		private string m_ToolTip;

		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			// The colour goes to the text and to the normal and visited link colours, so the link
			// looks like plain text in those states.
			set
			{
				base.ForeColor = value;
				linkText.ForeColor = value;
				linkText.LinkColor = value;
				linkText.VisitedLinkColor = value;
			}
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (LinkClicked != null)
				LinkClicked(this, EventArgs.Empty);
		}

		private void linkImage_Click(object sender, EventArgs e)
		{
			if (LinkClicked != null)
				LinkClicked(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			// Subscribers are cleared before the child components are disposed.
			LinkClicked = null;

			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

	}
}
