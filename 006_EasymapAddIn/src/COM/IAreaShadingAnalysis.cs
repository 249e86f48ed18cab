/*
 * Exposes an area shading analysis to COM by name: its component members, plus the analysis layer,
 * visibility, classifications, source data, key column name and a method that returns a result
 * data source.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IAreaShadingAnalysis 
	{
		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region Analysis
		/// <summary>
		/// This Analysis block matches the one in IChartAnalysis member for member.
		/// </summary>
		Analyse.AnalysisLayer AnalysisLayer{get;}
		bool			Visible{get;set;}
		Easymap.AddIn.Analyse.AnalysisClassificationCollection Classifications{get;}
		Easymap.AddIn.Data.DataSource DataSource{get;}
		string KeyColumnName{get;}
		Easymap.AddIn.Data.DataSource GetResultDataSource();
		#endregion

	}
}
