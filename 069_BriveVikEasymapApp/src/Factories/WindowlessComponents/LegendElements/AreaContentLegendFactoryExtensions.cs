using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	/// <summary>
	/// Adds the area legend of a layer to the content container.
	/// </summary>
	public static class AreaContentLegendFactoryExtensions
	{
		/// <returns><c>true</c>, wenn die Legende hinzugefügt werden konnte, andernfalls <c>false</c>.</returns>
		public static bool AddContentLegend(EMDocument doc, WindowlessComponent master)
		{
			AreaContentLegendFactory fact = new AreaContentLegendFactory();
			fact.Document = doc;
			fact.Master = master;

			if(fact.ContentContainer == null) return false;

			var factComp = fact.Create();
			if(factComp == null) return false;

			return fact.Insert(factComp, fact.ContentContainer);
		}
	}
}
