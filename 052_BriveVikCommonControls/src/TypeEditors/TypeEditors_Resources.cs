namespace BriveVik.Common.Controls
{
	/// <summary>
	/// Texts of the type editors.
	/// </summary>
	internal static class TypeEditors_Resources
	{
		public static string ImageFormatString => "Bilddateien|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff|Alle Dateien|*.*";
	}
}
