/*
 * Starts the document's import wizard over the parent window through
 * DocumentHelper.RunImportWizardAsync. DataLinkCommand makes the same call and differs only in the
 * boolean given to ShowImportWizardArgs.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Data;

[CommandOrdinal(600)]
[Category("Data\\FirstGroup")]
internal class DataImportCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.DataImportCommand)
{
    protected override string GetXamlImageContent() => Resources.Datenimport;

    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        // The false flag is all that separates this wizard run from the link command's.
        await DocumentHelper.RunImportWizardAsync(
            new DocumentHelper.ShowImportWizardArgs(commandExecuteArgs.GetParentWindow(), Document, false));
    }
}
