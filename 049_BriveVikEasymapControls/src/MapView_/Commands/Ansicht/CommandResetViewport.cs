/*
 * Resets the view of every selected geographic area as one undoable step. The command is enabled
 * only while the selection contains at least one geographic area.
 */
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	[CommandOrdinal(364)]
	[Category(@"Ansicht\ZoomExt2")]
	public class CommandResetViewport : MapViewCommand
	{

		public CommandResetViewport(IContainer c)
			: base(c, MapView_Command_Resources.CommandResetViewport_Text)
		{
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			// The Begin/EndContainer pair groups all ResetView calls into a single undo entry.
			// Without an undo manager the resets run ungrouped.
			if (UndoManager != null) UndoManager.BeginContainer(Text, null);
			foreach (var ga in GetSelectedObjects<WindowlessComponents.Special.Predefined.GeographicArea>())
			{
				ga.ResetView();
			}
			if (UndoManager != null) UndoManager.EndContainer();
			TelemetryLog("ResetView");
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			// FirstOrDefault stops at the first geographic area found, so the check needs only one
			// match rather than the whole filtered sequence.
			return GetSelectedObjects<WindowlessComponents.Special.Predefined.GeographicArea>()
				.FirstOrDefault() != null;
		}
	}
}
