/*
 * Puts the map view back into its default mouse mode when run, with Ctrl+E as the default
 * shortcut. The command toggles on click, and its checked state is recomputed from whether the
 * view is currently in select mode.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	[CommandOrdinal(150)]
	[Category(@"Edit\Mark")]
	public class CommandDefaultMode : MapViewCommand
	{
		public CommandDefaultMode(IContainer c)
			: base(c, MapView_Command_Resources.CommandDefaultMode_Text)
		{
			CheckOnClick = true;
			// The command starts out checked. After that, CalcChecked drives the state from the
			// view's actual mode.
			CheckState = CheckState.Checked;
		}

		protected override Keys DefaultShortcutKeys => Keys.Control | Keys.E;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Cursor;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			MapView.SetDefaultMode(MapView.NextMouseModeRequestedEventArgs.Reasons.ExplicitSelected);
		}

		protected override bool CalcChecked()
		{
			// Checked only while the view is in select mode, so entering any other mode clears the
			// check.
			return MapView.CurrentMode==MapView.CurrentModeEnum.Select;
		}
	}
}
