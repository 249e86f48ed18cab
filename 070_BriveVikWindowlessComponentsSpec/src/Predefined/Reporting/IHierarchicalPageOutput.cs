/*
 * Returns the page hierarchy descriptions that belong to a given page index.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IHierarchicalPageOutput
	{
		PageHierarchyDescriptionCollection GetPageHierarchies(int pageIndex);
	}
}
