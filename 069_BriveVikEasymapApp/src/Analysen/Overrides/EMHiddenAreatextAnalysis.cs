using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.App.Analysen.Overrides
{
	/// <summary>
	/// The areatext analysis that a data-dependent areatext layer creates for itself
	/// (EMGeographicLayerFactory). It is bound to its layer by a HiddenAreatextAnalysisBinding and is
	/// not inserted by the user as an analysis of its own.
	/// </summary>
	public class EMHiddenAreatextAnalysis : AreatextAnalysis
	{
	}
}
