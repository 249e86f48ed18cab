/*
 * Marks a property-table entry as either a property or a category.
 */
namespace BriveVik.Common.Controls.PropertyEditors
{
	public enum PropertyTableEntryTypes
	{
		Property,
		Category
	}
}
