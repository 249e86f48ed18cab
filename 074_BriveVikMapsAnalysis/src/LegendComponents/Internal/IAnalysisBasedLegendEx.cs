namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	/// <summary>
	/// Legende, deren Analyse auch gesetzt werden kann.
	/// </summary>
	public interface IAnalysisBasedLegendEx
	{
		Analysis Analyse { get; set; }
	}
}
