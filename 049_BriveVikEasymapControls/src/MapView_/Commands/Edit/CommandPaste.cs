/*
 * Two paste commands that differ only in the flag they pass to the view's RaisePaste. CommandPaste
 * passes true and has Ctrl+V as its shortcut; CommandPasteContents passes false. Both do nothing
 * on a read-only view, both refresh the toolbar after pasting, and both are enabled only while the
 * view reports that something can be pasted.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(115)]
	[Category(@"Edit\CopyPaste")]
	public class CommandPaste : MapViewCommand
	{
		public CommandPaste(IContainer c)
			: base(c, MapView_Command_Resources.CommandPaste_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.Control | Keys.V;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Paste;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;
			if (MapView.ReadOnly) return;
			MapView.RaisePaste(true);
			// The toolbar is updated right after pasting, so its state reflects the view as it is
			// after the paste.
			MapView.UpdateToolBar();
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			return MapView.CanPasteSomething();
		}
	}


	/// <summary>
	/// Same flow as CommandPaste, but calls RaisePaste(false) and has no default shortcut.
	/// </summary>
	[CommandOrdinal(116)]
	[Category(@"Edit\CopyPaste")]
	public class CommandPasteContents : MapViewCommand
	{
		public CommandPasteContents(IContainer c)
			: base(c, MapView_Command_Resources.CommandPasteContents_Text)
		{
		}


		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;
			if (MapView.ReadOnly) return;
			MapView.RaisePaste(false);
			MapView.UpdateToolBar();
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			return MapView.CanPasteSomething();
		}
	}
}
