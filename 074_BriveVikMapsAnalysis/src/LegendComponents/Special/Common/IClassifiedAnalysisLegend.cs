using BriveVik.Classify;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
	/// <summary>
	/// Legende, die eine Klassifizierung einer Analyse zeigt: welches Gestaltungsmerkmal und die
	/// Beschriftung der Datenspalte.
	/// </summary>
	public interface IClassifiedAnalysisLegend
	{
		Analysis Analyse { get; }

		EditedFeature EditedFeature { get; }

		string DataColumnCaption { get; }
	}
}
