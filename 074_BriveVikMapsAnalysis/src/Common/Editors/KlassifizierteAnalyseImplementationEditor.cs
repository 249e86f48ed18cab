namespace BriveVik.Maps.Analysis.Common.Editors
{
	public class KlassifizierteAnalyseImplementationEditor : AnalysisEditor
	{
	}
}
