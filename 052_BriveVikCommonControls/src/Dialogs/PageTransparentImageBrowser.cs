using System;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Thumbnail page for the graphic files (bitmaps and metafiles) that serve as transparent images
	/// and textures.
	/// </summary>
	public class PageTransparentImageBrowser : PageThumbnailBrowser
	{
		public PageTransparentImageBrowser()
			: base()
		{
			Caption = "Grafik auswählen";
			Filter = "Grafikdateien (*.emf;*.wmf;*.png;*.bmp;*.jpg;*.gif)|*.emf;*.wmf;*.png;*.bmp;*.jpg;*.gif";
		}
	}
}
