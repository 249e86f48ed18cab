namespace BriveVik.Easymap.App.Diagnostics
	{
	/// <summary>
	/// Mögliche Bereiche für die Performancemessung 
	/// </summary>
	public static class PerformanceSections
		{
		/// <summary>
		/// Vollständiges Laden, Rendern, Binden, Initialisieren...
		/// </summary>
		public static string LoadDoc = "Laden der Kartenmappe";


		/// <summary>
		/// Einlesen des XML-Textes
		/// </summary>
		public static string Read = "Einlesen der Kartenmappe";

		/// <summary>
		/// Durchmustern der Map-Objekte auf Vorhandensein für die verschiedenen Bindungs-Checks
		/// </summary>
		public static string DataBind = "Setzen der Verknüpfungen";

		/// <summary>
		/// Einlesen der Bindungen, die auf einfliegende Daten warten 
		/// </summary>
		public static string FinalDataInit = "Dokumentverknüpfungen für Datenquellen";

		/// <summary>
		/// The texts below are the labels of timed sections, like those above.
		/// </summary>
		public static string LoadDataBindings = "Laden der Verknüpfungen";

		public static string InitRowStateManager = "Vorbereitung der Kopplungen";

		public static string RunUpgradeFixes = "Upgrade einer alten Kartenmappe";

		public static string PaintContent = "Zeichenvorgang";
		}
	}
