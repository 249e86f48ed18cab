using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
	/// <summary>
	/// Extrahiert die Logik zum Hinzufügen einer LegendContentLegende aus der GeographicLayerLegendMenuUI
	/// </summary>
	public static class GeographicLayerContentLegendFactoryExtensions
	{
		/// <returns><c>true</c>, wenn die Legende hinzugefügt werden konnte, andernfalls <c>false</c>.</returns>
		public static bool AddContentLegend(EMDocument doc, WindowlessComponent master)
		{
			GeographicLayerContentLegendFactory fact = new GeographicLayerContentLegendFactory();
			fact.Document = doc;
			fact.Master = master;
			
			// Checked first so that no legend is created when there is no content container.
			if(fact.ContentContainer == null) return false;

			var factComp = fact.Create();
			if(factComp == null) return false;

			// Returns false when insertion is rejected; the created legend is then discarded.
			return fact.Insert(factComp, fact.ContentContainer);
		}
	}
}
