using System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Properties
{
	/// <summary>
	/// Bitmaps of the type editors; blank placeholders. The font buttons name them here as
	/// Properties.Resources from inside the TypeEditors namespace.
	/// </summary>
	internal static class Resources
	{
		public static Bitmap Fragezeichen_10px => new Bitmap(10, 10);
		public static Bitmap Schrift_Vergroessern => new Bitmap(16, 16);
		public static Bitmap Schrift_Verkleinern => new Bitmap(16, 16);
	}
}
