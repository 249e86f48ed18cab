/*
 * Derives a fixed hue from a file name, so the same name always gets the same colour.
 */
using System;
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.SHP.Internal
{
	internal static class LayoutHelper
	{
		private static int StableHash(string s)
		{
			unchecked
			{
				int h = 17;
				foreach (char c in s)
					h = h * 31 + c;
				return h;
			}
		}

		public static Color GetRandomColor(string filename)
		{
			try
			{
				int i = StableHash(Path.GetFileName(filename));
				// E.g. "a" hashes to 624, giving hue 264; % keeps the sign, and Abs maps it into
				// 0..359.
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
