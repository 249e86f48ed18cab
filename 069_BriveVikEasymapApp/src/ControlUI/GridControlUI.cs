using System;
using System.Windows.Forms;
using BriveVik.Data.Common;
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
		private CommonCommands.GridControlCommands.CommandKoppeln cmdKoppeln;

		public GridControlUI()
			: base()
		{
		}

		/// <summary>
		/// Besides the base commands, the table's grid offers adding a calculated column, creating
		/// a query from the filter and linking the table with the map.
		/// </summary>
		protected override void BindGrid(GridControl grid)
		{
			base.BindGrid(grid);

			InsertAddCalculatedColumnCommand();
			InsertCreateQueryFromFilter();

			cmdKoppeln = new CommonCommands.GridControlCommands.CommandKoppeln(null);
			cmdKoppeln.GridControl = grid;
			cmdKoppeln.Document = Document;
			cmdKoppeln.Update();
			grid.AddCommand(cmdKoppeln, true, -1);
		}

		/// <summary>
		/// The cell context menu of a column also offers the commands of its calculated column
		/// editor and taking over values from another column; both are removed again on closing.
		/// </summary>
		protected override void OnGridContextMenuOpening(ContextMenuStrip contextMenu)
		{
			base.OnGridContextMenuOpening(contextMenu);
			Column col = ClickedCol;
			if (col == null)
				return;
			if (ClickedColIsCalculated != null)
				AddCalculatedColumnCommandsToContextMenu(contextMenu, contextMenu.Items.Count - 1, col);

			var cmdWerte = new SpecialCommands.TableCommands.CommandSpaltenwerteUebernehmen(col);
			ToolStripMenuItem mi = ((Common.Controls.CommandSupport.ICommandCustomToolStripItem)cmdWerte).CreateToolStripMenuItem();
			mi.Tag = m_Grid;
			contextMenu.Items.Add(mi);
			cmdWerte.Update();
		}

		protected override void OnGridContextMenuClosed(ContextMenuStrip contextMenu)
		{
			RemoveCalculatedColumnCommandsFromContextMenu(contextMenu);
			base.OnGridContextMenuClosed(contextMenu);
		}

		protected override void Dispose(bool disposing)
		{
			if (cmdKoppeln != null)
				cmdKoppeln.Document = null;
			base.Dispose(disposing);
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
