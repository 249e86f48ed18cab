/*
 * Opens the map manager straight on its data page by building a separate ExtrasInstallMaps command
 * and running it against the parent window. Any exception is shown to the user rather than
 * escaping the command.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using BriveVik.Easymap.App.MainFormCommands.Extras;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Data;

[CommandOrdinal(611)]
[Category("Data\\SecondGroup")]
internal class DataCatalogCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.DataCatalogCommand)
{
    protected override string GetXamlImageContent() => Resources.Shop;

    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
        try
        {
            // A fresh instance with no container is made on each run, so setting DefaultPage here
            // does not touch any other install-maps command. With pageData the launched process
            // gets " /page:2".
            ExtrasInstallMaps extrasInstallMaps = new(null) { DefaultPage = ExtrasInstallMaps.enumDefaultPage.pageData };
            await extrasInstallMaps.ExecuteAsync(commandExecuteArgs.GetParentWindow());
        }
        catch (Exception exc)
        {
            exc.DisplayError(commandExecuteArgs.GetParentIWindow());
        }
    }
}
