/*
 * Declares a property-grid category attribute for grouping style properties under the
 * DarstellungDerMehrfachzuordnung resource heading.
 */
using System.Drawing.Design;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI;
using CommonProperties = BriveVik.Maps.Layout.Styles.UI.CommonProperties;

namespace BriveVik.Maps.Aggregation.Layer.SpecialStyles
{
	internal class CategoryDarstellungMehrfachzuordnungAttribute : System.ComponentModel.CategoryAttribute
	{
		/// <summary>
		/// The category name is that resource string with leading tabs applied, with the tab count
		/// taken from CommonProperties.CategoryOrderDefaults.GetLeadingTabs(11).
		/// </summary>
		public CategoryDarstellungMehrfachzuordnungAttribute()
			: base(CategoryResAttribute.ApplyLeadingTabs(SpecialStyles_Resources.DarstellungDerMehrfachzuordnung, CommonProperties.CategoryOrderDefaults.GetLeadingTabs(11)))
		{
		}
	}
}
