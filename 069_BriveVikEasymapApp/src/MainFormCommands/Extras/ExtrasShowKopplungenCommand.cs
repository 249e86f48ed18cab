/*
 * Opens the Kopplung dialog for the current document through KopplungHelper, passing null as the
 * second argument and discarding the result, unless CancelExecution stops the run first.
 */
using System.ComponentModel;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Extras;

[CommandOrdinal(1502)]
[Category("Extras\\FirstGroup")]
internal class ExtrasShowKopplungenCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasShowKopplungenCommand)
{
    protected override string GetXamlImageContent() => Resources.TabelleKarteKoppeln;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        _ = KopplungHelper.ShowKopplungsDialog(Document, null);
    }
}
