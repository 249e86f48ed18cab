/*
 * Category attribute that labels table properties with the PropertyPages_Resources.Zellraender
 * text and hands 2 to its base.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	class CategoryZellraender : SurrogateCategoryAttribute
	{
		public CategoryZellraender()
			: base(PropertyPages_Resources.Zellraender, 2)
		{ }
	}
}
