/*
 * Holds the controls' user-facing German texts and icon definitions as static properties that
 * return constants. Every icon property returns the same BlankXaml string, so all icons draw
 * alike.
 */
namespace BriveVik.Common.Controls
{
	/// <summary>
	/// Texts and icons of the controls. Icons are XAML image definitions (drawn through
	/// XamlImageCache); here they are blank placeholders of 16 x 16.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// One empty canvas definition shared by every icon property below.
		/// </summary>
		private const string BlankXaml = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Width=\"16\" Height=\"16\" />";

		/// <summary>
		/// Each property returns a fixed string; nothing is looked up per culture.
		/// </summary>
		public static string BitteWarten => "Bitte warten...";
		public static string FileOpen => "Öffnen";
		public static string FileOpenCommand => "Öffnen";
		public static string FileSave => "Speichern unter";
		public static string FileSaveCommand => "Speichern";
		/// <summary>
		/// Composite format string: {0} takes the file name when passed to string.Format.
		/// </summary>
		public static string FileSaveExists => "Die Datei \"{0}\" ist bereits vorhanden. Möchten Sie sie ersetzen?";
		public static string FileSaveExistsTitle => "Speichern unter";
		public static string TextFehler => "Fehler";
		public static string TextKopieren => "Kopieren";

		/// <summary>
		/// Different icon names return equal strings, so callers cannot tell the icons apart by
		/// their content.
		/// </summary>
		public static string Aufzaehlung_16x => BlankXaml;
		public static string Copy => BlankXaml;
		public static string Cut => BlankXaml;
		public static string Decrease_indent_16x => BlankXaml;
		public static string EMPX => BlankXaml;
		public static string Fett => BlankXaml;
		public static string Increase_indent_16x => BlankXaml;
		public static string Kursiv => BlankXaml;
		public static string OpenFile => BlankXaml;
		public static string Paste => BlankXaml;
		public static string Print => BlankXaml;
		public static string RecordNext => BlankXaml;
		public static string RecordPrevious => BlankXaml;
		public static string TextCenter16x => BlankXaml;
		public static string TextJustify16x => BlankXaml;
		public static string TextLeftJustify16x => BlankXaml;
		public static string TextRightJustify16x => BlankXaml;
		public static string Unterstrichen => BlankXaml;
		public static string folder_open => BlankXaml;
		public static string recent => BlankXaml;
	}
}
