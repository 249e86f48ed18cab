using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	/// <summary>
	/// Adds the legend of an analysis to the content container.
	/// </summary>
	public static class AnalysisContentLegendFactoryExtensions
	{
		/// <returns><c>true</c>, wenn die Legende hinzugefügt werden konnte, andernfalls <c>false</c>.</returns>
		public static bool AddContentLegend(EMDocument doc, ILTComponent analysis)
		{
			AnalysisContentLegendFactory fact = new AnalysisContentLegendFactory();
			fact.Document = doc;
			fact.Analysis = analysis;

			// Checked first so that no legend is created when there is no content container.
			if(fact.ContentContainer == null) return false;

			var factComp = fact.Create();
			if(factComp == null) return false;

			return fact.Insert(factComp, fact.ContentContainer);
		}
	}
}
