/*
 * Rotates the current zoom object by 10 on each run. The command is enabled only when that zoom
 * object is a geographic area.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	public class CommandRotateObjectLeft : MapViewCommand
	{
		public CommandRotateObjectLeft(IContainer c)
			: base(c, MapView_Command_Resources.CommandRotateObjectLeft_Text)
		{
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			IWindowlessZoomableContainer wzc = GetCurrentZoomObject();
			// With no current zoom object, running the command silently does nothing.
			if (wzc == null) return;
			wzc.Rotate(10f);
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			return GetCurrentZoomObject() is GeographicArea;
		}
	}
}
