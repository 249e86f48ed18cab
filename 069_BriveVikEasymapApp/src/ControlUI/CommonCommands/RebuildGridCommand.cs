/*
 * Re-lays out a Grid when the command runs: margins are reset by EMGridMarginInitializer, a
 * LegendKlassifizierung grid is refreshed, and the margin mode goes through NoMargins inside an
 * init block before returning to UseActualMargins. The viewport is then replaced by
 * IsotropicFitEnlarge over the grid location and the old viewport, and its origin is reset.
 */
using BriveVik.Data.Common;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.LegendElements;
using BriveVik.Maps.Analysis.LegendComponents;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
	///<summary>
	///Kommando für Raster</summary>
	public class RebuildGridCommand : PredefinedCommand
	{
		Grid m_grid;

		public static string DefaultName { get { return "Grid.RebuildGridCommand"; } }

		//Konstruktor
		public RebuildGridCommand(Grid grid)
			: base(DefaultName, ControlUI_CommonCommands_Resources.LayoutAktualisieren, true)
		{
			m_grid = grid;
		}

		///<summary>
		///OnExecute-Override
		///</summary>
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			// A command built with a null grid does nothing when executed.
			if (m_grid == null) return;
			EMGridMarginInitializer.InitMargins(m_grid);

			var cmp = m_grid as LegendKlassifizierung;
			if (cmp != null) cmp.Refresh();

			// EndInit sits in finally so the grid leaves init mode even if setting the margin mode
			// throws.
			m_grid.BeginInit();
			try
			{
				m_grid.MarginSizeMode = Grid.MarginSizeModes.NoMargins;
			}
			finally
			{
				m_grid.EndInit();
			}
			// This switch happens outside the init block, after the NoMargins pass.
			m_grid.MarginSizeMode = Grid.MarginSizeModes.UseActualMargins;

			m_grid.Viewport = BriveVik.Common.Geometry.Helper.IsotropicFitEnlarge(m_grid.Location, m_grid.Viewport);
			// The origin is cleared after the fit, so the new viewport always starts at
			// PointF.Empty.
			m_grid.Viewport.Origin = PointF.Empty;

		}

	}
}
