/*
 * Category attribute that labels table properties with the
 * PropertyPages_Resources.ZeilenUndSpalten text and hands 8 to its base.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	class CategoryZeilenUndSpalten: SurrogateCategoryAttribute
	{
		public CategoryZeilenUndSpalten()
			: base(PropertyPages_Resources.ZeilenUndSpalten, 8)
		{ }
	}
}
