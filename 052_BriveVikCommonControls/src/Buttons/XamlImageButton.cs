using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Common.Controls.Buttons
{
	/// <summary>
	/// Button whose image is rendered from a XAML definition at <see cref="ImageSize"/>.
	/// </summary>
	[DesignerSerializer(typeof(XamlImageButtonCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class XamlImageButton : Button
	{
		private string m_xamlImageDefinition;
		private Size m_overwriteImageSize = Size.Empty;

		public XamlImageButton()
		{
		}

		/// <summary>
		/// XAML vector definition of the image; setting it replaces the button image.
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
				if (DesignMode && XamlImageDefChangedDesignMode != null)
					XamlImageDefChangedDesignMode(this, EventArgs.Empty);
				else
					UpdateImage();
			}
		}

		/// <summary>
		/// Fixed size for the image; empty lets the button height decide.
		/// </summary>
		public Size OverwriteImageSize
		{
			get { return m_overwriteImageSize; }
			set
			{
				m_overwriteImageSize = value;
				UpdateImage();
			}
		}

		private bool ShouldSerializeOverwriteImageSize()
		{
			return !m_overwriteImageSize.IsEmpty;
		}

		/// <summary>
		/// The size the image is rendered at.
		/// </summary>
		[Browsable(false)]
		public Size ImageSize
		{
			get
			{
				if (!m_overwriteImageSize.IsEmpty)
					return m_overwriteImageSize;
				int s = Math.Max(16, ClientSize.Height - Padding.Vertical - 8);
				s = Math.Min(s, 32);
				return new Size(s, s);
			}
		}

		/// <summary>
		/// Set by the designer serializer to re-render the image while designing.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EventHandler XamlImageDefChangedDesignMode { get; set; }

		/// <summary>
		/// Sets the image without touching the XAML definition.
		/// </summary>
		public void SetImageDirect(Image image)
		{
			base.Image = image;
		}

		private void UpdateImage()
		{
			if (string.IsNullOrEmpty(m_xamlImageDefinition))
				return;
			base.Image = XamlToolStripButtonCodeDomSerializer.LoadImageFromResourceDef(m_xamlImageDefinition, ImageSize, BackColor);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (m_overwriteImageSize.IsEmpty)
				UpdateImage();
		}
	}
}
