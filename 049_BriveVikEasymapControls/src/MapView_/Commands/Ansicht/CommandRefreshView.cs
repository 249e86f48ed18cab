/*
 * Forces the map to redraw when F5 is pressed.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	[CommandOrdinal(399)]
	[Category(@"Ansicht\ZoomRest")]
	public class CommandRefreshView : MapViewCommand
	{
		public CommandRefreshView(IContainer c)
			: base(c, MapView_Command_Resources.CommandRefreshView_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.F5;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Refresh;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			// Focus moves to the map container first. The view is marked dirty before Redraw is
			// called, so Redraw runs with the dirty flag already set.
			MapContainer.Focus();
			MapView.SetDirty();
			MapContainer.Redraw();
		}

	}
}
