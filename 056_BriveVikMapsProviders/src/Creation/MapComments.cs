namespace BriveVik.Maps.Providers.Creation
{
	/// <summary>
	/// Beschreibt den Datenexportvorgang probe (seine Konfiguration und Layerzusammenstellung).
	/// </summary>
	public class MapComments
	{

		/// <summary>
		/// Die Kartenbeschreibung, in Klartext (Freitext) - kann für UI-Informationen verwendet werden.
		/// </summary>
		public string MapDescription { get; set; }

		/// <summary>
		/// Die Quelle des Exports, in Klartext (Freitext) - kann für UI-Informationen verwendet werden.
		/// </summary>
		public string ExportSource { get; set; }
	}
}
