/*
 * Starts the same import wizard as DataImportCommand through DocumentHelper.RunImportWizardAsync.
 * It passes true as the last ShowImportWizardArgs value, and that flag is the only difference
 * between the two commands.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Data;

[CommandOrdinal(601)]
[Category("Data\\FirstGroup")]
internal class DataLinkCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.DataLinkCommand)
{
    protected override string GetXamlImageContent() => Resources.Datenverknuepfung;

    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        // Parent window, current document and the true flag all go into the wizard arguments.
        await DocumentHelper.RunImportWizardAsync(
            new DocumentHelper.ShowImportWizardArgs(commandExecuteArgs.GetParentWindow(), Document, true));
    }
}
