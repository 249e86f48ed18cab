/*
 * Gives an object a replaceable editing controller for analysis editors.
 */
namespace BriveVik.Maps.Analysis.PropertyPages
{
	public interface IAnalysisEditingControllerProperty
	{
		IAnalysisEditingController AnalysisEditingController { get; set; }
	}
}
