/*
 * Creates a new view in the current document by awaiting Document.CreateEMViewAsync with the
 * parent window, unless CancelExecution stops the run first.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Data;

[CommandOrdinal(602)]
[Category("Data\\FirstGroup")]
internal class DataCreateViewCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.DataCreateViewCommand)
{
    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
        // This check comes before Document is touched, so a stopped run returns without starting
        // anything.
        if (CancelExecution(commandExecuteArgs))
            return;
        await Document.CreateEMViewAsync(commandExecuteArgs.GetParentWindow());
    }

    protected override string GetXamlImageContent() => Resources.NeueAbfrage;
}
