/*
 * Category attribute that labels table properties with the PropertyPages_Resources.Datenbereich
 * text and hands 5 to its base.
 */
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	class CategoryDatenbereich : SurrogateCategoryAttribute
	{
		public CategoryDatenbereich()
			: base(PropertyPages_Resources.Datenbereich, 5)
		{ }
	}
}
