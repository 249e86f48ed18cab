using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Ein <see cref="KlartextTypeConverter"/> zur Konversion 
	/// von <see cref="ElementSortModes"/> von/in Maschinenworte und Nutzer-orientierte Klartextdarstellung.
	/// </summary>
	public class ElementSortModesTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Erstellt einen neuen <c>ElementSortModesTypeConverter</c>.
		/// </summary>
		public ElementSortModesTypeConverter() : base(
			new object[] { ElementSortModes.SortByKey, ElementSortModes.SortByName },
			new string[] { IterationController_Resources.Gebietsnummer, IterationController_Resources.Gebietsname })
		{
		}
	}
}
