namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
	/// <summary>
	/// Legende, deren Musterfelder wahlweise in der Größe der Kartenobjekte (skaliert) oder
	/// einheitlich gezeichnet werden.
	/// </summary>
	public interface IScaleAdaptedLegend
	{
		bool UseScaledSizes { get; set; }
	}

	/// <summary>
	/// Legende, die statt Musterfeldern Beispieltexte aus den Daten zeigen kann (textuelle
	/// Symbolanalysen).
	/// </summary>
	public interface ISampleTextSupport
	{
		bool UseSampleTexts { get; set; }
	}
}
