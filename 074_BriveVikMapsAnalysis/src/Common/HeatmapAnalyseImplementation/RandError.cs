namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Behandlung des Randes einer Heatmap, wo die Dichte gegen 0 geht (Texte: RandModes_*).
	/// </summary>
	public enum RandError
	{
		/// <summary>
		/// Standard: die Dichte wird genau berechnet, Flächen mit dem Wert 0 bleiben leer (der
		/// Hintergrund wird nicht erhalten); dort gibt es auch keinen Tooltip.
		/// </summary>
		AccurateNoPreservation = 0,
		/// <summary>Die Farbe läuft zum Rand hin aus.</summary>
		FadeOut = 1,
		/// <summary>Der ganze Hintergrund wird mit der Farbe für 0 gefüllt.</summary>
		FullBackground = 2,
	}

	/// <summary>
	/// Die Texte der Randdarstellungen (RandModes_*), in der Reihenfolge der Werte.
	/// </summary>
	public class RandModesConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
	{
		public RandModesConverter()
			: base(new object[] { RandError.AccurateNoPreservation, RandError.FadeOut, RandError.FullBackground },
				new[] { HeatmapAnalyseImplementation_Resources.RandModes_Default, HeatmapAnalyseImplementation_Resources.RandModes_FadeOut, HeatmapAnalyseImplementation_Resources.RandModes_FullBackground })
		{ }
	}
}
