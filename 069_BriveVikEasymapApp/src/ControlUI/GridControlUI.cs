using System;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Control UI of a grid showing a table of the document; the grid's icons come from the
	/// table it shows.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class GridControlUI : BaseTableControlUI
	{
		public GridControlUI()
			: base()
		{
		}

		/// <summary>
		/// Gives the grid the icons of its table (when the table provides icons).
		/// </summary>
		public static void InitIcons(EMDocument document, GridControl grid, object dataSource)
		{
			if (grid == null)
				return;
			IIconProvider provider = dataSource as IIconProvider ?? dataSource?.ToDataSource() as IIconProvider;
			if (provider != null)
				grid.ExternalIconProvider = provider;
		}
	}
}
