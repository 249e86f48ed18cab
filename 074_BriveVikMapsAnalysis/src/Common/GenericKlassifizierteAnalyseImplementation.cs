namespace BriveVik.Maps.Analysis.Common
{
	public class GenericKlassifizierteAnalyseImplementation
	{
	}
}
