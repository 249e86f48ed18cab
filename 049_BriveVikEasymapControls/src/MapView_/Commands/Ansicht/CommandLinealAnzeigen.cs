/*
 * Turns the map view's ruler on and off, and the checked state mirrors the ruler's Enabled flag.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	[CommandOrdinal(300)]
	[Category(@"Ansicht\ZoomFirst")]
	public class CommandLinealAnzeigen : MapViewCommand
	{
		public CommandLinealAnzeigen(IContainer c)
			: base(c, MapView_Command_Resources.CommandLinealAnzeigen_Text)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Lineal;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			// Each run inverts the flag, so two runs in a row restore the original state.
			// CalcChecked reads the same flag.
			MapView.Lineal.Enabled = !MapView.Lineal.Enabled;
		}

		protected override bool CalcChecked()
		{
			return MapView.Lineal.Enabled;
		}
	}
}
