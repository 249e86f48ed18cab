using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips.XamlImageItems
{
	/// <summary>
	/// ToolStripSplitButton whose image is rendered from a XAML definition at the image scaling size of its
	/// tool strip.
	/// </summary>
	public class XamlToolStripSplitButton : ToolStripSplitButton
	{
		private string m_xamlImageDefinition;

		public XamlToolStripSplitButton()
		{
		}

		/// <summary>
		/// XAML vector definition of the image; setting it replaces <see cref="ToolStripItem.Image"/>.
		/// </summary>
		[Localizable(false)]
		[DefaultValue(null)]
		public string XamlImageDefinition
		{
			get { return m_xamlImageDefinition; }
			set
			{
				if (m_xamlImageDefinition == value)
					return;
				m_xamlImageDefinition = value;
				UpdateImage();
			}
		}

		/// <summary>
		/// The size the image is rendered at: the owner's ImageScalingSize, 16x16 without owner.
		/// </summary>
		public Size GetImageScalingSize()
		{
			return Owner != null ? Owner.ImageScalingSize : new Size(16, 16);
		}

		private void UpdateImage()
		{
			if (string.IsNullOrEmpty(m_xamlImageDefinition))
				return;
			Image = XamlToolStripButtonCodeDomSerializer.LoadImageFromResourceDef(m_xamlImageDefinition, GetImageScalingSize(), BackColor);
		}

		protected override void OnOwnerChanged(EventArgs e)
		{
			base.OnOwnerChanged(e);
			UpdateImage();
		}
	}
}
