using System;
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SHP.Internal
{
	internal static class LayoutHelper
	{
		/// <summary>
		/// Derives a stable hue from the file name, e.g. a hash remainder of -45 gives hue 45, at
		/// half lightness and full saturation.
		/// </summary>
		public static Color GetRandomColor(string filename)
		{
			try
			{
				int i = Path.GetFileName(filename).GetHashCode();
				i = Math.Abs(i % 360);
				return Color.FromHLS(i, 0.5f, 1);
			}
			catch
			{
				return Color.Black;
			}
		}
	}
}
