namespace BriveVik.Maps.Analysis
{
	public interface IAnalysis
	{
	}
}
