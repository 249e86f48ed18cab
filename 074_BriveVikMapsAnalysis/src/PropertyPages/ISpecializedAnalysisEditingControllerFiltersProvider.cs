/*
 * Returns the table, layer and column filters that an implementer specializes.
 */
namespace BriveVik.Maps.Analysis.PropertyPages
{
	public interface ISpecializedAnalysisEditingControllerFiltersProvider
	{
		ISpecializedAnalysisEditingControllerFilters GetSpecializedObjectFilter();
	}
}
