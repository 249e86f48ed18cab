/*
 * Pairs an old color with the new color that replaces it.
 */
using System;

namespace BriveVik.Drawing.Imaging
{
	[Serializable]
	public sealed class ColorMap
	{
		public Color NewColor { get; set; }

		public Color OldColor { get; set; }
	}
}
