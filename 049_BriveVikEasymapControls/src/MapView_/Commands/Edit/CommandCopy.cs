/*
 * Copies the selection by raising the map view's copy event on Ctrl+C. The command is enabled only
 * when every selected object allows copying.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(110)]
	[Category(@"Edit\CopyPaste")]
	public class CommandCopy : MapViewCommand
	{
		public CommandCopy(IContainer c)
			: base(c, MapView_Command_Resources.CommandCopy_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.Control | Keys.C;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Copy;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			MapView.RaiseCopy();
		}

		public static bool EnableCopy(ILTComponent c)
		{
			// Components that are not windowless components have no AllowCopy flag and always
			// count as copyable.
			if(!(c is WindowlessComponent wc)) return true;
			return wc.AllowCopy;
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			// List TrueForAll returns true for an empty list, so an empty selection leaves the
			// command enabled.
			return MapContainer.SelectedObjects.TrueForAll(EnableCopy);
		}
	}
}
