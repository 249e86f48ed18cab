using System.Collections.Generic;

namespace BriveVik.Common.Graphics.TransparentImage.UI
{
	public partial class TransparentImageDlg
	{
		/// <summary>
		/// Decides whether two transparent images count as the same choice; null compares by
		/// reference.
		/// </summary>
		public IEqualityComparer<TransparentImage> TransparentImageEqualityComparer { get; set; }

		/// <summary>
		/// Shows the description above the image box.
		/// </summary>
		public void SetLocalizedDescription(string value)
		{
			groupBox1.Text = value ?? string.Empty;
		}
	}
}
