/*
 * Opens the main form's toolbar customisation dialog unless execution is cancelled; with no main
 * form the null-conditional call does nothing.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar;

internal class ExtrasToolbarEditCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasToolbarEditCommand)
{
    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        MainForm?.ShowToolbarAnpassenDlg();
    }
}
