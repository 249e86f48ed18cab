namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	/// <summary>
	/// Legende, deren Analyse auch gesetzt werden kann.
	/// </summary>
	public interface IAnalysisBasedLegendEx : IAnalysisBasedLegend
	{
		new Analysis Analyse { get; set; }
	}
}
