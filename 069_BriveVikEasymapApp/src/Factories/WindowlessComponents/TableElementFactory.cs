using System.Collections.Generic;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// Inserts a table element that shows a given table (e.g. a table dropped on the page).
	/// </summary>
	public class TableElementFactory : EMElementFactory<EMTableElement, EMTableElementControlUI>
	{
		/// <summary>
		/// Table the new element shows; its control UI makes the data source binding.
		/// </summary>
		public object PreselectedDataSource { get; set; }

		/// <summary>
		/// Columns that were dropped with the table. The table element has no column choice of its
		/// own and shows all columns of the table.
		/// </summary>
		public IEnumerable<string> PreselectedColumns { get; set; }

		public override void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);
			if (createdObjects == null || PreselectedDataSource == null)
				return;
			foreach (object o in createdObjects)
			{
				var te = o as EMTableElement;
				if (te == null)
					continue;
				te.OriginalDataSource = PreselectedDataSource;
				te.SetAutoCaption();
				te.SetAutoHeader();
			}
		}

		protected override IImage InternalGetIcon(IconProviderArgs args)
		{
			return EMTableElement.GetStaticIcon(args);
		}
	}
}
