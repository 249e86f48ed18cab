/*
 * Category attribute that labels table properties with the PropertyPages_Resources.Summenzeile
 * text and hands 4 to its base.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	class CategorySummenzeile : SurrogateCategoryAttribute
	{
		public CategorySummenzeile()
			: base(PropertyPages_Resources.Summenzeile, 4)
		{ }
	}
}
