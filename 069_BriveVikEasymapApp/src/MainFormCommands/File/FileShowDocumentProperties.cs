/*
 * Shows the document information dialog for the current document over the parent window through
 * DocInfoHelper, after CancelExecution has had the chance to stop the run.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.Dialogs.DocInfo;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.File;

[CommandOrdinal(50)]
[Category("File\\Properties")]
internal class FileShowDocumentProperties(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.FileShowDocumentProperties)
{
    protected override string GetXamlImageContent() => Resources.DocumentProperties;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        DocInfoHelper.ShowDocInfoDialog(commandExecuteArgs.GetParentWindow(), Document);
    }
}
