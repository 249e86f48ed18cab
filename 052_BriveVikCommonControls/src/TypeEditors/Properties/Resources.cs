using System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Properties
{
	/// <summary>
	/// Bitmaps of the type editors; blank placeholders.
	/// </summary>
	internal static class Resources
	{
		public static Bitmap Fragezeichen_10px => new Bitmap(10, 10);
	}
}
