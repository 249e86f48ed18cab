/*
 * Describes a chart analysis for late-bound COM callers: the same component and analysis members
 * as IAreaShadingAnalysis, plus a ChartParts collection.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IChartAnalysis 
	{
		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region Analysis
		Analyse.AnalysisLayer AnalysisLayer{get;}
		bool			Visible{get;set;}
		Easymap.AddIn.Analyse.AnalysisClassificationCollection Classifications{get;}
		Easymap.AddIn.Data.DataSource DataSource{get;}
		string KeyColumnName{get;}
		Easymap.AddIn.Data.DataSource GetResultDataSource();
		#endregion

		#region Chart

		/// <summary>
		/// ChartParts has no setter; parts are managed through the collection's own members rather
		/// than by replacing it.
		/// </summary>
		Easymap.AddIn.Analyse.ChartPartCollection ChartParts{get;}

		#endregion

	}
}
