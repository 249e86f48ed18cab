/*
 * Supplies the controls' texts, some with a {0} slot for string.Format, and their bitmaps, each
 * made by Blank at the size it is drawn at.
 */
using System.Drawing;

namespace BriveVik.Common.Controls.Properties
{
	/// <summary>
	/// Texts and bitmaps of the controls; the bitmaps are blank placeholders.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank(int width, int height)
		{
			// This is a new 32-bit ARGB bitmap whose pixels all start transparent; each property
			// read makes and returns another one, which the caller then has to dispose.
			return new Bitmap(width, height);
		}

		public static string EingefuegtAusZwischenablage0 => "Eingefügt aus der Zwischenablage {0}";
		public static string GraphPicker_FillListView__0__kann_nicht_geöffnet_werden_ => "{0} kann nicht geöffnet werden.";
		/// <summary>
		/// This is a file-dialog filter where descriptions and pattern lists alternate, split by
		/// '|'.
		/// </summary>
		public static string ImageFormats => "Bilddateien|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff;*.emf;*.wmf|Alle Dateien|*.*";
		public static string InvalidImage => "Die Datei ist kein gültiges Bild.";

		public static Bitmap BlockCollapsed => Blank(16, 16);
		public static Bitmap CopyHS => Blank(16, 16);
		public static Bitmap Farbfeld => Blank(175, 187);
		public static Bitmap Farbfeld_Pfeil => Blank(16, 187);
		public static Bitmap PasteHS => Blank(16, 16);
		public static Bitmap PrintPreview_FourPages => Blank(16, 16);
		public static Bitmap PrintPreview_OnePage => Blank(16, 16);
		public static Bitmap Schrift_Verkleinern => Blank(16, 16);
		public static Bitmap Schrift_Vergroessern => Blank(16, 16);
		public static Bitmap onedrive => Blank(16, 16);
		public static Bitmap saveHS => Blank(16, 16);
		public static Bitmap sharepoint => Blank(16, 16);
	}
}
