/*
 * Settings-page surrogate for table elements that builds on the HeaderedGrid settings surrogate
 * and adds only typed access to the grid as an EMTableElement. The constructor keeps its own
 * reference to the grid, and the static constructor registers the type with
 * LtPropertySpecTypeDescriptionProvider.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Predefined;
using DefaultResourceClass= BriveVik.Common.PropertyGrid.DefaultResourceClass;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.WindowlessComponents;
using System.Windows.Forms;
using BriveVik.Drawing.Design;
using BriveVik.Data.Common;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Common.Winforms;
using BriveVik.Common;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	class TableElementSurrogateEinstellungen : PropertyPages.HeaderedGrid.HeaderedGridSurrogateEinstellungen
	{
		private BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid m_hg;

		/// <summary>
		/// Null when the grid handed to the constructor is not an EMTableElement.
		/// </summary>
		public EMTableElement Tabelle => m_hg as EMTableElement;

		public TableElementSurrogateEinstellungen(
			BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende
		)
			: base(legende)
		{
			m_hg = legende;
		}

		static TableElementSurrogateEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TableElementSurrogateEinstellungen));
		}
	}
}
