using System;
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Common.Controls.HighDPI
{
	/// <summary>
	/// ErrorProvider whose icon can be given as XAML definition; it is rendered at the system's
	/// small icon size, so it stays sharp at high DPI.
	/// </summary>
	public class ErrorProvider : System.Windows.Forms.ErrorProvider
	{
		private string m_xamlImageDefinition;

		public ErrorProvider()
		{
		}

		public ErrorProvider(IContainer container)
			: base(container)
		{
		}

		[Localizable(false)]
		[DefaultValue(null)]
		public string XamlImageDefinition
		{
			get { return m_xamlImageDefinition; }
			set
			{
				m_xamlImageDefinition = value;
				if (string.IsNullOrEmpty(value))
					return;
				Size size = System.Windows.Forms.SystemInformation.SmallIconSize;
				// The bitmap is the XAML image cache's, shared with the other items of this image: it stays undisposed.
				Bitmap bmp = XamlToolStripButtonCodeDomSerializer.LoadImageFromResourceDef(value, size) as Bitmap;
				if (bmp != null)
					Icon = Icon.FromHandle(bmp.GetHicon());
			}
		}
	}
}
