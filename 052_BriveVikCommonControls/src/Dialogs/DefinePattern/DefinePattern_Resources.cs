/*
 * Supplies fixed German texts for the pattern dialogs as static properties.
 */
namespace BriveVik.Common.Controls.Dialogs.DefinePattern
{
	/// <summary>
	/// Texts of the pattern dialogs.
	/// </summary>
	internal static class DefinePattern_Resources
	{
		public static string DlgBildMitEinfaerbungWizard_Desc => "Bild mit Einfärbung";
		/// <summary>
		/// OpenFileDialog filter: label and extension list pairs, separated by bars.
		/// </summary>
		public static string FilterGrafikdateien => "Grafikdateien|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff;*.emf;*.wmf|Alle Dateien|*.*";
		public static string TexturAuswaehlen => "Textur auswählen";
		public static string TexturAuswaehlenDesc => "Wählen Sie die Grafikdatei für die Textur aus.";
	}
}
