using System;

namespace System.Windows.Forms
{
	public static class ToolStripItemExtensions
	{
		/// <summary>
		/// Die Größe, in der das Bild des Items gezeichnet wird: die ImageScalingSize des Owners,
		/// 16x16 ohne Owner.
		/// </summary>
		public static System.Drawing.Size GetImageScalingSize(this ToolStripItem itm)
		{
			return itm.Owner != null ? itm.Owner.ImageScalingSize : new System.Drawing.Size(16, 16);
		}
	}
}
