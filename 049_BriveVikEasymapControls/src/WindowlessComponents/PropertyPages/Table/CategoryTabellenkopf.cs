/*
 * Category attribute that labels table properties with the PropertyPages_Resources.Tabellenkopf
 * text and passes 6 to SurrogateCategoryAttribute alongside that resource text.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	class CategoryTabellenkopf : SurrogateCategoryAttribute
	{
		public CategoryTabellenkopf()
			: base(PropertyPages_Resources.Tabellenkopf, 6)
		{ }
	}
}
