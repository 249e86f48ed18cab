/*
 * Decides for each pair of indices whether the line between them is drawn.
 */
namespace BriveVik.Maps.Analysis.Recordbased
{
	public interface IVoronoiAnalyse
	{
		bool ShouldDrawLine(int index1, int index2);
	}
}
