/*
 * Gives a layer an Analysis reference it can read and replace.
 */
namespace BriveVik.Maps.Analysis.Layers
{
	public interface IAnalysisLayer
	{
		Analysis Analysis
		{
			get;
			set;
		}
	}
}
